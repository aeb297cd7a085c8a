// Stand-in for the Unity engine: Object, GameObject, Component and MonoBehaviour.
// Written from what the game's scripts call; it runs them in the frame loop of Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		// As in Unity: a destroyed object equals null, yet two live objects are equal only when they are the same.
		static bool Same(Object a, Object b)
		{
			if ((object)a == null) return (object)b == null || b.destroyed;
			if ((object)b == null) return a.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) => Same(a, b);
		public static bool operator !=(Object a, Object b) => !Same(a, b);
		public static implicit operator bool(Object o) => !Same(o, null);

		// Removes at once: a game object with its children and components, or one component.
		public static void Destroy(Object o)
		{
			// Unity delays Destroy until the end of the frame; here the object and its components
			// equal null as soon as the call returns.
			if (o is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToArray()) Destroy(child.gameObject);
				g.transform.parent = null;
				g.components.ForEach(c => c.destroyed = true);
				Engine.objects.Remove(g);
			}
			else if (o is Component c) c.gameObject.components.Remove(c);
			o.destroyed = true;
		}

		// Copies the object with its components and children; the copy is active even where the original is a prefab kept inactive.
		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = source.Copy();
			copy.name = source.name + "(Clone)";
			// Unity gives the clone the original's activeSelf, so there an inactive original
			// yields an inactive clone.
			copy.activeSelf = true;
			return original is Component c ? copy.components[source.components.IndexOf(c)] : copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform root = copy is GameObject g ? g.transform : ((Component)copy).transform;
			Vector3 shift = position - root.position;
			foreach (Transform t in root.gameObject.GetComponentsInChildren(typeof(Transform))) t.position += shift;
			// Only the root turns: children are shifted but not rotated, whereas Unity carries
			// them round with their parent.
			root.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public int layer;
		public bool activeSelf { get; internal set; } = true;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			AddComponent(typeof(Transform));
			Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public ConstantForce constantForce => GetComponent<ConstantForce>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) => activeSelf = value;

		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

		// By type name, the game's own types too (such as "FallingObject").
		public Component AddComponent(string type) => AddComponent(typeof(Engine).Assembly.GetType("UnityEngine." + type)
			?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(type)).First(t => t != null));

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type);
		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		// The object's own components first, then its children's.
		public Component[] GetComponentsInChildren(Type type) => components.Where(type.IsInstanceOfType)
			.Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren(type))).ToArray();

		internal GameObject Copy()
		{
			GameObject copy = new GameObject(name) { layer = layer, activeSelf = activeSelf };
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			foreach (Component c in components.Skip(1)) copy.components.Add(c.CopyTo(copy));
			foreach (Transform child in transform.children) child.gameObject.Copy().transform.parent = copy.transform;
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Renderer renderer => gameObject.renderer;
		public Collider collider => gameObject.collider;
		public ConstantForce constantForce => gameObject.constantForce;
		public ParticleEmitter particleEmitter => gameObject.particleEmitter;

		public Component GetComponent(Type type) => gameObject.GetComponent(type);

		internal Component CopyTo(GameObject owner)
		{
			// MemberwiseClone shares list and array fields between original and copy; Unity's
			// Instantiate gives the copy its own serialized lists and arrays.
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class MonoBehaviour : Component
	{
		public static void print(object message) => Console.WriteLine(message);
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.InvokeRepeating(this, methodName, time, repeatRate);
		public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}
}
