// Stand-in for the Unity engine: the player's frame loop and Time.
// The host (the example, the tests) builds a scene and calls Frame or Run; there is no drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime = 0.02f;
		public static int frameCount;
	}

	public static class Engine
	{
		class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public float wake; }
		class Repeat { public MonoBehaviour owner; public string method; public float due, rate; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Repeat> repeats = new List<Repeat>();

		// Empties the scene and sets the clock back, so that a new scene starts clean.
		public static void Reset()
		{
			objects.Clear();
			started.Clear();
			routines.Clear();
			repeats.Clear();
			Time.time = 0;
			Time.frameCount = 0;
			Input.EndFrame();
			AudioSource.played.Clear();
		}

		public static void Run(float seconds)
		{
			float end = Time.time + seconds - Time.deltaTime / 2;
			while (Time.time < end) Frame();
		}

		// One frame: the clock, the bodies' motion, Start and Update, then the invokes and coroutines that are due.
		public static void Frame()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			GameObject[] live = Live();
			foreach (GameObject g in live)
				foreach (Rigidbody body in g.components.OfType<Rigidbody>().Where(b => !b.isKinematic))
					g.transform.position += body.velocity * Time.deltaTime;
			foreach (GameObject g in live)
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
				{
					if (!b) continue;
					if (started.Add(b) && Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
					if (b) Call(b, "Update");
				}
			foreach (Repeat r in repeats.ToArray())
			{
				if (!r.owner) repeats.Remove(r);
				else if (r.due <= Time.time)
				{
					r.due += r.rate;
					Call(r.owner, r.method);
				}
			}
			foreach (Routine r in routines.ToArray())
			{
				if (!r.owner) routines.Remove(r);
				else if (r.frame < Time.frameCount && r.wake <= Time.time) Step(r);
			}
			Input.EndFrame();
		}

		internal static GameObject[] Live() => objects.Where(g => g.activeInHierarchy).ToArray();

		internal static void InvokeRepeating(MonoBehaviour owner, string method, float time, float rate)
			=> repeats.Add(new Repeat { owner = owner, method = method, due = Time.time + time, rate = rate });

		internal static bool IsInvoking(MonoBehaviour owner, string method) => repeats.Any(r => r.owner == owner && r.method == method);

		// As in Unity, a coroutine runs up to its first yield at once.
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Step(r);
		}

		static void Step(Routine r)
		{
			if (!r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.frame = Time.frameCount;
			r.wake = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
		}

		// Start, Update and invoked methods are found by name, public or not.
		static object Call(MonoBehaviour b, string method) => b.GetType()
			.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
			?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
	}
}
