using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Firebase.Invites;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace GameHost
{
	// Unity's part of the start: the scenes are not shipped, so they are built here in code,
	// the way the editor would have filled them, then the engine stand-in runs their frames.
	public static class Scene
	{
		public static GameObject root;
		public static readonly Dictionary<string, MonoBehaviour> comps = new Dictionary<string, MonoBehaviour>();
		static Sprite blankSprite;

		// registers both scenes and loads the loader scene (0), as Unity does at start
		public static void Start()
		{
			Loop.Reset();
			comps.Clear();
			Scenes.Register(0, BuildLoader);
			Scenes.Register(1, BuildMain);
			BuildLoader();
		}

		// runs frames until naveCtrlr has finished its Start (title screen and first panel), or the time runs out
		public static bool RunUntilReady(float maxSeconds = 120f)
		{
			FieldInfo listo = typeof(naveCtrlr).GetField("listo", BindingFlags.NonPublic | BindingFlags.Instance);
			float t0 = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup - t0 < maxSeconds && !Loop.quit)
			{
				Loop.Frame();
				if (naveCtrlr.instance != null && (bool)listo.GetValue(naveCtrlr.instance))
				{
					OpenInvite();
					return true;
				}
			}
			return false;
		}

		// an app opened from an invite's link (the setting GAME_INVITE): the platform hands the link to the game, which listens by now
		static void OpenInvite()
		{
			string link = Environment.GetEnvironmentVariable("GAME_INVITE");
			if (!string.IsNullOrEmpty(link) && Uri.TryCreate(link, UriKind.RelativeOrAbsolute, out Uri uri))
				FirebaseInvites.Receive(string.Empty, uri);
		}

		public static T Get<T>() where T : MonoBehaviour
		{
			return (T)comps[typeof(T).Name];
		}

		static void BuildLoader()
		{
			GameObject go = new GameObject("BeginScene");
			go.SetActive(false);
			BeginScene bs = go.AddComponent<BeginScene>();
			FillFields(bs, "BeginScene", go.transform, 0);
			bs.images = Enumerable.Range(0, 9).Select(i => NewComponent<Image>("BeginScene.images" + i, go.transform)).ToArray();
			bs.rtImages = bs.images.Select(im => im.rectTransform).ToArray();
			go.SetActive(true);
		}

		// scene 1: one GameObject for each concrete MonoBehaviour of the game, its serialized fields filled as the scene would
		static void BuildMain()
		{
			comps.Clear();
			root = new GameObject("Main");
			root.SetActive(false);
			Type[] tipos = typeof(naveCtrlr).Assembly.GetTypes()
				.Where(t => t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract && !t.IsGenericType && t != typeof(BeginScene))
				.OrderBy(t => t.Name, StringComparer.Ordinal).ToArray();
			foreach (Type t in tipos)
			{
				GameObject go = new GameObject(t.Name);
				go.transform.SetParent(root.transform, false);
				comps[t.Name] = (MonoBehaviour)go.AddComponent(t);
			}
			foreach (MonoBehaviour mb in comps.Values.ToList())
				FillFields(mb, mb.GetType().Name, mb.transform, 0);
			SceneValues.Set();
			root.SetActive(true);
		}

		// Unity's defaults for serialized fields left empty: scene references by type, new named objects for
		// GameObject/UI fields, empty arrays and strings, new serializable objects
		public static void FillFields(object o, string owner, Transform parent, int depth)
		{
			if (depth > 7)
				return;
			foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
					continue;
				Type t = f.FieldType;
				object v = f.GetValue(o);
				string name = owner + "." + f.Name;
				if (typeof(UnityEngine.Object).IsAssignableFrom(t))
				{
					if ((v as UnityEngine.Object) == null)
						f.SetValue(o, SceneRef(t, name, parent));
				}
				else if (t == typeof(string))
				{
					if (v == null)
						f.SetValue(o, "");
				}
				else if (t.IsArray)
				{
					if (v == null)
						f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
					else if (IsSerializableClass(t.GetElementType()))
						foreach (object e in (Array)v)
							if (e != null)
								FillFields(e, name, parent, depth + 1);
				}
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					if (v == null)
						f.SetValue(o, Activator.CreateInstance(t));
				}
				else if (t == typeof(AnimationCurve))
				{
					if (v == null)
						f.SetValue(o, new AnimationCurve());
				}
				else if (t == typeof(Gradient))
				{
					if (v == null)
						f.SetValue(o, new Gradient());
				}
				else if (IsSerializableClass(t))
				{
					if (v == null)
					{
						v = New(t);
						f.SetValue(o, v);
					}
					FillFields(v, name, parent, depth + 1);
				}
			}
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& !typeof(UnityEngine.Object).IsAssignableFrom(t) && t != typeof(string);
		}

		public static object New(Type t)
		{
			return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static object SceneRef(Type t, string name, Transform parent)
		{
			if (t.Assembly == typeof(naveCtrlr).Assembly)
			{
				MonoBehaviour[] cands = comps.Values.Where(c => t.IsInstanceOfType(c)).ToArray();
				return cands.Length == 1 ? cands[0] : cands.FirstOrDefault(c => c.GetType() == t);
			}
			if (t == typeof(GameObject))
				return NewObject(name, parent);
			if (t == typeof(Transform) || t == typeof(RectTransform))
				return NewObject(name, parent).transform;
			if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
				return NewObject(name, parent).AddComponent(t);
			if (t == typeof(Sprite))
				return BlankSprite();
			if (t == typeof(Texture2D))
				return new Texture2D(1, 1);
			return null;
		}

		public static GameObject NewObject(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			return go;
		}

		public static T NewComponent<T>(string name, Transform parent) where T : Component
		{
			return NewObject(name, parent).AddComponent<T>();
		}

		// missing art: a blank placeholder
		public static Sprite BlankSprite()
		{
			if (blankSprite == null)
				blankSprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100f);
			return blankSprite;
		}
	}
}
