// Stand-in for the Unity engine (UnityEngine): components, behaviours, transforms, colliders and the small engine components.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, enabledCalled;
		internal bool enabledState = true;

		public GameObject gameObject { get { return go; } }

		public Transform transform { get { return go == null ? null : go.transform; } }

		public override string name
		{
			get { return go == null ? base.name : go.name; }
			set { if (go == null) base.name = value; else go.name = value; }
		}

		public T GetComponent<T>() where T : Component
		{
			return go == null ? null : go.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return go == null ? null : go.GetComponent(type);
		}

		// Unity 4 shortcut; a renderer is made on demand when the object has none.
		public Renderer renderer
		{
			get
			{
				if (go == null) return null;
				return go.GetComponent<Renderer>() ?? go.AddComponent<Renderer>();
			}
		}

		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SendMessage(string methodName)
		{
			if (go != null) go.SendMessage(methodName);
		}

		internal void SetEnabled(bool value)
		{
			if (enabledState == value) return;
			enabledState = value;
			if (go != null) Engine.Refresh(go);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled
		{
			get { return enabledState; }
			set { SetEnabled(value); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvokes(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.IsInvoking(this, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.CallCoroutineMethod(this, methodName, value);
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, c => c.methodName == methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, c => ReferenceEquals(c.routine, routine));
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, c => true);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Vector3 localScl = new Vector3(1f, 1f, 1f);
		internal Vector3 localEuler = Vector3.zero;

		internal Transform() { }

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		// World values follow the parent chain without rotation: parent position + parent scale * local.
		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPos); }
			set { localPos = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale); }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		public Vector3 localEulerAngles
		{
			get { return localEuler; }
			set { localEuler = value; }
		}

		public Transform root
		{
			get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; }
		}

		// Setting the parent keeps the world position and scale, as the engine does.
		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		internal void SetParent(Transform newParent, bool worldStays)
		{
			if (newParent == parentTransform || destroyed) return;
			for (Transform t = newParent; t != null; t = t.parentTransform)
				if (t == this) throw new InvalidOperationException("Transform.parent: cannot parent an object to its own child");
			Vector3 worldPos = position, worldScale = lossyScale;
			if (parentTransform != null) parentTransform.children.Remove(this);
			else Engine.roots.Remove(go);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			else if (!go.isTemplate) Engine.roots.Add(go);
			if (worldStays)
			{
				position = worldPos;
				localScl = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
			}
			Engine.Refresh(go);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// A name or a path "a/b/c" below this transform; inactive children are found too.
		public Transform Find(string name)
		{
			if (name == null) return null;
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.go.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			// Only adds to each stored Euler angle modulo 360; Unity composes a real rotation in
			// local space, so results differ once more than one axis turns.
			localEuler = new Vector3((localEuler.x + xAngle) % 360f, (localEuler.y + yAngle) % 360f, (localEuler.z + zAngle) % 360f);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}

	public class Collider : Component
	{
		public bool enabled
		{
			get { return enabledState; }
			set { SetEnabled(value); }
		}

		public bool isTrigger { get; set; }
	}

	public sealed class BoxCollider : Collider
	{
		Vector3 boxCenter = Vector3.zero;
		Vector3 boxSize = new Vector3(1f, 1f, 1f);

		public Vector3 center { get { return boxCenter; } set { boxCenter = value; } }

		public Vector3 size { get { return boxSize; } set { boxSize = value; } }

		// World-space box: centre and size follow the transform's position and lossy scale.
		internal Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			Vector3 abs = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			// Rotation is ignored, so a turned box keeps its unrotated extent, unlike Unity's
			// collider bounds, which enclose the rotated box.
			return new Bounds(transform.position + Vector3.Scale(s, boxCenter), Vector3.Scale(abs, boxSize));
		}
	}

	public class Renderer : Component
	{
		public bool enabled
		{
			get { return enabledState; }
			set { SetEnabled(value); }
		}
	}

	public sealed class Light : Behaviour
	{
		float lightIntensity = 1f;

		public float intensity { get { return lightIntensity; } set { lightIntensity = value; } }
	}

	// Remembers what it was asked to play, so a test can read it.
	public sealed class Animator : Behaviour
	{
		public string lastPlayedState;
		public string lastTrigger;
		public readonly List<string> triggers = new List<string>();

		public void Play(string stateName)
		{
			lastPlayedState = stateName;
		}

		public void SetTrigger(string name)
		{
			lastTrigger = name;
			triggers.Add(name);
		}
	}
}
