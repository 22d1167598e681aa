// Stand-in for the Unity engine (UnityEngine): game objects, their components, activity and lookup.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isTemplate;
		internal bool keepOnLoad;
		bool active = true;
		Transform tr;

		public GameObject(string name) : this(name, false)
		{
			Engine.roots.Add(this);
		}

		// Makes an object outside the scene (prefab templates, clones under construction).
		internal GameObject(string name, bool template)
		{
			this.name = name;
			isTemplate = template;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
		}

		public Transform transform { get { return tr; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity throws a UnityException when
		/// the tag is not defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (isTemplate || destroyed || !active) return false;
				Transform p = tr.parentTransform;
				return p == null || p.go.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (destroyed || active == value) return;
			active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type t = Engine.FindComponentType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: no component class named '" + className + "'");
				return null;
			}
			return AddComponent(t);
		}

		public Component AddComponent(Type componentType)
		{
			Component c = AddComponentNoWake(componentType);
			Engine.Refresh(this);
			return c;
		}

		internal Component AddComponentNoWake(Type componentType)
		{
			if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
				throw new ArgumentException("AddComponent: " + componentType + " is not a component class");
			if (componentType == typeof(Transform)) return tr;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>
		/// Inactive objects get no messages.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			object[] args = value == null ? new object[0] : new object[] { value };
			foreach (Component c in components.ToArray())
				if (!c.destroyed) Engine.Message(c, methodName, args);
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in rootOnly ? Engine.roots.ToArray() : Engine.AllLiveObjects())
			{
				if (g.name != parts[0] || !g.activeInHierarchy) continue;
				GameObject found = g;
				for (int i = 1; i < parts.Length && found != null; i++)
				{
					GameObject next = null;
					foreach (Transform child in found.transform.children)
						if (child.go.name == parts[i] && child.go.activeInHierarchy) { next = child.go; break; }
					found = next;
				}
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in Engine.AllLiveObjects())
				if (g.tag == tag && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}
	}
}
