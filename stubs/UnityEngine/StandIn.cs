// Host hooks of the Unity stand-in (not part of Unity): run frames, press keys, register scene builders.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
	public static class Loop
	{
		public static float step = 1f / 30f;
		public static bool quit;
		public static System.Threading.SynchronizationContext MainThread => Engine.mainThread;	// the game's code runs with it, as on Unity's main thread

		public static void Frame() => Engine.Frame();

		public static void Run(float seconds)
		{
			for (double t = 0; t < seconds - 1e-6 && !quit; t += step) Engine.Frame();
		}

		public static void Reset()
		{
			Engine.Reset();
			Scenes.pending = null;
			quit = false;
		}
	}

	public static class Keys
	{
		public static void Press(KeyCode k) => Input.pressed.Add(k);
	}

	public static class Scenes
	{
		static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		internal static AsyncOperation pending;
		static int pendingIndex;

		public static void Register(int index, Action build) => builders[index] = build;

		internal static AsyncOperation Load(int index)
		{
			if (!builders.ContainsKey(index)) throw new ArgumentException("Scene " + index + " is not registered.");
			pending = new AsyncOperation();
			pendingIndex = index;
			return pending;
		}

		internal static void LoadPending()
		{
			if (pending == null) return;
			AsyncOperation op = pending;
			pending = null;
			Engine.Unload();
			builders[pendingIndex]();
			op.done = true;
		}
	}
}
