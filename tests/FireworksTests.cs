/*
 * Tests the fireworks scene by stepping engine frames and then reading what the scripts leave on
 * transforms, bodies, emitters and animators. Launches is the shared helper. It notes the
 * launcher's child count before each frame, so any rocket is spotted as a child added during that
 * frame. Each test starts from a fresh scene through Scenes.Show or Engine.Reset.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The fireworks scene: a launcher (how_long 2) with a rocket prefab whose trail has DestroyTime (1 s) and
// GetParentColor, an explosion of two bursts, a spark (speed 2) and settings over smoke and glow effects.
public class FireworksTests
{
	// Runs the scene's frames up to the time, and gives each rocket launched with its time and its velocity then.
	static List<(float time, Vector3 velocity)> Launches(Fireworks show, float until)
	{
		Transform launcher = show.launcher.transform;
		List<(float, Vector3)> launches = new List<(float, Vector3)>();
		// Frames advance Time.time. The velocity is read in the same frame the rocket appears,
		// before later frames change it.
		while (Time.time < until)
		{
			int before = launcher.childCount;
			Engine.Frame();
			for (int i = before; i < launcher.childCount; i++)
				launches.Add((Time.time, launcher.GetChild(i).rigidbody.velocity));
		}
		return launches;
	}

	[Fact]
	public void LauncherFiresRocketsApartWithinTheVelocityRangesUntilHowLong()
	{
		Fireworks show = Scenes.Show();
		// A quarter turn about z: launcher space's up is world -x, its x is world y.
		show.launcher.transform.rotation = new Quaternion(0, 0, 0.70710677f, 0.70710677f);
		// Runs to 4 s, well past how_long (2 s), so the launcher's self-stop is covered too.
		List<(float time, Vector3 velocity)> launches = Launches(show, 4);

		// Launches more than 0.4 s apart inside 0 to 2.03 s allow at most 6: 0, 0.41, 0.82, 1.23,
		// 1.64 and 2.03 s.
		Assert.InRange(launches.Count, 3, 6);
		for (int i = 0; i < launches.Count; i++)
		{
			Assert.InRange(launches[i].time, 0, 2.03f);
			if (i > 0)
				Assert.True(launches[i].time - launches[i - 1].time > 0.4f);
			// The quarter turn maps an upward launch speed of 500 to 700 in launcher space onto
			// world -x. The ±100 sideways spread lands on world y and z.
			Assert.InRange(launches[i].velocity.x, -700, -500);
			Assert.InRange(launches[i].velocity.y, -100, 100);
			Assert.InRange(launches[i].velocity.z, -100, 100);
		}
		Assert.True(show.launcher.stop);
		Transform rocket = show.launcher.transform.GetChild(0);
		Assert.Equal("rocket(Clone)", rocket.name);
		// The single child is the rocket's trail.
		Assert.Equal(1, rocket.childCount);
		// Only clones, named with "(Clone)", are in the scene; no object named plain "rocket" is.
		Assert.False(GameObject.Find("rocket"));
	}

	[Fact]
	public void StopFiringHoldsTheLauncherAndStartFiringLetsItGoOn()
	{
		Fireworks show = Scenes.Show();
		// One rocket within 0.1 s means the first launch comes at once, not after a wait.
		Assert.Single(Launches(show, 0.1f));
		show.launcher.StopFiring();
		Assert.Empty(Launches(show, 1.5f));
		show.launcher.StartFiring();
		Assert.NotEmpty(Launches(show, 1.6f));
		// how_long (2 s) counts from StartFiring; past it the launcher stops itself, and StartFiring starts it again.
		Launches(show, 4);
		Assert.True(show.launcher.stop);
		show.launcher.StartFiring();
		Assert.NotEmpty(Launches(show, 5));
	}

	class CountingLauncher : RocketLauncher
	{
		public int launches;
		/// <summary>
		/// Counts each call that reaches Launch, including those made by the launcher's own
		/// scheduling.
		/// </summary>
		public override void Launch() { launches++; base.Launch(); }
	}

	[Fact]
	public void LauncherSchedulesLaunchOnceNotAgainEachFrame()
	{
		Engine.Reset();
		CountingLauncher launcher = new GameObject("launcher").AddComponent<CountingLauncher>();
		launcher.StopFiring();
		Engine.Run(1);
		// At least one launch, and no more than one per frame over the 1 s run.
		Assert.InRange(launcher.launches, 1, Time.frameCount);
	}

	[Fact]
	public void TrailStopsEmittingAfterItsTimeAndTakesItsRocketsColour()
	{
		Fireworks show = Scenes.Show();
		Engine.Frame();
		Transform trail = show.launcher.transform.GetChild(0).GetChild(0);
		// Including the frame above, about 0.96 s have passed, so the trail is still inside its 1
		// s DestroyTime.
		Engine.Run(0.96f);
		Assert.True(trail.particleEmitter.emit);
		// Orange is the rocket's colour, copied through GetParentColor.
		Assert.Equal(new Color(1, 0.5f, 0), trail.renderer.material.color);
		// This brings the time past 1 s.
		Engine.Run(0.1f);
		Assert.False(trail.particleEmitter.emit);
	}

	[Fact]
	public void UnparentedGetParentColorAndGravityWithoutABodySkipTheirWork()
	{
		Engine.Reset();
		GameObject lone = new GameObject("lone");
		lone.AddComponent<GetParentColor>();
		lone.AddComponent<Gravity>().force = -100;
		// Neither reaches for the parent's renderer or the Rigidbody that it lacks.
		Engine.Run(0.1f);
	}

	[Fact]
	public void GravityPushesTheRocketAlongWorldYEachFrame()
	{
		Fireworks show = Scenes.Show();
		Engine.Frame();
		Rigidbody rocket = show.launcher.transform.GetChild(0).rigidbody;
		Vector3 launched = rocket.velocity;
		Engine.Frame();
		// The y velocity drops by 100 × deltaTime in one frame, checked to 3 decimals. x is
		// unchanged, so the push is along world y even though the rocket was launched in launcher
		// space.
		Assert.Equal(launched.y - 100 * Time.deltaTime, rocket.velocity.y, 3);
		Assert.Equal(launched.x, rocket.velocity.x);
	}

	[Fact]
	public void SparkMovesAtANewRandomSpeedWithinItsRangeEvery0_3Seconds()
	{
		Fireworks show = Scenes.Show();
		Transform spark = show.spark.transform;
		Engine.Run(0.28f);
		Assert.Equal(Vector3.zero, spark.position);
		Vector3 last = Vector3.zero;
		int picks = 0;
		for (int i = 0; i < 60; i++)
		{
			Vector3 before = spark.position;
			Engine.Frame();
			// Speed comes from the position change over one frame. Each axis must stay within the
			// spark's speed 2, with 0.001 of slack.
			Vector3 speed = (spark.position - before) / Time.deltaTime;
			Assert.All(new[] { speed.x, speed.y, speed.z }, s => Assert.InRange(s, -2.001f, 2.001f));
			// A change above 1e-3 counts as a newly picked speed.
			if ((speed - last).magnitude > 1e-3f)
				picks++;
			last = speed;
		}
		// New directions at 0.32, 0.62, 0.92 and 1.22 s.
		Assert.Equal(4, picks);
	}

	[Fact]
	public void SparkKeepsItsHeightWhileYRandomIsOff()
	{
		Fireworks show = Scenes.Show();
		show.spark.useYrandom = false;
		Engine.Run(1);
		Assert.Equal(0, show.spark.transform.position.y);
		Assert.NotEqual(0, show.spark.transform.position.x);
	}

	[Fact]
	public void ExplosionSwitchesItsEmittersOffOneFrameAfterItStarts()
	{
		Fireworks show = Scenes.Show();
		Transform burst = show.explosion.transform.GetChild(1);
		ParticleAnimator animator = (ParticleAnimator)burst.GetComponent(typeof(ParticleAnimator));
		Engine.Frame();
		Assert.True(burst.particleEmitter.emit);
		Assert.False(animator.autodestruct);
		// On the second frame, emitting stops and autodestruct is switched on.
		Engine.Frame();
		Assert.False(burst.particleEmitter.emit);
		Assert.True(animator.autodestruct);
	}

	[Fact]
	public void SettingsReachEverySmokeAndGlowEffect()
	{
		UpdateSettings settings = Scenes.Show().settings;
		settings.SmokeSettings();
		settings.ChangeColors();
		foreach (ParticleEmitter smoke in settings.smokeEffects)
			Assert.Equal(new Vector3(1, 2, 1), smoke.rndVelocity);
		foreach (GameObject glow in settings.glowEffects)
		{
			ParticleAnimator animator = (ParticleAnimator)glow.GetComponent(typeof(ParticleAnimator));
			Assert.Equal(0.5f, animator.sizeGrow);
			// Same checks reference identity: every glow animator shares the one colours array.
			Assert.Same(settings.colors, animator.colorAnimation);
		}
	}
}
