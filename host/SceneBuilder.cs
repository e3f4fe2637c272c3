using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds scene objects the way a scene file holds them: an object named after its class, and for
/// each unset public field of an engine or tk2d type a blank child object named after the field.
/// </summary>
public static class SceneBuilder
{
	static readonly Assembly StandIns = typeof(GameObject).Assembly;
	static readonly List<GameObject> roots = new List<GameObject>();
	static readonly List<Component> added = new List<Component>();
	static readonly HashSet<KeyValuePair<Component, string>> leftEmpty = new HashSet<KeyValuePair<Component, string>>();

	public static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		else
			roots.Add(go);
		return go;
	}

	/// <summary>
	/// A new object named after T holding a T.
	/// </summary>
	public static T Add<T>(Transform parent = null) where T : Component
	{
		return Add<T>(typeof(T).Name, parent);
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		T c = Obj(name, parent).AddComponent<T>();
		added.Add(c);
		return c;
	}

	/// <summary>
	/// Fills the array field with count blank children named Field[i], holding an E each (or
	/// being one, for GameObject arrays), with the extra components given.
	/// </summary>
	public static E[] Children<E>(Component owner, string field, int count, params Type[] with) where E : class
	{
		E[] items = new E[count];
		for (int i = 0; i < count; i++)
		{
			GameObject child = Obj(field + "[" + i + "]", owner.transform);
			foreach (Type extra in with)
				child.AddComponent(extra);
			items[i] = (E)Blank(child, typeof(E));
			if (items[i] is Component && !(items[i] is Transform))
				added.Add((Component)(object)items[i]);
		}
		owner.GetType().GetField(field).SetValue(owner, items);
		return items;
	}

	/// <summary>
	/// Keeps the named fields of c unset (null), as a scene that leaves them empty: Fill skips them.
	/// </summary>
	public static void LeaveEmpty(Component c, params string[] fields)
	{
		foreach (string field in fields)
			leftEmpty.Add(new KeyValuePair<Component, string>(c, field));
	}

	/// <summary>
	/// Fills every unset public field of an engine or tk2d type on each component made with Add,
	/// then on the components that made, a few levels deep.
	/// </summary>
	public static void FillAll()
	{
		foreach (Component c in added.ToArray())
			Fill(c, 0);
		added.Clear();
	}

	public static void Fill(Component c, int depth)
	{
		if (depth > 3)
			return;
		foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			if (type.Assembly != StandIns || field.GetValue(c) as UnityEngine.Object != null
				|| leftEmpty.Contains(new KeyValuePair<Component, string>(c, field.Name)))
				continue;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				object blank = Blank(Obj(field.Name, c.transform), type);
				field.SetValue(c, blank);
				if (blank is Component && !(blank is Transform))
					Fill((Component)blank, depth + 1);
			}
			else if (type == typeof(Material))
				field.SetValue(c, new Material());
		}
	}

	static object Blank(GameObject go, Type type)
	{
		if (type == typeof(GameObject))
			return go;
		if (type == typeof(Transform))
			return go.transform;
		// A tk2d item takes taps through its collider.
		if (type == typeof(tk2dUIItem))
			go.AddComponent<BoxCollider>();
		return go.AddComponent(type);
	}

	/// <summary>
	/// The object at a path of names joined with '/', from a root object.
	/// </summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		roots.RemoveAll(r => r == null);
		foreach (GameObject root in roots)
		{
			if (root.name != names[0])
				continue;
			Transform t = root.transform;
			for (int i = 1; i < names.Length && t != null; i++)
				t = ChildNamed(t, names[i]);
			if (t != null)
				return t.gameObject;
		}
		return null;
	}

	static Transform ChildNamed(Transform t, string name)
	{
		foreach (Transform child in t)
			if (child.name == name)
				return child;
		return null;
	}
}
