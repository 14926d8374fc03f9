// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, local state and local<->world mapping.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPos, localEuler, scale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Vector3 localScale { get => scale; set => scale = value; }
		public Vector3 localEulerAngles { get => Norm(localEuler); set => localEuler = value; }
		public Quaternion localRotation { get => new Quaternion(localEuler); set => localEuler = value.euler; }

		public Transform parent { get => parentTr; set => SetParent(value, true); }
		internal Transform root => parentTr == null ? this : parentTr.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public int GetSiblingIndex() => parentTr == null ? 0 : parentTr.children.IndexOf(this);
		/// <summary>
		/// With no parent nothing happens here, while Unity reorders a root object among its
		/// scene's roots; GetSiblingIndex likewise gives 0 for every root.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (parentTr == null) return;
			List<Transform> l = parentTr.children;
			l.Remove(this);
			l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
		}

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTr) return;
			Vector3 wp = position, ls = lossyScale;
			double[] wr = WorldRot();
			Engine.ChangeHierarchy(go, () =>
			{
				parentTr?.children.Remove(this);
				parentTr = p;
				p?.children.Add(this);
			});
			if (!worldPositionStays) return;
			position = wp;
			localEuler = Euler(p == null ? wr : Mul(Transpose(p.WorldRot()), wr));
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			scale = new Vector3(Div(ls.x, ps.x), Div(ls.y, ps.y), Div(ls.z, ps.z));
		}

		public Vector3 position
		{
			get => parentTr == null ? localPos : parentTr.TransformPoint(localPos);
			set => localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value);
		}
		public Vector3 eulerAngles
		{
			get => Euler(WorldRot());
			set => localEuler = parentTr == null ? value : Euler(Mul(Transpose(parentTr.WorldRot()), Rot(value)));
		}
		public Vector3 lossyScale => parentTr == null ? scale : Vector3.Scale(parentTr.lossyScale, scale);
		public Vector3 up => Apply(WorldRot(), Vector3.up);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = Apply(Rot(localEuler), Vector3.Scale(scale, p)) + localPos;
			return parentTr == null ? v : parentTr.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentTr != null) p = parentTr.InverseTransformPoint(p);
			Vector3 v = Apply(Transpose(Rot(localEuler)), p - localPos);
			return new Vector3(Div(v.x, scale.x), Div(v.y, scale.y), Div(v.z, scale.z));
		}
		public Vector3 TransformVector(Vector3 p)
		{
			Vector3 v = Apply(Rot(localEuler), Vector3.Scale(scale, p));
			return parentTr == null ? v : parentTr.TransformVector(v);
		}

		static float Div(float a, float b) => b == 0f ? 0f : a / b;
		static Vector3 Norm(Vector3 e) => new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
		static float Wrap(float a) { a %= 360f; return a < 0f ? a + 360f : a; }

		double[] WorldRot() => parentTr == null ? Rot(localEuler) : Mul(parentTr.WorldRot(), Rot(localEuler));

		// Rotation matrix (row-major 3x3) for Unity's Euler order: Z, then X, then Y.
		static double[] Rot(Vector3 e)
		{
			double d = Math.PI / 180.0;
			double cx = Math.Cos(e.x * d), sx = Math.Sin(e.x * d), cy = Math.Cos(e.y * d), sy = Math.Sin(e.y * d), cz = Math.Cos(e.z * d), sz = Math.Sin(e.z * d);
			return new[] {
				cy * cz + sy * sx * sz, -cy * sz + sy * sx * cz, sy * cx,
				cx * sz, cx * cz, -sx,
				-sy * cz + cy * sx * sz, sy * sz + cy * sx * cz, cy * cx };
		}
		static Vector3 Euler(double[] m)
		{
			double r = 180.0 / Math.PI, sx = Math.Max(-1.0, Math.Min(1.0, -m[5]));
			double x = Math.Asin(sx), y, z;
			if (Math.Abs(sx) < 0.999999) { y = Math.Atan2(m[2], m[8]); z = Math.Atan2(m[3], m[4]); }
			else { y = Math.Atan2(-m[6], m[0]); z = 0; }
			return Norm(new Vector3((float)(x * r), (float)(y * r), (float)(z * r)));
		}
		static double[] Mul(double[] a, double[] b)
		{
			var m = new double[9];
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
					m[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
			return m;
		}
		static double[] Transpose(double[] a) => new[] { a[0], a[3], a[6], a[1], a[4], a[7], a[2], a[5], a[8] };
		static Vector3 Apply(double[] m, Vector3 v) => new Vector3(
			(float)(m[0] * v.x + m[1] * v.y + m[2] * v.z),
			(float)(m[3] * v.x + m[4] * v.y + m[5] * v.z),
			(float)(m[6] * v.x + m[7] * v.y + m[8] * v.z));
	}

	// Anchors and pivot are fixed at the centre: rect size is sizeDelta, anchoredPosition is localPosition.xy.
	public sealed class RectTransform : Transform
	{
		internal Vector2 size;

		internal RectTransform() { }

		public Vector2 sizeDelta { get => size; set => size = value; }
		public Vector2 anchoredPosition { get => new Vector2(localPos.x, localPos.y); set => localPos = new Vector3(value.x, value.y, localPos.z); }
		public Rect rect => new Rect(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y);
		public Vector2 offsetMin
		{
			get => anchoredPosition - size * 0.5f;
			set { Vector2 max = offsetMax; size = max - value; anchoredPosition = value + size * 0.5f; }
		}
		public Vector2 offsetMax
		{
			get => anchoredPosition + size * 0.5f;
			set { Vector2 min = offsetMin; size = value - min; anchoredPosition = min + size * 0.5f; }
		}
	}

	// Only carried between transforms (localRotation copies).
	public struct Quaternion
	{
		internal Vector3 euler;
		internal Quaternion(Vector3 e) { euler = e; }
	}
}
