/*
 * Destroys its own GameObject delay seconds after Start.
 */
using UnityEngine;

public class DestroyWithDelay : MonoBehaviour 
{
	[SerializeField]
	private float delay = 5.0f;

	private void Start()
	{
		Destroy(gameObject, delay);
	}
}
