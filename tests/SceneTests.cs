/*
 * Plays the Game and Menu scenes through Engine, which advances time, presses keys and fires
 * triggers and collisions. The tests then check labels, the number of tagged balls, and the
 * console lines that report sounds and errors. The constructor captures the console, registers the
 * scenes, loads Game and runs it for 0.1 s, so every test starts from that moment. Said reads the
 * captured text and clears it, so each check sees only what was printed since the previous read.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Each test plays the Game scene, or the Menu, as the example builds it.</summary>
public class SceneTests
{
	/// <summary>
	/// Receives both standard output and error, so sound lines and logged errors can be searched in
	/// one place.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public SceneTests()
	{
		// The console is redirected before the scene loads, so lines printed while the scene
		// starts are captured too.
		System.Console.SetOut(output);
		System.Console.SetError(output);
		Scenes.Register();
		Application.LoadLevel("Game");
		Engine.Run(0.1f);
	}

	static GameObject Find(string name) => GameObject.Find(name);

	static GameObject Ball => Find("Ball(Clone)");

	static int Balls => GameObject.FindGameObjectsWithTag("Ball").Length;

	static Rigidbody Body(GameObject ball) => ball.GetComponent<Rigidbody>();

	static string Label(string name) => Find(name).GetComponent<UILabel>().text;

	string Said()
	{
		string said = output.ToString();
		// Clearing after each read keeps earlier output from satisfying a later Contains or
		// DoesNotContain.
		output.GetStringBuilder().Clear();
		return said;
	}

	[Fact]
	public void MatchFiresCountsDownEndsAndSpaceStartsANewOne()
	{
		Assert.Equal(2, Balls);
		// After the constructor's 0.1 s the timer reads 59.90, so a match lasts 60 s.
		Assert.Equal("Time: 59.90", Label("TimeLabel"));
		// One point for player 1 decides the winner, so the end of the match must play player 1's
		// win sound.
		PinballMaster.Instance.IncrementScore(1, 10);
		Engine.Run(60);
		Assert.Equal(0, Balls);
		Assert.Equal("Time: 0.00", Label("TimeLabel"));
		Assert.True(Find("GameOverLabel").GetComponent<UILabel>().enabled);
		Assert.Equal("Press space to play again!", Label("GameOverLabel"));
		Assert.NotNull(Find("MenuButton"));
		Assert.Contains("sound player1wins from PersistentSound(Clone)", Said());
		Engine.Press(KeyCode.Space);
		Engine.Run(0.1f);
		Assert.Equal("Player 1: 0", Label("Score1"));
		Assert.Equal(2, Balls);
		Assert.Null(Find("MenuButton"));
	}

	[Fact]
	public void LostBallCostsThePenaltyAndIsRefiredFromThatPlayersCannon()
	{
		GameObject lost = Ball;
		// The score is 100 and the dead zone costs 50, which leaves 50.
		PinballMaster.Instance.IncrementScore(1, 100);
		Engine.Trigger(lost, Find("DeadZone1"));
		Assert.Equal("Player 1: 50", Label("Score1"));
		Engine.Run(0.1f);
		Assert.True(lost == null);
		Assert.Equal(2, Balls);
		Assert.Contains("sound fire", Said());
		// The refired ball is the second tagged ball, and its z matches Cannon1, the cannon of the
		// player who lost the ball.
		Assert.Equal(Find("Cannon1").transform.position.z, GameObject.FindGameObjectsWithTag("Ball")[1].transform.position.z, 0);
	}

	[Fact]
	public void FlipperKeyTurnsItUpAndItsHitGivesTheBallItsPlayersColours()
	{
		Transform flipper = Find("Flipper2").transform, up = Find("Flipper2Up").transform;
		// Angle to the raised pose before the key press. A smaller angle afterwards shows the
		// flipper moved up.
		float before = Quaternion.Angle(flipper.rotation, up.rotation);
		Engine.Press(KeyCode.RightShift);
		Engine.Run(0.1f);
		Assert.Contains("sound flip from Flipper2", Said());
		Assert.True(Quaternion.Angle(flipper.rotation, up.rotation) < before);
		Engine.Collide(flipper.gameObject, Ball);
		Assert.Equal("Player2", Ball.GetComponent<Renderer>().material.name);
		Assert.True(Find("Glow2").GetComponent<Light>().enabled && Find("Glow2").GetComponent<TrailRenderer>().enabled);
		Assert.False(Find("Glow1").GetComponent<Light>().enabled || Find("Glow1").GetComponent<TrailRenderer>().enabled);
	}

	[Fact]
	public void BallFollowsTheLeftGravityAndSoundsOnTheWall()
	{
		float before = Body(Ball).velocity.x;
		Engine.Trigger(Ball, Find("GravityFieldLeft"));
		Engine.Run(1);
		// One second in the left field lowers x velocity by 10, so the field accelerates the ball
		// at 10 units per second squared.
		Assert.Equal(before - 10, Body(Ball).velocity.x, 2);
		Engine.Collide(Ball, Find("Wall"));
		Assert.Contains("sound wall from Ball(Clone)", Said());
	}

	[Fact]
	public void PickupEffectsTakeEffectAndWearOffAfterTheirTimers()
	{
		GameObject ball = Ball;
		Vector3 scale = ball.transform.localScale;
		ball.SendMessage("MegaBall");
		// MegaBall multiplies the scale by 5 for 10 s. MicroBall divides it by 2.5 and sets the
		// collider radius to 1.25. A MegaBall taken during MicroBall gives radius 0.5, and once
		// the timer ends both scale and radius are back to normal.
		Assert.Equal(scale * 5, ball.transform.localScale);
		Engine.Run(10.1f);
		Assert.Equal(scale, ball.transform.localScale);
		ball.SendMessage("MicroBall");
		Assert.Equal((scale / 2.5f, 1.25f), (ball.transform.localScale, ball.GetComponent<SphereCollider>().radius));
		ball.SendMessage("MegaBall");
		Assert.Equal(0.5f, ball.GetComponent<SphereCollider>().radius);
		Engine.Run(10.1f);
		Assert.Equal((scale, 0.5f), (ball.transform.localScale, ball.GetComponent<SphereCollider>().radius));
		ball.SendMessage("FastBall");
		// FastBall swaps the physic material to Fast for 3 s.
		Assert.Equal("Fast", ball.GetComponent<Collider>().material.name);
		Engine.Run(3.1f);
		Assert.Equal("Normal", ball.GetComponent<Collider>().material.name);
		ball.SendMessage("MegaBall");
		ball.SendMessage("MultiBall");
		// MultiBall adds two balls to the existing two. After the Mega timer every ball is back to
		// the base scale, including the new ones.
		Assert.Equal(4, Balls);
		Engine.Run(10.1f);
		Assert.All(GameObject.FindGameObjectsWithTag("Ball"), each => Assert.Equal(scale, each.transform.localScale));
	}

	[Fact]
	public void PickupAppearsWithinItsDelaySpinsAndComesBackAfterItIsTaken()
	{
		// At 4.9 s of play no pickup exists yet, and by 10.1 s one does.
		Engine.Run(4.8f);
		Assert.Null(Find("Pickup(Clone)"));
		Engine.Run(5.2f);
		GameObject pickup = Find("Pickup(Clone)");
		Quaternion turn = pickup.transform.rotation;
		Engine.Run(0.5f);
		// A 45° turn in 0.5 s is a spin of 90° per second.
		Assert.Equal(45, Quaternion.Angle(turn, pickup.transform.rotation), 0);
		Engine.Trigger(Ball, pickup);
		Engine.Run(0.1f);
		Assert.True(pickup == null);
		Engine.Run(10);
		Assert.NotNull(Find("Pickup(Clone)"));
	}

	[Fact]
	public void BuildingRisesScoresHitsByTheirSpeedFallsAndRisesAgain()
	{
		// The building rises for about 1 s, ending with y between -0.1 and 0.
		Engine.Run(1.1f);
		GameObject building = Find("Building(Clone)");
		Assert.InRange(building.transform.position.y, -0.1f, 0);
		Body(Ball).velocity = new Vector3(80, 0, 0);
		Engine.Collide(Ball, building);
		// A hit at speed 80 scores 10. A hit at speed 100 scores 110 more, for 120 in all. The
		// building then falls within 1.1 s with the rubble sound and is back within 5 s.
		Assert.Equal("Player 1: 10", Label("Score1"));
		Body(Ball).velocity = new Vector3(100, 0, 0);
		Engine.Collide(Ball, building);
		Assert.Equal("Player 1: 120", Label("Score1"));
		Engine.Run(1.1f);
		Assert.True(building == null);
		Assert.Contains("sound rubble", Said());
		Engine.Run(5);
		Assert.NotNull(Find("Building(Clone)"));
	}

	[Fact]
	public void BoostPadPushesTheBallAlongItsBack()
	{
		Vector3 velocity = Body(Ball).velocity, back = -Find("BoostPad").transform.forward;
		Engine.Trigger(Ball, Find("BoostPad"));
		Engine.Run(0.05f);
		// Within 0.05 s the pad adds 120 to the velocity along its backward direction.
		Assert.True(Vector3.Distance(velocity + back * 120, Body(Ball).velocity) < 0.01f);
	}

	[Fact]
	public void CannonTurnsToOneAngleAtItsRateThenBack()
	{
		Transform cannon = Find("Cannon1").transform;
		float yaw = cannon.eulerAngles.y;
		Engine.Run(1);
		// The cannon turns 10° per second.
		Assert.Equal(yaw + 10, cannon.eulerAngles.y, 1);
		Engine.Run(3);
		// Up to the max angle (yaw + 30) in 2 s, then 1 s back toward the min.
		Assert.InRange(cannon.eulerAngles.y, yaw + 16, yaw + 19);
	}

	[Fact]
	public void BackgroundAndBoostPadScrollAndThePadSpins()
	{
		Material background = Find("Background").GetComponent<Renderer>().material;
		Transform pad = Find("BoostPad").transform;
		float offset = background.mainTextureOffset.x;
		Quaternion turn = pad.rotation;
		Engine.Run(1);
		// The background scrolls 0.1 per second in x. The pad scrolls -0.5 per second in y and
		// spins 60° per second.
		Assert.Equal(offset + 0.1f, background.mainTextureOffset.x, 3);
		Assert.Equal(Time.time * -0.5f, pad.GetComponent<Renderer>().material.mainTextureOffset.y, 3);
		Assert.Equal(60, Quaternion.Angle(turn, pad.rotation), 1);
	}

	[Fact]
	public void MenuShowsTheTopScreenOnlyAndTellsOfEachChange()
	{
		Application.LoadLevel("Menu");
		Engine.Run(0.1f);
		UIController ui = UIController.Instance;
		var events = new List<string>();
		ui.OnScreenOpened += screen => events.Add("opened " + screen);
		ui.OnScreenClosed += screen => events.Add("closed " + screen);
		Assert.NotNull(Find("MainMenu"));
		// Opening Credits hides MainMenu but keeps it on the stack. Closing fires the closed event
		// for Credits and then the opened event for the uncovered MainMenu.
		Find("UI").SendMessage("Open", "Credits");
		Assert.Null(Find("MainMenu"));
		Assert.True(ui.IsOnActiveStack("MainMenu") && ui.IsOnActiveStack("Credits"));
		Find("UI").SendMessage("CloseScreen");
		Assert.NotNull(Find("MainMenu"));
		Assert.Null(Find("Credits"));
		Assert.False(ui.IsOnActiveStack("Credits"));
		Assert.Equal(new[] { "opened Credits", "closed Credits", "opened MainMenu" }, events);
	}

	[Fact]
	public void MapCameraFollowsItsCorners()
	{
		Camera map = Find("MapCamera").GetComponent<Camera>();
		// Invariant culture keeps the decimal point the same on every machine.
		string View() => string.Create(CultureInfo.InvariantCulture, $"{map.rect.x:F3} {map.rect.y:F3} {map.rect.width:F3} {map.rect.height:F3} {map.orthographicSize:F2}");
		Assert.Equal("0.275 0.300 0.450 0.400 4.00", View());
		// Moving MapTopLeft to (-6, 0, 7) raises the viewport height from 0.40 to 0.55 and the
		// orthographic size from 4 to 5.5.
		Find("MapTopLeft").transform.position = new Vector3(-6, 0, 7);
		Engine.Run(0.1f);
		Assert.Equal("0.275 0.300 0.450 0.550 5.50", View());
	}

	[Fact]
	public void PlayLoadsTheGameAndMenuButtonTheMenu()
	{
		Application.LoadLevel("Menu");
		Engine.Run(0.1f);
		// Play swaps the Menu for the Game. Once the 60 s match is over, MenuButton swaps back.
		Find("Play").SendMessage("Load");
		Assert.NotNull(Find("Master"));
		Assert.Null(Find("UI"));
		Engine.Run(60.1f);
		Find("MenuButton").SendMessage("Load");
		Assert.NotNull(Find("UI"));
		Assert.Null(Find("Master"));
	}

	[Fact]
	public void ParticleGoesAfterItsDelayNotBefore()
	{
		GameObject smoke = Find("Smoke(Clone)");
		// The smoke survives 0.8 s more and is gone after a further 0.2 s.
		Engine.Run(0.8f);
		Assert.False(smoke == null);
		Engine.Run(0.2f);
		Assert.True(smoke == null);
	}

	[Fact]
	public void ScoreStaysAtZeroAndATieGoesToPlayerTwo()
	{
		// A loss at zero does not push the score below zero, and a 0–0 tie plays player 2's win
		// sound.
		Engine.Trigger(Ball, Find("DeadZone1"));
		Assert.Equal("Player 1: 0", Label("Score1"));
		Engine.Run(60);
		Assert.Contains("sound player2wins", Said());
	}

	[Fact]
	public void NoRefireWhileMoreThanMaxBallsExist()
	{
		// MultiBall makes four balls. Losing one leaves three and fires no replacement.
		Ball.SendMessage("MultiBall");
		Engine.Trigger(Ball, Find("DeadZone1"));
		Engine.Run(0.1f);
		Assert.Equal(3, Balls);
	}

	[Fact]
	public void RisingBuildingTakesNoHitsAndSlowHitsScoreWithoutDamage()
	{
		GameObject building = Find("Building(Clone)");
		// While the building is still rising, a hit scores nothing.
		Engine.Collide(Ball, building);
		Assert.Equal("Player 1: 0", Label("Score1"));
		Engine.Run(1.1f);
		// Each hit at speed 40 scores 10, so four hits make 40, and the building still stands.
		Body(Ball).velocity = new Vector3(40, 0, 0);
		for (int i = 0; i < 4; i++)
		{
			Engine.Collide(Ball, building);
		}
		Engine.Run(1.1f);
		Assert.Equal("Player 1: 40", Label("Score1"));
		Assert.False(building == null);
	}

	[Fact]
	public void InspectorKeepsBothBuildingTimesAboveZero()
	{
		// Engine.Set assigns the private fields by name. Reading them back shows that 0 and -1
		// both end up as 0.1.
		Building building = Engine.Set(new GameObject("Building").AddComponent<Building>(), "risingTime", 0f, "destructionTime", -1f);
		float Time(string name) => (float)typeof(Building).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(building);
		Assert.Equal((0.1f, 0.1f), (Time("risingTime"), Time("destructionTime")));
	}

	[Fact]
	public void SizeEffectNeverStacksOnItself()
	{
		GameObject ball = Ball;
		Vector3 scale = ball.transform.localScale;
		ball.SendMessage("MegaBall");
		// Thirty events while enlarged must never play the mega sound, and never the micro sound
		// while shrunk. The "none" text is only searched for at base size.
		for (int i = 0; i < 30; i++)
		{
			float size = ball.transform.localScale.magnitude;
			Said();
			ball.SendMessage("EventReceived");
			Assert.DoesNotContain(size > scale.magnitude ? "sound mega" : size < scale.magnitude ? "sound micro" : "none", Said());
		}
	}

	[Fact]
	public void MenuLogsUnknownScreensAndClosingWithNoneOpen()
	{
		Application.LoadLevel("Menu");
		Engine.Run(0.1f);
		UIController ui = UIController.Instance;
		// An unknown screen id is logged as an error and is not pushed. Of the two closes, at
		// least one finds no active screen, which the log reports.
		ui.Open("Options");
		Assert.False(ui.IsOnActiveStack("Options"));
		ui.CloseScreen();
		ui.CloseScreen();
		string errors = Said();
		Assert.Contains("The controller does not contain a definition for the set ID.", errors);
		Assert.Contains("Returning false.", errors);
		Assert.Contains("There's no screens currently active!!!", errors);
	}
}
