// Does the engine's part for src/: lays out the scene, with blank placeholders for art and sound,
// runs the frames, and turns typed commands into keys held and into physics contacts.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using static System.FormattableString;

public class Scene {
	public const int Columns = 3, Rows = 4;
	public readonly GameObject paddle, wall, ground;
	public readonly GameObject[] columns = new GameObject[Columns];
	public readonly GameObject[,] bricks = new GameObject[Columns, Rows];
	public readonly GameManager manager;
	public readonly AudioSource audio;
	public readonly Light light;
	/// <summary>
	/// Count of entries in audio.played already printed; Status reports only the entries after it
	/// and then moves it to the end.
	/// </summary>
	private int heard;

	/// <summary>
	/// Destroys the previous scene's objects first, so their handlers come off the ball events.
	/// </summary>
	public Scene() {
		foreach (GameObject old in GameObject.all.ToArray()) UnityEngine.Object.Destroy(old);
		// The stub's clock is static, so it is reset here; a new scene's first frame then reports
		// t=0.02.
		Time.time = 0;

		// The sound effects wake after the game manager, as a scene load may order them.
		GameObject sounds = new GameObject("SoundEffects");
		sounds.SetActive(false);
		audio = sounds.AddComponent<AudioSource>();
		SoundEffects soundEffects = sounds.AddComponent<SoundEffects>();
		// Every public field of SoundEffects gets a blank clip named after that field, so the
		// played list holds field names such as wallCollision.
		foreach (FieldInfo clip in typeof(SoundEffects).GetFields()) clip.SetValue(soundEffects, new AudioClip { name = clip.Name });

		paddle = new GameObject("Paddle") { tag = "Paddle" };
		paddle.transform.position = new Vector3(0, -4, 0);
		paddle.AddComponent<Collider>();
		paddle.AddComponent<PlayerScript>();
		// Half a unit above the paddle, which sits at y = -4.
		Child("SpawnPoint", paddle).transform.position = new Vector3(0, -3.5f, 0);

		// Out of the scene, the prefab is never active in the hierarchy, so its scripts neither
		// wake nor run frames; only copies made by Instantiate, which sets inScene, take part.
		GameObject ballPrefab = new GameObject("BallPrefab") { inScene = false };
		GameObject explosion = Child("Explosion", ballPrefab);
		explosion.SetActive(false);
		explosion.AddComponent<ParticleSystem>();
		explosion.AddComponent<BallExplosion>();
		ballPrefab.AddComponent<Rigidbody>();
		ballPrefab.AddComponent<Renderer>();
		ballPrefab.AddComponent<Collider>();
		ballPrefab.AddComponent<BallScript>();

		// One debris prefab, also kept out of the scene, is shared by every brick.
		ParticleSystem debris = new GameObject("Debris") { inScene = false }.AddComponent<ParticleSystem>();
		for (int c = 0; c < Columns; c++) {
			columns[c] = new GameObject("Column" + c);
			// Columns start hidden, so their bricks are inactive and Touch ignores them until a
			// column is shown.
			columns[c].SetActive(false);
			for (int r = 0; r < Rows; r++) {
				GameObject brick = bricks[c, r] = Child("Brick", columns[c]);
				brick.tag = "Brick";
				// x = c * 2 - 2 puts the three columns at -2, 0 and 2; y is the row, 0 to 3.
				brick.transform.position = new Vector3(c * 2 - 2, r, 0);
				brick.AddComponent<Renderer>();
				brick.AddComponent<Collider>();
				brick.AddComponent<Animator>();
				brick.AddComponent<BrickScript>().explosionParticles = debris;
			}
		}

		wall = new GameObject("Wall") { tag = "Wall" };
		wall.AddComponent<Collider>();
		ground = new GameObject("Ground") { tag = "Ground" };
		ground.AddComponent<Collider>();

		light = new GameObject("Light").AddComponent<Light>();
		light.color = new Color(1, 1, 1, 1);
		light.gameObject.AddComponent<RandomLightColor>();

		GameObject managerObject = new GameObject("GameManager");
		// Kept inactive until its fields are set below, since activation is what sends Awake and
		// OnEnable.
		managerObject.SetActive(false);
		manager = managerObject.AddComponent<GameManager>();
		manager.columns = columns;
		manager.soundEffectsObject = sounds;
		manager.paddle = paddle;
		manager.ballPrefab = ballPrefab;
		managerObject.SetActive(true);
		sounds.SetActive(true);
	}

