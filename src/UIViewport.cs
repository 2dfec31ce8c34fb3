/*
 * Each LateUpdate projects the two corner transforms through sourceCamera and fits this camera's
 * normalized viewport to the box between them. The orthographic size is set to fullSize times the
 * rect height. Start must run first to cache the camera and fall back to the main camera.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it "focus" on the specified point (Transform).
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;
	
	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}
	
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Example: corners at screen points (100,500) and (300,200) on a 1000 by 1000 screen
			// give x 0.1, y 0.2, width 0.2, height 0.3.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x-tl.x) / Screen.width, (tl.y-br.y) / Screen.height);
			float val = fullSize * rect.height;
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != val) mCam.orthographicSize = val;
		}
	}
}
