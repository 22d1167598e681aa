// Stand-in for the Unity engine (UnityEngine): the host-side frame loop, messages, coroutines, invokes, clones, destroys and triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Cloud.Analytics;

namespace UnityEngine
{
	// What a host or a test calls to play the engine's part.
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;

		// Called with the scene name after Application.LoadLevel/LoadLevelAsync switched the scene.
		public static Action<string> SceneLoaded;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<Tuple<BoxCollider, BoxCollider>, bool> touching = new Dictionary<Tuple<BoxCollider, BoxCollider>, bool>();
		static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methodCache = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
		static string pendingLevel;
		static AsyncOperation pendingLevelOp;
		static bool inFrame;

		public static int frameCount { get; private set; }

		public static bool InFrame { get { return inFrame; } }

		// One frame: pending Start calls, Update, coroutines, due invokes, LateUpdate, trigger overlaps,
		// destroys queued this frame, then a requested scene switch.
		public static void Step(float deltaTime)
		{
			if (inFrame) throw new InvalidOperationException("Engine.Step called from inside a frame");
			inFrame = true;
			try
			{
				// No FixedUpdate or OnGUI message is sent in a frame, unlike Unity, which calls
				// them on physics steps and GUI events.
				frameCount++;
				Time.Advance(deltaTime);
				Input.BeginFrame();
				RunStarts();
				foreach (Component c in AllComponents())
					if (c.started && IsRunning(c)) Message(c, "Update", NoArgs);
				RunCoroutines();
				RunInvokes();
				foreach (Component c in AllComponents())
					if (c.started && IsRunning(c)) Message(c, "LateUpdate", NoArgs);
				RunTriggers();
				FlushDestroys();
				if (pendingLevel != null) SwitchLevel();
			}
			finally
			{
				Input.EndFrame();
				inFrame = false;
			}
		}