	private static GameObject Child(string name, GameObject parent) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Runs one typed command and returns the line to print.
	/// </summary>
	public string Run(string command) {
		// Runs of spaces give no empty words; an empty or blank command leaves verb empty and ends
		// as an unknown command.
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		if (words.Length == 1 && (verb == "wall" || verb == "paddle" || verb == "ground")) {
			return Touch(verb == "wall" ? wall : verb == "paddle" ? paddle : ground);
		}
		if (verb == "brick" && words.Length == 3) {
			int column, row;
			if (!int.TryParse(words[1], out column) || !int.TryParse(words[2], out row)) return "bad number: " + command;
			// Column must be 0-2 and row 0-3, so brick 3 0 is refused.
			if (column < 0 || row < 0 || column >= Columns || row >= Rows) return "no such brick: " + command;
			return Touch(bricks[column, row]);
		}
		if ((verb == "wait" || verb == "left" || verb == "right") && words.Length == 2) {
			float seconds;
			// Invariant culture, so 0.5 parses the same under any locale.
			if (!float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "bad number: " + command;
			// One frame per 0.02 s, rounded: wait 0.1 runs 5 frames, while wait 0.01 gives 0.5,
			// which Math.Round takes to 0, so no frame runs; a negative time also runs none. The
			// verb is passed on as the arrow, and wait matches no arrow.
			for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Frame(verb, false);
		}
		else if (verb == "space" && (words.Length == 1 || words.Length == 2 && (words[1] == "left" || words[1] == "right"))) {
			// A single frame with Space pressed, plus the arrow if one is named.
			Frame(words.Length == 2 ? words[1] : "", true);
		}
		else if (verb == "edge" && words.Length == 1) {
			// Sent with no argument, so a handler that takes one gets null.
			paddle.SendMessage("OnTriggerEnter");
		}
		else {
			return "unknown command: " + command;
		}
		return Status();
	}

	/// <summary>
	/// One frame, then the end event of each dying brick's death animation.
	/// </summary>
	private void Frame(string arrow, bool space) {
		// Keys count for this frame only; both sets are emptied once it has run.
		if (arrow == "left") Input.held.Add(KeyCode.LeftArrow);
		if (arrow == "right") Input.held.Add(KeyCode.RightArrow);
		if (space) Input.pressed.Add(KeyCode.Space);
		Time.RunFrame(0.02f);
		Input.held.Clear();
		Input.pressed.Clear();
		// Checked after the frame, so a brick hit by Touch between frames gets its end event on
		// the next frame.
		foreach (GameObject brick in bricks) {
			if (brick.GetComponent<Animator>().GetBool("IsDead")) brick.SendMessage("DeathAnimationEnded");
		}
	}

	/// <summary>
	/// The first ball in play touches the object, as physics reports it while both colliders are on.
	/// </summary>
	private string Touch(GameObject other) {
		// Only the first ball in the list is used, even when more are in play.
		if (manager.ballsInPlay.Count == 0) return "no ball in play";
		GameObject ball = manager.ballsInPlay[0];
		// The contact is skipped, though the status is still returned, when either collider is off
		// or the object is inactive, such as a brick in a hidden column or one already hit.
		if (ball.GetComponent<Collider>().enabled && other.GetComponent<Collider>().enabled && other.activeInHierarchy) {
			// The ball hears of the contact before the other object does.
			ball.SendMessage("OnCollisionEnter", new Collision { gameObject = other });
			other.SendMessage("OnCollisionEnter", new Collision { gameObject = ball });
		}
		return Status();
	}

	private string Status() {
		// Invariant formatting keeps a point as the decimal mark, e.g. t=0.10 paddle=-2.00.
		string line = Invariant($"t={Time.time:F2} paddle={paddle.transform.position.x:F2} balls:");
		foreach (GameObject ball in manager.ballsInPlay) {
			Vector3 velocity = ball.rigidbody.velocity;
			// A ball with a parent is still held on the spawn point and shows as waiting; a free
			// ball shows its velocity.
			line += ball.transform.parent ? " waiting" : Invariant($" ({velocity.x}, {velocity.y})");
		}
		int columnsStanding = 0, bricksStanding = 0;
		foreach (GameObject column in columns) {
			if (column.activeSelf) columnsStanding++;
		}
		foreach (GameObject brick in bricks) {
			// A brick counts while it is active in the hierarchy and still drawn; a hit brick
			// whose renderer is off drops out.
			if (brick.activeInHierarchy && brick.GetComponent<Renderer>().enabled) bricksStanding++;
		}
		Color c = light.color;
		line += Invariant($" columns={columnsStanding} bricks={bricksStanding} light=({c.r:F2}, {c.g:F2}, {c.b:F2}) played:");
		// Advancing heard means each status lists only the sounds played since the previous one.
		for (; heard < audio.played.Count; heard++) line += " " + audio.played[heard];
		return line;
	}

	private static void Main() {
		Scene scene = new Scene();
		// Reads commands until the end of input, printing one reply line for each.
		for (string line = Console.ReadLine(); line != null; line = Console.ReadLine()) Console.WriteLine(scene.Run(line));
	}
}
