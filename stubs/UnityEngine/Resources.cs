// Stand-in for Unity's Resources, assets and PlayerPrefs. Resources reads Assets/Resources/<path>.<ext>
// under the working directory: TextAsset (.json, .txt), Texture2D and Sprite (.png through StbImageSharp,
// one world unit per pixel), ScriptableObject assets (any extension), and prefabs (.prefab: a JSON object
// tree, loaded by reflection; a field names an object inside the prefab by its path from the component's
// object or from the root, or another resource by its path).
// PlayerPrefs are kept in a JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using StbImageSharp;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture2D : Object
	{
		internal Color[] pixels;
		public int width { get; internal set; }
		public int height { get; internal set; }
		public Color GetPixel(int x, int y) => x < 0 || y < 0 || x >= width || y >= height ? Color.clear : pixels[(height - 1 - y) * width + x];
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
		public Rect rect => new Rect(0, 0, texture.width, texture.height);
	}

	public class ScriptableObject : Object
	{
		// Stand-in only: Resources hands the asset's file to the asset type to read.
		public virtual void LoadFromFile(string path) { }
	}

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		static Dictionary<string, Type> components;

		static string Root => Path.Combine(Environment.CurrentDirectory, "Assets", "Resources");

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var folder = Path.Combine(Root, path);
			if (!Directory.Exists(folder))
				return new T[0];
			return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
				.Select(f => Path.GetRelativePath(Root, Path.ChangeExtension(f, null)).Replace('\\', '/'))
				.Distinct().OrderBy(p => p, StringComparer.Ordinal).Select(Load<T>).Where(a => a != null).ToArray();
		}

		public static Object Load(string path, Type type)
		{
			var file = Path.Combine(Root, path);
			if (type == typeof(TextAsset))
			{
				var text = new[] { ".json", ".txt" }.Select(e => file + e).FirstOrDefault(File.Exists);
				return text == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(text) };
			}
			if (cache.TryGetValue((file, type), out var cached))
				return cached;
			Object result = null;
			if (type == typeof(Texture2D) || type == typeof(Sprite))
			{
				var texture = File.Exists(file + ".png") ? LoadTexture(file + ".png") : null;
				result = texture == null || type == typeof(Texture2D) ? texture : new Sprite { name = texture.name, texture = texture };
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				var dir = Path.GetDirectoryName(file);
				var found = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(file) + ".*").FirstOrDefault() : null;
				if (found != null)
				{
					var asset = (ScriptableObject)Activator.CreateInstance(type);
					asset.name = Path.GetFileName(path);
					asset.LoadFromFile(found);
					result = asset;
				}
			}
			else if (File.Exists(file + ".prefab"))
			{
				if (!cache.TryGetValue((file, typeof(GameObject)), out var prefab))
					cache[(file, typeof(GameObject))] = prefab = LoadPrefab(file + ".prefab");
				result = type == typeof(GameObject) || type == typeof(Object) ? prefab : ((GameObject)prefab).GetComponent(type);
			}
			if (result != null)
				cache[(file, type)] = result;
			return result;
		}

		static Texture2D LoadTexture(string file)
		{
			var image = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
			var pixels = new Color[image.Width * image.Height];
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = new Color(image.Data[i * 4] / 255f, image.Data[i * 4 + 1] / 255f, image.Data[i * 4 + 2] / 255f, image.Data[i * 4 + 3] / 255f);
			return new Texture2D { name = Path.GetFileNameWithoutExtension(file), width = image.Width, height = image.Height, pixels = pixels };
		}

		static GameObject LoadPrefab(string file)
		{
			var node = JsonNode.Parse(File.ReadAllText(file)).AsObject();
			var fields = new List<(Component, JsonObject)>();
			var root = Build(node, null, fields);
			foreach (var (component, values) in fields)
			{
				Object Resolve(string value, Type type)
				{
					var found = value == "" ? component.transform : component.transform.Find(value) ?? root.transform.Find(value);
					if (found == null)
						return Load(value, type);
					return type == typeof(GameObject) ? found.gameObject : found.GetComponent(type);
				}
				Serializer.FromNode(values, component.GetType(), Resolve, component);
				if (component is Behaviour b && values.TryGetPropertyValue("enabled", out var enabled))
					b.enabledField = enabled.GetValue<bool>();
			}
			return root;
		}

		static GameObject Build(JsonObject node, Transform parent, List<(Component, JsonObject)> fields)
		{
			var go = new GameObject((string)node["name"], null, node["active"]?.GetValue<bool>() ?? true);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = Vector(node["position"], Vector3.zero);
			go.transform.localScale = Vector(node["scale"], Vector3.one);
			go.transform.localRotation = Quaternion.Euler(0, 0, node["rotation"]?.GetValue<float>() ?? 0);
			foreach (var pair in node["components"]?.AsObject() ?? new JsonObject())
			{
				var type = ComponentType(pair.Key);
				var component = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
				fields.Add((component, pair.Value?.AsObject() ?? new JsonObject()));
			}
			foreach (var child in node["children"]?.AsArray() ?? new JsonArray())
				Build(child.AsObject(), go.transform, fields);
			return go;
		}

		static Vector3 Vector(JsonNode node, Vector3 fallback)
		{
			if (node == null)
				return fallback;
			var v = node.AsArray().Select(n => n.GetValue<float>()).ToArray();
			return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : fallback.z);
		}

		static Type ComponentType(string name)
		{
			components ??= AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
				.Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
				.GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
			return components.TryGetValue(name, out var type) ? type : Type.GetType(name) ?? throw new ArgumentException($"Unknown component {name}");
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonNode> values;
		static string loadedFrom;

		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, JsonNode> Values
		{
			get
			{
				if (values == null || loadedFrom != File)
				{
					loadedFrom = File;
					values = System.IO.File.Exists(File)
						? JsonNode.Parse(System.IO.File.ReadAllText(File)).AsObject().ToDictionary(p => p.Key, p => p.Value?.DeepClone())
						: new Dictionary<string, JsonNode>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? (string)v : defaultValue;
		public static void SetString(string key, string value) => Values[key] = value;
		public static void DeleteAll() => Values.Clear();

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			var obj = new JsonObject();
			foreach (var pair in Values)
				obj[pair.Key] = pair.Value?.DeepClone();
			System.IO.File.WriteAllText(File, obj.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}
}
