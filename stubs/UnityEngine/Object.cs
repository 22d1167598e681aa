// Stand-in for the Unity engine (UnityEngine): the base object, its null semantics, destroy/clone, and the attributes.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;
		static int lastId;
		internal readonly int id = ++lastId;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value ?? ""; }
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			if (other == null) return destroyed;
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj)
		{
			Engine.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, false, Vector3.zero);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// The rotation argument is ignored in this stub, whereas Unity gives the clone that
			// rotation.
			return Engine.Clone(original, true, position);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (go == null && c != null) go = c.gameObject;
			if (go == null) return;
			// This stub marks the root of a child object, whereas Unity warns that it only works
			// on root objects.
			go.transform.root.gameObject.keepOnLoad = true;
		}
	}

	public sealed class SerializeField : Attribute { }

	public sealed class HideInInspector : Attribute { }

	public sealed class ExecuteInEditMode : Attribute { }
}
