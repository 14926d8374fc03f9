// Stand-in for UnityEngine.GameObject: components, active state, hierarchy through its (Rect)Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly RectTransform tr;
		internal bool active = true;
		internal bool keep;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			objName = name;
			// Every GameObject here carries a RectTransform; in Unity a new GameObject gets a
			// plain Transform.
			tr = new RectTransform();
			Attach(tr);
			Engine.objects.Add(this);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			Engine.ChangeHierarchy(this, () => active = value);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T t) return t;
			return default;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default;
		}
		static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (Component c in g.components)
				if (!c.destroyed && c is T t) list.Add(t);
			foreach (Transform ch in g.tr.children)
				Collect(ch.go, includeInactive, list);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is Behaviour b && activeInHierarchy) Engine.Activate(b);
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is Behaviour b) Engine.behaviours.Add(b);
		}
	}
}
