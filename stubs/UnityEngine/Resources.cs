// Stand-in for the Unity engine (UnityEngine): Resources.Load over the Resources folder beside the assembly, text assets and plain-XML prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}

		public string text
		{
			get
			{
				// A byte-order mark is not part of the text.
				if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
					return Encoding.UTF8.GetString(data, 3, data.Length - 3);
				return Encoding.UTF8.GetString(data);
			}
		}
	}

	public sealed class Resources
	{
		static readonly string[] textExtensions = { ".xml", ".txt", ".json" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.Ordinal);

		internal static string Folder
		{
			get { return Path.Combine(Path.GetDirectoryName(typeof(Object).Assembly.Location), "Resources"); }
		}

		// A prefab (path.prefab) comes back as its template root GameObject, text files as TextAsset;
		// null when there is no such file.
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			bool wantText = systemTypeInstance == typeof(TextAsset);
			bool wantPrefab = !wantText;
			Object found = null;
			if (wantPrefab)
			{
				string file = Locate(path + ".prefab");
				if (file != null && !cache.TryGetValue(file, out found))
					cache[file] = found = Prefab.Load(file, path);
			}
			if (found == null && (wantText || systemTypeInstance.IsAssignableFrom(typeof(TextAsset))))
			{
				foreach (string ext in textExtensions)
				{
					string file = Locate(path + ext);
					if (file == null) continue;
					if (!cache.TryGetValue(file, out found))
						cache[file] = found = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
					break;
				}
			}
			// A prefab asked for by a component type gives null in this stub, because the root
			// GameObject it loads fails this type test, unlike Unity, which returns that component
			// from the prefab's root GameObject.
			if (found != null && !systemTypeInstance.IsInstanceOfType(found)) found = null;
			return found;
		}

		// Exact path first, then a case-insensitive match of every part.
		static string Locate(string relative)
		{
			string exact = Path.Combine(Folder, relative);
			if (File.Exists(exact)) return exact;
			string dir = Folder;
			string[] parts = relative.Split('/', '\\');
			for (int i = 0; i < parts.Length; i++)
			{
				if (!Directory.Exists(dir)) return null;
				string next = null;
				IEnumerable<string> entries = i == parts.Length - 1 ? Directory.GetFiles(dir) : Directory.GetDirectories(dir);
				foreach (string e in entries)
					if (string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase)) { next = e; break; }
				if (next == null) return null;
				dir = next;
			}
			return dir;
		}

		internal static void ClearCache() { cache.Clear(); }
	}

	// Builds a template object tree (outside the scene, never woken) from a plain-XML prefab:
	// <GameObject name=".." active="True" position="x,y,z" scale="x,y,z" tag=".."> holds child
	// <GameObject>s and one element per component named by its class; component attributes set
	// fields or settable properties. Object-typed members take a path relative to the prefab root
	// ("" or "." for the root itself, "a/b" below it) or "@resource/path" for another loaded asset;
	// arrays and lists take their items separated by ';'.
	internal static class Prefab
	{
		sealed class Pending
		{
			public Component target;
			public MemberInfo member;
			public Type type;
			public string value;
		}

		internal static GameObject Load(string file, string resourcePath)
		{
			XElement rootElement = XDocument.Load(file).Root;
			if (rootElement == null || rootElement.Name.LocalName != "GameObject")
				throw new InvalidDataException(file + ": the root element must be <GameObject>");
			List<Pending> pending = new List<Pending>();
			GameObject root = Build(rootElement, null, Path.GetFileNameWithoutExtension(file), pending, file);
			foreach (Pending p in pending)
				SetMember(p.target, p.member, ResolveValue(p.type, p.value, root, file));
			return root;
		}

		static GameObject Build(XElement e, Transform parent, string defaultName, List<Pending> pending, string file)
		{
			GameObject go = new GameObject((string)e.Attribute("name") ?? defaultName, true);
			if (parent != null)
			{
				go.transform.parentTransform = parent;
				parent.children.Add(go.transform);
			}
			foreach (XAttribute a in e.Attributes())
			{
				string v = a.Value;
				switch (a.Name.LocalName)
				{
					case "name": break;
					case "active": if (!ParseBool(v)) go.SetActive(false); break;
					case "position": go.transform.localPosition = (Vector3)Parse(typeof(Vector3), v); break;
					case "scale": go.transform.localScale = (Vector3)Parse(typeof(Vector3), v); break;
					case "rotation": go.transform.localEuler = (Vector3)Parse(typeof(Vector3), v); break;
					case "tag": go.tag = v; break;
					default: throw new InvalidDataException(file + ": unknown GameObject attribute '" + a.Name + "'");
				}
			}
			foreach (XElement child in e.Elements())
			{
				string kind = child.Name.LocalName;
				if (kind == "GameObject")
				{
					Build(child, go.transform, "GameObject", pending, file);
					continue;
				}
				Type t = Engine.FindComponentType(kind);
				if (t == null) throw new InvalidDataException(file + ": no component class named '" + kind + "'");
				Component c = go.AddComponentNoWake(t);
				foreach (XAttribute a in child.Attributes())
				{
					MemberInfo m = FindMember(t, a.Name.LocalName);
					if (m == null) throw new InvalidDataException(file + ": " + kind + " has no field or settable property '" + a.Name + "'");
					Type mt = m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType;
					if (NeedsTree(mt)) pending.Add(new Pending { target = c, member = m, type = mt, value = a.Value });
					else SetMember(c, m, Parse(mt, a.Value));
				}
			}
			return go;
		}

		static MemberInfo FindMember(Type type, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, flags);
				if (f != null) return f;
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanWrite) return p;
			}
			return null;
		}

		static void SetMember(Component target, MemberInfo m, object value)
		{
			if (m is FieldInfo) ((FieldInfo)m).SetValue(target, value);
			else ((PropertyInfo)m).SetValue(target, value);
		}

		static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}

		static bool NeedsTree(Type t)
		{
			Type item = ElementType(t);
			return typeof(Object).IsAssignableFrom(item ?? t);
		}

		static object ResolveValue(Type t, string value, GameObject root, string file)
		{
			Type item = ElementType(t);
			if (item == null) return ResolveObject(t, value, root, file);
			string[] parts = value.Length == 0 ? new string[0] : value.Split(';');
			return MakeCollection(t, item, parts, s => ResolveObject(item, s.Trim(), root, file));
		}

		static object ResolveObject(Type t, string path, GameObject root, string file)
		{
			if (path.StartsWith("@"))
			{
				Object asset = Resources.Load(path.Substring(1));
				if (asset == null) throw new InvalidDataException(file + ": no resource '" + path.Substring(1) + "'");
				if (t.IsInstanceOfType(asset)) return asset;
				GameObject ago = asset as GameObject;
				Component ac = ago == null ? null : ago.GetComponent(t);
				if (ac == null) throw new InvalidDataException(file + ": resource '" + path.Substring(1) + "' is no " + t.Name);
				return ac;
			}
			Transform tr = path.Length == 0 || path == "." ? root.transform : root.transform.Find(path);
			if (tr == null) throw new InvalidDataException(file + ": no object at path '" + path + "'");
			if (t.IsAssignableFrom(typeof(GameObject))) return tr.gameObject;
			Component c = tr.gameObject.GetComponent(t);
			if (c == null) throw new InvalidDataException(file + ": object '" + path + "' has no " + t.Name);
			return c;
		}

		static object MakeCollection(Type t, Type item, string[] parts, Func<string, object> parse)
		{
			IList list;
			if (t.IsArray) list = Array.CreateInstance(item, parts.Length);
			else list = (IList)Activator.CreateInstance(t);
			for (int i = 0; i < parts.Length; i++)
			{
				if (t.IsArray) list[i] = parse(parts[i]);
				else list.Add(parse(parts[i]));
			}
			return list;
		}

		static bool ParseBool(string v)
		{
			v = v.Trim();
			return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
		}

		static float[] Floats(string v)
		{
			string[] parts = v.Split(',');
			float[] f = new float[parts.Length];
			for (int i = 0; i < parts.Length; i++) f[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
			return f;
		}

		internal static object Parse(Type t, string v)
		{
			Type item = ElementType(t);
			if (item != null)
			{
				string[] parts = v.Length == 0 ? new string[0] : v.Split(';');
				return MakeCollection(t, item, parts, s => Parse(item, s));
			}
			if (t == typeof(string)) return v;
			if (t == typeof(bool)) return ParseBool(v);
			if (t.IsEnum) return Enum.Parse(t, v.Trim(), true);
			if (t == typeof(Vector3) || t == typeof(Vector2))
			{
				float[] f = Floats(v);
				Vector3 r = new Vector3(f[0], f.Length > 1 ? f[1] : 0f, f.Length > 2 ? f[2] : 0f);
				return t == typeof(Vector2) ? (object)new Vector2(r.x, r.y) : r;
			}
			if (t == typeof(Color))
			{
				float[] f = Floats(v);
				return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
			}
			return Convert.ChangeType(v.Trim(), t, CultureInfo.InvariantCulture);
		}
	}
}
