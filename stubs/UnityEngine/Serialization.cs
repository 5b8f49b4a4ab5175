// Stand-in for Unity's serializer as the project meets it: the fields Unity serializes (public or
// [SerializeField], of serializable types), JsonUtility over those fields on System.Text.Json, the
// field copy that Instantiate and the prefab loader share, and the instances AddComponent gives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj, bool prettyPrint = false) =>
			Serializer.ToNode(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });

		public static T FromJson<T>(string json) => (T)Serializer.FromNode(JsonNode.Parse(json), typeof(T), null);
	}

	internal static class Serializer
	{
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
		static readonly Type[] stops = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ValueType) };

		internal static FieldInfo[] Fields(Type type)
		{
			if (cache.TryGetValue(type, out var found))
				return found;
			var chain = new List<Type>();
			for (var t = type; t != null && !stops.Contains(t); t = t.BaseType)
				chain.Insert(0, t);
			return cache[type] = chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType))
				.ToArray();
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType)
				return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);
		}

		static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
		static bool IsList(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

		internal static JsonNode ToNode(object value, Type t)
		{
			if (t == typeof(string))
				return JsonValue.Create((string)value ?? "");
			if (t.IsEnum)
				return JsonValue.Create(Convert.ToInt32(value));
			if (t.IsPrimitive)
				return JsonSerializer.SerializeToNode(value, t);
			if (IsList(t))
				return new JsonArray(((IEnumerable)value ?? Array.Empty<object>()).Cast<object>().Select(e => ToNode(e, ElementType(t))).ToArray());
			var result = new JsonObject();
			value ??= Activator.CreateInstance(t, true);
			foreach (var f in Fields(t).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)))
				result[f.Name] = ToNode(f.GetValue(value), f.FieldType);
			return result;
		}

		// resolve turns a string into an object reference (the prefab loader's paths); null leaves references empty.
		internal static object FromNode(JsonNode node, Type t, Func<string, Type, Object> resolve, object existing = null)
		{
			if (node == null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (existing == null && typeof(Object).IsAssignableFrom(t))
				return resolve == null ? null : resolve(node.GetValue<string>(), t);
			if (t.IsEnum)
				return node.GetValueKind() == JsonValueKind.String ? Enum.Parse(t, node.GetValue<string>()) : Enum.ToObject(t, node.GetValue<int>());
			if (t.IsPrimitive || t == typeof(string))
				return node.Deserialize(t);
			if (IsList(t))
			{
				var items = node.AsArray().Select(e => FromNode(e, ElementType(t), resolve)).ToArray();
				if (t.IsArray)
				{
					var array = Array.CreateInstance(t.GetElementType(), items.Length);
					Array.Copy(items, array, items.Length);
					return array;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in items)
					list.Add(item);
				return list;
			}
			var instance = existing ?? Activator.CreateInstance(t, true);
			var fields = Fields(t);
			if (node is JsonArray values)
			{
				for (int i = 0; i < values.Count; i++)
					fields[i].SetValue(instance, FromNode(values[i], fields[i].FieldType, resolve));
				return instance;
			}
			var obj = node.AsObject();
			foreach (var f in fields)
				if (obj.TryGetPropertyValue(f.Name, out var value))
					f.SetValue(instance, FromNode(value, f.FieldType, resolve));
			return instance;
		}

		// Unity gives each serialized field of a [Serializable] class type an instance of its own.
		internal static void CreateEmpty(object instance)
		{
			foreach (var f in Fields(instance.GetType()))
				if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && !IsList(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(instance) == null)
					f.SetValue(instance, Activator.CreateInstance(f.FieldType, true));
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(from.GetType()))
				f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
				case string _: return value;
				case Array array:
					var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++)
						copy.SetValue(Copy(array.GetValue(i), map), i);
					return copy;
				case IList list:
					var newList = (IList)Activator.CreateInstance(list.GetType());
					foreach (var item in list)
						newList.Add(Copy(item, map));
					return newList;
			}
			var t = value.GetType();
			if (t.IsPrimitive || t.IsEnum)
				return value;
			var result = t.IsValueType ? value : Activator.CreateInstance(t, true);
			CopyFields(value, result, map);
			return result;
		}
	}
}
