// Stand-in internals (not Unity): Unity's messages by name (SendMessage, animation events, trigger/collision messages, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messaging
	{
		private struct Candidate
		{
			internal MethodInfo Method;
			internal Type Param;	// null: no parameter
			internal int Level;		// 0 = most derived class
		}

		private static readonly Dictionary<(Type, string), Candidate[]> s_cache = new Dictionary<(Type, string), Candidate[]>();

		// Sends a message to every script of one active object (disabled scripts too); true when one received it.
		// A receiver with no parameter ignores the argument; a receiver returning IEnumerator is started as a coroutine.
		internal static bool Send(GameObject go, string name, object arg, bool argGiven)
		{
			if ((object)go == null || go.m_destroyed || !go.m_aih)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				object result;
				if (mb != null && !mb.m_destroyed && Call(mb, name, arg, argGiven, out result))
				{
					received = true;
					if (result is IEnumerator routine)
					{
						mb.StartCoroutine(routine);
					}
				}
			}
			return received;
		}

		// Application messages (OnApplicationQuit, OnApplicationPause): every active object.
		internal static void SendToAll(string name, object arg, bool argGiven)
		{
			foreach (GameObject go in World.Objects.ToArray())
			{
				Send(go, name, arg, argGiven);
			}
		}

		// direction: 0 the object only, 1 it and its descendants, -1 it and its ancestors.
		internal static void SendFromUser(GameObject go, string name, object arg, bool argGiven, SendMessageOptions options, int direction)
		{
			bool received = false;
			if (direction > 0)
			{
				received = Broadcast(go, name, arg, argGiven);
			}
			else
			{
				for (Transform t = go.m_transform; t != null; t = direction < 0 ? t.m_parent : null)
				{
					received |= Send(t.m_gameObject, name, arg, argGiven);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		private static bool Broadcast(GameObject go, string name, object arg, bool argGiven)
		{
			bool received = Send(go, name, arg, argGiven);
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				received |= Broadcast(child.m_gameObject, name, arg, argGiven);
			}
			return received;
		}

		// Calls the method of that name on one script (found among its class and base classes, private ones included,
		// the most derived declaration first); false when the script has no such method.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool argGiven, out object result)
		{
			result = null;
			Candidate[] candidates = Lookup(mb.GetType(), name);
			if (candidates.Length == 0)
			{
				return false;
			}
			int i = 0;
			while (i < candidates.Length)
			{
				int level = candidates[i].Level;
				MethodInfo noParam = null, mismatch = null;
				for (; i < candidates.Length && candidates[i].Level == level; i++)
				{
					Candidate c = candidates[i];
					if (c.Param == null)
					{
						noParam = noParam ?? c.Method;
					}
					else if (argGiven && TryConvert(arg, c.Param, out object converted))
					{
						return Invoke(mb, c.Method, new[] { converted }, out result);
					}
					else
					{
						mismatch = mismatch ?? c.Method;
					}
				}
				if (noParam != null)
				{
					return Invoke(mb, noParam, null, out result);
				}
				if (mismatch != null)
				{
					Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + (argGiven ? ": the argument does not fit its parameter" : ": calling it with no parameters but the function requires 1."));
					return true;
				}
			}
			return true;
		}

		private static bool Invoke(MonoBehaviour mb, MethodInfo method, object[] args, out object result)
		{
			result = null;
			try
			{
				result = method.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		private static bool TryConvert(object arg, Type param, out object converted)
		{
			converted = arg;
			if (arg == null)
			{
				return !param.IsValueType || Nullable.GetUnderlyingType(param) != null;
			}
			if (param.IsInstanceOfType(arg))
			{
				return true;
			}
			if (IsNumber(arg.GetType()) && IsNumber(param))
			{
				converted = Convert.ChangeType(arg, param);
				return true;
			}
			return false;
		}

		private static bool IsNumber(Type t)
		{
			return t.IsPrimitive && t != typeof(bool) && t != typeof(char) && t != typeof(IntPtr) && t != typeof(UIntPtr);
		}

		private static Candidate[] Lookup(Type type, string name)
		{
			Candidate[] found;
			if (s_cache.TryGetValue((type, name), out found))
			{
				return found;
			}
			List<Candidate> list = new List<Candidate>();
			int level = 0;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType, level++)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
					{
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length <= 1)
					{
						list.Add(new Candidate { Method = m, Param = ps.Length == 1 ? ps[0].ParameterType : null, Level = level });
					}
				}
			}
			found = list.ToArray();
			s_cache[(type, name)] = found;
			return found;
		}
	}

	// The lifecycle messages of one script class (most derived parameterless declaration of each name).
	internal sealed class Messages
	{
		internal MethodInfo Awake, Start, OnEnable, OnDisable, OnDestroy, Update, LateUpdate, FixedUpdate;

		private static readonly Dictionary<Type, Messages> s_cache = new Dictionary<Type, Messages>();

		internal static Messages For(Type type)
		{
			Messages m;
			if (!s_cache.TryGetValue(type, out m))
			{
				m = new Messages
				{
					Awake = Find(type, "Awake"),
					Start = Find(type, "Start"),
					OnEnable = Find(type, "OnEnable"),
					OnDisable = Find(type, "OnDisable"),
					OnDestroy = Find(type, "OnDestroy"),
					Update = Find(type, "Update"),
					LateUpdate = Find(type, "LateUpdate"),
					FixedUpdate = Find(type, "FixedUpdate"),
				};
				s_cache[type] = m;
			}
			return m;
		}

		private static MethodInfo Find(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0)
					{
						return m;
					}
				}
			}
			return null;
		}

		// Calls a lifecycle message; an exception is logged, as Unity does, and the frame goes on. IEnumerator Start runs as a coroutine.
		internal static void Call(MonoBehaviour mb, MethodInfo method)
		{
			if (method == null)
			{
				return;
			}
			object result = null;
			try
			{
				result = method.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			if (result is IEnumerator routine)
			{
				mb.StartCoroutine(routine);
			}
		}

		internal static Action Bind(MonoBehaviour mb, MethodInfo method)
		{
			if (method == null)
			{
				return null;
			}
			if (method.ReturnType == typeof(void))
			{
				return (Action)Delegate.CreateDelegate(typeof(Action), mb, method);
			}
			return () => method.Invoke(mb, null);
		}
	}
}
