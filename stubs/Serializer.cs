// Stand-in for the Unity engine's serialization: the field rules that Instantiate and JsonUtility
// follow (public or [SerializeField] fields of serializable types; not static, readonly,
// [NonSerialized] or delegates).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Fields of engine object types are skipped in both Write and Read, whereas Unity's
	/// JsonUtility writes such a field as an object holding its instance id.
	/// </summary>
	static class Serializer
	{
		static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static bool Supported(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) { return true; }
			if (t.IsArray) { return t.GetArrayRank() == 1 && Supported(t.GetElementType()); }
			if (IsList(t)) { return Supported(t.GetGenericArguments()[0]); }
			if (t.IsValueType) { return t.Namespace == "UnityEngine" || t.IsSerializable; }
			return IsSerializableClass(t);
		}

		internal static List<FieldInfo> Fields(Type type)
		{
			if (cache.TryGetValue(type, out List<FieldInfo> list)) { return list; }
			list = new List<FieldInfo>();
			var stack = new Stack<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) { stack.Push(t); }
			foreach (Type t in stack) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) { continue; }
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) { continue; }
					if (Supported(f.FieldType)) { list.Add(f); }
				}
			}
			cache[type] = list;
			return list;
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(source.GetType())) { f.SetValue(target, Copy(f.GetValue(source), f.FieldType, map)); }
		}

		static object Copy(object value, Type type, Dictionary<Object, Object> map)
		{
			// A null value stays null here, even for a serializable class, whereas Unity's
			// serializer has no null for such classes and gives the field a new instance with
			// default values.
			if (value == null) { return null; }
			if (value is Object o) { return map.TryGetValue(o, out Object clone) ? clone : o; }
			if (type.IsArray) {
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) { copy.SetValue(Copy(source.GetValue(i), type.GetElementType(), map), i); }
				return copy;
			}
			if (IsList(type)) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) { copy.Add(Copy(item, type.GetGenericArguments()[0], map)); }
				return copy;
			}
			if (IsSerializableClass(type)) {
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		internal static void Write(StringBuilder json, object value, Type type)
		{
			if (value == null) { json.Append(type == typeof(string) ? "\"\"" : "null"); return; }
			if (value is string s) { json.Append(JsonSerializer.Serialize(s)); return; }
			if (value is bool b) { json.Append(b ? "true" : "false"); return; }
			if (type.IsEnum) { json.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture)); return; }
			if (value is float f) { json.Append(f == Math.Floor(f) && Math.Abs(f) < 1e7 ? f.ToString("0.0", CultureInfo.InvariantCulture) : f.ToString("R", CultureInfo.InvariantCulture)); return; }
			if (value is double d) { json.Append(d.ToString("R", CultureInfo.InvariantCulture)); return; }
			if (type.IsPrimitive) { json.Append(Convert.ToString(value, CultureInfo.InvariantCulture)); return; }
			if (value is IList list) {
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				json.Append('[');
				for (int i = 0; i < list.Count; i++) {
					if (i > 0) { json.Append(','); }
					Write(json, list[i], element);
				}
				json.Append(']');
				return;
			}
			json.Append('{');
			bool first = true;
			foreach (FieldInfo field in Fields(value.GetType())) {
				if (typeof(Object).IsAssignableFrom(field.FieldType)) { continue; }
				if (!first) { json.Append(','); }
				first = false;
				json.Append('"').Append(field.Name).Append("\":");
				Write(json, field.GetValue(value), field.FieldType);
			}
			json.Append('}');
		}

		internal static object Read(JsonElement element, Type type, object into)
		{
			if (element.ValueKind == JsonValueKind.Null) { return null; }
			if (type == typeof(string)) { return element.GetString(); }
			if (type == typeof(bool)) { return element.GetBoolean(); }
			if (type.IsEnum) { return Enum.ToObject(type, element.GetInt64()); }
			if (type.IsPrimitive) { return Convert.ChangeType(element.GetDouble(), type, CultureInfo.InvariantCulture); }
			if (type.IsArray || IsList(type)) {
				Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = new List<object>();
				foreach (JsonElement item in element.EnumerateArray()) { items.Add(Read(item, elementType, null)); }
				IList list = type.IsArray ? Array.CreateInstance(elementType, items.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Count; i++) {
					if (type.IsArray) { list[i] = items[i]; } else { list.Add(items[i]); }
				}
				return list;
			}
			object target = into ?? Activator.CreateInstance(type, true);
			foreach (FieldInfo field in Fields(type)) {
				if (!typeof(Object).IsAssignableFrom(field.FieldType) && element.TryGetProperty(field.Name, out JsonElement property)) {
					field.SetValue(target, Read(property, field.FieldType, null));
				}
			}
			return target;
		}
	}

	public static class JsonUtility
	{
		public static string ToJson(object obj)
		{
			var json = new StringBuilder();
			Serializer.Write(json, obj, obj.GetType());
			return json.ToString();
		}

		public static T FromJson<T>(string json)
		{
			using (JsonDocument document = JsonDocument.Parse(json)) {
				return (T)Serializer.Read(document.RootElement, typeof(T), null);
			}
		}
	}
}
