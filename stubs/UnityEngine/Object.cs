// Plain stand-in for the Unity engine (UnityEngine): objects, components and the scene hierarchy.
// Not Unity; only what the project's scripts, stubs, player and example call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Engine.Destroy(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored, so prefab assets are destroyed here too. Unity refuses
		/// to destroy an asset without that flag.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Engine.Destroy(obj, true); }

		public static void DontDestroyOnLoad(Object target) { Engine.Keep(target); }

		public static Object Instantiate(Object original) { return Engine.Clone(original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Engine.Clone(original);
			Transform t = Engine.GameObjectOf(copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Only components are searched here, so FindObjectsOfType&lt;GameObject&gt;() gives an
		/// empty array. Unity returns the active game objects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject g in Engine.Live())
				foreach (Component c in g.components)
					if (c is T t) found.Add(t);
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		private readonly Transform m_transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform { gameObject = this };
			components.Add(m_transform);
			Engine.Created(this);
		}

		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get; internal set; } = true;
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelf) return false;
				Transform p = m_transform.parent;
				return p == null ? !isAsset : p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			foreach (GameObject g in Engine.Tree(this))
				foreach (Component c in g.components)
					if (c is T t && !c.destroyed) found.Add(t);
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		/// <summary>Calls the method on every behaviour of this active object that has it.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) received |= Engine.Call(b, methodName, value);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.Live())
				if (g.name == name) return g;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		private bool m_enabled = true;
		internal bool awoken, started;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (awoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable", null);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }

		public void StopAllCoroutines() { Engine.StopRoutines(this); }
	}

	public class Transform : Component
	{
		private Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			// World position is the sum of the parents' local positions. Parent rotation and scale
			// are ignored, unlike Unity.
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Euler(value.eulerAngles - m_parent.rotation.eulerAngles); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		/// <summary>Along the yaw only: the stand-in keeps no pitch or roll in directions.</summary>
		public Vector3 forward
		{
			get
			{
				float yaw = rotation.eulerAngles.y * Mathf.Deg2Rad;
				return new Vector3(Mathf.Sin(yaw), 0, Mathf.Cos(yaw));
			}
		}

		/// <summary>Setting the parent keeps the world position, as in Unity.</summary>
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 world = position;
				bool was = gameObject.activeInHierarchy;
				SetParentRaw(value);
				position = world;
				if (was != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !was);
			}
		}

		internal void SetParentRaw(Transform value)
		{
			if (m_parent != null) m_parent.children.Remove(this);
			m_parent = value;
			if (value != null) value.children.Add(this);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// Only the world position is subtracted. Unity also undoes this transform's rotation and
		/// scale.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 point) { return point - position; }

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = Quaternion.Euler(localRotation.eulerAngles + new Vector3(xAngle, yAngle, zAngle));
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
