// Stand-in for UnityEngine.Time: a simulated clock that the frame loop advances by a fixed step.
namespace UnityEngine
{
	public static class Time
	{
		internal static double scaled, real;
		static float delta, scale = 1f;

		public static float time => (float)scaled;
		public static float deltaTime => delta;
		// real time also runs on while code busy-waits inside one frame (counted once it passes half a second)
		static readonly System.Diagnostics.Stopwatch inFrame = System.Diagnostics.Stopwatch.StartNew();
		static double busy;
		public static float realtimeSinceStartup
		{
			get
			{
				double e = inFrame.Elapsed.TotalSeconds;
				if (e > 0.5) busy = e;
				return (float)(real + busy);
			}
		}
		public static float timeScale { get => scale; set => scale = value; }

		internal static void Advance(float step)
		{
			delta = step * scale;
			scaled += delta;
			real += step + busy;
			busy = 0;
			inFrame.Restart();
		}

		internal static void Reset() { scaled = real = 0; delta = 0f; scale = 1f; }
	}
}
