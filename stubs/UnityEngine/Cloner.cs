// Stand-in internals (not Unity): Object.Instantiate. A GameObject is cloned with its children and components; references to
// objects of the cloned hierarchy point into the clone. Game scripts' fields are copied by Unity's serialization rules (public or
// [SerializeField], not [NonSerialized]; arrays, List<> and [Serializable] classes deep-copied); the stand-in's own components
// copy all their fields that way (plain classes of the stand-in deep-copied, others shared).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		private static readonly Assembly s_engine = typeof(Object).Assembly;
		private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		private static readonly Dictionary<Type, bool> s_plainData = new Dictionary<Type, bool>();
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = NewObject(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, original.GetType(), typeof(Object), map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject clone;
			World.DeferDepth++;
			try
			{
				List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
				clone = CloneTree(source, map, pairs);
				SetActiveInHierarchy(clone, true);
				clone.name = source.name + "(Clone)";
				foreach (KeyValuePair<Component, Component> pair in pairs)
				{
					if (pair.Key is Behaviour b)
					{
						((Behaviour)pair.Value).m_enabled = b.m_enabled;
					}
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), pair.Key is MonoBehaviour ? typeof(MonoBehaviour) : pair.Key is Behaviour ? typeof(Behaviour) : typeof(Component), map);
				}
				Transform t = clone.m_transform, s = source.m_transform;
				if (parent != null)
				{
					t.SetParent(parent, false);
				}
				if (hasPose)
				{
					t.position = position;
					t.rotation = rotation;
				}
				else if (parent == null || worldStays)
				{
					t.position = s.position;
					t.rotation = s.rotation;
				}
			}
			finally
			{
				World.DeferDepth--;
			}
			World.FlushAwake();
			return original is GameObject ? clone : (Object)map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.m_activeSelf = source.m_activeSelf;
			go.m_aih = source.m_activeSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			Transform t = go.m_transform, s = source.m_transform;
			map[s] = t;
			t.m_localPosition = s.m_localPosition;
			t.m_localRotation = s.m_localRotation;
			t.m_localScale = s.m_localScale;
			foreach (Component c in source.m_components)
			{
				if (c is Transform || c.m_destroyed)
				{
					continue;
				}
				Component copy = go.AddComponentInternal(c.GetType(), false);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in s.m_children)
			{
				GameObject childCopy = CloneTree(child.m_gameObject, map, pairs);
				childCopy.m_transform.m_parent = t;
				t.m_children.Add(childCopy.m_transform);
			}
			return go;
		}

		private static void SetActiveInHierarchy(GameObject go, bool parentActive)
		{
			go.m_aih = go.m_activeSelf && parentActive;
			foreach (Transform child in go.m_transform.m_children)
			{
				SetActiveInHierarchy(child.m_gameObject, go.m_aih);
			}
		}

		private static Object NewObject(Type type)
		{
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return (Object)Activator.CreateInstance(type, true);
			}
			Object o = (Object)RuntimeHelpers.GetUninitializedObject(type);
			o.NewId();
			return o;
		}

		// Copies the fields declared from type down to (not including) stop.
		private static void CopyFields(object from, object to, Type type, Type stop, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in Fields(t))
				{
					f.SetValue(to, Copy(f.GetValue(from), t.Assembly == s_engine, map));
				}
			}
		}

		// The fields of one class that a clone copies: all of them for the stand-in's classes, Unity's serialized ones for the game's.
		private static FieldInfo[] Fields(Type t)
		{
			FieldInfo[] fields;
			if (!s_fields.TryGetValue(t, out fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsLiteral || f.IsInitOnly && t.Assembly != s_engine)
					{
						continue;
					}
					if (t.Assembly == s_engine || ((f.IsPublic && (f.Attributes & FieldAttributes.NotSerialized) == 0) || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType))
					{
						list.Add(f);
					}
				}
				fields = list.ToArray();
				s_fields[t] = fields;
			}
			return fields;
		}

		// Unity's serializable field types.
		private static bool Serialized(Type t)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && SerializedElement(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return SerializedElement(t.GetGenericArguments()[0]);
			}
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == s_engine))
			{
				return true;
			}
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericType && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");
		}

		private static bool SerializedElement(Type t)
		{
			return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Serialized(t);
		}

		private static object Copy(object value, bool engine, Dictionary<object, object> map)
		{
			if (value == null)
			{
				return null;
			}
			object done;
			if (value is Object o)
			{
				return map.TryGetValue(o, out done) ? done : o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || (t.IsValueType && PlainData(t)))
			{
				return value;
			}
			// The map is checked here for plain classes and lists too. A game [Serializable]
			// object that two fields reference therefore becomes one shared copy in this stub,
			// whereas Unity serializes such objects inline and gives each field its own copy.
			if (!t.IsValueType && map.TryGetValue(value, out done))
			{
				return done;
			}
			if (value is Array array)
			{
				if (array.Rank != 1)
				{
					return value;
				}
				Array a = Array.CreateInstance(t.GetElementType(), array.Length);
				map[value] = a;
				for (int i = 0; i < a.Length; i++)
				{
					a.SetValue(Copy(array.GetValue(i), engine, map), i);
				}
				return a;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || (engine && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))))
			{
				object c = t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t) : Activator.CreateInstance(t, t.GetProperty("Comparer").GetValue(value));
				map[value] = c;
				if (value is IDictionary dict)
				{
					foreach (DictionaryEntry e in dict)
					{
						((IDictionary)c)[Copy(e.Key, engine, map)] = Copy(e.Value, engine, map);
					}
				}
				else
				{
					foreach (object e in (IList)value)
					{
						((IList)c).Add(Copy(e, engine, map));
					}
				}
				return c;
			}
			// plain classes and structs: the stand-in's (engine) or the game's [Serializable] ones; any other is shared
			bool ours = t.Assembly == s_engine || (!engine && Serialized(t));
			if (!ours || typeof(Delegate).IsAssignableFrom(t))
			{
				return value;
			}
			object copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
				? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
			if (!t.IsValueType)
			{
				map[value] = copy;
			}
			CopyFields(value, copy, t, typeof(object), map);
			return copy;
		}

		// A struct with no references inside (Vector3, Color...): copied as it is.
		private static bool PlainData(Type t)
		{
			bool plain;
			if (!s_plainData.TryGetValue(t, out plain))
			{
				plain = true;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					Type ft = f.FieldType;
					if (!(ft.IsPrimitive || ft.IsEnum || (ft.IsValueType && ft != t && PlainData(ft))))
					{
						plain = false;
					}
				}
				s_plainData[t] = plain;
			}
			return plain;
		}
	}
}
