/*
 * A spinning collectible that rotates by rotationAxis degrees per second; when collected, it tells
 * its spawner to schedule the next one and destroys itself.
 */
using UnityEngine;

public class Pickup : MonoBehaviour 
{
	[SerializeField]
	private Vector3 rotationAxis;

	private PickupArchitect owner;

	private void Update()
	{
		transform.eulerAngles += rotationAxis * Time.deltaTime;
	}

	public void SetOwner(PickupArchitect newOwner)
	{
		owner = newOwner;
	}

	public void Collected()
	{
		// SetOwner must have been called first, as PickupArchitect does on spawn.
		owner.PickupCollected();
		Destroy(gameObject);
	}
}
