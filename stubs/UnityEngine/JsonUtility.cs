// Stand-in for UnityEngine.JsonUtility: Unity's rules (public fields of [Serializable] types, arrays and List<T>,
// enums as ints, nested objects never null after reading), over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const int MaxDepth = 10;

		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var ms = new MemoryStream();
			var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true };
			using (var w = new Utf8JsonWriter(ms, options))
			{
				w.WriteStartObject();
				WriteFields(w, obj, obj.GetType(), 0);
				w.WriteEndObject();
			}
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		/// <summary>
		/// A type derived from UnityEngine.Object is not rejected here; Unity's FromJson throws for
		/// such types and asks for FromJsonOverwrite instead.
		/// </summary>
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
			using (doc)
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
				return Read(doc.RootElement, type, 0);
			}
		}

		static List<FieldInfo> FieldsOf(Type t)
		{
			var chain = new List<Type>();
			for (Type k = t; k != null && k != typeof(object) && k != typeof(ValueType) && k != typeof(MonoBehaviour); k = k.BaseType) chain.Insert(0, k);
			var list = new List<FieldInfo>();
			foreach (Type k in chain)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (Cloner.Serialized(f)) list.Add(f);
			return list;
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static Type ElementOf(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
		static bool IsComposite(Type t) => !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray && !IsList(t) && !typeof(Object).IsAssignableFrom(t);

		static void WriteFields(Utf8JsonWriter w, object obj, Type t, int depth)
		{
			foreach (FieldInfo f in FieldsOf(t))
			{
				if (IsComposite(f.FieldType) && depth >= MaxDepth) continue;
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(obj), f.FieldType, depth);
			}
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
			else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (t == typeof(float) || t == typeof(double))
			{
				double d = Convert.ToDouble(v);
				if (double.IsFinite(d)) { if (t == typeof(float)) w.WriteNumberValue((float)v); else w.WriteNumberValue(d); }
				else w.WriteRawValue(double.IsNaN(d) ? "NaN" : d > 0 ? "Infinity" : "-Infinity", true);
			}
			else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
			else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
			else if (t.IsArray || IsList(t))
			{
				w.WriteStartArray();
				if (v != null) foreach (object e in (IEnumerable)v) WriteValue(w, e, ElementOf(t), depth);
				w.WriteEndArray();
			}
			else if (typeof(Object).IsAssignableFrom(t))
			{
				w.WriteStartObject();
				// The number written is a runtime hash of the object, not the instance ID that
				// Unity writes.
				w.WriteNumber("instanceID", v is Object o && o ? RuntimeHelpers.GetHashCode(o) : 0);
				w.WriteEndObject();
			}
			else
			{
				w.WriteStartObject();
				WriteFields(w, v ?? New(t, depth + 1), t, depth + 1);
				w.WriteEndObject();
			}
		}

		// A new instance as Unity makes it: constructor and initialisers, then no null nested object.
		static object New(Type t, int depth)
		{
			object o = t.IsValueType ? Activator.CreateInstance(t)
				: t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			foreach (FieldInfo f in FieldsOf(t))
				if (IsComposite(f.FieldType) && !f.FieldType.IsValueType && f.GetValue(o) == null && depth < MaxDepth)
					f.SetValue(o, New(f.FieldType, depth + 1));
			return o;
		}

		static object Read(JsonElement e, Type t, int depth)
		{
			object o = New(t, depth);
			if (e.ValueKind != JsonValueKind.Object) return o;
			foreach (FieldInfo f in FieldsOf(t))
			{
				if (!e.TryGetProperty(f.Name, out JsonElement v)) continue;
				if (IsComposite(f.FieldType) && depth >= MaxDepth) continue;
				f.SetValue(o, Value(v, f.FieldType, f.GetValue(o), depth));
			}
			return o;
		}

		static object Value(JsonElement v, Type t, object current, int depth)
		{
			JsonValueKind k = v.ValueKind;
			if (t == typeof(string)) return k == JsonValueKind.String ? v.GetString() : k == JsonValueKind.Null ? "" : v.GetRawText();
			if (t == typeof(bool)) return k == JsonValueKind.True || (k == JsonValueKind.Number && v.GetDouble() != 0) || (k != JsonValueKind.False && current is true);
			if (t.IsPrimitive || t.IsEnum)
			{
				if (k != JsonValueKind.Number) return current;
				if (t == typeof(float)) return (float)v.GetDouble();
				if (t == typeof(double)) return v.GetDouble();
				object n = v.TryGetInt64(out long l) ? l : (long)v.GetDouble();
				return t.IsEnum ? Enum.ToObject(t, n) : Convert.ChangeType(n, t);
			}
			if (t.IsArray || IsList(t))
			{
				Type et = ElementOf(t);
				var items = new List<object>();
				if (k == JsonValueKind.Array)
					foreach (JsonElement x in v.EnumerateArray()) items.Add(Value(x, et, et.IsValueType ? Activator.CreateInstance(et) : null, depth + 1));
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
					return a;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (object x in items) list.Add(x);
				return list;
			}
			if (typeof(Object).IsAssignableFrom(t)) return current;
			return Read(v, t, depth + 1);
		}
	}
}
