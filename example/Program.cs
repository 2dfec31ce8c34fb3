// The start: a console host that builds the game's scenes in code, as the editor would have, and
// plays the engine's part on commands read from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Scenes must be registered before the first LoadLevel, or the Menu scene is unknown and only
	/// an error is logged. The loop ends when standard input closes.
	/// </summary>
	public static void Main()
	{
		Scenes.Register();
		Application.LoadLevel("Menu");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Runs of spaces are collapsed, so a blank or all-space line gives no words and is
			// ignored by Run.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Any failure in a command, such as a bad number, unknown key name or missing object,
			// is printed with its line, and the next line is still read.
			try
			{
				Run(words);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(line + ": " + e.Message);
			}
		}
	}

	static void Run(string[] words)
	{
		// An empty line gives "" and does nothing. A command missing its arguments fails on the
		// array index and lands in Main's catch.
		switch (words.Length == 0 ? "" : words[0])
		{
			case "":
				break;
			case "wait":
				// The invariant culture makes "0.5" parse in any locale. Seconds become frames at
				// 60 a second: "wait 0.5" runs 30 frames, while "wait 0.005" rounds to 0 and runs
				// none.
				Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				// Only labels on active objects are found. After each wait, every enabled one is
				// printed as object name and text.
				foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
				{
					if (label.enabled)
					{
						Console.WriteLine(label.name + ": " + label.text);
					}
				}
				break;
			case "down":
				// Key names are parsed case-sensitively, as in "LeftShift". A numeric string such
				// as "304" also parses. The press only shows in Input on the next frame that a
				// wait runs.
				Engine.Press(Enum.Parse<KeyCode>(words[1]));
				break;
			case "up":
				Engine.Release(Enum.Parse<KeyCode>(words[1]));
				break;
			case "collide":
				Engine.Collide(Find(words[1]), Find(words[2]));
				break;
			case "trigger":
				Engine.Trigger(Find(words[1]), Find(words[2]));
				break;
			case "send":
				// An optional fourth word goes to the method as a string argument. Without one,
				// null is passed.
				Find(words[1]).SendMessage(words[2], words.Length > 3 ? words[3] : null);
				break;
			default:
				throw new ArgumentException("unknown command");
		}
	}

	/// <summary>
	/// GameObject.Find skips inactive objects, so the name must belong to an active object.
	/// Otherwise the throw reaches Main's catch.
	/// </summary>
	static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
}

/// <summary>The scenes Menu and Game, and the resource PersistentSound, built as the editor would have them.</summary>
public static class Scenes
{
	/// <summary>
	/// Each scene is kept as a builder that LoadLevel runs. The sound object is taken out of the
	/// running scene by Prefab, so loading a level, which only kills scene objects, leaves the
	/// resource intact.
	/// </summary>
	public static void Register()
	{
		Engine.Scene("Menu", Menu);
		Engine.Scene("Game", Game);
		GameObject sound = Make("PersistentSound");
		Add<AudioSource>(sound);
		Add<DestroyWithDelay>(sound, "delay", 3f);
		Engine.Resource("PersistentSound", Engine.Prefab(sound));
	}

	static void Menu()
	{
		GameObject mainMenu = Make("MainMenu");
		// The screen starts inactive, and so does its child Play, since activity is checked up the
		// parent chain.
		mainMenu.SetActive(false);
		GameObject play = Make("Play", parent: mainMenu);
		Add<UIButton>(play);
		Add<LoadGame>(play, "levelName", "Game");
		Add<UILabel>(play, "text", "Play");
		GameObject credits = Make("Credits");
		credits.SetActive(false);
		Add<UILabel>(credits, "text", "Made by the developers");
		// The UIController gets both inactive screens and the name of the one to start with.
		Add<UIController>(Make("UI"), "screens", new List<GameObject> { mainMenu, credits }, "initialScreen", "MainMenu");
	}

