/*
 * A hinged flipper worked by one key. Update records key presses and FixedUpdate acts on them: it
 * restores the hinge limits, nudges the rotation and pushes the body. When the flipper comes
 * within angleOffset degrees of either end transform, FixedUpdate narrows the hinge limits to hold
 * it there and stops it. A ball that touches the flipper passes to this paddle's player.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(HingeJoint))]
public class PaddleController : MonoBehaviour 
{
	[SerializeField]
	private int playerID;
	[SerializeField]
	private KeyCode key;
	[SerializeField]
	private Transform maxAngleTransform;
	[SerializeField]
	private Transform minAngleTransform;

	/// <summary>
	/// The full swing range, restored before every flip so that a narrowed limit doesn't block the
	/// move.
	/// </summary>
	private JointLimits initialLimits;

	/// <summary>
	/// These flags carry key events from Update to FixedUpdate, since fixed steps don't line up
	/// with frames and a press would otherwise be missed.
	/// </summary>
	private bool keyDown;
	private bool keyUp;
	[SerializeField]
	private float flipperForce = 1000.0f;
	[SerializeField]
	private float angleOffset = 1.0f;

	private void Start()
	{
		initialLimits = hingeJoint.limits;
		// Starts by swinging to the rest side, as if the key had just been released.
		AddForceToFlipper(-transform.right, -(angleOffset + 0.1f));
	}

	private void Update()
	{
		if (Input.GetKeyDown(key))
		{
			if (audio != null)
			{
				audio.Play();
			}
			keyDown = true;
		}
		else if (Input.GetKeyUp(key))
		{
			keyUp = true;
		}
	}

	private void FixedUpdate ()
	{
		if (keyDown)
		{
			// The 0.1 extra turns the flipper just past angleOffset, the window that the lock
			// branches below test against.
			AddForceToFlipper(transform.right, angleOffset + 0.1f);
			keyDown = false;
		}
		else if (keyUp)
		{
			AddForceToFlipper(-transform.right, -(angleOffset + 0.1f));
			keyUp = false;
		}
		else if (Quaternion.Angle(transform.rotation, maxAngleTransform.rotation) <= angleOffset)
		{
			JointLimits angleLimits = hingeJoint.limits;
			// Raising min to the original max pins the hinge at the top of its swing.
			angleLimits.min = initialLimits.max;
			hingeJoint.limits = angleLimits;
			rigidbody.velocity = Vector3.zero;
		}
		else if (Quaternion.Angle(transform.rotation, minAngleTransform.rotation) <= angleOffset)
		{
			JointLimits angleLimits = hingeJoint.limits;
			// Lowering max to the original min pins the hinge at the bottom of its swing.
			angleLimits.max = initialLimits.min;
			hingeJoint.limits = angleLimits;
			rigidbody.velocity = Vector3.zero;
		}
	}

	private void OnCollisionEnter(Collision colHit)
	{
		if (colHit.gameObject.tag == "Ball")
		{
			colHit.gameObject.GetComponent<CrazyBall>().SetPlayerColors(playerID);
		}
	}

	private void AddForceToFlipper(Vector3 direction, float offset)
	{
		hingeJoint.limits = initialLimits;
		Vector3 rotationToDo = transform.eulerAngles;
		rotationToDo.y += offset;
		transform.rotation = Quaternion.Euler(rotationToDo);
		rigidbody.AddForce(direction * flipperForce, ForceMode.Acceleration);
	}
}
