// Stand-in for UnityEngine.Time: a simulated clock that the frame loop advances by a fixed step.
namespace UnityEngine
{
	public static class Time
	{
		internal static double scaled, real;
		static float delta, scale = 1f;

		public static float time => (float)scaled;
		public static float deltaTime => delta;
		public static float realtimeSinceStartup => (float)real;
		public static float timeScale { get => scale; set => scale = value; }

		internal static void Advance(float step)
		{
			delta = step * scale;
			scaled += delta;
			real += step;
		}

		internal static void Reset() { scaled = real = 0; delta = 0f; scale = 1f; }
	}
}
