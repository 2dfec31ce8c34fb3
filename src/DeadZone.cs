/*
 * Ball drain for one player's side: when a ball enters, it reports the loss to PinballMaster,
 * which applies the penalty and may fire a new ball, then plays sounds, spawns an effect and
 * destroys the ball.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour 
{
	[SerializeField]
	private int playerID;
	[SerializeField]
	private ParticleSystem ballDestroyed;
	[SerializeField]
	private AudioClip sux;

	private void OnTriggerEnter(Collider colHit)
	{
		if (colHit.tag == "Ball")
		{
			PinballMaster.Instance.BallLost(playerID);

			if (audio != null)
			{
				audio.Play();
			}

			// The integer Range excludes its maximum, so it draws 1 to 5 and the clip plays on one
			// draw in five.
			if (Random.Range(1,6) >= 5)
			{
				GameObject persistentSound = (GameObject)Instantiate(Resources.Load("PersistentSound"));
				persistentSound.audio.clip = sux;
				persistentSound.audio.Play();
			}

			if (ballDestroyed != null)
			{
				Instantiate(ballDestroyed, colHit.transform.position, Quaternion.identity);
			}

			Destroy(colHit.gameObject);
		}
	}
}
