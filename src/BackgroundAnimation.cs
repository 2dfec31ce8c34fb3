/*
 * Scrolls the material's texture sideways at speed units per second.
 */
using UnityEngine;

public class BackgroundAnimation : MonoBehaviour {

	[SerializeField]
	float speed;

	void Update ()
	{
		renderer.material.mainTextureOffset += Vector2.right * speed * Time.deltaTime;
	}
}
