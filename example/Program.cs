using System;
using System.Globalization;
using UnityEngine;

// The host's part, as Unity would do it: builds the levels from code as their scenes would, runs frames with the
// player's hands read from standard input, and prints the screen as text.
public static class Program {

	static bool gyro; // a phone build steers by tilt, a PC build by mouse and touch

	static void Main (string[] args) {
		Setup (args.Length > 0 && args[0] == "gyro");
		string line;
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			Step (line);
			Print ();
		}
		if (Engine.quit) Console.WriteLine ("quit");
	}

	public static void Setup (bool gyroEnabled) {
		gyro = gyroEnabled;
		Screen.width = 480;
		Screen.height = 800;
		Engine.levels = new Action[] { Title, Game };
		Engine.Load (0);
	}

	// One line of the player's hands, COMMAND [X] [N]: N frames (1 when left out), x in screen pixels.
	public static void Step (string line) {
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		if (w[0] == "wait") w = new[] { "wait", "0", w.Length > 1 ? w[1] : "1" };
		float x = w.Length > 1 ? float.Parse (w[1], CultureInfo.InvariantCulture) : 0;
		int n = w.Length > 2 ? int.Parse (w[2]) : 1;
		Touch touch = new Touch { position = new Vector2 (x, Screen.height / 2f) };
		Input.mouseButton = false;
		Input.touches = new Touch[0];
		Input.mousePosition = new Vector3 (x, Screen.height / 2f, 0);
		switch (w[0]) {
			case "wait": break;
			case "click": Input.mouseButton = Input.mouseButtonDown = true; n = 1; break;
			case "hold": Input.mouseButton = true; break;
			case "tap": touch.phase = TouchPhase.Began; Input.touches = new[] { touch }; n = 1; break;
			case "touch": touch.phase = TouchPhase.Stationary; Input.touches = new[] { touch }; break;
			case "tilt": Input.gyro.gravity = new Vector3 (x, 0, 0); break; // the device stays tilted until the next tilt
			case "escape": Input.keyUp = KeyCode.Escape; n = 1; break;
			default: Console.WriteLine ("unknown: " + line); return;
		}
		for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame ();
	}

	static void Print () {
		Console.WriteLine ("frame " + Engine.frame + ", level " + Engine.level);
		foreach (GameObject g in Engine.scene) Console.WriteLine ("  " + g.name + " " + g.transform.position);
		Console.WriteLine ("  background " + Camera.main.backgroundColor);
		GameObject overlay = GameObject.Find ("InversionScreen");
		if (overlay != null) Console.WriteLine ("  overlay " + (overlay.GetComponent<MeshRenderer> ().enabled ? "shown" : "hidden"));
		GameObject score = GameObject.Find ("ScoreText");
		if (score != null && score.guiText.enabled) Console.WriteLine ("  score \"" + score.guiText.text.Replace ("\n", "\\n") + "\" " + score.guiText.color);
	}

	static void Title () {
		new GameObject ("Main Camera") { tag = "MainCamera" }.AddComponent<Camera> ();
		new GameObject ("Title").AddComponent<PlayGame> ();
	}

	static void Game () {
		GameObject player = new GameObject ("Player") { tag = "Player" };
		Player p = player.AddComponent<Player> ();
		p.gyroEnabled = gyro;
		p.fallSpeed = -17; // y rises upward; about as fast as Generate spaces the obstacles
		p.deathSound = new AudioClip { name = "death" };
		p.scoreSound = new AudioClip { name = "score" };
		p.invertSound = new AudioClip { name = "invert" };
		p.invertFixSound = new AudioClip { name = "invertFix" };
		p.highScoreColor = new Color (1, 0.85f, 0);
		player.AddComponent<AudioSource> ();
		player.AddComponent<Rigidbody2D> ();
		player.AddComponent<BoxCollider2D> ().size = new Vector2 (0.5f, 0.5f);

		GameObject camera = new GameObject ("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3 (0, -3, -10);
		camera.AddComponent<Camera> ().backgroundColor = new Color (0.2f, 0.3f, 0.5f);
		camera.AddComponent<CameraBehaviour> ();
		Generate generate = camera.AddComponent<Generate> ();
		generate.obstacles = new[] { Prefab ("NormalWall", 3, false), Prefab ("Goal", 2, true) };
		GameObject moving = Prefab ("NormalWall", 2, false);
		MovingObstacle m = moving.AddComponent<MovingObstacle> ();
		m.minPosition = -2;
		m.maxPosition = 2;
		m.moveSpeed = 0.05f;
		m.disableDistance = 6;
		generate.hardObstacles = new[] { moving, Prefab ("Inverter", 2, true) };

		GameObject screen = new GameObject ("InversionScreen");
		screen.AddComponent<MeshRenderer> ().enabled = false;
		screen.AddComponent<InversionScreen> ().player = player;
		new GameObject ("Background");
		GameObject scoreText = new GameObject ("ScoreText");
		scoreText.AddComponent<GUIText> ().enabled = false;
		scoreText.AddComponent<FontScaling> ();
	}

	// A plain box, width wide and half a unit high, solid or a trigger.
	static GameObject Prefab (string name, float width, bool trigger) {
		BoxCollider2D box = new GameObject (name, true).AddComponent<BoxCollider2D> ();
		box.size = new Vector2 (width, 0.5f);
		box.isTrigger = trigger;
		return box.gameObject;
	}
}
