// Stand-in for UnityEngine (Unity engine): the GameObject (active state, components). Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		readonly Transform ownTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			EngineLoop.objects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }

		public GameObject gameObject { get { return this; } }

		public int layer { get; set; }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = ownTransform; t != null; t = t.parentTransform)
					if (!t.owner.activeSelfFlag) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			// A destroyed object is silently ignored in this stub, unlike Unity, which throws when
			// a destroyed object is used.
			if (destroyed || activeSelfFlag == value) return;
			EngineLoop.ChangeActive(this, () => activeSelfFlag = value);
		}

		// Unity 4: sets the active flag of this object and of every descendant.
		public void SetActiveRecursively(bool state)
		{
			if (destroyed) return;
			EngineLoop.ChangeActive(this, () => SetFlagRecursively(ownTransform, state));
		}

		static void SetFlagRecursively(Transform t, bool state)
		{
			t.owner.activeSelfFlag = state;
			foreach (Transform child in t.children) SetFlagRecursively(child, state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.requiredType != null && GetComponent(req.requiredType) == null) AddComponent(req.requiredType);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.owner = this;
			EngineLoop.Attach(c);
			EngineLoop.AwakeIfActive(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		// Depth first over this object and its descendants, active objects only.
		public T GetComponentInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(ownTransform, typeof(T), found, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			Collect(ownTransform, type, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(ownTransform, typeof(T), found, false);
			return found.ToArray();
		}

		static bool Collect<T>(Transform t, Type type, List<T> found, bool firstOnly)
		{
			if (!t.owner.activeInHierarchy) return false;
			foreach (Component c in t.owner.components)
			{
				if (!type.IsInstanceOfType(c)) continue;
				found.Add((T)(object)c);
				if (firstOnly) return true;
			}
			foreach (Transform child in t.children)
				if (Collect(child, type, found, firstOnly)) return true;
			return false;
		}

		// Calls the named method on every MonoBehaviour of this object (collision messages use it).
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				EngineLoop.SendMessageTo(c, methodName, value);
		}
	}
}
