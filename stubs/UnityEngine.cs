// Stands in for the Unity engine (not rebuilt): objects in memory; Addressables reads catalog.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class Object
	{
		[JsonIgnore] public string name;

		/// <summary>
		/// True for any non-null reference, while Unity's also gives false for a destroyed object.
		/// </summary>
		public static implicit operator bool(Object o) => o is not null;

		public static void Destroy(Object o)
		{
			// Takes effect at once, and a GameObject is only detached from its parent; Unity
			// destroys at frame end.
			if (o is Component c) c.gameObject.components.Remove(c);
			else ((GameObject)o).transform.SetParent(null);
		}

		/// <summary>
		/// Components are copied shallowly and no Awake is sent, unlike Unity, which clones
		/// serialized fields and wakes the copy.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Transform parent)
		{
			var copy = new GameObject(original.name);
			foreach (Component c in original.components.Skip(1))
			{
				var clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			// References to the original's own components point at the copy's.
			foreach (Component c in copy.components.Skip(1))
				foreach (FieldInfo f in c.GetType().GetFields())
					if (f.GetValue(c) is Component r && r.gameObject == original) f.SetValue(c, copy.components[original.components.IndexOf(r)]);
			foreach (Transform child in original.transform.children) Instantiate(child.gameObject, copy.transform);
			copy.transform.SetParent(parent);
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = [];

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
		}

		public Transform transform => (Transform)components[0];

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		// Over a copy, since Start may destroy a component.
		public void SendMessage(string methodName)
		{
			// A method no component has is skipped silently, where Unity's default logs a
			// missing-receiver error.
			foreach (Component c in components.ToList())
				c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(c, null);
		}
	}

	public class Component : Object
	{
		[JsonIgnore] public GameObject gameObject;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component { }

	public class Transform : Component
	{
		internal Transform parent;
		internal List<Transform> children = [];

		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

		public void SetParent(Transform p)
		{
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}

	public record struct Vector2(float x, float y);

	public class Texture : Object { }

	public static class JsonUtility
	{
		public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);

		public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite);
	}
}

namespace UnityEngine.AddressableAssets
{
	public static class Addressables
	{
		static readonly JObject catalog = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalog.json")));
		static readonly Dictionary<object, object> loaded = [];

		public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
		{
			if (!loaded.TryGetValue(key, out object asset))
			{
				var entry = (JObject)catalog[(string)key];
				loaded[key] = asset = typeof(T) == typeof(GameObject) ? Build(Path.GetFileNameWithoutExtension((string)key), entry) : entry.ToObject<T>();
			}
			return new AsyncOperationHandle<T>((T)asset);
		}

		// An entry named after a type is a component; any other is a child.
		static GameObject Build(string name, JObject entry)
		{
			var o = new GameObject(name);
			foreach (JProperty p in entry.Properties())
			{
				Type type = Type.GetType(p.Name);
				if (type == null) Build(p.Name, (JObject)p.Value).transform.SetParent(o.transform);
				else JsonConvert.PopulateObject(p.Value.ToString(), o.AddComponent(type));
			}
			return o;
		}
	}

	public readonly struct AsyncOperationHandle<T>(T asset)
	{
		public T WaitForCompletion() => asset;
	}
}

namespace UnityEngine.Networking
{
	public class Unused { }
}
