/*
 * Pushes anything tagged Ball that enters the trigger along the pad's backward axis, as an
 * acceleration.
 */
using UnityEngine;

public class BoostPad : MonoBehaviour
{
	[SerializeField]
	float boost = 6000;

	void OnTriggerEnter(Collider colHit)
	{
		if(colHit.tag == "Ball")
		{
			colHit.rigidbody.AddForce(-transform.forward * boost, ForceMode.Acceleration);
		}
	}
}
