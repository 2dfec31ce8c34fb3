/*
 * Keeps a pickup cycle going at its own position: Start and each collection schedule SpawnPickup
 * after a delay, and each spawn registers this object so that collection calls back here.
 */
using UnityEngine;

public class PickupArchitect : MonoBehaviour 
{
	[SerializeField]
	private Pickup prefab;
	[SerializeField]
	private bool randomTime = true;
	[SerializeField]
	private float time1 = 10.0f;
	[SerializeField]
	private float time2 = 20.0f;

	private void Start()
	{
		PickupCollected();
	}

	public void PickupCollected()
	{
		// A float Range between time1 and time2, for example 10 to 20 seconds, or exactly time1
		// when randomTime is off.
		float timeToDelay = randomTime ? Random.Range(time1, time2) : time1;
		Invoke("SpawnPickup", timeToDelay);
	}

	public void SpawnPickup()
	{
		if (audio != null)
		{
			audio.Play();
		}
		Pickup newPickup = (Pickup)Instantiate(prefab, transform.position, Quaternion.identity);
		newPickup.SetOwner(this);
	}
}
