// The start: does the engine's part. It builds the game's scene on the engine stand-in, with blank
// placeholders for art and sound, and runs frames from typed commands.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each command runs all its frames before the next line is read; the loop ends at end of input,
/// where ReadLine gives null, or once a script has called Application.Quit, which sets Engine.quit.
/// </summary>
public static class Program {
	static void Main() {
		Build();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			if (!Run(line)) Console.WriteLine("usage: hands LX LY LZ RX RY RZ | key NAME [SECONDS] | wait SECONDS | show TAG");
			// Run never clears Engine.log, so this prints and then empties what the engine and
			// scripts logged during this command's frames; each command shows only its own lines.
			foreach (string entry in Engine.log) Console.WriteLine(entry);
			Engine.log.Clear();
			Console.WriteLine(Status());
		}
	}

	public static void Build() {
		// Clears the scene, timers, keys, log and random seed, so Build can run again from
		// scratch, as every test does.
		Engine.Reset();
		GameObject camera = Make("Main Camera", "MainCamera", 0, 0, 0);
		camera.AddComponent<Camera>();
		PlayerState player = camera.AddComponent<PlayerState>();
		// Prefab takes the object out of the scene so its scripts never run; only copies made by
		// Instantiate take part in play.
		player.LightningPrefab = Engine.Prefab(Make("lightning", "lightning", 0, 0, 0));
		player.LightningPrefab.AddComponent<LightningBolt>();
		player.ForcePushPrefab = Engine.Prefab(new GameObject("ForcePush"));
		GameObject saber = Make("Lightsaber", "Lightsaber", 0, 0, 0);
		Add<LightsaberBehavior>(saber);
		saber.AddComponent<AudioSource>();
		Make("Hilt", "Hilt", 0, 0, 0, saber).AddComponent<Renderer>();
		for (int i = 1; i <= 2; i++) {
			// Blade1 sits 0.8 above the hilt and Blade2 0.8 below; with the saber at the origin
			// these world coordinates equal the local ones.
			GameObject blade = Make("Blade" + i, "Blade" + i, 0, i == 1 ? 0.8f : -0.8f, 0, saber);
			Add<BladeBehavior>(blade);
			blade.AddComponent<Renderer>();
			blade.AddComponent<ParticleEmitter>();
			blade.AddComponent<AudioSource>();
			blade.AddComponent<Collider>().size = new Vector3(0.1f, 1.5f, 0.1f);
		}
		// The hilt and both blades leave the scene with the saber, as Prefab recurses through
		// children.
		player.LightSaberPrefab = Engine.Prefab(saber);
		PlayerHUD hud = camera.AddComponent<PlayerHUD>();
		hud.health = new Texture2D { name = "health" };
		hud.back = new Texture2D { name = "back" };
		MoveCamera move = camera.AddComponent<MoveCamera>();
		move.camera = camera;
		move.target = Make("Target", "Untagged", 0, 0, 10);
		move.speed = 30;

		KUInterface kinect = Make("Kinect", "kinect", 0, 0, 0).AddComponent<KUInterface>();
		// The hip, gesture[0], stays at the origin and the head is at 0.6; both hands at y -0.3
		// are below the hip, so the player starts in the normal pose.
		kinect.gesture[3] = new Vector3(0, 0.6f, 0);
		kinect.gesture[7] = new Vector3(-0.2f, -0.3f, 0);
		kinect.gesture[11] = new Vector3(0.2f, -0.3f, 0);

		GameObject bullet = Make("LaserBullet", "LaserBullet", 0, 0, 0);
		bullet.AddComponent<Rigidbody>();
		bullet.AddComponent<Collider>().size = new Vector3(0.2f, 0.2f, 0.2f);
		GameObject droid = Make("AttackDroid", "AttackDroid", 0, 0, 0);
		Add<AttackDroidBehavior>(droid).laserBullet = Engine.Prefab(bullet);
		droid.AddComponent<Detonator>();
		droid.AddComponent<AudioSource>();
		droid.AddComponent<Rigidbody>().useGravity = false;
		droid.AddComponent<Collider>().size = new Vector3(2, 2, 2);
		Make("GreenSphere", "GreenSphere", 0, 0, -1.5f, droid);
		Make("DroidSet", "Untagged", 0, 0, 0).AddComponent<DroidSetBehavior>().attackDroid = Engine.Prefab(droid);

		// Parented to the camera 2 units ahead, the plane follows the camera's moves and turns; it
		// is 8 by 6 and 0.1 thick.
		GameObject plane = Make("CollisionPlane", "Untagged", 0, 0, 2, camera);
		Add<CollisionPlaneBehavior>(plane);
		plane.AddComponent<AudioSource>();
		plane.AddComponent<Collider>().size = new Vector3(8, 6, 0.1f);
		Make("HitAnimation", "HitAnimation", 0, 0, 2, camera).AddComponent<ParticleEmitter>();

		Make("RockSet", "rockset", 0, 0, 0).AddComponent<RockSetBehavior>();
		for (int i = 1; i <= 3; i++) {
			// Rocks lie at x -3, 0 and 3 (3i - 6 for i = 1, 2, 3), 4 below and 6 ahead of the
			// camera.
			GameObject rock = Make("Rock" + i, "Rock" + i, 3 * i - 6, -4, 6);
			Add<RockBehavior>(rock);
			rock.AddComponent<Rigidbody>();
			rock.AddComponent<Collider>().size = new Vector3(1, 1, 1);
			rock.AddComponent<Renderer>();
			rock.AddComponent<AudioSource>();
			rock.AddComponent<Detonator>();
		}
		Make("Hands", "Hands", 0, 0, 1).AddComponent<KHandsMovement>();
	}

	// Runs one typed command; false when it can't be read.
	public static bool Run(string line) {
		// A blank line gives no words, so w[0] throws IndexOutOfRangeException, which the filter
		// below turns into false.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			if (w[0] == "hands" && w.Length == 7) {
				KUInterface kinect = GameObject.FindWithTag("kinect").GetComponent<KUInterface>();
				kinect.gesture[7] = new Vector3(Number(w[1]), Number(w[2]), Number(w[3]));
				kinect.gesture[11] = new Vector3(Number(w[4]), Number(w[5]), Number(w[6]));
				// The joints are set before the frame runs, so the scripts see the new pose in
				// that frame; hands always runs exactly one frame.
				Frames(Time.deltaTime);
			} else if (w[0] == "key" && w.Length <= 3) {
				// Enum.Parse is case-sensitive here, so "key s" fails with ArgumentException;
				// "key" alone fails on w[1].
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
				Engine.Press(key);
				// The key is held for the given seconds or one frame; Engine.Frame empties the
				// pressed set after the first frame, so GetKeyDown sees it once and GetKey
				// throughout.
				Frames(w.Length == 3 ? Number(w[2]) : Time.deltaTime);
				Engine.keys.Remove(key);
			} else if (w[0] == "wait" && w.Length == 2) {
				Frames(Number(w[1]));
			} else if (w[0] == "show" && w.Length == 2) {
				foreach (GameObject g in GameObject.FindGameObjectsWithTag(w[1]))
					Console.WriteLine(g.name + " at " + g.transform.position + " angles " + g.transform.eulerAngles + " renderer " + (g.renderer == null ? "none" : g.renderer.enabled ? "on" : "off"));
			} else {
				return false;
			}
			return true;
		} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
			return false;
		}
	}

	static void Frames(float seconds) {
		// Seconds become whole 0.02 s frames, at least one: "wait 1" runs 50 and "wait 0" runs 1;
		// a quit stops the loop early.
		for (int i = 0; i < Math.Max(1, Math.Round(seconds / Time.deltaTime)) && !Engine.quit; i++) Engine.Frame();
	}

	// Health and score as the HUD drew them in the last frame, and the player's state.
	static string Status() {
		string health = "-", score = "-";
		for (int i = 0; i < Engine.drawn.Count; i++) {
			// The health bar's drawn width stands for the health; the last match in the frame
			// wins.
			if (Engine.drawn[i].text == "health") health = Engine.drawn[i].rect.width.ToString(CultureInfo.InvariantCulture);
			// The score's value is the entry drawn right after the Score: label.
			if (Engine.drawn[i].text == "Score:") score = Engine.drawn[i + 1].text;
		}
		int state = GameObject.FindWithTag("MainCamera").GetComponent<PlayerState>().currentState;
		return string.Format(CultureInfo.InvariantCulture, "t={0:F2} health={1} score={2} state={3}", Engine.time, health, score, state);
	}

	/// <summary>
	/// Invariant culture reads "0.5" the same whatever the machine's locale.
	/// </summary>
	static float Number(string text) { return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture); }

	static GameObject Make(string name, string tag, float x, float y, float z, GameObject parent = null) {
		GameObject g = new GameObject(name) { tag = tag };
		// The position is set before the parent, and setting a parent doesn't move the object, so
		// x, y, z are world coordinates.
		g.transform.position = new Vector3(x, y, z);
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	// A script with a blank placeholder clip, named after the field, in each of its sound fields.
	static T Add<T>(GameObject g) where T : Component, new() {
		T script = g.AddComponent<T>();
		// GetFields without flags sees only public fields; each clip is named after its field, so
		// playing it logs "sound" and that name.
		foreach (FieldInfo f in typeof(T).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(script, new AudioClip { name = f.Name });
		return script;
	}
}