		// Frames of 1/30 s (unscaled) covering the given seconds; at least one frame.
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames; i++) Step(FrameTime);
		}

		// Empties the scene (kept objects too) without sending messages, and forgets timers, coroutines,
		// loaded resources, input, time, prefs, log handler, screen and the recorded calls.
		public static void Reset()
		{
			foreach (GameObject g in AllLiveObjects())
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			roots.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			touching.Clear();
			pendingLevel = null;
			pendingLevelOp = null;
			frameCount = 0;
			Time.ResetClock();
			Input.ResetState();
			Resources.ClearCache();
			PlayerPrefs.Forget();
			Application.ResetState();
			Screen.ResetState();
			UnityAnalytics.startedAppIds.Clear();
			UnityAnalytics.events.Clear();
		}

		public static void PressKey(KeyCode key) { Input.Press(key); }

		public static void ReleaseKey(KeyCode key) { Input.Release(key); }

		public static void SetMouse(Vector3 position, bool button0Down) { Input.SetMouse(position, button0Down); }

		public static void SetScroll(Vector2 delta) { Input.SetScroll(delta); }

		public static void TypeText(string text) { Input.TypeText(text); }

		// Sends a message (e.g. "OnApplicationFocus", true) to every component of every active object.
		public static void Broadcast(string message, object arg = null)
		{
			object[] args = arg == null ? NoArgs : new object[] { arg };
			foreach (Component c in AllComponents())
				if (!c.destroyed && c.go.activeInHierarchy) Message(c, message, args);
		}

		// ---- scene walking ----

		internal static IEnumerable<GameObject> Subtree(GameObject g)
		{
			List<GameObject> list = new List<GameObject>();
			Collect(g, list);
			return list;
		}

		static void Collect(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform t in g.transform.children.ToArray()) Collect(t.go, list);
		}

		internal static GameObject[] AllLiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject r in roots.ToArray()) Collect(r, list);
			return list.ToArray();
		}

		static List<Component> AllComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject g in AllLiveObjects()) list.AddRange(g.components);
			return list;
		}

		static bool IsRunning(Component c)
		{
			return !c.destroyed && c.enabledState && c.go != null && c.go.activeInHierarchy;
		}

		internal static Type FindComponentType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		// ---- messages ----

		internal static readonly object[] NoArgs = new object[0];

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			Tuple<Type, string, int> key = Tuple.Create(type, name, argCount);
			MethodInfo found;
			lock (methodCache)
				if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
				if (found != null) break;
			}
			lock (methodCache) methodCache[key] = found;
			return found;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		// Calls the named method on the component when its class (or a base) has it; exceptions propagate.
		internal static bool Message(Component c, string name, object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null && args.Length > 0) { m = FindMethod(c.GetType(), name, 0); args = NoArgs; }
			if (m == null) return false;
			object result = Call(c, m, args);
			if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result, name);
			return true;
		}

		// Brings every object below g up to date with its activity: Awake once when first active,
		// OnEnable/OnDisable when a component starts or stops running; coroutines stop when deactivated.
		internal static void Refresh(GameObject g)
		{
			foreach (GameObject o in Subtree(g))
			{
				foreach (Component c in o.components.ToArray())
				{
					if (c.destroyed || o.destroyed) continue;
					bool active = o.activeInHierarchy;
					if (active && !c.awoken)
					{
						c.awoken = true;
						Message(c, "Awake", NoArgs);
					}
					bool run = !c.destroyed && c.enabledState && o.activeInHierarchy;
					if (run && !c.enabledCalled)
					{
						c.enabledCalled = true;
						if (c is Behaviour) Message(c, "OnEnable", NoArgs);
					}
					else if (!run && c.enabledCalled)
					{
						c.enabledCalled = false;
						if (c is Behaviour) Message(c, "OnDisable", NoArgs);
					}
					if (!o.activeInHierarchy && c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
				}
			}
		}

		static void RunStarts()
		{
			for (int round = 0; round < 100; round++)
			{
				bool any = false;
				foreach (Component c in AllComponents())
				{
					if (c.started || !c.awoken || !(c is MonoBehaviour) || !IsRunning(c)) continue;
					c.started = true;
					any = true;
					Message(c, "Start", NoArgs);
				}
				if (!any) return;
			}
		}

		// ---- coroutines ----

		internal static IEnumerator CallCoroutineMethod(MonoBehaviour owner, string methodName, object value)
		{
			MethodInfo m = value == null ? FindMethod(owner.GetType(), methodName, 0) : null;
			object[] args = NoArgs;
			if (m == null)
			{
				m = FindMethod(owner.GetType(), methodName, 1);
				args = new object[] { value };
			}
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + owner.GetType().Name);
				return null;
			}
			return (IEnumerator)Call(owner, m, args);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.go != null && !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, methodName);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (ReferenceEquals(co.owner, owner) && match(co)) { co.done = true; coroutines.Remove(co); }
		}

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				if (!top.MoveNext())
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waitingOn = y;
				co.yieldFrame = frameCount;
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) co.resumeAt = Time.timeExact + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			if (frameCount <= co.yieldFrame) return false;
			object y = co.waitingOn;
			if (y is WaitForSeconds) return Time.timeExact + 1e-6 >= co.resumeAt;
			WWW www = y as WWW;
			if (www != null) { www.WaitDone(); return www.isDone; }
			AsyncOperation op = y as AsyncOperation;
			if (op != null) return op.isDone;
			Coroutine child = y as Coroutine;
			if (child != null) return child.done;
			// Every other yielded value, null included, resumes on the next frame after Update;
			// Unity's end-of-frame and fixed-update waits get no timing of their own here.
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				MonoBehaviour o = co.owner;
				if (o.destroyed || (o.go != null && !o.go.activeInHierarchy))
				{
					co.done = true;
					coroutines.Remove(co);
					continue;
				}
				if (Ready(co)) Advance(co);
			}
		}

		// ---- invokes (scaled game time; they keep running while the object is inactive or disabled, as in the engine) ----

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
			public float repeat;
			public bool cancelled;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.timeExact + Math.Max(0f, delay), repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			foreach (Invocation i in invokes.ToArray())
				if (ReferenceEquals(i.owner, owner) && (method == null || i.method == method)) { i.cancelled = true; invokes.Remove(i); }
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			foreach (Invocation i in invokes)
				if (ReferenceEquals(i.owner, owner) && i.method == method && !i.cancelled) return true;
			return false;
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.OrderBy(x => x.due).ToArray())
			{
				if (i.cancelled) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (Time.timeExact + 1e-6 < i.due) continue;
				if (i.repeat > 0f) i.due += i.repeat;
				else if (i.repeat == 0f) i.due = Time.timeExact;
				else invokes.Remove(i);
				MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Call(i.owner, m, NoArgs);
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void FlushDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			GameObject g = obj as GameObject;
			Component comp = obj as Component;
			if (g == null && comp == null) { obj.destroyed = true; return; }
			if (g == null && comp is Transform) g = comp.go;
			if ((g ?? comp.go) != null && (g ?? comp.go).isTemplate)
			{
				Debug.LogError("Destroying assets is not permitted (" + obj.name + ")");
				return;
			}
			if (g == null)
			{
				DestroyComponent(comp);
				return;
			}
			GameObject[] all = Subtree(g).ToArray();
			foreach (GameObject o in all)
				foreach (Component c in o.components.ToArray())
					if (c.enabledCalled && !c.destroyed) { c.enabledCalled = false; if (c is Behaviour) Message(c, "OnDisable", NoArgs); }
			foreach (GameObject o in all)
				foreach (Component c in o.components.ToArray())
					if (c.awoken && !c.destroyed) Message(c, "OnDestroy", NoArgs);
			Transform p = g.transform.parentTransform;
			if (p != null) p.children.Remove(g.transform);
			else roots.Remove(g);
			foreach (GameObject o in all)
			{
				o.destroyed = true;
				foreach (Component c in o.components) Forget(c);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.go != null)
			{
				if (c.enabledCalled) { c.enabledCalled = false; if (c is Behaviour) Message(c, "OnDisable", NoArgs); }
				if (c.awoken) Message(c, "OnDestroy", NoArgs);
				c.go.components.Remove(c);
			}
			Forget(c);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			StopCoroutines(mb, x => true);
			CancelInvokes(mb, null);
		}

		// ---- scenes ----

		// Between frames the switch happens at once; inside a frame at the end of that frame.
		internal static void RequestLevel(string name, AsyncOperation op)
		{
			pendingLevel = name;
			if (pendingLevelOp != null && pendingLevelOp != op) pendingLevelOp.Complete();
			pendingLevelOp = op;
			if (!inFrame) SwitchLevel();
		}

		static void SwitchLevel()
		{
			string name = pendingLevel;
			AsyncOperation op = pendingLevelOp;
			pendingLevel = null;
			pendingLevelOp = null;
			FlushDestroys();
			// No scene content is loaded; only roots without keepOnLoad go and the name changes,
			// and SceneLoaded leaves building the new scene to the host, where Unity would create
			// the scene's saved objects.
			foreach (GameObject r in roots.ToArray())
				if (!r.keepOnLoad) DestroyNow(r);
			Application.loadedLevelName = name;
			if (op != null) op.Complete();
			if (SceneLoaded != null) SceneLoaded(name);
		}

		// ---- triggers ----

		static void RunTriggers()
		{
			List<BoxCollider> boxes = new List<BoxCollider>();
			foreach (Component c in AllComponents())
				if (c is BoxCollider && IsRunning(c)) boxes.Add((BoxCollider)c);
			Dictionary<Tuple<BoxCollider, BoxCollider>, bool> now = new Dictionary<Tuple<BoxCollider, BoxCollider>, bool>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					// A pair keeps its order however the scene is walked.
					BoxCollider a = boxes[i].id < boxes[j].id ? boxes[i] : boxes[j], b = ReferenceEquals(a, boxes[i]) ? boxes[j] : boxes[i];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (ReferenceEquals(a.go, b.go)) continue;
					Bounds ba = a.WorldBounds(), bb = b.WorldBounds();
					// Only x and y are compared, so boxes apart along z still meet, and edges that
					// merely touch do not count; Unity's 3D physics also tests z and needs a
					// Rigidbody on one side, and it sends these messages from its physics step
					// rather than after LateUpdate.
					bool overlap = ba.min.x < bb.max.x && bb.min.x < ba.max.x && ba.min.y < bb.max.y && bb.min.y < ba.max.y;
					if (overlap) now[Tuple.Create(a, b)] = true;
				}
			}
			foreach (Tuple<BoxCollider, BoxCollider> pair in touching.Keys.ToArray())
			{
				if (now.ContainsKey(pair)) continue;
				touching.Remove(pair);
				SendTrigger("OnTriggerExit", pair.Item1, pair.Item2);
			}
			foreach (Tuple<BoxCollider, BoxCollider> pair in now.Keys)
			{
				bool known = touching.ContainsKey(pair);
				touching[pair] = true;
				SendTrigger(known ? "OnTriggerStay" : "OnTriggerEnter", pair.Item1, pair.Item2);
			}
		}

		static void SendTrigger(string message, BoxCollider a, BoxCollider b)
		{
			object[] toA = new object[] { b }, toB = new object[] { a };
			if (!a.destroyed && a.go != null && a.go.activeInHierarchy)
				foreach (Component c in a.go.components.ToArray()) if (!c.destroyed) Message(c, message, toA);
			if (!b.destroyed && b.go != null && b.go.activeInHierarchy)
				foreach (Component c in b.go.components.ToArray()) if (!c.destroyed) Message(c, message, toB);
		}

		// ---- clones ----

		internal static Object Clone(Object original, bool place, Vector3 position)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject;
			Component srcComp = original as Component;
			if (srcRoot == null && srcComp == null)
			{
				// Only a shallow copy: arrays, lists and other reference fields stay shared with
				// the original, whereas Unity's Instantiate rebuilds such fields through
				// serialization.
				Object copy = (Object)CloneMemberwise.Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (srcRoot == null) srcRoot = srcComp.go;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(srcRoot, null, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			clone.name = srcRoot.name + "(Clone)";
			clone.transform.localPosition = place ? position : srcRoot.transform.position;
			clone.transform.localScale = srcRoot.transform.localScale;
			roots.Add(clone);
			Refresh(clone);
			return srcComp != null ? (Object)map[srcComp] : clone;
		}

		static readonly MethodInfo CloneMemberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.tag = src.tag;
			if (!src.activeSelf) dst.SetActive(false);
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localScale = src.transform.localScale;
			dst.transform.localEuler = src.transform.localEuler;
			if (parent != null)
			{
				dst.transform.parentTransform = parent;
				parent.children.Add(dst.transform);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = dst.AddComponentNoWake(c.GetType());
				copy.enabledState = c.enabledState;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.transform.children)
				if (!child.destroyed) CloneTree(child.go, dst.transform, map, pairs);
			return dst;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);
		}

		// The serialized fields of the class chain are copied, as the engine does: public or
		// [SerializeField], not [NonSerialized], of a type it serializes (the engine's own components
		// keep all their state). References into the cloned tree are re-pointed, and arrays and
		// lists are copied as new collections; the other fields keep the clone's own initial values.
		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				bool engineType = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engineType && (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !IsSerialized(f.FieldType))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static bool IsSerialized(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerialized(t.GetGenericArguments()[0]);
			if (t.IsValueType) return true;
			return t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			// A [Serializable] class instance is returned as is, so the clone shares it with the
			// original, and the same holds for such instances inside copied arrays and lists;
			// Unity's serialized copy gives the clone instances of its own.
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Array arr = v as Array;
			if (arr != null)
			{
				Array copy = (Array)arr.Clone();
				if (arr.Rank == 1)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList copy = (IList)Activator.CreateInstance(vt, src.Count);
				foreach (object item in src) copy.Add(Remap(item, map));
				return copy;
			}
			return v;
		}
	}
}
