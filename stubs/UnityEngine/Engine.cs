// Plain stand-in for the Unity engine (UnityEngine): the frame loop, messages, coroutines, scene
// loading, plain physics, and the small host API the player, example and tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static readonly List<GameObject> all = new List<GameObject>();
		private static readonly List<GameObject> created = new List<GameObject>();
		private static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
		private static readonly List<Object> toDestroy = new List<Object>();
		private static readonly List<Coroutine> routines = new List<Coroutine>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		private static bool loading;
		private static string levelToLoad;

		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		internal static Touch[] touches = new Touch[0];

		public static bool QuitRequested { get; private set; }
		public static string PersistentDataPath = ".";
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// ---- host API ----

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>Loads a scene now: every root not kept by DontDestroyOnLoad goes, then the builder runs.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject g in all.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.isAsset && !kept.Contains(g)) DestroyNow(g);
			loading = true;
			scenes[name]();
			loading = false;
			Awaken();
		}

		/// <summary>Creates a prefab: an object outside the scene that only Instantiate brings in.</summary>
		public static GameObject Prefab(string name) { return new GameObject(name) { isAsset = true }; }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && keys.Add(key)) keysDown.Add(key);
			if (!down) keys.Remove(key);
		}

		public static void SetTouches(params Touch[] current) { touches = current; }

		public static void Focus(bool focus) { Broadcast("OnApplicationFocus", focus); }

		public static IEnumerable<GameObject> Live() { return all.Where(g => g.activeInHierarchy).ToArray(); }

		/// <summary>Destroys everything and clears the host state, so that the next test starts clean.</summary>
		public static void Reset()
		{
			foreach (GameObject g in all.ToArray())
				if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
			all.Clear(); created.Clear(); kept.Clear(); toDestroy.Clear(); routines.Clear(); scenes.Clear();
			contacts.Clear(); keys.Clear(); keysDown.Clear();
			touches = new Touch[0];
			levelToLoad = null;
			loading = false;
			QuitRequested = false;
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Time.Reset();
		}

		/// <summary>Runs one frame of the given seconds, in Unity's order of messages.</summary>
		public static void Step(float seconds)
		{
			Time.Advance(seconds);
			foreach (MonoBehaviour b in Behaviours(false))
				if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start", null); }
			// FixedUpdate and physics run once per frame here, and not at all on a zero-length
			// frame. Unity runs them on a fixed timestep, which can be zero or several times per
			// frame.
			if (Time.deltaTime > 0)
			{
				Broadcast("FixedUpdate", null);
				Physics();
			}
			Broadcast("Update", null);
			RunRoutines(false);
			Broadcast("LateUpdate", null);
			RunRoutines(true);
			keysDown.Clear();
			foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
			toDestroy.Clear();
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				LoadScene(name);
			}
		}

		// ---- internals used by the API classes ----

		internal static void Created(GameObject g)
		{
			all.Add(g);
			if (loading) created.Add(g);
		}

		internal static void Added(Component c)
		{
			if (!loading && c.gameObject.activeInHierarchy) Enable(c);
		}

		internal static void Keep(Object target)
		{
			kept.Add(Root(GameObjectOf(target).transform).gameObject);
		}

		/// <summary>The object itself, or the object a component is on.</summary>
		internal static GameObject GameObjectOf(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

		internal static void RequestLevel(string name)
		{
			if (scenes.ContainsKey(name)) levelToLoad = name;
			else Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}

		internal static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToArray())
				foreach (GameObject g in Tree(child.gameObject)) yield return g;
		}

		internal static void ActivationChanged(GameObject root, bool activated)
		{
			if (loading) return;
			foreach (GameObject g in Tree(root))
			{
				if (g != root && !g.activeSelf) continue;
				if (activated && !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (activated) Enable(c);
					else Disable(c, true);
				}
			}
		}

		private static void Enable(Component c)
		{
			if (!(c is Behaviour b) || c.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null);
			}
			if (b.isActiveAndEnabled) Call(b, "OnEnable", null);
		}

		private static void Disable(Component c, bool stopRoutines)
		{
			if (!(c is Behaviour b)) return;
			if (b.awoken && b.enabled) Call(b, "OnDisable", null);
			if (stopRoutines) StopRoutines(b as MonoBehaviour);
		}

		private static void Awaken()
		{
			GameObject[] fresh = created.ToArray();
			created.Clear();
			foreach (GameObject g in fresh)
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray()) Enable(c);
		}

		internal static void Destroy(Object obj, bool now)
		{
			if (obj == null) return;
			if (now) DestroyNow(obj);
			else toDestroy.Add(obj);
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject root)
			{
				bool active = root.activeInHierarchy;
				foreach (GameObject g in Tree(root).ToArray())
				{
					foreach (Component c in g.components.ToArray()) DestroyComponent(c, active && g.activeInHierarchy);
					g.destroyed = true;
					all.Remove(g);
					kept.Remove(g);
				}
				root.transform.SetParentRaw(null);
			}
			else if (obj is Component c && !(c is Transform))
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		private static void DestroyComponent(Component c, bool active)
		{
			if (active) Disable(c, false);
			if (c is Behaviour b && b.awoken) Call(b, "OnDestroy", null);
			StopRoutines(c as MonoBehaviour);
			c.destroyed = true;
		}

		/// <summary>Copies the whole hierarchy; references inside it point at the copies.</summary>
		internal static Object Clone(Object original)
		{
			GameObject source = GameObjectOf(original);
			var map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			loading = wasLoading;
			if (!loading) Awaken();
			return map[original];
		}

		private static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name) { layer = s.layer, tag = s.tag, activeSelf = s.activeSelf };
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.SetParentRaw(parent);
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			foreach (Component c in s.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = g;
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in s.transform.children) CopyTree(child.gameObject, g.transform, map);
			return g;
		}

		private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
				object v = f.GetValue(from);
				if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
				else if (v is Array a)
				{
					var arr = (Array)a.Clone();
					for (int i = 0; i < arr.Length; i++)
						if (arr.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) arr.SetValue(m, i);
					v = arr;
				}
				f.SetValue(to, v);
			}
		}

		// ---- messages ----

		private static IEnumerable<MonoBehaviour> Behaviours(bool startedOnly)
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in all.ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is MonoBehaviour b && b.enabled && (b.started || !startedOnly)) list.Add(b);
			return list;
		}

		private static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour b in Behaviours(message != "OnApplicationFocus"))
				if (b.isActiveAndEnabled) Call(b, message, arg);
		}

		/// <summary>Calls a message by name, private ones too; an exception is logged, as Unity does.</summary>
		internal static bool Call(Behaviour b, string name, object arg)
		{
			Type type = b.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
			}
			if (m == null) return false;
			try
			{
				object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator e && b is MonoBehaviour mb) StartRoutine(mb, e);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		// ---- coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			routines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopRoutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in routines.Where(r => r.owner == owner).ToArray()) c.done = true;
			routines.RemoveAll(r => r.owner == owner);
		}

		private static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); more = false; }
			if (!more || c.done)
			{
				c.done = true;
				routines.Remove(c);
				return;
			}
			c.wait = c.routine.Current;
			c.frame = Time.frameCount;
			if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
		}

		private static void RunRoutines(bool endOfFrame)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner.gameObject.activeInHierarchy || c.owner.destroyed) { c.done = true; routines.Remove(c); continue; }
				bool ready;
				if (c.wait is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (c.wait is WaitForSeconds) ready = Time.time >= c.until;
				else if (c.wait is WWW www) ready = www.isDone;
				else if (c.wait is Coroutine inner) ready = inner.done;
				else ready = Time.frameCount > c.frame;
				if (ready) Advance(c);
			}
		}

		// ---- physics ----

		private static Transform Root(Transform t)
		{
			while (t.parent != null) t = t.parent;
			return t;
		}

		private static void Physics()
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
				rb.transform.position += rb.velocity * Time.deltaTime;
			BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < boxes.Length; i++)
				for (int j = i + 1; j < boxes.Length; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					// Boxes under the same root never touch here, and no Rigidbody is needed. In
					// Unity, a collision message needs a Rigidbody on at least one side.
					if (Root(a.transform) == Root(b.transform) || !a.Overlaps(b)) continue;
					// Triggers get only OnTriggerStay, on every fixed step while they overlap.
					// This stub never sends OnTriggerEnter or OnTriggerExit, which Unity sends.
					if (a.isTrigger || b.isTrigger)
					{
						Send(a.gameObject, "OnTriggerStay", b);
						Send(b.gameObject, "OnTriggerStay", a);
					}
					else if (now.Add((a, b)) && !contacts.Contains((a, b)))
					{
						Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
						Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
					}
				}
			contacts = now;
		}

		private static void Send(GameObject g, string message, object arg)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && b.isActiveAndEnabled) Call(b, message, arg);
		}

		internal static void Quit() { QuitRequested = true; }
	}
}
