// Stand-in for the Unity engine (UnityEngine): the player loop. Host is the host program's handle
// (reset, frames, input, resources, prefabs); Engine keeps the scene and runs Unity's lifecycle,
// messages, coroutines, invokes, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

// IsNotSerialized and TypeAttributes.Serializable are what Unity's serializer reads too.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	/// <summary>What the host program drives the engine with.</summary>
	public static class Host
	{
		/// <summary>Every log line, script exception, sound, URL and screenshot goes here.</summary>
		public static Action<string> Print = Console.WriteLine;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		/// <summary>
		/// Empty scene, time and frame count 0, no input, resources, invokes or coroutines;
		/// PlayerPrefs bound to that file (loaded if it exists, saved on every change).
		/// </summary>
		public static void Reset(string prefsPath)
		{
			foreach (GameObject go in Engine.objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			Engine.objects.Clear();
			Engine.behaviours.Clear();
			Engine.colliders.Clear();
			Engine.animators.Clear();
			Engine.routines.Clear();
			Engine.invokes.Clear();
			Engine.destroys.Clear();
			Physics.ResetPairs();
			Resources.assets.Clear();
			Input.Clear();
			Time.time = 0f;
			Time.elapsed = 0;
			Time.frameCount = 0;
			Time.deltaTime = Time.fixedDeltaTime;
			QuitRequested = false;
			PlayerPrefs.Bind(prefsPath);
		}

		/// <summary>
		/// One frame of 0.02 s: Start for new behaviours, FixedUpdate, trigger and collision
		/// messages, Update, coroutines, invokes, LateUpdate, Animator behaviours, then destroys.
		/// Keys pressed before it are down during it.
		/// </summary>
		public static void Frame()
		{
			Time.frameCount++;
			Time.deltaTime = Time.fixedDeltaTime;
			Time.elapsed += Time.deltaTime;
			Time.time = (float)Time.elapsed;
			Input.BeginFrame();
			Engine.RunStarts();
			Engine.Broadcast("FixedUpdate");
			Physics.Step();
			Engine.RunStarts();
			Engine.Broadcast("Update");
			Engine.Resume();
			Engine.RunInvokes();
			Engine.Broadcast("LateUpdate");
			foreach (Animator a in Engine.animators.ToArray())
				if (Object.Alive(a))
					a.Tick();
			Engine.RunDestroys();
			Input.EndFrame();
			Engine.routines.RemoveAll(r => r.done);
		}

		/// <summary>Frames until that much time has passed; stops early on Quit.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1E-4);
			for (int i = 0; i < frames && !QuitRequested; i++)
				Frame();
		}

		/// <summary>Input.GetKeyDown(key) is true during the next frame only.</summary>
		public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }

		/// <summary>Resources.Load(path[, type]) returns it.</summary>
		public static void RegisterResource(string path, Object asset) { Resources.assets[path] = asset; }

		/// <summary>
		/// Takes go and its hierarchy out of the scene: an asset, never found or updated, that
		/// Instantiate copies into the scene. Call it before adding components (they would wake up
		/// in the scene first). Returns go.
		/// </summary>
		public static GameObject Prefab(GameObject go)
		{
			go.transform.SetParent(null, true);
			go.asset = true;
			Engine.Refresh(go);
			return go;
		}

		/// <summary>Prints an exception the way script exceptions are printed.</summary>
		public static void PrintException(Exception e) { Engine.Report(e); }
	}

	/// <summary>The scene and Unity's lifecycle.</summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Animator> animators = new List<Animator>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
		}

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb)
				behaviours.Add(mb);
			else if (c is Collider col)
				colliders.Add(col);
			else if (c is Animator a)
				animators.Add(a);
		}

		static void Unregister(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb)
				behaviours.Remove(mb);
			else if (c is Collider col)
				colliders.Remove(col);
			else if (c is Animator a)
				animators.Remove(a);
		}

		// ---- messages ----

		/// <summary>A message method by name on the type or its bases, public or private.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (!methods.TryGetValue(type, out Dictionary<string, MethodInfo> byName))
				methods[type] = byName = new Dictionary<string, MethodInfo>();
			if (byName.TryGetValue(name, out MethodInfo found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			byName[name] = found;
			return found;
		}

		/// <summary>Calls a message; an IEnumerator result runs as a coroutine; exceptions are printed.</summary>
		internal static void Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null)
				return;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
				return;
			object result = null;
			try
			{
				result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, ps.Length == 1 ? new[] { arg } : null, null);
			}
			catch (Exception e)
			{
				Report(e);
			}
			if (result is IEnumerator routine && mb.go.activeInHierarchy)
				mb.StartCoroutine(routine);
		}

		internal static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		/// <summary>
		/// "Exception: Type: message (at Class.Method)" with the top frame of the game's code (or
		/// the top frame if none).
		/// </summary>
		internal static void Report(Exception e)
		{
			string at = string.Empty;
			foreach (StackFrame f in new StackTrace(e, false).GetFrames())
			{
				MethodBase m = f.GetMethod();
				if (m == null || m.DeclaringType == null)
					continue;
				string ns = m.DeclaringType.Namespace ?? string.Empty;
				bool inner = ns.StartsWith("System") || IsEngineType(m.DeclaringType);
				if (at.Length == 0 || !inner)
					at = " (at " + m.DeclaringType.FullName + "." + m.Name + ")";
				if (!inner)
					break;
			}
			Host.Print("Exception: " + e.GetType().Name + ": " + e.Message + at);
		}

		/// <summary>To every script on the object, enabled or not (as physics messages go).</summary>
		internal static void SendMessage(GameObject go, string name, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && Object.Alive(mb) && go.activeInHierarchy)
					Call(mb, name, arg);
		}

		/// <summary>FixedUpdate, Update or LateUpdate on started, active and enabled behaviours.</summary>
		internal static void Broadcast(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.enableSent && !mb.destroyed)
					Call(mb, name);
		}

		internal static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.started && mb.enableSent && !mb.destroyed)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			}
		}

		// ---- lifecycle ----

		/// <summary>
		/// After an activation or parent change: objects that became active in the hierarchy wake
		/// (Awake once, OnEnable), objects that stopped being active get OnDisable and lose their
		/// coroutines. Parents before children.
		/// </summary>
		internal static void Refresh(GameObject go)
		{
			bool now = go.activeInHierarchy;
			if (now == go.activeCache)
				return;
			go.activeCache = now;
			foreach (Component c in go.components.ToArray())
			{
				if (go.activeInHierarchy != now)
					return;
				Sync(c);
				if (now && c is AudioSource source && source.enabled && source.playOnAwake)
					source.Play();
				if (!now && c is MonoBehaviour mb)
					StopRoutines(mb, r => true);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				Refresh(child.go);
		}

		/// <summary>Brings one behaviour's Awake/OnEnable/OnDisable in line with its state.</summary>
		internal static void Sync(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null || mb.destroyed)
				return;
			if (!mb.awoken && mb.go.activeInHierarchy)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			bool want = mb.enabled && mb.go.activeInHierarchy && !mb.destroyed;
			if (want && !mb.enableSent)
			{
				mb.enableSent = true;
				Call(mb, "OnEnable");
			}
			else if (!want && mb.enableSent)
			{
				mb.enableSent = false;
				Call(mb, "OnDisable");
			}
		}

		// ---- coroutines and invokes ----

		/// <summary>Runs a coroutine until its next yield and notes what it waits for.</summary>
		internal static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					c.done = true;
					return;
				}
				if (c.done)
					return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
						c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.waitFor = y;
				c.waitFrame = Time.frameCount;
				if (y is WaitForSeconds w)
					c.resumeTime = Time.time + w.seconds;
				return;
			}
		}

		/// <summary>
		/// Resumes the coroutines whose wait is over: a yield of null or any value waits one frame,
		/// WaitForSeconds that much game time, a Coroutine until it ends.
		/// </summary>
		internal static void Resume()
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done)
					continue;
				if (!Object.Alive(c.owner) || !c.owner.go.activeInHierarchy)
				{
					c.done = true;
					continue;
				}
				object y = c.waitFor;
				bool ready;
				if (y is WaitForSeconds)
					ready = c.waitFrame < Time.frameCount && Time.time >= c.resumeTime - 1E-4f;
				else if (y is Coroutine other)
					ready = other.done;
				else
					ready = c.waitFrame < Time.frameCount;
				if (ready)
					Step(c);
			}
		}

		internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in routines)
				if (ReferenceEquals(c.owner, owner) && match(c))
					c.done = true;
		}

		internal static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.time > Time.time + 1E-4f || !invokes.Contains(i))
					continue;
				invokes.Remove(i);
				if (Object.Alive(i.owner))
					Call(i.owner, i.method);
			}
		}

		// ---- destroy ----

		internal static void Destroy(Object obj, float t)
		{
			if (Object.Alive(obj))
				destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		/// <summary>Destroys what is due, including what OnDestroy asks for.</summary>
		internal static void RunDestroys()
		{
			while (true)
			{
				List<KeyValuePair<Object, float>> due = destroys.FindAll(d => d.Value <= Time.time + 1E-4f);
				if (due.Count == 0)
					return;
				destroys.RemoveAll(d => d.Value <= Time.time + 1E-4f);
				foreach (KeyValuePair<Object, float> d in due)
					DestroyNow(d.Key);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj))
				return;
			if (obj is GameObject go)
			{
				TearDown(go);
				MarkDestroyed(go);
				Transform p = go.transform.m_Parent;
				if ((object)p != null)
					p.m_Children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is Transform)
					return;
				if (c is MonoBehaviour mb)
					TearDown(mb);
				c.go.components.Remove(c);
				Unregister(c);
			}
			else
				obj.destroyed = true;
		}

		static void TearDown(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb)
					TearDown(mb);
			foreach (Transform child in go.transform.m_Children.ToArray())
				TearDown(child.go);
		}

		static void TearDown(MonoBehaviour mb)
		{
			if (mb.destroyed)
				return;
			if (mb.enableSent)
			{
				mb.enableSent = false;
				Call(mb, "OnDisable");
			}
			if (mb.awoken)
				Call(mb, "OnDestroy");
			StopRoutines(mb, r => true);
			invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Transform child in go.transform.m_Children.ToArray())
				MarkDestroyed(child.go);
			foreach (Component c in go.components)
				Unregister(c);
			go.destroyed = true;
			go.activeCache = false;
			objects.Remove(go);
		}

		// ---- instantiate ----

		/// <summary>
		/// A GameObject (or a component's GameObject) is copied with its whole hierarchy into the
		/// scene as "name(Clone)"; other assets are copied as they are.
		/// </summary>
		internal static Object Instantiate(Object original, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (!Object.Alive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.go;
			if ((object)source == null)
				return original.CloneAsset();

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<object, object>> copies = new List<KeyValuePair<object, object>>();
			GameObject clone = CloneObject(source, map, copies);
			foreach (KeyValuePair<object, object> kv in copies)
				CopyFields(kv.Key, kv.Value, map);
			clone.name = source.name + "(Clone)";

			// The copied fields hold the source's local pose.
			Transform t = clone.transform;
			if (setPose)
			{
				t.position = position;
				t.rotation = rotation;
			}
			else
			{
				t.position = source.transform.position;
				t.rotation = source.transform.rotation;
			}

			foreach (object o in map.Values)
			{
				if (o is GameObject g)
					objects.Add(g);
				else if (o is Component c)
					Register(c);
			}
			Refresh(clone);
			return map[original] as Object;
		}

		static GameObject CloneObject(GameObject source, Dictionary<object, object> map, List<KeyValuePair<object, object>> copies)
		{
			GameObject g = new GameObject(true);
			map[source] = g;
			copies.Add(new KeyValuePair<object, object>(source, g));
			foreach (Component c in source.components)
			{
				Component n = c is Transform ? g.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform))
				{
					n.go = g;
					g.components.Add(n);
				}
				map[c] = n;
				copies.Add(new KeyValuePair<object, object>(c, n));
				if (c is Animator a)
				{
					foreach (StateMachineBehaviour b in a.behaviours)
					{
						object nb = Activator.CreateInstance(b.GetType(), true);
						map[b] = nb;
						copies.Add(new KeyValuePair<object, object>(b, nb));
					}
				}
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject cg = CloneObject(child.go, map, copies);
				cg.transform.m_Parent = g.transform;
				g.transform.m_Children.Add(cg.transform);
			}
			return g;
		}

		static bool IsEngineType(Type t)
		{
			string ns = t.Namespace ?? string.Empty;
			return ns == "UnityEngine" || ns.StartsWith("UnityEngine.");
		}

		/// <summary>
		/// Copies what Unity would serialize: for engine types every field but the [NonSerialized]
		/// bookkeeping, for scripts the public and [SerializeField] fields. References into the
		/// copied hierarchy point at the copies; arrays, lists and [Serializable] classes are copied.
		/// </summary>
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string)
				return v;
			if (v is Object o)
				return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsValueType)
				return v;
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					n.Add(CopyValue(e, map, depth + 1));
				return n;
			}
			string ns = t.Namespace ?? string.Empty;
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && !ns.StartsWith("System") && depth < 8 && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}
}
