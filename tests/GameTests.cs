/*
 * Each test drives the game the way the console host does, through Program.Setup and Program.Step
 * lines, then checks the live scene, component fields, PlayerPrefs and the text written to
 * standard output. The engine's state is static and shared, so a test starts with Setup, which
 * clears and reloads the scene. The constructor's redirected output turns each played sound into a
 * countable "sound:" line. Play passes the title level with one click and returns the new Player
 * for the test to adjust before any further frames run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test plays the levels as example/ builds them, through the player's input lines and the engine's frames.
public class GameTests {

	/// <summary>
	/// xUnit builds a fresh instance per test, so each test counts only the sounds it caused.
	/// </summary>
	readonly StringWriter output = new StringWriter (); // the sounds played

	public GameTests () {
		System.Console.SetOut (output);
		// Quit is static and Setup leaves it alone; left set, Step would run no frames at all.
		Engine.quit = false;
	}

	/// <summary>
	/// The click's frame asks for level 1 and the engine swaps scenes at the end of that frame, so
	/// the Player already exists when Step returns.
	/// </summary>
	static Player Play (bool gyro = false) {
		Program.Setup (gyro);
		Program.Step ("click 240");
		return GameObject.Find ("Player").GetComponent<Player> ();
	}

	// A copy of the game's prefab of that name, dy below the player.
	static GameObject Spawn (string name, float dy, bool moving = false) {
		Generate generate = Camera.main.GetComponent<Generate> ();
		// There are two NormalWall prefabs, a fixed one 3 wide and a moving one 2 wide, so the
		// MovingObstacle check picks between them; prefabs are not in the scene, so Find could not
		// reach them.
		GameObject prefab = generate.obstacles.Concat (generate.hardObstacles).First (o => o.name == name && (o.GetComponent<MovingObstacle> () != null) == moving);
		Vector3 p = GameObject.Find ("Player").transform.position;
		// The copy enters the scene with a "(Clone)" name, which Spawned relies on; z plays no
		// part in Overlap.
		return (GameObject)Object.Instantiate (prefab, new Vector3 (p.x, p.y + dy, 1), Quaternion.identity);
	}

	static GameObject[] Spawned () {
		// The scene keeps the order things were added in, so this array is in spawn order.
		return Engine.scene.Where (g => g.name.EndsWith ("(Clone)")).ToArray ();
	}

	int Heard (AudioClip clip) {
		return output.ToString ().Split ('\n').Count (line => line == "sound: " + clip.name);
	}

	[Fact]
	public void TitleStartsTheGameOnAClickOrATap () {
		foreach (string press in new[] { "click 240", "tap 240" }) {
			Program.Setup (false);
			Program.Step ("wait 1");
			Assert.Null (GameObject.Find ("Player"));
			Program.Step (press);
			Assert.Equal (1, Engine.level);
			Assert.NotNull (GameObject.Find ("Player"));
		}
	}

	[Fact]
	public void MouseAndTouchSteerWithinTheBounds () {
		Player p = Play ();
		// This is the distance covered in one 0.02 physics step at moveSpeed.
		float step = p.moveSpeed * 0.02f;
		Program.Step ("hold 400 5");
		// Five held frames give four steps: Physics runs before Update in each frame, so a
		// velocity set during Update moves the body only on the next frame.
		Assert.Equal (4 * step, p.transform.position.x, 3);
		Program.Step ("hold 100 40");
		// x 100 lies left of the 240 centre, and 40 frames are more than enough to reach the
		// bound.
		Assert.Equal (-2.75f, p.transform.position.x);
		Program.Step ("touch 400 40");
		Assert.Equal (2.75f, p.transform.position.x);
		Program.Step ("touch 100 3");
		Assert.Equal (2.75f - 2 * step, p.transform.position.x, 3);
		Program.Step ("wait 3");
		Assert.Equal (2.75f - 3 * step, p.transform.position.x, 3);
		Assert.Equal (new Vector2 (0, p.fallSpeed), p.rigidbody2D.velocity);
	}

	[Fact]
	public void ATouchThatBeginsOrAPressOnTheCentreLineDoesNotSteer () {
		Player p = Play ();
		// "tap" lasts one frame in the Began phase, and 240 is exactly half of the 480-pixel
		// width.
		foreach (string press in new[] { "tap 100", "touch 240 5", "hold 240 5" })
			Program.Step (press);
		Assert.Equal (0, p.transform.position.x);
	}

	[Fact]
	public void TiltSteersUnboundedInGyroMode () {
		Player p = Play (true);
		Program.Step ("tilt 0.9 2");
		Assert.True (Input.gyro.enabled);
		Assert.Equal (0.9f * p.moveSpeed / p.slideDampening, p.transform.position.x, 3);
	}

	[Fact]
	public void PlayerFallsAndTheCameraFollowsThreeBelow () {
		Player p = Play ();
		Program.Step ("hold 400 11");
		Vector3 player = p.transform.position, camera = Camera.main.transform.position;
		// Eleven frames give ten falls, for the same one-frame lag.
		Assert.Equal (10 * p.fallSpeed * 0.02f, player.y, 3);
		Assert.Equal (0, camera.x);
		Assert.Equal (player.y - 3, camera.y, 3);
	}

	[Fact]
	public void ObstaclesSpawnBelowTheLastAndHardOnesOnlyFromAdvanceScore () {
		Player p = Play ();
		// With the fall stopped, the test checks the spacing of spawns without the player's
		// motion.
		p.fallSpeed = 0;
		Generate generate = Camera.main.GetComponent<Generate> ();
		// Integer division gives the frames between spawns, so waiting ten times that number
		// should give exactly ten obstacles.
		int framesPerObstacle = generate.frequency / generate.difficulty;
		Program.Step ("wait " + 10 * framesPerObstacle);
		GameObject[] spawned = Spawned ();
		Assert.Equal (10, spawned.Length);
		for (int i = 1; i < spawned.Length; i++)
			Assert.InRange (spawned[i - 1].transform.position.y - spawned[i].transform.position.y, 7, 10);
		System.Func<GameObject, bool> hard = o => o.name == "Inverter(Clone)" || o.GetComponent<MovingObstacle> () != null;
		Assert.DoesNotContain (spawned, o => hard (o));
		p.score = generate.advanceScore;
		Program.Step ("wait " + 20 * framesPerObstacle);
		Assert.Contains (Spawned ().Skip (10), o => hard (o));
	}

	[Fact]
	public void MovingObstacleTurnsAtItsBoundsAndStopsForGoodNearThePlayer () {
		Player p = Play ();
		p.fallSpeed = 0;
		// Generate is switched off so that no other obstacle comes near the player.
		Camera.main.GetComponent<Generate> ().enabled = false;
		GameObject wall = Spawn ("NormalWall", -50, true);
		MovingObstacle m = wall.GetComponent<MovingObstacle> ();
		// The range is widened by one move step plus a tolerance, which leaves room for a single
		// overshoot before the wall turns.
		float min = m.minPosition - m.moveSpeed - 0.001f, max = m.maxPosition + m.moveSpeed + 0.001f, last = 0;
		bool left = false, right = false;
		for (int i = 0; i < 200; i++) {
			Program.Step ("wait 1");
			float x = wall.transform.position.x;
			Assert.InRange (x, min, max);
			left |= i > 0 && x < last;
			right |= i > 0 && x > last;
			last = x;
		}
		Assert.True (left && right);

		// This puts the player one unit inside disableDistance above the wall; moving the player
		// away again afterwards must not start the wall moving.
		p.transform.position = new Vector3 (0, wall.transform.position.y + m.disableDistance - 1, 0);
		Program.Step ("wait 1");
		float still = wall.transform.position.x;
		p.transform.position = new Vector3 (0, 0, 0);
		Program.Step ("wait 20");
		Assert.Equal (still, wall.transform.position.x);
	}

	[Fact]
	public void PassingAGoalScores () {
		Player p = Play ();
		GameObject goal = Spawn ("Goal", -1);
		Program.Step ("wait 10");
		Assert.Equal (1, p.score);
		Assert.DoesNotContain (goal, Engine.scene);
		Assert.Equal (1, Heard (p.scoreSound));
	}

	[Fact]
	public void InverterReversesTheControlsForInvertTimeFramesUnextended () {
		Player p = Play (true);
		p.invertTime = 20;
		MeshRenderer overlay = GameObject.Find ("InversionScreen").GetComponent<MeshRenderer> ();
		float tilted = 0.3f * p.moveSpeed / p.slideDampening;
		Program.Step ("tilt 0.3 1");
		// At dy 0 the boxes overlap at once, so the next frame's Physics sends the trigger.
		Spawn ("Inverter", 0);
		Program.Step ("wait 1");
		Assert.Equal (-1, p.inverted);
		Assert.True (overlay.enabled);
		Assert.Equal (1, Heard (p.invertSound));
		Assert.Equal (-tilted, p.transform.position.x, 3);

		Program.Step ("wait 9");
		Spawn ("Inverter", 0);
		// The second pickup plays its sound, but the inversion still ends 20 frames after the
		// first one.
		Program.Step ("wait 9");
		Assert.Equal (2, Heard (p.invertSound));
		Assert.Equal (-1, p.inverted);
		Program.Step ("wait 1");
		Assert.Equal (1, p.inverted);
		Assert.False (overlay.enabled);
		Program.Step ("wait 1");
		Assert.Equal (1, Heard (p.invertFixSound));
		Assert.Equal (tilted, p.transform.position.x, 3);
	}

	[Fact]
	public void HittingAWallKillsCleansUpAndShowsTheNewBest () {
		PlayerPrefs.SetInt ("HighScore", 0);
		Player p = Play ();
		p.score = 2;
		Spawn ("NormalWall", -10);
		// With 2.6 the goal spans 1.6 to 3.6 in x and never touches the player; it is there to
		// check that death removes it.
		Spawn ("Goal", 0).transform.position = new Vector3 (2.6f, -10.5f, 1);
		Program.Step ("wait 40");

		Assert.Equal (Color.red, Camera.main.backgroundColor);
		Assert.Equal (1, Heard (p.deathSound));
		Assert.NotEqual (0, p.rigidbody2D.angularVelocity);
		Assert.False (Camera.main.GetComponent<Generate> ().enabled);
		// InversionScreen, Background and the Goal copy are gone, and the rest keep their order of
		// addition.
		Assert.Equal (new[] { "Player", "Main Camera", "ScoreText", "NormalWall(Clone)" }, Engine.scene.Select (g => g.name));
		GUIText text = GameObject.Find ("ScoreText").guiText;
		Assert.True (text.enabled);
		Assert.Equal ("2\nBest: 2", text.text);
		Assert.Equal (p.highScoreColor, text.color);
		Assert.Equal (2, PlayerPrefs.GetInt ("HighScore"));
	}

	[Fact]
	public void DeathRunsOnceAndATieIsNoNewBest () {
		PlayerPrefs.SetInt ("HighScore", 3);
		Player p = Play ();
		p.score = 3;
		Spawn ("NormalWall", -1);
		// A second wall gives a second collision, which must not play the death sound again.
		Spawn ("NormalWall", -3);
		Program.Step ("wait 40");
		Assert.Equal (1, Heard (p.deathSound));
		Assert.Null (GameObject.Find ("InversionScreen"));
		Assert.Null (GameObject.Find ("Background"));
		GUIText text = GameObject.Find ("ScoreText").guiText;
		Assert.Equal ("3\nBest: 3", text.text);
		Assert.NotEqual (p.highScoreColor, text.color);
		Assert.Equal (3, PlayerPrefs.GetInt ("HighScore"));
	}

	[Fact]
	public void OnlyADeadPlayerRestartsAndTheBestStays () {
		PlayerPrefs.SetInt ("HighScore", 0);
		Player first = Play ();
		// While the player is alive, neither press restarts the level.
		Program.Step ("click 100");
		Program.Step ("tap 100");
		Assert.Same (first.gameObject, GameObject.Find ("Player"));
		foreach (string press in new[] { "click 100", "tap 100" }) {
			Player p = GameObject.Find ("Player").GetComponent<Player> ();
			p.score = 4;
			Spawn ("NormalWall", -1);
			// Ten frames of falling at 0.34 a frame are enough to reach a wall one unit below.
			Program.Step ("wait 10");
			Program.Step (press);
			Player again = GameObject.Find ("Player").GetComponent<Player> ();
			Assert.NotSame (p, again);
			Assert.Equal (0, again.score);
			Assert.Equal (4, PlayerPrefs.GetInt ("HighScore"));
		}
	}

	[Fact]
	public void EscapeQuitsOnTheTitleAndInTheGame () {
		Program.Setup (false);
		Program.Step ("escape");
		Assert.True (Engine.quit);
		// Without this reset, Play's click would run no frame and the game level would never load.
		Engine.quit = false;
		Play ();
		Program.Step ("escape");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void ScoreFontScalesWithTheScreen () {
		Play ();
		Program.Step ("wait 1");
		Assert.Equal (53, GameObject.Find ("ScoreText").guiText.fontSize); // round((480 + 800) / (2 * 12))
	}
}
