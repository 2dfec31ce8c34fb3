/*
 * Drives one pinball ball. Each physics step pushes it with the gravity vector set by the last
 * gravity field it entered, and hits on walls, flippers and pickups play sounds and spawn
 * particles. Collecting a pickup applies one random effect: enlarge, shrink, clone, or switch to a
 * fast physics material. Each timed effect schedules NormalBall to restore scale, collider radius
 * and material. Paddles call SetPlayerColors to give the ball to a player, which swaps its
 * material, light and trail. Start has to run before any effect, because it captures the scale
 * that the effects work from.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrazyBall : MonoBehaviour 
{
	[SerializeField]
	private List<PlayerColors> playerColors;
	[SerializeField]
	private Vector3 leftGravity;
	[SerializeField]
	private Vector3 rightGravity;
	private Vector3 currentGravity;
	[SerializeField]
	private int currentOwnerID;
	private TrailRenderer currentTrail;
	private Light currentLight;
	private Vector3 originalScale;
	[SerializeField]
	private int numberOfClones;
	[SerializeField]
	private PhysicMaterial fastMat;
	[SerializeField]
	private PhysicMaterial normalMat;

	[SerializeField]
	private float megaBallTimer = 10.0f; 
	[SerializeField]
	private float megaBallMultiplier = 5.0f; 
	[SerializeField]
	private float microBallTimer = 10.0f; 
	[SerializeField]
	private float microBallMultiplier = 2.5f; 
	[SerializeField]
	private float fastDuration = 3.0f; 

	/// <summary>
	/// Shared by every ball and built once, by the first Start that finds it null.
	/// </summary>
	private static List<string> possibleEffects;

	[SerializeField]
	private AudioClip hitWallSound;
	[SerializeField]
	private AudioClip hitPickupSound;
	[SerializeField]
	private AudioClip hitFlipperSound;
	[SerializeField]
	private AudioClip megaBallFX;
	[SerializeField]
	private AudioClip microBallFX;
	[SerializeField]
	private AudioClip multiBallFX;
	[SerializeField]
	private AudioClip fastBallFX;

	[SerializeField]
	private ParticleSystem pickupParticle;
	[SerializeField]
	private ParticleSystem flipperParticle;

	public int CurrentOwnerID
	{
		get
		{
			return currentOwnerID;
		}
	}

	private void Start()
	{
		if (possibleEffects == null)
		{
			possibleEffects = new List<string>()
			{
				"MegaBall",
				"MicroBall",
				"MultiBall",
				"FastBall"
			};
		}
		// MultiBall sets a clone's originalScale right after Instantiate, before the clone's Start
		// runs, so this check keeps that value instead of taking the clone's resized scale as the
		// original.
		if (originalScale == Vector3.zero)
		{
			originalScale = transform.localScale;
		}
		// The owner is parked on a sentinel so that SetPlayerColors' early return doesn't skip the
		// serialized owner; with ID 1 set in the inspector, it would otherwise compare 1 to 1 and
		// apply no colors.
		int tempID = currentOwnerID;
		currentOwnerID = -9999999;
		SetPlayerColors(tempID);
	}

	private void FixedUpdate()
	{
		// Zero until the ball first enters a gravity field, then reapplied every fixed step.
		rigidbody.AddForce(currentGravity);
	}

	private void OnTriggerEnter(Collider colHit)
	{
		// Gravity fields are matched by object name, and pickups by tag.
		if (colHit.name == "GravityFieldLeft")
		{
			currentGravity = leftGravity;
		}
		else if (colHit.name == "GravityFieldRight")
		{
			currentGravity = rightGravity;
		}
		else if (colHit.tag == "EffectTrigger")
		{
			if (audio != null && hitPickupSound != null)
			{
				audio.clip = hitPickupSound;
				audio.Play();
			}
			// Expects every EffectTrigger object to carry a Pickup, whose owner is then told to
			// schedule the next spawn.
			colHit.GetComponent<Pickup>().Collected();
			if (pickupParticle != null)
			{
				Instantiate(pickupParticle, transform.position, Quaternion.identity);
			}
			EventReceived();
		}
	}

	private void OnCollisionEnter(Collision colHit)
	{
		if (colHit.gameObject.layer == LayerMask.NameToLayer("Ground"))
		{
			if (audio != null && hitWallSound != null)
			{
				audio.clip = hitWallSound;
				audio.Play();
			}
		}
		else if (colHit.gameObject.layer == LayerMask.NameToLayer("Flipper"))
		{
			if (audio != null && hitFlipperSound != null)
			{
				audio.clip = hitFlipperSound;
				audio.Play();
			}
			if (flipperParticle != null)
			{
				Instantiate(flipperParticle, transform.position, Quaternion.identity);
			}
		}
	}

	/// <summary>
	/// Turns off the previous light and trail before turning on the new owner's, so only one set is
	/// lit at a time.
	/// </summary>
	public void SetPlayerColors(int playerID)
	{
		if (currentOwnerID == playerID)
		{
			return;
		}
		// Throws if no entry matches playerID, because Find then returns an empty entry whose
		// light is null.
		PlayerColors currentColors = playerColors.Find(pc => pc.PlayerID == playerID);
		renderer.material = currentColors.PlayerMat;
		if (currentLight != null)
		{
			currentLight.enabled = false;
		}
		currentLight = currentColors.PlayerLight;
		currentLight.enabled = true;
		if (currentTrail != null)
		{
			currentTrail.enabled = false;
		}
		currentTrail = currentColors.PlayerTrail;
		currentTrail.enabled = true;
		currentOwnerID = playerID;
	}

	/// <summary>
	/// Redraws MegaBall while the ball is already larger than the original and MicroBall while it
	/// is already smaller, so a size effect can't stack; MultiBall and FastBall are always
	/// accepted, so the loop ends.
	/// </summary>
	private void EventReceived()
	{
		string effect = string.Empty;
		while (true)
		{
			effect = possibleEffects.GetRandomElement();
			if (effect == "MegaBall" && transform.localScale.magnitude > originalScale.magnitude)
			{
				continue;
			}
			if (effect == "MicroBall" && transform.localScale.magnitude < originalScale.magnitude)
			{
				continue;
			}
			break;
		}
		switch (effect)
		{
			case "MegaBall":
				MegaBall();
				break;
			case "MicroBall":
				MicroBall();
				break;
			case "MultiBall":
				MultiBall();
				break;
			case "FastBall":
				FastBall();
				break;
			case "InverseColor":
				InverseColor();
				break;
			case "ExplosiveBall":
				ExplosiveBall();
				break;
			default:
				break;
		}
	}

	private void MegaBall()
	{
		// Scaled from originalScale rather than the current scale, so repeated effects don't
		// compound; with a multiplier of 5, a scale of (1,1,1) becomes (5,5,5).
		transform.localScale = originalScale * megaBallMultiplier;
		// Undoes MicroBall's enlarged radius, which would otherwise grow with the mega scale.
		GetComponent<SphereCollider>().radius = 0.5f;
		if (megaBallFX != null)
		{
			GameObject persistentSound = (GameObject)Instantiate(Resources.Load("PersistentSound"));
			persistentSound.audio.clip = megaBallFX;
			persistentSound.audio.Play();
		}

		// Drops any pending reset so that the new effect runs for its full timer.
		if (IsInvoking("NormalBall"))
		{
			CancelInvoke("NormalBall");
		}
		Invoke("NormalBall", megaBallTimer);
	}

	private void MicroBall()
	{
		transform.localScale = originalScale / microBallMultiplier;
		// The radius grows by the same factor the scale shrinks by, so the world-space collider
		// stays the same size: with a multiplier of 2.5, scale 1 becomes 0.4 and the radius
		// becomes 1.25, giving 0.4 × 1.25 = 0.5.
		GetComponent<SphereCollider>().radius = 0.5f * microBallMultiplier;
		if (microBallFX != null)
		{
			GameObject persistentSound = (GameObject)Instantiate(Resources.Load("PersistentSound"));
			persistentSound.audio.clip = microBallFX;
			persistentSound.audio.Play();
		}

		if (IsInvoking("NormalBall"))
		{
			CancelInvoke("NormalBall");
		}
		Invoke("NormalBall", microBallTimer);
	}

	private void MultiBall()
	{
		if (multiBallFX != null)
		{
			GameObject persistentSound = (GameObject)Instantiate(Resources.Load("PersistentSound"));
			persistentSound.audio.clip = multiBallFX;
			persistentSound.audio.Play();
		}
		for (int i = 0; i < numberOfClones; i++)
		{
			// Each clone copies the ball's current state and sits i+1 units along world forward,
			// so clones don't overlap each other or the source.
			CrazyBall ball = (CrazyBall)Instantiate(this, transform.position + Vector3.forward * (i + 1), transform.rotation);
			// Only needed while the ball is resized; otherwise the clone's own Start captures the
			// correct scale.
			if (transform.localScale.magnitude > originalScale.magnitude || transform.localScale.magnitude < originalScale.magnitude)
			{
				ball.originalScale = originalScale;
			}
			// Instantiate copies the effect but not its pending reset, so the clone gets a full timer
			// of its own.
			if (IsInvoking("NormalBall"))
			{
				// The fast material selects fastDuration; otherwise the clone gets the mega timer
				// if it is larger and the micro timer if it is smaller.
				ball.Invoke("NormalBall", collider.material == fastMat ? fastDuration : (transform.localScale.magnitude > originalScale.magnitude ? megaBallTimer : microBallTimer));
			}
			// Clones leave at the source ball's velocity.
			ball.rigidbody.velocity = rigidbody.velocity;
		}
	}

	private void FastBall()
	{
		if (fastBallFX != null)
		{
			GameObject persistentSound = (GameObject)Instantiate(Resources.Load("PersistentSound"));
			persistentSound.audio.clip = fastBallFX;
			persistentSound.audio.Play();
		}
		collider.material = fastMat;
		// NormalBall also restores scale and radius, so this reset ends any resize still running.
		Invoke("NormalBall", fastDuration);		
	}

	private void InverseColor()
	{

	}

	private void ExplosiveBall()
	{

	}

	/// <summary>
	/// Restores scale, collider radius and material together, whichever effect scheduled it.
	/// </summary>
	private void NormalBall()
	{
		transform.localScale = originalScale;
		GetComponent<SphereCollider>().radius = 0.5f;
		collider.material = normalMat;
	}
}
