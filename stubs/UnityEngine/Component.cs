// Stand-in for UnityEngine (Unity engine): components attached to a GameObject. Not the real engine.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		internal override string GetName() { return owner.name; }
		internal override void SetName(string value) { owner.name = value; }

		public Collider collider { get { return owner.GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return owner.GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return owner.GetComponent<Renderer>(); } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain flag here: changing it calls no OnEnable or OnDisable, unlike Unity,
		/// which sends them when an active behaviour is enabled or disabled.
		/// </summary>
		public bool enabled { get; set; } = true;
	}
}
