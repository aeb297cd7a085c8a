// The host's part: the scenes, built as a Unity scene would hold them, and the player's swipe.
using UnityEngine;

public class Fireworks
{
	public RocketLauncher launcher;
	public GameObject explosion;
	public Randomvelocity spark;
	public UpdateSettings settings;
}

public static class Scenes
{
	// A Main with its fields set as the level's Inspector would, two ice squares side by side, and a static point
	// under the upper half of the first.
	public static Main Ice()
	{
		Engine.Reset();
		new GameObject("Main Camera").AddComponent<Camera>();
		Main main = new GameObject("main").AddComponent<Main>();
		main.level_base = new GameObject("level_base");
		main.material_ice = new Material();
		main.gravity_factor = 1;
		main.level_cut_count_for_bad = 3;
		main.cuts_text_a = new GameObject("cuts_text_a").AddComponent<TextMesh>();
		main.cuts_text_b = new GameObject("cuts_text_b").AddComponent<TextMesh>();
		new GameObject("cuts_text_slash").AddComponent<MeshRenderer>().enabled = false;
		main.globals = new GameObject("globals").AddComponent<Globals>();
		main.rope_nail_base = new GameObject("rope_nail_base");
		main.rope_nail_base.AddComponent<MeshRenderer>().enabled = false;
		main.rope_nail_base.SetActive(false);
		Square(main, "ice_a", 0, 0);
		Square(main, "ice_b", 4, 0);
		main.static_points_list.Add(Point("static_point", 1, 1.5f));
		return main;
	}

	// A 2 by 2 ice square of two triangles with its lower left corner at (x, y), ready to be cut.
	public static GameObject Square(Main main, string name, float x, float y)
	{
		GameObject shape = Point(name, x, y);
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 2, 0), new Vector3(0, 2, 0) };
		mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
		mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		shape.AddComponent<MeshFilter>().mesh = mesh;
		shape.AddComponent<MeshCollider>().material = new PhysicMaterial();
		shape.AddComponent<MeshRenderer>().material = main.material_ice;
		main.slice_object_list.Add(shape);
		return shape;
	}

	public static GameObject Point(string name, float x, float y)
	{
		GameObject point = new GameObject(name);
		point.transform.position = new Vector3(x, y, 0);
		return point;
	}

	// Presses mouse button 0 at one screen point, moves to the other and lets go: one frame each.
	public static void Swipe(float fromX, float fromY, float toX, float toY)
	{
		Input.mousePosition = new Vector3(fromX, fromY, 0);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.mousePosition = new Vector3(toX, toY, 0);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	// A launcher with its rocket prefab, an explosion of two bursts, a spark, and settings over smoke and glow effects.
	public static Fireworks Show()
	{
		Engine.Reset();
		GameObject rocket = new GameObject("rocket");
		rocket.AddComponent<Rigidbody>();
		rocket.AddComponent<Gravity>().force = -100;
		rocket.AddComponent<MeshRenderer>().material = new Material { color = new Color(1, 0.5f, 0) };
		GameObject trail = new GameObject("trail");
		trail.transform.parent = rocket.transform;
		trail.AddComponent<ParticleEmitter>();
		trail.AddComponent<DestroyTime>().time = 1;
		trail.AddComponent<GetParentColor>();
		trail.AddComponent<MeshRenderer>().material = new Material();
		rocket.SetActive(false);

		Fireworks show = new Fireworks();
		show.launcher = new GameObject("launcher").AddComponent<RocketLauncher>();
		show.launcher.rocket = rocket.transform;
		show.launcher.how_long = 2;
		show.explosion = new GameObject("explosion");
		show.explosion.AddComponent<OneShotEmitterCleaner>();
		show.spark = new GameObject("spark").AddComponent<Randomvelocity>();
		show.spark.speed = 2;
		show.settings = new GameObject("settings").AddComponent<UpdateSettings>();
		show.settings.smokeEffects = new ParticleEmitter[2];
		show.settings.glowEffects = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject burst = new GameObject("burst_" + i);
			burst.transform.parent = show.explosion.transform;
			burst.AddComponent<ParticleEmitter>();
			burst.AddComponent<ParticleAnimator>();
			show.settings.smokeEffects[i] = new GameObject("smoke_" + i).AddComponent<ParticleEmitter>();
			show.settings.glowEffects[i] = new GameObject("glow_" + i);
			show.settings.glowEffects[i].AddComponent<ParticleAnimator>();
		}
		show.settings.smokeSettings = new SmokeSettingsClass { randomVelocity = new Vector3(1, 2, 1) };
		show.settings.glowGrow = 0.5f;
		show.settings.colors = new[] { Color.white, new Color(1, 0.8f, 0.2f) };
		return show;
	}
}
