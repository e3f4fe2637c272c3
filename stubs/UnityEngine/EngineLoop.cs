// Stand-in for UnityEngine (Unity engine): the player loop, scenes, messages, coroutines and the object registry. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Host hooks (not Unity API): the host registers scenes, loads one and steps frames.
	public static class EngineLoop
	{
		internal const double FrameSeconds = 1.0 / 60.0;

		public static int Frame { get; private set; }
		public static bool HasQuit { get; internal set; }
		public static Action<string> LogHandler = Console.WriteLine;
		public static string DataPath = Directory.GetCurrentDirectory();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static int buildDepth;
		static AsyncOperation pendingLoad;
		static string pendingLoadName;
		static int waitSerial;
		internal static double time, fixedTime, levelLoadTime;

		internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Coroutine }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Destroys every root object not kept by DontDestroyOnLoad, then builds the scene.
		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) throw new ArgumentException("Scene not registered: " + name);
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentTransform == null && !go.keepOnLoad) DestroyNow(go);
			Compact();
			levelLoadTime = time;
			BeginSceneBuild();
			try { build(); }
			finally { EndSceneBuild(); }
		}

		// While a scene is built Awake is held back; EndSceneBuild calls it on every new
		// component of an active object, in creation order.
		public static void BeginSceneBuild() { buildDepth++; }

		public static void EndSceneBuild()
		{
			if (buildDepth == 0 || --buildDepth > 0) return;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.awoken && !b.destroyed && b.owner.activeInHierarchy) CallAwake(b);
		}

		// The key is down during the next Step.
		public static void PressKey(KeyCode key) { keysPressed.Add(key); }

		internal static bool IsKeyDown(KeyCode key) { return keysDown.Contains(key); }

		// One frame.
		public static void Step()
		{
			Frame++;
			// Time moves by a fixed 1/60 second each Step whatever real time has passed, where
			// Unity advances it by the measured frame time.
			time += FrameSeconds;
			fixedTime += FrameSeconds;
			keysDown = keysPressed;
			keysPressed = new HashSet<KeyCode>();

			if (pendingLoad != null) ProcessPendingLoad();

			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.started && b.awoken && Runnable(b)) CallStart(b);

			// FixedUpdate, the physics step and the FixedUpdate coroutines run exactly once a Step
			// here, where Unity runs them zero or more times a frame as its fixed timestep
			// requires.
			RunPhase(m => m.FixedUpdate);
			Physics.Simulate(Time.fixedDeltaTime);
			RunCoroutines(c => c.wait == Wait.FixedUpdate);

			RunPhase(m => m.Update);
			RunCoroutines(c => c.waitFrame < Frame && (c.wait == Wait.NextFrame
				|| (c.wait == Wait.Seconds && time + 1e-6 >= c.resumeTime)
				|| (c.wait == Wait.Coroutine && c.waitingOn.done)));

			RunPhase(m => m.LateUpdate);
			RunCoroutines(c => c.wait == Wait.EndOfFrame);

			ProcessDestroys();
			Compact();
			keysDown.Clear();
		}

		// ---- scenes ----

		internal static AsyncOperation QueueLoad(string name)
		{
			pendingLoad = new AsyncOperation();
			pendingLoadName = name;
			return pendingLoad;
		}

		// First frame: progress rises; second frame: the scene is built and the operation is done.
		static void ProcessPendingLoad()
		{
			AsyncOperation op = pendingLoad;
			// A queued load always takes two Steps here, with progress going straight to 0.9 and
			// then to 1, where Unity's progress and timing follow the actual loading.
			if (op.progress < 0.9f)
			{
				op.progress = 0.9f;
				return;
			}
			pendingLoad = null;
			LoadScene(pendingLoadName);
			op.progress = 1f;
			op.isDone = true;
		}

		// ---- objects ----

		internal static void Attach(Component c)
		{
			c.owner.components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) behaviours.Add(b);
		}

		internal static void AwakeIfActive(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && buildDepth == 0 && b.owner.activeInHierarchy) CallAwake(b);
		}

		// Runs a change of active flags or parents on go's hierarchy, then gives Awake to the
		// objects that became active and stops the coroutines of those that became inactive.
		internal static void ChangeActive(GameObject go, Action change)
		{
			List<GameObject> nodes = new List<GameObject>();
			CollectTree(go.transform, nodes);
			bool[] before = new bool[nodes.Count];
			for (int i = 0; i < nodes.Count; i++) before[i] = nodes[i].activeInHierarchy;
			change();
			HashSet<GameObject> deactivated = new HashSet<GameObject>();
			List<GameObject> activated = new List<GameObject>();
			for (int i = 0; i < nodes.Count; i++)
			{
				bool now = nodes[i].activeInHierarchy;
				if (before[i] && !now) deactivated.Add(nodes[i]);
				if (!before[i] && now) activated.Add(nodes[i]);
			}
			if (deactivated.Count > 0)
				foreach (Coroutine c in coroutines.ToArray())
					if (!c.done && deactivated.Contains(c.owner.owner)) Stop(c);
			foreach (GameObject node in activated)
				foreach (Component c in node.components.ToArray())
					if (!c.destroyed) AwakeIfActive(c);
		}

		static void CollectTree(Transform t, List<GameObject> nodes)
		{
			nodes.Add(t.owner);
			foreach (Transform child in t.children) CollectTree(child, nodes);
		}

		internal static void QueueDestroy(Object obj)
		{
			// Destroying a Transform is silently ignored here, where Unity logs an error for it
			// instead.
			if (ReferenceEquals(obj, null) || obj.destroyed || obj.destroyPending || obj is Transform) return;
			obj.destroyPending = true;
			pendingDestroy.Add(obj);
		}

		static void ProcessDestroys()
		{
			for (int round = 0; pendingDestroy.Count > 0 && round < 100; round++)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> nodes = new List<GameObject>();
				CollectTree(go.transform, nodes);
				foreach (GameObject node in nodes)
					foreach (Component c in node.components.ToArray())
						CallOnDestroy(c);
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				HashSet<GameObject> gone = new HashSet<GameObject>(nodes);
				foreach (GameObject node in nodes)
				{
					node.destroyed = true;
					foreach (Component c in node.components) c.destroyed = true;
				}
				foreach (Coroutine c in coroutines)
					if (!c.done && gone.Contains(c.owner.owner)) Stop(c);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				CallOnDestroy(comp);
				comp.owner.components.Remove(comp);
				comp.destroyed = true;
				foreach (Coroutine c in coroutines)
					if (!c.done && c.owner == comp) Stop(c);
				return;
			}
			obj.destroyed = true;
		}

		static void CallOnDestroy(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.awoken && !b.destroyed) Call(b, MessagesOf(b).OnDestroy, null);
		}

		static void Compact()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original)
		{
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null) return original.MemberwiseCopy();
			if (go == null) go = comp.owner;

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(go, map, pairs);
			copy.name = go.name + "(Clone)";
			copy.transform.localPosition = go.transform.position;
			copy.transform.localRotation = go.transform.rotation;
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			foreach (KeyValuePair<Component, Component> p in pairs)
				if (!p.Value.destroyed) AwakeIfActive(p.Value);
			return comp == null ? copy : (Object)map[comp];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelfFlag = source.activeSelfFlag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.owner = copy;
				Behaviour sb = c as Behaviour;
				if (sb != null) ((Behaviour)n).enabled = sb.enabled;
				Attach(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in source.transform.children.ToArray())
				CopyTree(child.owner, map, pairs).transform.SetParentRaw(copy.transform);
			return copy;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// Instance fields of every class from type down to the engine's own base classes.
		static FieldInfo[] FieldsOf(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			// Every instance field is copied here, private and non-serialized ones included, where
			// Unity's Instantiate copies only serialized fields and leaves the rest as the
			// constructor set them.
			foreach (FieldInfo f in FieldsOf(source.GetType()))
			{
				object copy;
				if (CopyValue(f.GetValue(source), map, out copy)) f.SetValue(target, copy);
			}
		}

		// References into the copied hierarchy are remapped, other engine objects shared;
		// arrays, lists and [Serializable] classes are copied; other objects (dictionaries,
		// delegates...) are not copied: the target keeps the value its constructor gave.
		static bool CopyValue(object value, Dictionary<object, object> map, out object copy)
		{
			copy = value;
			// A null reference stays null in the copy, where Unity's serializer gives a null field
			// of a [Serializable] class a new default instance instead.
			if (value == null || value is string || value.GetType().IsValueType) return true;
			object mapped;
			if (map.TryGetValue(value, out mapped)) { copy = mapped; return true; }
			if (value is Object) return true;
			Type type = value.GetType();
			Array array = value as Array;
			if (array != null)
			{
				// Arrays of more than one dimension get a shallow clone here, though Unity's
				// serializer does not copy them at all.
				if (array.Rank != 1) { copy = array.Clone(); return true; }
				Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
				map[value] = newArray;
				for (int i = 0; i < array.Length; i++)
				{
					object item = array.GetValue(i), itemCopy;
					newArray.SetValue(CopyValue(item, map, out itemCopy) ? itemCopy : item, i);
				}
				copy = newArray;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList newList = (IList)Activator.CreateInstance(type);
				map[value] = newList;
				foreach (object item in (IList)value)
				{
					object itemCopy;
					newList.Add(CopyValue(item, map, out itemCopy) ? itemCopy : item);
				}
				copy = newList;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && (type.Namespace == null || !type.Namespace.StartsWith("System")))
			{
				object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				// Registering the new instance before its fields are copied makes two fields that
				// share one object share one copy, and it ends cycles, where Unity's serializer
				// gives each field its own copy and stops at a depth limit.
				map[value] = instance;
				CopyFields(value, instance, map);
				copy = instance;
				return true;
			}
			return false;
		}

		// ---- messages ----

		internal sealed class Handler
		{
			public MethodInfo Method;
			public bool TakesArg;
		}

		internal sealed class Messages
		{
			/// <summary>
			/// Only these six messages reach behaviours from the loop, so OnEnable, OnDisable and
			/// Unity's other per-object messages are never called here, whether an object is
			/// activated, enabled, instantiated or destroyed.
			/// </summary>
			public Handler Awake, Start, Update, FixedUpdate, LateUpdate, OnDestroy;
		}

		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
		static readonly Dictionary<Type, Dictionary<string, Handler>> handlerCache = new Dictionary<Type, Dictionary<string, Handler>>();

		static Messages MessagesOf(MonoBehaviour b)
		{
			if (b.messages != null) return b.messages;
			Type type = b.GetType();
			Messages m;
			if (!messageCache.TryGetValue(type, out m))
			{
				m = new Messages
				{
					Awake = HandlerOf(type, "Awake"),
					Start = HandlerOf(type, "Start"),
					Update = HandlerOf(type, "Update"),
					FixedUpdate = HandlerOf(type, "FixedUpdate"),
					LateUpdate = HandlerOf(type, "LateUpdate"),
					OnDestroy = HandlerOf(type, "OnDestroy"),
				};
				messageCache[type] = m;
			}
			b.messages = m;
			return m;
		}

		// The method found by name on the runtime type or its base classes, any visibility,
		// with no parameter or one; null when there is none.
		static Handler HandlerOf(Type type, string name)
		{
			Dictionary<string, Handler> byName;
			if (!handlerCache.TryGetValue(type, out byName)) handlerCache[type] = byName = new Dictionary<string, Handler>();
			Handler h;
			if (byName.TryGetValue(name, out h)) return h;
			for (Type t = type; h == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (mi.Name != name || mi.ContainsGenericParameters) continue;
					int count = mi.GetParameters().Length;
					if (count > 1) continue;
					h = new Handler { Method = mi, TakesArg = count == 1 };
					break;
				}
			byName[name] = h;
			return h;
		}

		// Calls a method by name on one behaviour (collision messages from the physics use it).
		internal static void SendMessageTo(Component target, string methodName, object arg)
		{
			MonoBehaviour b = target as MonoBehaviour;
			if (b == null || b.destroyed) return;
			Call(b, HandlerOf(b.GetType(), methodName), arg);
		}

		static void Call(MonoBehaviour b, Handler h, object arg)
		{
			if (h == null) return;
			try
			{
				object result = h.Method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, h.TakesArg ? new object[] { arg } : null, null);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) StartCoroutine(b, routine);
			}
			catch (Exception e) { LogException(e); }
		}

		static void CallAwake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed) return;
			b.awoken = true;
			Call(b, MessagesOf(b).Awake, null);
		}

		static void CallStart(MonoBehaviour b)
		{
			b.started = true;
			Call(b, MessagesOf(b).Start, null);
		}

		static bool Runnable(MonoBehaviour b) { return !b.destroyed && b.enabled && b.owner.activeInHierarchy; }

		// Calls one per-frame message on every enabled behaviour of an active object, giving
		// Start first to one that has not had it yet.
		static void RunPhase(Func<Messages, Handler> pick)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				Handler h = pick(MessagesOf(b));
				if (h == null || !b.awoken || !Runnable(b)) continue;
				if (!b.started)
				{
					CallStart(b);
					if (!Runnable(b)) continue;
				}
				Call(b, h, null);
			}
		}

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string line = "Exception: " + e.GetType().Name + ": " + e.Message;
			string trace = e.StackTrace;
			// The first frame outside the runtime's own code says where the fault is.
			if (!string.IsNullOrEmpty(trace))
			{
				string[] frames = trace.Split('\n');
				string frame = Array.Find(frames, f => !f.Trim().StartsWith("at System.")) ?? frames[0];
				line += " " + frame.Trim();
			}
			LogHandler(line);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.owner.activeInHierarchy)
			{
				LogHandler("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(Coroutine c) { c.done = true; }

		static bool OwnerAlive(Coroutine c) { return !c.owner.destroyed && c.owner.owner.activeInHierarchy; }

		// Runs the coroutine to its next yield and records what it waits for.
		static void Advance(Coroutine c)
		{
			if (c.done || c.running) return;
			c.running = true;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			c.running = false;
			if (c.done) return;
			if (!more)
			{
				Finish(c);
				return;
			}
			object y = c.routine.Current;
			c.waitSerial = ++waitSerial;
			c.waitFrame = Frame;
			c.waitingOn = null;
			c.wait = Wait.NextFrame;
			if (y is WaitForSeconds)
			{
				c.wait = Wait.Seconds;
				c.resumeTime = time + ((WaitForSeconds)y).seconds;
			}
			else if (y is WaitForEndOfFrame) c.wait = Wait.EndOfFrame;
			else if (y is WaitForFixedUpdate) c.wait = Wait.FixedUpdate;
			else if (y is Coroutine) WaitOn(c, (Coroutine)y);
			else if (y is IEnumerator)
			{
				Coroutine child = StartCoroutine(c.owner, (IEnumerator)y);
				if (child != null) WaitOn(c, child);
			}
		}

		static void WaitOn(Coroutine c, Coroutine child)
		{
			c.wait = Wait.Coroutine;
			c.waitingOn = child;
			if (child.done) return;
			if (child.waiters == null) child.waiters = new List<Coroutine>();
			child.waiters.Add(c);
		}

		// A coroutine that ends resumes at once the coroutines waiting for it.
		static void Finish(Coroutine c)
		{
			c.done = true;
			List<Coroutine> waiters = c.waiters;
			c.waiters = null;
			if (waiters == null) return;
			foreach (Coroutine w in waiters)
			{
				if (w.done || w.wait != Wait.Coroutine || w.waitingOn != c) continue;
				if (OwnerAlive(w)) Advance(w);
				else Stop(w);
			}
		}

		static void RunCoroutines(Func<Coroutine, bool> ready)
		{
			Coroutine[] snapshot = coroutines.ToArray();
			int[] serials = new int[snapshot.Length];
			for (int i = 0; i < snapshot.Length; i++) serials[i] = snapshot[i].waitSerial;
			for (int i = 0; i < snapshot.Length; i++)
			{
				Coroutine c = snapshot[i];
				if (c.done || c.running || c.waitSerial != serials[i] || !ready(c)) continue;
				if (OwnerAlive(c)) Advance(c);
				else Stop(c);
			}
		}
	}
}
