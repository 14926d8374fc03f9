// Stand-in for UnityEngine.AnimationCurve, Keyframe, WrapMode and Gradient.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, keyframes here carry no weights or weightedMode, so segments are always
	/// unweighted Hermite, and AnimationCurve has no AddKey, MoveKey, RemoveKey or length.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	[Serializable]
	public struct Keyframe
	{
		float t, v, tin, tout;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { t = time; v = value; tin = inTangent; tout = outTangent; }

		public float time { get => t; set => t = value; }
		public float value { get => v; set => v = value; }
		public float inTangent { get => tin; set => tin = value; }
		public float outTangent { get => tout; set => tout = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] k;
		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get => (Keyframe[])k.Clone();
			set { k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); Array.Sort(k, (a, b) => a.time.CompareTo(b.time)); }
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
			new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float s = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
		}

		// Tangent from the slopes to the neighbours: weight 0 takes their mean, -1/1 the left/right one.
		public void SmoothTangents(int index, float weight)
		{
			if (index < 0 || index >= k.Length || k.Length < 2) return;
			float left = index > 0 ? Slope(k[index - 1], k[index]) : Slope(k[index], k[index + 1]);
			float right = index < k.Length - 1 ? Slope(k[index], k[index + 1]) : left;
			float m = Mathf.Lerp(left, right, 0.5f + 0.5f * weight);
			k[index].inTangent = m;
			k[index].outTangent = m;
		}

		static float Slope(Keyframe a, Keyframe b) => b.time != a.time ? (b.value - a.value) / (b.time - a.time) : 0f;

		public float Evaluate(float time)
		{
			if (k.Length == 0) return 0f;
			if (k.Length == 1) return k[0].value;
			float first = k[0].time, last = k[k.Length - 1].time, len = last - first;
			if (time < first) time = Wrap(preWrapMode, time, first, len, first);
			else if (time > last) time = Wrap(postWrapMode, time, first, len, last);
			int i = 0;
			while (i < k.Length - 2 && time > k[i + 1].time) i++;
			Keyframe a = k[i], b = k[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
				+ (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
		}

		static float Wrap(WrapMode mode, float time, float first, float len, float clamp)
		{
			if (len <= 0f) return clamp;
			if (mode == WrapMode.Loop) return first + Mathf.Repeat(time - first, len);
			if (mode == WrapMode.PingPong) return first + Mathf.PingPong(time - first, len);
			return clamp;
		}
	}

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha, time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	// Blends its keys linearly; a new one is white and opaque, as Unity's default.
	[Serializable]
	public class Gradient
	{
		/// <summary>
		/// These are public arrays, not Unity's copying properties, so changing an element in place
		/// alters this gradient; there is also no blend mode and no limit on the number of keys.
		/// </summary>
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			if (colorKeys.Length > 0)
			{
				int i = 0;
				while (i < colorKeys.Length - 1 && time > colorKeys[i + 1].time) i++;
				GradientColorKey a = colorKeys[i], b = colorKeys[Math.Min(i + 1, colorKeys.Length - 1)];
				c = b.time > a.time ? Color.Lerp(a.color, b.color, (time - a.time) / (b.time - a.time)) : (time <= a.time ? a.color : b.color);
			}
			if (alphaKeys.Length > 0)
			{
				int i = 0;
				while (i < alphaKeys.Length - 1 && time > alphaKeys[i + 1].time) i++;
				GradientAlphaKey a = alphaKeys[i], b = alphaKeys[Math.Min(i + 1, alphaKeys.Length - 1)];
				c.a = b.time > a.time ? Mathf.Lerp(a.alpha, b.alpha, (time - a.time) / (b.time - a.time)) : (time <= a.time ? a.alpha : b.alpha);
			}
			return c;
		}
	}
}
