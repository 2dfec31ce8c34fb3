/*
 * Swings back and forth between two orientations at rotationDelta degrees per second, reversing
 * once it is within one degree of the current target.
 */
using UnityEngine;

public class PingPongCannon : MonoBehaviour 
{
	[SerializeField]
	private Transform minAngle;
	[SerializeField]
	private Transform maxAngle;
	private Transform currentAngle;

	[SerializeField]
	private float rotationDelta = 10.0f;

	private void Start()
	{
		currentAngle = maxAngle;
	}

	private void Update()
	{
		if (Quaternion.Angle(transform.rotation, currentAngle.rotation) < 1.0f)
		{
			// On the frame the target swaps, the cannon doesn't rotate.
			currentAngle = currentAngle == minAngle ? maxAngle : minAngle;
		}
		else
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, currentAngle.rotation, rotationDelta * Time.deltaTime);
		}
	}
}