	static void Game()
	{
		GameObject mainCamera = Make("Main Camera");
		// This tag is what Camera.main looks for.
		mainCamera.tag = "MainCamera";
		mainCamera.transform.position = new Vector3(0, 20, 0);
		// The camera sits 20 above the ground plane, pitched 90 degrees to look straight down.
		// With orthographicSize 10 it sees 20 units in height.
		mainCamera.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
		Add<Camera>(mainCamera, "orthographicSize", 10f);
		Add<UIViewport>(Make("MapCamera"), "topLeft", Make("MapTopLeft", -6, 4).transform, "bottomRight", Make("MapBottomRight", 6, -4).transform, "fullSize", 10f);

		GameObject background = Make("Background");
		Add<Renderer>(background, "material", new Material { name = "Background" });
		Add<BackgroundAnimation>(background, "speed", 0.1f);

		// Each particle object is detached as a prefab, so only its ParticleSystem is handed on.
		ParticleSystem smoke = Particle("Smoke"), sparks = Particle("Sparks"), dust = Particle("Dust");
		// One material is shared by the ball's collider and CrazyBall's normalMat.
		PhysicMaterial normal = new PhysicMaterial { name = "Normal" };
		GameObject ball = Make("Ball");
		ball.tag = "Ball";
		Add<Rigidbody>(ball);
		Add<SphereCollider>(ball, "material", normal);
		Add<AudioSource>(ball);
		Add<Renderer>(ball);
		var colors = new List<PlayerColors>();
		for (int id = 1; id <= 2; id++)
		{
			GameObject glow = Make("Glow" + id, parent: ball);
			// Set works on plain objects too, filling PlayerColors by reflection. Each player's
			// light and trail start disabled on a child of the ball.
			colors.Add(Engine.Set(new PlayerColors(), "playerID", id, "playerMaterial", new Material { name = "Player" + id },
				"playerLight", Add<Light>(glow, "enabled", false), "playerTrail", Add<TrailRenderer>(glow, "enabled", false)));
		}
		CrazyBall ballPrefab = Add<CrazyBall>(ball, "playerColors", colors, "leftGravity", new Vector3(-10, 0, 0), "rightGravity", new Vector3(10, 0, 0),
			"currentOwnerID", 1, "numberOfClones", 2, "fastMat", new PhysicMaterial { name = "Fast" }, "normalMat", normal,
			"hitWallSound", Clip("wall"), "hitPickupSound", Clip("pickup"), "hitFlipperSound", Clip("bounce"), "megaBallFX", Clip("mega"),
			"microBallFX", Clip("micro"), "multiBallFX", Clip("multi"), "fastBallFX", Clip("fast"), "pickupParticle", sparks, "flipperParticle", sparks);
		// This takes the ball and its two glow children out of the scene. CrazyBall's component is
		// kept as ballPrefab for the score entries.
		Engine.Prefab(ball);

		GameObject menuButton = Make("MenuButton");
		Add<UILabel>(menuButton, "text", "Menu");
		Add<LoadGame>(menuButton, "levelName", "Menu");
		var scores = new List<PinballMaster.PlayerScore>();
		for (int id = 1; id <= 2; id++)
		{
			// For example, player 1 gets side -1, so its cannon is at (-9, 6) with yaw 90, and its
			// limits have yaw 60 and 120. Player 2 mirrors this at (9, -6) with yaw 270, between
			// 240 and 300.
			float side = id == 1 ? -1 : 1;
			GameObject cannon = Make("Cannon" + id, 9 * side, -6 * side, 180 + 90 * side);
			Add<PingPongCannon>(cannon, "minAngle", Make("Cannon" + id + "Min", 0, 0, 150 + 90 * side).transform, "maxAngle", Make("Cannon" + id + "Max", 0, 0, 210 + 90 * side).transform);
			scores.Add(Engine.Set(new PinballMaster.PlayerScore(), "scoreLabel", Add<UILabel>(Make("Score" + id)), "scoreText", "Player " + id + ": ", "playerID", id,
				"cannonLocation", cannon.transform, "ballPrefab", ballPrefab, "ballFired", Clip("fire"), "cannonParticle", smoke));

			GameObject flipper = Make("Flipper" + id, 10 * side, 0);
			// The layer comes from TagManager.asset beside the program. It is -1 if the layer is
			// missing.
			flipper.layer = LayerMask.NameToLayer("Flipper");
			Add<Collider>(flipper);
			Add<AudioSource>(flipper, "clip", Clip("flip"));
			Add<PaddleController>(flipper, "playerID", id, "key", id == 1 ? KeyCode.LeftShift : KeyCode.RightShift,
				"maxAngleTransform", Make("Flipper" + id + "Up", 0, 0, 30).transform, "minAngleTransform", Make("Flipper" + id + "Down", 0, 0, -30).transform);
			// GetComponent gives null unless a HingeJoint is already on the flipper. Here only
			// AddComponent's RequireComponent handling for PaddleController could have added one.
			flipper.GetComponent<HingeJoint>().limits = new JointLimits { min = -30, max = 30 };

			// Each dead zone lies 2 units beyond its player's flipper, at x = ±12.
			GameObject deadZone = Make("DeadZone" + id, 12 * side, 0);
			Add<Collider>(deadZone);
			Add<DeadZone>(deadZone, "playerID", id, "ballDestroyed", dust, "sux", Clip("sux"));
		}
		Add<PinballMaster>(Make("Master"), "totalGameTime", 60f, "playerScores", scores, "timeLabel", Add<UILabel>(Make("TimeLabel")), "timeText", "Time: ",
			"gameOverLabel", Add<UILabel>(Make("GameOverLabel")), "scorePenalty", -50, "playerOneWins", Clip("player1wins"), "playerTwoWins", Clip("player2wins"),
			"button", Add<UIButton>(menuButton), "maxBalls", 2);

		Add<Collider>(Make("GravityFieldLeft", -5, 0));
		Add<Collider>(Make("GravityFieldRight", 5, 0));
		GameObject wall = Make("Wall", 0, 8);
		wall.layer = LayerMask.NameToLayer("Ground");
		Add<Collider>(wall);

		Architect.ParticlePositionPair sparksHere = Engine.Set(new Architect.ParticlePositionPair(), "particle", sparks);
		Architect.ParticlePositionPair dustHere = Engine.Set(new Architect.ParticlePositionPair(), "particle", dust);
		var buildings = new List<Building>();
		// Two building prefabs, scaled to heights 1 and 2. Both use the same particle pairs and
		// clips.
		foreach (float height in new[] { 1f, 2f })
		{
			GameObject building = Make("Building");
			building.transform.localScale = new Vector3(1, height, 1);
			Add<Collider>(building);
			buildings.Add(Add<Building>(building, "minorScore", 10, "majorScore", 100, "risingTime", 1f, "destructionTime", 1f, "destructionAmount", 2f,
				"collapse", Clip("collapse"), "doneCollapsing", Clip("rubble"), "ballHit", Clip("hit"), "singleHitParticle", sparksHere, "finalHitParticle", dustHere));
			Engine.Prefab(building);
		}
		Add<Architect>(Make("Architect"), "possibleBuildings", buildings, "randomTime", true, "time1", 3f, "time2", 5f,
			"constructionParticle", dustHere, "demolitionParticle", dustHere);

		GameObject pickup = Make("Pickup");
		pickup.tag = "EffectTrigger";
		Add<Collider>(pickup);
		Add<PickupArchitect>(Make("PickupSpawner", 0, -4), "prefab", Add<Pickup>(pickup, "rotationAxis", new Vector3(0, 90, 0)), "time1", 5f, "time2", 10f);
		Engine.Prefab(pickup);

		GameObject boostPad = Make("BoostPad", 0, 4);
		Add<Collider>(boostPad);
		Add<Renderer>(boostPad, "material", new Material { name = "BoostPad" });
		Add<BoostPad>(boostPad);
		Add<BoostPadRotation>(boostPad);
	}

