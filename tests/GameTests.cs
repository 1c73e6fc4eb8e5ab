/*
 * Drives the example game through Program.Run, with the same typed commands a player would enter,
 * and checks the scene, the log, the HUD output and the player's state after each step. xUnit
 * makes a new instance for every test, and the constructor calls Program.Build, which resets the
 * engine's shared static state, so no test sees another's objects, keys or log. The small helpers
 * find objects by tag, read health, score and state from the player's scripts, and count log lines
 * containing a text. The pose strings are hand joints in metres, judged against the hip at the
 * origin and the head at 0.6.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Each test builds the example's scene, runs its first frame, then plays through typed commands.
public class GameTests {
	/// <summary>
	/// Both hands at y -0.3 are below the hip at 0: the normal pose.
	/// </summary>
	const string HandsDown = "hands -0.2 -0.3 0 0.2 -0.3 0";
	/// <summary>
	/// Right hand at 0.8, above the 0.6 head, and left hand below the hip make lightning; ThrowPose
	/// is its mirror image.
	/// </summary>
	const string LightningPose = "hands -0.2 -0.3 0 0.2 0.8 0";
	const string ThrowPose = "hands -0.2 0.8 0 0.2 -0.3 0";
	/// <summary>
	/// Both hands are at chest height (y 0.3, between hip and head) and 0.1 apart, under the 0.2
	/// the saber pose needs; HealPose puts them 1.2 apart, over the 1 that heal needs.
	/// </summary>
	const string SaberPose = "hands -0.05 0.3 0 0.05 0.3 0";
	const string HealPose = "hands -0.6 0.3 0 0.6 0.3 0";

	public GameTests() {
		Program.Build();
		// One 0.02 s frame, in which every script's Start runs.
		Run("wait 0.02");
	}

	static void Run(params string[] commands) {
		foreach (string command in commands) Assert.True(Program.Run(command), command);
	}

	static GameObject Find(string tag) { return GameObject.FindWithTag(tag); }
	static GameObject[] Droids() { return GameObject.FindGameObjectsWithTag("AttackDroid"); }
	static PlayerState Player() { return Find("MainCamera").GetComponent<PlayerState>(); }
	static int Score() { return Find("MainCamera").GetComponent<PlayerHUD>().myScore; }
	/// <summary>
	/// Program.Run never clears Engine.log, so this counts every matching line since Build reset
	/// it, not just the last command's.
	/// </summary>
	static int Logged(string text) { return Engine.log.Count(line => line.Contains(text)); }
	static bool Available(GameObject droid) { return droid.GetComponent<AttackDroidBehavior>().available; }

	[Fact]
	public void DroidsSpawnAheadCloseInAndCostTenHealthWithinFourUnits() {
		GameObject[] droids = Droids();
		Vector3[] start = droids.Select(d => d.transform.position).ToArray();
		Assert.Equal(8, droids.Length);
		Assert.All(start, p => Assert.InRange(p.z, 50, 200));
		Run("wait 1");
		for (int i = 0; i < droids.Length; i++) Assert.True(droids[i].transform.position.z < start[i].z);
		// 3.9 units ahead of the camera at the origin, inside the four units the test name gives.
		droids[0].transform.position = new Vector3(0, 0, 3.9f);
		Run("wait 0.02");
		Assert.Equal(90, Player().Health);
		Assert.Equal(1, Logged("AttackDroid explodes"));
		Run("wait 10");
		Assert.True(droids[0].transform.position == start[0]);
	}

	[Fact]
	public void ADroidsBulletReachingThePlaneCostsFiveHealthAndBurstsParticles() {
		Droids()[0].GetComponent<AttackDroidBehavior>().Fire();
		Run("wait 1");
		Assert.Equal(95, Player().Health);
		Assert.Equal(1, Logged("HitAnimation emits 75 particles"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("LaserBullet"));
	}

	[Fact]
	public void LightningBoltsTheClosestDroidAndTheReleaseExplodesIt() {
		// The second command keeps the pose and adds a cast: the right hand's z of -0.5 is at or
		// past the hip's z minus 0.4.
		Run(LightningPose, "hands -0.2 -0.3 0 0.2 0.8 -0.5");
		GameObject target = Player().GetClosestAttackDroid();
		Assert.Equal(target.transform, Find("lightning").GetComponent<LightningBolt>().target);
		Run(LightningPose);
		Assert.Equal(1, Logged("bolt from"));
		Assert.False(Available(target));
		Assert.Equal(1, Score());
		Assert.Null(Find("lightning"));
		// Once the target has exploded on its own, a release explodes no other droid, nor fails when none is left.
		Run("hands -0.2 -0.3 0 0.2 0.8 -0.5");
		Player().GetClosestAttackDroid().transform.position = new Vector3(0, 0, 3.9f);
		Run("wait 0.02", LightningPose);
		Assert.Equal(2, Logged("AttackDroid explodes"));
		Run("hands -0.2 -0.3 0 0.2 0.8 -0.5");
		foreach (GameObject droid in Droids()) droid.transform.position = new Vector3(0, 0, 3.9f);
		Run("wait 0.02", LightningPose);
		Assert.Equal(1, Score());
	}

	[Fact]
	public void ForcePushExplodesEveryDroid() {
		// Both hands above the head, then the same with the right hand pushed to z -0.5 for the
		// cast.
		Run("hands -0.2 0.8 0 0.2 0.8 0", "hands -0.2 0.8 0 0.2 0.8 -0.5");
		Assert.Equal(8, Logged("AttackDroid explodes"));
		Assert.DoesNotContain(Droids(), Available);
	}

	[Fact]
	public void RockThrowPullsRock1ThenThrowsItAtTheClosestDroid() {
		GameObject rock = Find("Rock1");
		Vector3 start = rock.transform.position;
		Run(ThrowPose, "wait 1.5");
		Assert.True(rock.transform.position == rock.GetComponent<RockBehavior>().pickUpPosition);
		GameObject target = Droids().OrderBy(d => Vector3.Distance(d.transform.position, rock.transform.position)).First();
		Run("hands -0.2 0.8 0 0.2 -0.3 -0.5", "wait 3");
		Assert.False(Available(target));
		Assert.Equal(1, Score());
		Run("wait 4");
		Assert.True(rock.transform.position == start);
	}

	[Fact]
	public void HealAddsFiveHealthASecondWhileThePoseIsHeldNeverPastAHundredNorFromZero() {
		Player().Health = 90;
		Run(HealPose, "wait 1");
		// HealPose runs one frame and "wait 1" fifty more, so 51 frames of 0.02 s at five a second
		// take 90 to 95.1, inside the range.
		Assert.InRange(Player().Health, 95, 95.2f);
		Run(SaberPose);
		float held = Player().Health;
		Run("wait 1");
		Assert.Equal(held, Player().Health);
		// 101 more frames would pass 100, so the result shows the cap.
		Run(HealPose, "wait 2");
		Assert.Equal(100, Player().Health);
		Player().Health = 0;
		// The heal pose is still held, yet from zero nothing is added.
		Run("wait 1");
		Assert.Equal(0, Player().Health);
	}

	[Fact]
	public void SaberPosesSpawnItOpenThenCloseOpenTurnAndDestroyIt() {
		Run(SaberPose, "wait 0.1");
		GameObject saber = Find("Lightsaber"), blade = Find("Blade1");
		Assert.True(saber.transform.position == new Vector3(0, 0, 5));
		Assert.True(blade.particleEmitter.emit && blade.renderer.enabled);
		Run(ThrowPose, "wait 1");
		Assert.False(blade.particleEmitter.emit || blade.renderer.enabled);
		Run("hands -0.2 0.3 0 0.2 0.3 -0.5");
		Assert.True(blade.particleEmitter.emit && blade.renderer.enabled);
		Run("hands -0.2 0.5 0 0.2 0.1 0");
		Assert.Equal(352, saber.transform.eulerAngles.z, 2);
		Run(HandsDown);
		Assert.Null(Find("Lightsaber"));
	}

	[Fact]
	public void SaberKeysCloseOpenHideShowAndSwingIt() {
		Run(SaberPose, "wait 0.1", "key S", "wait 1");
		GameObject blade = Find("Blade1"), hilt = Find("Hilt");
		Assert.False(blade.renderer.enabled);
		Run("key A");
		Assert.True(blade.renderer.enabled);
		Run("key H", "wait 1");
		Assert.False(hilt.renderer.enabled || blade.renderer.enabled);
		Run("key G");
		Assert.True(hilt.renderer.enabled && blade.renderer.enabled);
		Run("key RightArrow", "key RightArrow", "key RightArrow", "key RightArrow");
		Assert.Equal(0, Logged("Saberswing"));
		Run("key RightArrow");
		Assert.Equal(1, Logged("Saberswing"));
	}

	[Fact]
	public void AnOpenBladeDestroysBulletsAndScoresOnDroidsAClosedOneLetsBulletsThrough() {
		Run(SaberPose, "wait 0.1");
		GameObject[] droids = Droids();
		droids[7].transform.position = new Vector3(0, 1.2f, 5.5f);
		Run("wait 0.02");
		Assert.Equal(1, Score());
		// Touching the blade again while it drifts skyward scores nothing more.
		droids[7].transform.position = new Vector3(0, 30, 5.5f);
		Run("wait 0.02");
		droids[7].transform.position = new Vector3(0, 1.2f, 5.5f);
		Run("wait 0.02");
		Assert.Equal(1, Score());
		AttackDroidBehavior shooter = droids[0].GetComponent<AttackDroidBehavior>();
		// Bullets fly from the first droid's sphere to the camera; from here they cross Blade1.
		Find("GreenSphere").transform.position = new Vector3(0, 9.6f, 60);
		shooter.Fire();
		Run("wait 1");
		Assert.Equal(1, Logged("sound Reflect"));
		Assert.Equal(100, Player().Health);
		// With the blade closed by S, the same shot reaches the plane and costs five health.
		Run("key S", "wait 1");
		Find("GreenSphere").transform.position = new Vector3(0, 9.6f, 60);
		shooter.Fire();
		Run("wait 1");
		Assert.Equal(95, Player().Health);
	}

	[Fact]
	public void ArrowsMoveTheCameraAndEscapeQuits() {
		Transform camera = Find("MainCamera").transform;
		Run("key UpArrow 1");
		Assert.Equal(3, camera.position.z, 3);
		Run("key LeftArrow 1");
		Assert.Equal(30, camera.eulerAngles.y, 2);
		Assert.Equal(7, Vector3.Distance(camera.position, new Vector3(0, 0, 10)), 3);
		Run("key Escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void TheHudDrawsTheScoreAndAHealthBarAsWideAsTheHealth() {
		// Read in the frame the constructor ran, from the entry drawn right after the Score:
		// label.
		Assert.Equal("0", Engine.drawn[Engine.drawn.FindIndex(d => d.text == "Score:") + 1].text);
		Player().Health = 42.5f;
		Run("wait 0.02");
		Assert.Equal(42, Engine.drawn.Find(d => d.text == "health").rect.width);
	}

	[Fact]
	public void TheHandsObjectFollowsTheMidpointOfTheHandsAndTiltsWithTheirHeightDifference() {
		Transform hands = Find("Hands").transform;
		Run("hands -0.1 0.2 -0.2 0.3 0.2 -0.2");
		Assert.True(hands.position == new Vector3(-0.5f, 1, 0));
		Run("hands -0.1 0.3 -0.2 0.3 0.2 -0.2");
		Assert.Equal(10, hands.eulerAngles.x, 3);
		Run("hands -0.1 0.3 -0.2 0.3 0.2 0");
		Assert.True(hands.position == new Vector3(-0.5f, 1.25f, 0.5f));
	}

	[Fact]
	public void HandsMatchingNoPoseOrACastAloneLeaveThePlayerInNormal() {
		// Left at chest with right below the hip matches no pose; a cast with both hands down is
		// only the normal pose; hands 0.8 apart at chest are neither under 0.2 nor over 1.
		Run("hands -0.2 0.3 0 0.2 -0.3 0", "hands -0.2 -0.3 0 0.2 -0.3 -0.5", "hands -0.4 0.3 0 0.4 0.3 0");
		Assert.Equal(0, Player().currentState);
	}

	[Fact]
	public void TheRockSetMovesOnToRock2WhileRock1IsBusy() {
		// Rock1 is pulled and thrown, then the pose drops and returns while Rock1 is still busy,
		// so the next pull takes Rock2.
		Run(ThrowPose, "wait 0.5", "hands -0.2 0.8 0 0.2 -0.3 -0.5", HandsDown, "wait 0.04", ThrowPose, "wait 1.5");
		GameObject rock = Find("Rock2");
		Assert.True(rock.transform.position == rock.GetComponent<RockBehavior>().pickUpPosition);
	}
}
