// Stand-in for UnityEngine.Object (Unity engine): identity, a destroyed object compares equal to null, Destroy/Instantiate/Find in the stand-in's world.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextId;

		internal int m_id = ++s_nextId;
		internal bool m_destroyed;
		private string m_name = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value ?? ""; }
		internal void NewId() { m_id = ++s_nextId; }

		// Stand-in internals: every live component, in the order they were added (a snapshot: safe to destroy while iterating).
		internal static IEnumerable<Component> AllComponents
		{
			get
			{
				foreach (Component c in World.Components.ToArray())
				{
					if (!c.m_destroyed)
					{
						yield return c;
					}
				}
			}
		}

		public int GetInstanceID() { return m_id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			return (o != null || other == null) && this == o;
		}

		public override int GetHashCode() { return m_id; }

		private static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return (object)x == (object)y;
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static void Destroy(Object obj) { World.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { World.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (go != null)
			{
				// A child object quietly marks its root here; Unity logs a warning when
				// DontDestroyOnLoad is given an object that is not a root.
				go.transform.root.gameObject.m_dontDestroy = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = World.FindObjects<T>(true);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = World.FindObjects(type, true);
			return found.Count > 0 ? found[0] : null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return World.FindObjects<T>(false); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = World.FindObjects(type, false);
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				a.SetValue(found[i], i);
			}
			return (Object[])a;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, true, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, true, true, position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
	}
}
