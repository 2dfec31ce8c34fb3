/*
 * Loads the scene named by levelName whenever Load is called.
 */
using UnityEngine;

public class LoadGame : MonoBehaviour 
{
	[SerializeField]
	private string levelName;

	public void Load()
	{
		Application.LoadLevel(levelName);
	}
}
