/*
 * Runs a timed two-player match. NewGame resets the scores, fires one ball per player and starts
 * the countdown. Update counts down and plays a warning under five seconds; at zero it removes
 * every ball, shows the game-over label and button, and plays the winner's clip. While no game is
 * active, space starts a new one. Dead zones call BallLost to apply the penalty and refire, as
 * long as the ball count allows.
 */
using UnityEngine;
using System.Collections.Generic;

public class PinballMaster : Singleton<PinballMaster>
{
	#region Member Variables

	[SerializeField]
	private float totalGameTime;
	private float gameTime;
	[SerializeField]
	private bool gameActive;
	[SerializeField]
	private List<PlayerScore> playerScores;
	[SerializeField]
	private UILabel timeLabel;
	[SerializeField]
	private string timeText;
	[SerializeField]
	private UILabel gameOverLabel;
	[SerializeField]
	private string gameOverText = "Press space to play again!";
	[SerializeField]
	private int scorePenalty;
	[SerializeField]
	private AudioClip playerOneWins;
	[SerializeField]
	private AudioClip playerTwoWins;
	[SerializeField]
	private UIButton button;
	[SerializeField]
	private int maxBalls = 2;

	private bool playedFiveSound;

	#endregion
	#region Main

	private void Start()
	{
		NewGame();
	}

	private void Update()
	{
		if (gameActive)
		{
			// Unscaled time, so changing the time scale doesn't change how long a match lasts.
			gameTime -= Time.unscaledDeltaTime;
			if (gameTime < 5.0f && !playedFiveSound)
			{
				playedFiveSound = true;
				if (audio != null)
				{
					audio.Play();
				}
			}
			if (gameTime <= 0)
			{
				GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
				for (int i = 0; i < balls.Length; i++)
				{
					Destroy(balls[i]);
				}
				gameActive = false;
				gameTime = 0;
				gameOverLabel.text = gameOverText;
				gameOverLabel.enabled = true;
				button.gameObject.SetActive(true);
				GameObject persistentSound = (GameObject)Instantiate(Resources.Load("PersistentSound"));
				// Compares the first two entries only; a tie plays playerTwoWins.
				persistentSound.audio.clip = playerScores[0].Score > playerScores[1].Score ? playerOneWins : playerTwoWins;
				persistentSound.audio.Play();
			}
			// Two decimals, so 3.14159 shows as 3.14; after the timeout it shows 0.00.
			timeLabel.text = timeText + gameTime.ToString("F2");
		}
		else if (Input.GetKeyDown(KeyCode.Space))
		{
			NewGame();
		}
	}

	#endregion
	#region Functionality

	public void IncrementScore(int playerID, int score)
	{
		// An unknown player ID is ignored.
		PlayerScore player = playerScores.Find(ps => ps.PlayerID == playerID);
		if (player == null)
		{
			return;
		}
		player.AddScore(score);
	}

	public void BallLost(int playerID)
	{
		PlayerScore player = playerScores.Find(ps => ps.PlayerID == playerID);
		if (player == null)
		{
			return;
		}
		player.AddScore(scorePenalty);
		// The lost ball still counts here, because Destroy takes effect at the end of the frame;
		// with maxBalls at 2 and two balls in play, the player still gets a new one.
		if (FindObjectsOfType(typeof(CrazyBall)).Length <= maxBalls)
		{
			player.FireBall();
		}
	}

	private void NewGame()
	{
		playerScores.ForEach(sc => sc.ResetScore());
		playerScores.ForEach(sc => sc.FireBall());
		gameTime = totalGameTime;
		gameActive = true;
		playedFiveSound = false;
		gameOverLabel.enabled = false;
		button.gameObject.SetActive(false);
	}

	#endregion
	#region Helpers

	[System.Serializable]
	public class PlayerScore
	{
		#region Fields
		[SerializeField]
		private UILabel scoreLabel;
		[SerializeField]
		private string scoreText;
		[SerializeField]
		private int playerID;
		[SerializeField]
		private Transform cannonLocation;
		[SerializeField]
		private CrazyBall ballPrefab;
		[SerializeField]
		private AudioClip ballFired;
		[SerializeField]
		private ParticleSystem cannonParticle;
		[SerializeField]
		private float cannonForce = 4000.0f;

		private int score;
		#endregion
		#region Properties

		public int PlayerID
		{
			get
			{
				return playerID;
			}
		}

		public int Score
		{
			get
			{
				return score;
			}
		}

		#endregion
		#region Functionality

		/// <summary>
		/// The score never drops below zero: 3 plus -5 gives 0.
		/// </summary>
		public void AddScore(int amount)
		{
			score += amount;
			if (score < 0)
			{
				score = 0;
			}
			scoreLabel.text = scoreText + score;
		}

		public void FireBall()
		{
			if (ballFired != null)
			{
				GameObject persistentSound = (GameObject)Instantiate(Resources.Load("PersistentSound"));
				persistentSound.audio.clip = ballFired;
				persistentSound.audio.Play();
			}
			CrazyBall ball = (CrazyBall)Instantiate(ballPrefab, cannonLocation.position, Quaternion.identity);
			// Acceleration mode ignores the ball's mass.
			ball.rigidbody.AddForce(cannonLocation.forward * cannonForce, ForceMode.Acceleration);
			if (cannonParticle != null)
			{
				ParticleSystem particle = (ParticleSystem)Instantiate(cannonParticle, cannonLocation.position + cannonLocation.forward, Quaternion.identity);
				// Parented so the flash follows the cannon.
				particle.transform.parent = cannonLocation;
			}
		}

		public void ResetScore()
		{
			score = 0;
			scoreLabel.text = scoreText + score;
		}
		#endregion
	}
	#endregion
}
