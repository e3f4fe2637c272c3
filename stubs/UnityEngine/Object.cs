// Stand-in for UnityEngine (Unity engine): the base object (names, ids, destroy, instantiate). Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;

		internal int id = ++nextId;
		internal bool destroyed;
		internal bool destroyPending;
		string objectName = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		public int GetInstanceID() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

		public override int GetHashCode() { return id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Destroyed at the end of the current frame; OnDestroy is called then.
		public static void Destroy(Object obj) { EngineLoop.QueueDestroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).gameObject;
			if (ReferenceEquals(go, null)) return;
			go.transform.Root.gameObject.keepOnLoad = true;
		}

		// A GameObject (or a component: its GameObject) is deep-copied with its children,
		// components and their field values; other objects are copied shallowly.
		public static Object Instantiate(Object original) { return EngineLoop.Clone(original); }

		// Every live object of the type on an active GameObject; the array has the element type asked for.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		internal Object MemberwiseCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.id = ++nextId;
			copy.destroyed = false;
			copy.destroyPending = false;
			return copy;
		}
	}
}
