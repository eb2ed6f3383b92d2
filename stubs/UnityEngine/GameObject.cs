// Stand-in for UnityEngine.GameObject (Unity engine): components, active state (self and in hierarchy), tags, layers, Find and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>(4);
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_aih = true;		// active in hierarchy, kept up to date by World.UpdateActive
		internal bool m_isAsset;		// a prefab asset (Host.NewPrefab, Resources.Load): never active, never found
		internal bool m_dontDestroy;
		internal bool m_destroying;
		private string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_isAsset = asset;
			m_aih = !asset;
			World.Objects.Add(this);
			m_transform = (Transform)AddComponentInternal(typeof(Transform), false);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_aih; } }
		/// <summary>
		/// Any string is stored as a tag in this stub, while Unity throws when the tag is not
		/// defined in its tag manager.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		/// <summary>
		/// Any int is kept as the layer here; Unity accepts only 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }

		public bool CompareTag(string tag) { return m_tag == tag; }

		public void SetActive(bool value)
		{
			if (m_activeSelf != value && !m_destroyed)
			{
				m_activeSelf = value;
				World.UpdateActive(this);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponentInternal(typeof(T), true); }
		public Component AddComponent(Type componentType) { return AddComponentInternal(componentType, true); }

		/// <summary>
		/// There is no check for DisallowMultipleComponent or for a second Transform here; Unity
		/// refuses such an addition, logs an error and returns null.
		/// </summary>
		internal Component AddComponentInternal(Type type, bool requirements)
		{
			if (requirements)
			{
				foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				{
					foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					{
						if (r != null && GetComponent(r) == null)
						{
							AddComponentInternal(r, true);
						}
					}
				}
			}
			GameObject previous = Component.s_owner;
			Component.s_owner = this;
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			finally
			{
				Component.s_owner = previous;
			}
			c.m_gameObject = this;
			m_components.Add(c);
			World.Register(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
			{
				if (c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
			{
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					if (t.Name == type || t.FullName == type)
					{
						return c;
					}
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in m_components)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !m_aih)
			{
				return default(T);
			}
			T found = GetComponent<T>();
			if (found != null)
			{
				return found;
			}
			foreach (Transform child in m_transform.m_children)
			{
				found = child.m_gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !m_aih)
			{
				return;
			}
			foreach (Component c in m_components)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
			foreach (Transform child in m_transform.m_children)
			{
				child.m_gameObject.CollectInChildren(found, includeInactive);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (t.m_gameObject.m_aih)
				{
					T found = t.m_gameObject.GetComponent<T>();
					if (found != null)
					{
						return found;
					}
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName) { Messaging.SendFromUser(this, methodName, null, false, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value) { Messaging.SendFromUser(this, methodName, value, true, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messaging.SendFromUser(this, methodName, null, false, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messaging.SendFromUser(this, methodName, value, true, options, 0); }
		public void BroadcastMessage(string methodName) { Messaging.SendFromUser(this, methodName, null, false, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, object parameter) { Messaging.SendFromUser(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messaging.SendFromUser(this, methodName, null, false, options, 1); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messaging.SendFromUser(this, methodName, parameter, true, options, 1); }
		public void SendMessageUpwards(string methodName) { Messaging.SendFromUser(this, methodName, null, false, SendMessageOptions.RequireReceiver, -1); }
		public void SendMessageUpwards(string methodName, object value) { Messaging.SendFromUser(this, methodName, value, true, SendMessageOptions.RequireReceiver, -1); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Messaging.SendFromUser(this, methodName, null, false, options, -1); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messaging.SendFromUser(this, methodName, value, true, options, -1); }

		// Active objects only; a name with '/' is a path of names up the hierarchy (a leading '/' anchors it at a root).
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			bool rooted = name.StartsWith("/");
			foreach (GameObject go in World.Objects)
			{
				if (!go.m_aih || go.m_destroyed || go.name != path[path.Length - 1])
				{
					continue;
				}
				Transform t = go.m_transform;
				int i = path.Length - 2;
				for (; i >= (rooted ? 1 : 0); i--)
				{
					t = t.m_parent;
					if (t == null || t.name != path[i])
					{
						break;
					}
				}
				if (i < (rooted ? 1 : 0) && (!rooted || t.m_parent == null))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in World.Objects)
			{
				if (go.m_aih && !go.m_destroyed && go.m_tag == tag)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return World.Objects.FindAll(go => go.m_aih && !go.m_destroyed && go.m_tag == tag).ToArray();
		}
	}
}
