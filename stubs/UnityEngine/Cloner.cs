// Instantiate for the Unity stand-in: deep-clones a GameObject hierarchy, remapping references inside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static T Instantiate<T>(T original) where T : Object
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object o = original.Shallow();
				o.name = original.name + "(Clone)";
				return (T)o;
			}
			var map = new Dictionary<Object, Object>();
			GameObject copy = Build(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.tr.localPos = src.tr.position;
			copy.tr.localEuler = src.tr.eulerAngles;
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component c && !(c is Transform)) CopyFields(c, p.Value, c.GetType(), map);
			var list = new List<GameObject>();
			Engine.Subtree(copy, list);
			foreach (GameObject g in list)
				foreach (Component c in g.components.ToArray())
					if (c is Behaviour b && g.activeInHierarchy) Engine.Activate(b);
			return (T)map[original];
		}

		static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name) { active = src.active };
			map[src] = g;
			map[src.tr] = g.tr;
			g.tr.localPos = src.tr.localPos;
			g.tr.localEuler = src.tr.localEuler;
			g.tr.scale = src.tr.scale;
			g.tr.size = src.tr.size;
			if (parent != null) { g.tr.parentTr = parent; parent.children.Add(g.tr); }
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform ch in src.tr.children)
				if (!ch.go.destroyed) Build(ch.go, g.tr, map);
			return g;
		}

		// Engine types copy all their state; game types copy what Unity serializes (public, non-readonly, serializable fields).
		static void CopyFields(object src, object dst, Type t, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(object) && k != typeof(ValueType); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(Fields))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (k.Assembly != engine && !Serialized(f)) continue;
					f.SetValue(dst, Value(f.GetValue(src), map, depth));
				}
		}

		/// <summary>
		/// Only public fields count here; Unity also serializes private fields marked
		/// [SerializeField], which this stub neither copies in Instantiate nor writes or reads in
		/// JsonUtility.
		/// </summary>
		internal static bool Serialized(FieldInfo f) =>
			f.IsPublic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType, true);

		static bool Serializable(Type t, bool outer)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return outer && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return outer && Serializable(t.GetGenericArguments()[0], false);
			if (t.Assembly == engine) return !typeof(Delegate).IsAssignableFrom(t);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !(t.Namespace ?? "").StartsWith("System");
		}

		static object Value(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v is Delegate d && d.Target is Object to && map.TryGetValue(to, out Object tt)) return Delegate.CreateDelegate(d.GetType(), tt, d.Method);	// a listener on the copy calls the copy
			if (v == null || v is string || v is Delegate) return v;
			if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || depth > 10) return v;
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(Value(e, map, depth + 1));
				return n;
			}
			if (t.Assembly != engine && !Serializable(t, false)) return v;
			object copy = t.IsValueType ? v : (t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t));
			CopyFields(v, copy, t, map, depth + 1);
			return copy;
		}
	}
}
