// Runtime behind the Unity stand-in: object registry, lifecycle messages, coroutine scheduler, frame loop and the
// main thread's synchronization context.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Unity's frame is reduced here to posted callbacks, pending destroys, time and input, scene
	/// loads, Start, Update, coroutines, LateUpdate, OnGUI and end-of-frame coroutines; there is no
	/// FixedUpdate, physics or rendering step.
	/// </summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static long frame, tick;

		// Unity's main-thread SynchronizationContext: what is posted to it runs at the start of the next frame.
		internal sealed class MainThread : SynchronizationContext
		{
			internal readonly Queue<(SendOrPostCallback, object)> posted = new Queue<(SendOrPostCallback, object)>();
			/// <summary>
			/// Send is not overridden, so the base class runs a sent callback at once on the
			/// caller's thread, whereas Unity's context waits for the main thread when called from
			/// another thread.
			/// </summary>
			public override void Post(SendOrPostCallback d, object state) { lock (posted) posted.Enqueue((d, state)); }
		}
		internal static readonly MainThread mainThread = new MainThread();

		static MethodInfo Find(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
			for (Type k = t; m == null && k != null && k != typeof(Behaviour); k = k.BaseType)
				m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return methods[(t, name)] = m;
		}

		internal static object Call(Behaviour b, string name)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(b, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		internal static void Activate(Behaviour b)
		{
			if (b.destroyed) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.isEnabled && !b.live && !b.destroyed && b.go.activeInHierarchy) { b.live = true; Call(b, "OnEnable"); }
		}

		internal static void Deactivate(Behaviour b)
		{
			if (!b.live) return;
			b.live = false;
			Call(b, "OnDisable");
		}

		internal static void Subtree(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform c in g.tr.children) Subtree(c.go, list);
		}

		// Runs a change of active state or parent and sends OnEnable/OnDisable to the objects it switched.
		internal static void ChangeHierarchy(GameObject root, Action change)
		{
			var list = new List<GameObject>();
			Subtree(root, list);
			bool[] was = list.ConvertAll(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < list.Count; i++)
				if (was[i] && !list[i].activeInHierarchy)
					foreach (Component c in list[i].components.ToArray())
					{
						if (c is Behaviour b) Deactivate(b);
						if (c is MonoBehaviour mb) StopCoroutines(mb, null);
					}
			for (int i = 0; i < list.Count; i++)
				if (!was[i] && list[i].activeInHierarchy)
					foreach (Component c in list[i].components.ToArray())
						if (c is Behaviour b && list[i].activeInHierarchy) Activate(b);
		}

		internal static void Destroy(Object o, bool now)
		{
			if (o is null || o.destroyed) return;
			if (!now) { if (!toDestroy.Contains(o)) toDestroy.Add(o); return; }
			if (o is GameObject g) DestroyObject(g);
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component c) DestroyComponent(c);
			else o.destroyed = true;
		}

		static void DestroyObject(GameObject g)
		{
			var list = new List<GameObject>();
			Subtree(g, list);
			foreach (GameObject x in list)
				foreach (Component c in x.components.ToArray()) Retire(c);
			foreach (GameObject x in list)
				foreach (Component c in x.components.ToArray())
					if (c is Behaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
			foreach (GameObject x in list)
			{
				foreach (Component c in x.components) c.destroyed = true;
				x.destroyed = true;
			}
			g.tr.parentTr?.children.Remove(g.tr);
			g.tr.parentTr = null;
		}

		static void Retire(Component c)
		{
			if (c is Behaviour b) Deactivate(b);
			if (c is MonoBehaviour mb) StopCoroutines(mb, null);
		}

		static void DestroyComponent(Component c)
		{
			Retire(c);
			if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
			c.destroyed = true;
			c.go?.components.Remove(c);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (mb.destroyed || mb.go == null || !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { routine = routine, owner = mb };
			running.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, IEnumerator routine)
		{
			foreach (Coroutine c in running)
				if (c.owner == mb && (routine == null || c.routine == routine)) c.done = true;
		}

		static void Step(Coroutine c)
		{
			if (c.done) return;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (c.done) return;
			if (!more) { Finish(c); return; }
			Wait(c, c.routine.Current);
		}

		static void Finish(Coroutine c)
		{
			c.done = c.finished = true;
			foreach (Coroutine w in c.waiters.ToArray())
				if (w.wait == c) Step(w);
		}

		static void Wait(Coroutine c, object y)
		{
			c.wait = y;
			c.stamp = ++tick;
			c.frame = frame;
			switch (y)
			{
				case Coroutine child:
					if (child.finished) c.wait = null;
					else child.waiters.Add(c);
					break;
				case IEnumerator e:
					var sub = new Coroutine { routine = e, owner = c.owner };
					c.wait = sub;
					sub.waiters.Add(c);
					running.Add(sub);
					Step(sub);
					break;
				case WaitForSeconds w: c.until = Time.scaled + w.seconds - 1e-5; break;
				case WaitForSecondsRealtime w: c.until = Time.real + w.seconds - 1e-5; break;
			}
		}

		static void Resume(bool endOfFrame)
		{
			long mark = tick;
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done || c.stamp > mark) continue;
				if (c.owner is null || c.owner.destroyed) { c.done = true; continue; }
				object w = c.wait;
				bool due;
				if (endOfFrame || w is WaitForEndOfFrame) due = endOfFrame && w is WaitForEndOfFrame;
				else if (w is Coroutine || c.frame >= frame) due = false;
				else if (w is WaitForSeconds) due = Time.scaled >= c.until;
				else if (w is WaitForSecondsRealtime) due = Time.real >= c.until;
				else if (w is AsyncOperation op) due = op.isDone;
				else due = true;
				if (due) Step(c);
			}
			running.RemoveAll(c => c.done);
		}

		static void Each(Behaviour[] snap, string message, bool starting)
		{
			foreach (Behaviour b in snap)
			{
				if (!b.live || b.destroyed) continue;
				if (!starting) { if (b.started) Call(b, message); continue; }
				if (b.started) continue;
				b.started = true;
				if (Call(b, "Start") is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
			}
		}

		internal static void Frame()
		{
			SynchronizationContext before = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(mainThread);
			try { RunFrame(); }
			finally { SynchronizationContext.SetSynchronizationContext(before); }
		}

		static void RunFrame()
		{
			(SendOrPostCallback, object)[] posts;
			lock (mainThread.posted) { posts = mainThread.posted.ToArray(); mainThread.posted.Clear(); }
			foreach ((SendOrPostCallback d, object state) in posts) d(state);
			Flush();
			Networking.UnityWebRequest.Settle();
			frame++;
			Time.Advance(Loop.step);
			Input.NextFrame();
			Scenes.LoadPending();
			Behaviour[] snap = behaviours.ToArray();
			Each(snap, "Start", true);
			Each(snap, "Update", false);
			Resume(false);
			Each(snap, "LateUpdate", false);
			// OnGUI is sent once per frame with no event, whereas Unity sends it for each GUI
			// event, at least once for layout and once for repaint.
			Each(snap, "OnGUI", false);
			Resume(true);
			Flush();
		}

		// pending Destroy calls; also at the start of a frame for those made by the host's commands between frames
		static void Flush()
		{
			Object[] dead = toDestroy.ToArray();
			toDestroy.Clear();
			foreach (Object o in dead) Destroy(o, true);
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		internal static void Unload()
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.tr.parentTr == null && !g.keep) DestroyObject(g);
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		internal static void Reset()
		{
			foreach (GameObject g in objects)
			{
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
			}
			foreach (Coroutine c in running) c.done = true;
			objects.Clear();
			behaviours.Clear();
			running.Clear();
			toDestroy.Clear();
			mainThread.posted.Clear();
			frame = tick = 0;
			Time.Reset();
			Input.Reset();
		}
	}
}
