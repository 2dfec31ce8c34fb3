/*
 * Scrolls the texture downward over time and spins the object one degree around Y each frame.
 */
using UnityEngine;

public class BoostPadRotation : MonoBehaviour {

	public float scrollSpeed = 0.5f;

	void Update() {
		renderer.material.mainTextureOffset = new Vector2(0, Time.time * -scrollSpeed);
		transform.Rotate(new Vector3(0,1,0));
	}
}
