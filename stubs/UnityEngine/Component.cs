// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (lifecycle messages, coroutines).
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// These classes hold only a GameObject link and flags that Engine drives; unlike Unity,
	/// MonoBehaviour has no string-based StartCoroutine, Invoke or SendMessage.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public override string name { get => go != null ? go.name : objName; set { if (go != null) go.name = value; else objName = value; } }

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true, awoken, live, started;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (go == null || !go.activeInHierarchy) return;
				if (value) Engine.Activate(this); else Engine.Deactivate(this);
			}
		}
		public bool isActiveAndEnabled => live && !destroyed;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
		public static void print(object message) => Debug.Log(message);
	}
}