	/// <summary>
	/// The pose is set before the parent, and the parent setter keeps the world pose. So x and z
	/// are world coordinates on the y = 0 plane even for children.
	/// </summary>
	static GameObject Make(string name, float x = 0, float z = 0, float yaw = 0, GameObject parent = null)
	{
		GameObject made = new GameObject(name);
		made.transform.position = new Vector3(x, 0, z);
		made.transform.rotation = Quaternion.Euler(new Vector3(0, yaw, 0));
		made.transform.parent = parent?.transform;
		return made;
	}

	/// <summary>
	/// Field names are looked up by reflection. A misspelled name makes GetField return null, and
	/// SetValue then throws.
	/// </summary>
	static T Add<T>(GameObject target, params object[] fieldsAndValues) where T : Component => Engine.Set(target.AddComponent<T>(), fieldsAndValues);

	/// <summary>
	/// A length of 1 keeps AudioSource.isPlaying true for one second after Play.
	/// </summary>
	static AudioClip Clip(string name) => new AudioClip { name = name, length = 1 };

	static ParticleSystem Particle(string name)
	{
		GameObject particle = Make(name);
		Add<DestroyWithDelay>(particle, "delay", 1f);
		// Prefab returns the same object, so the ParticleSystem is added to the already detached
		// prefab.
		return Add<ParticleSystem>(Engine.Prefab(particle));
	}
}
