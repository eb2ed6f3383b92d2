// Stand-in internals (not Unity): the objects of the stand-in's world, their lifecycle (Awake, OnEnable, Start, OnDisable, OnDestroy),
// destruction, and the frame loop that Host.Step runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class World
	{
		internal const int PhaseNone = 0, PhaseFixed = 1, PhaseUpdate = 2, PhaseLate = 3, PhaseEndOfFrame = 4, PhaseDestroy = 5;

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Component> Components = new List<Component>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static bool InFrame;		// inside Host.Step
		internal static int Phase;
		internal static int DeferDepth;		// while > 0 (building a scene, cloning) Awake/OnEnable wait for FlushAwake

		private static readonly List<MonoBehaviour> s_pendingAwake = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
		private static readonly List<Object> s_destroyQueue = new List<Object>();
		private static readonly List<KeyValuePair<Object, double>> s_delayedDestroys = new List<KeyValuePair<Object, double>>();
		private static bool s_dirty;		// destroyed entries wait in the lists until Compact
		private static MonoBehaviour[] s_buffer = new MonoBehaviour[64];

		internal static void Register(Component c)
		{
			Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				return;
			}
			Behaviours.Add(mb);
			mb.m_msgs = Messages.For(mb.GetType());
			mb.m_update = Messages.Bind(mb, mb.m_msgs.Update);
			mb.m_lateUpdate = Messages.Bind(mb, mb.m_msgs.LateUpdate);
			mb.m_fixedUpdate = Messages.Bind(mb, mb.m_msgs.FixedUpdate);
			if (mb.m_gameObject.m_aih)
			{
				if (DeferDepth > 0)
				{
					s_pendingAwake.Add(mb);
				}
				else
				{
					Activate(mb);
				}
			}
		}

		// ---- lifecycle ----

		private static void Activate(MonoBehaviour mb)
		{
			if (mb.m_destroyed || !mb.m_gameObject.m_aih)
			{
				return;
			}
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Messages.Call(mb, mb.m_msgs.Awake);
			}
			Enable(mb);
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (mb.m_live || mb.m_destroyed || !mb.m_awoken || !mb.m_enabled || !mb.m_gameObject.m_aih)
			{
				return;
			}
			mb.m_live = true;
			Messages.Call(mb, mb.m_msgs.OnEnable);
			if (!mb.m_started && !mb.m_startQueued)
			{
				mb.m_startQueued = true;
				s_pendingStart.Add(mb);
			}
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (mb.m_live)
			{
				mb.m_live = false;
				Messages.Call(mb, mb.m_msgs.OnDisable);
			}
		}

		// Runs the Awake/OnEnable that waited while a scene was built or an object cloned.
		internal static void FlushAwake()
		{
			while (DeferDepth == 0 && s_pendingAwake.Count > 0)
			{
				MonoBehaviour[] pending = s_pendingAwake.ToArray();
				s_pendingAwake.Clear();
				foreach (MonoBehaviour mb in pending)
				{
					Activate(mb);
				}
			}
		}

		// Recomputes activeInHierarchy under go after SetActive or a parent change; runs Awake/OnEnable or OnDisable
		// (and stops coroutines and invokes) on the scripts of the objects whose state changed.
		internal static void UpdateActive(GameObject go)
		{
			Transform parent = go.m_transform.m_parent;
			bool now = go.m_activeSelf && (parent == null ? !go.m_isAsset : parent.m_gameObject.m_aih);
			if (now == go.m_aih)
			{
				return;
			}
			List<GameObject> changed = new List<GameObject>();
			SetActiveInHierarchy(go, now, changed);
			foreach (GameObject g in changed)
			{
				if (g.m_aih != now || g.m_destroyed)
				{
					continue;
				}
				foreach (Component c in g.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null)
					{
						continue;
					}
					if (!now)
					{
						Disable(mb);
						Coroutines.Stop(mb, null);
						Invokes.Cancel(mb, null);
					}
					else if (DeferDepth > 0 && !mb.m_awoken)
					{
						s_pendingAwake.Add(mb);
					}
					else
					{
						Activate(mb);
					}
				}
			}
		}

		private static void SetActiveInHierarchy(GameObject go, bool value, List<GameObject> changed)
		{
			go.m_aih = value;
			changed.Add(go);
			foreach (Transform child in go.m_transform.m_children)
			{
				GameObject c = child.m_gameObject;
				if ((c.m_activeSelf && value) != c.m_aih)
				{
					SetActiveInHierarchy(c, !c.m_aih, changed);
				}
			}
		}

		private static void RunStarts()
		{
			while (s_pendingStart.Count > 0)
			{
				MonoBehaviour[] pending = s_pendingStart.ToArray();
				s_pendingStart.Clear();
				foreach (MonoBehaviour mb in pending)
				{
					mb.m_startQueued = false;
					if (mb.m_live && !mb.m_started && !mb.m_destroyed)
					{
						mb.m_started = true;
						Messages.Call(mb, mb.m_msgs.Start);
					}
				}
			}
		}

		// which: 0 FixedUpdate, 1 Update, 2 LateUpdate; started scripts, enabled, on active objects.
		private static void RunUpdates(int which)
		{
			int count = Behaviours.Count;
			if (s_buffer.Length < count)
			{
				s_buffer = new MonoBehaviour[count * 2];
			}
			Behaviours.CopyTo(s_buffer);
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour mb = s_buffer[i];
				s_buffer[i] = null;
				if (!mb.m_live || !mb.m_started || mb.m_destroyed)
				{
					continue;
				}
				Action a = which == 0 ? mb.m_fixedUpdate : which == 1 ? mb.m_update : mb.m_lateUpdate;
				if (a != null)
				{
					try
					{
						a();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_destroyed)
			{
				return;
			}
			if (t > 0f)
			{
				s_delayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t));
			}
			else
			{
				s_destroyQueue.Add(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			DestroyCore(obj);
			Compact();
		}

		private static void DestroyCore(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				DestroyGameObject(go);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
			}
			else
			{
				obj.m_destroyed = true;
			}
		}

		private static void DestroyGameObject(GameObject go)
		{
			if (go.m_destroying)
			{
				return;
			}
			List<GameObject> all = new List<GameObject>();
			Collect(go, all);
			foreach (GameObject g in all)
			{
				g.m_destroying = true;
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components.ToArray())
				{
					if (c is MonoBehaviour mb)
					{
						Disable(mb);
						Coroutines.Stop(mb, null);
						Invokes.Cancel(mb, null);
					}
				}
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components.ToArray())
				{
					if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed)
					{
						Messages.Call(mb, mb.m_msgs.OnDestroy);
					}
				}
			}
			Transform parent = go.m_transform.m_parent;
			if (parent != null)
			{
				parent.m_children.Remove(go.m_transform);
				go.m_transform.m_parent = null;
			}
			foreach (GameObject g in all)
			{
				g.m_destroyed = true;
				g.m_aih = false;
				foreach (Component c in g.m_components)
				{
					c.m_destroyed = true;
					if (c is MonoBehaviour mb)
					{
						mb.m_live = false;
					}
				}
			}
			s_dirty = true;
		}

		private static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.m_transform.m_children)
			{
				Collect(child.m_gameObject, all);
			}
		}

		private static void DestroyComponent(Component c)
		{
			if (c.m_destroying)
			{
				return;
			}
			c.m_destroying = true;
			if (c is MonoBehaviour mb)
			{
				Disable(mb);
				Coroutines.Stop(mb, null);
				Invokes.Cancel(mb, null);
				if (mb.m_awoken)
				{
					Messages.Call(mb, mb.m_msgs.OnDestroy);
				}
			}
			c.m_destroyed = true;
			c.m_gameObject.m_components.Remove(c);
			s_dirty = true;
		}

		private static void Compact()
		{
			if (s_dirty)
			{
				s_dirty = false;
				Objects.RemoveAll(o => o.m_destroyed);
				Components.RemoveAll(c => c.m_destroyed);
				Behaviours.RemoveAll(c => c.m_destroyed);
			}
		}

		private static void RunDestroys()
		{
			for (int i = 0; i < s_delayedDestroys.Count; i++)
			{
				if (s_delayedDestroys[i].Value <= Time.s_time)
				{
					s_destroyQueue.Add(s_delayedDestroys[i].Key);
					s_delayedDestroys.RemoveAt(i--);
				}
			}
			while (s_destroyQueue.Count > 0)
			{
				Object[] queue = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in queue)
				{
					DestroyCore(o);
				}
			}
		}

		// Scene load: every root object not kept by DontDestroyOnLoad (prefab assets stay too); Reset: every object.
		internal static void DestroyScene(bool all)
		{
			foreach (GameObject go in Objects.ToArray())
			{
				if (!go.m_destroyed && go.m_transform.m_parent == null && (all || (!go.m_dontDestroy && !go.m_isAsset)))
				{
					DestroyCore(go);
				}
			}
			Compact();
		}

		// ---- queries ----

		// Objects of a type on active objects (components, or game objects), in creation order.
		internal static List<Object> FindObjects(Type type, bool firstOnly)
		{
			List<Object> found = new List<Object>();
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				foreach (GameObject go in Objects)
				{
					if (go.m_aih && !go.m_destroyed)
					{
						found.Add(go);
						if (firstOnly)
						{
							return found;
						}
					}
				}
			}
			if (typeof(Component).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(Component)))
			{
				foreach (Component c in Components)
				{
					if (!c.m_destroyed && c.m_gameObject.m_aih && type.IsInstanceOfType(c))
					{
						found.Add(c);
						if (firstOnly)
						{
							return found;
						}
					}
				}
			}
			return found;
		}

		internal static T[] FindObjects<T>(bool firstOnly) where T : Object
		{
			if (typeof(T).IsAssignableFrom(typeof(GameObject)))
			{
				return FindObjects(typeof(T), firstOnly).ConvertAll(o => (T)o).ToArray();
			}
			List<T> found = new List<T>();
			foreach (Component c in Components)
			{
				if (c is T t && !c.m_destroyed && c.m_gameObject.m_aih)
				{
					found.Add(t);
					if (firstOnly)
					{
						break;
					}
				}
			}
			return found.ToArray();
		}

		// ---- the frame ----

		internal static void Step(float dt)
		{
			if (InFrame)
			{
				throw new InvalidOperationException("Host.Step was called inside a frame.");
			}
			InFrame = true;
			try
			{
				Time.Advance(dt);
				Input.Apply();
				RunStarts();
				// A frame with a nonzero deltaTime runs exactly one FixedUpdate and physics step,
				// covering that whole deltaTime. Unity instead runs as many steps of
				// fixedDeltaTime as the elapsed time holds, which may be none or several.
				if (Time.deltaTime > 0f)
				{
					Phase = PhaseFixed;
					RunUpdates(0);
					Hook(FrameHooks.Physics, Time.fixedDeltaTime);
					Coroutines.Run(Coroutine.WaitFixed);
				}
				RunStarts();
				Phase = PhaseUpdate;
				RunUpdates(1);
				Coroutines.Run(Coroutine.WaitFrame);
				Invokes.Run();
				Hook(FrameHooks.Animation, Time.deltaTime);
				Phase = PhaseLate;
				RunUpdates(2);
				Phase = PhaseEndOfFrame;
				Coroutines.Run(Coroutine.WaitEndOfFrame);
				Phase = PhaseDestroy;
				RunDestroys();
				Scenes.EndOfFrame();
				Compact();
			}
			finally
			{
				InFrame = false;
				Phase = PhaseNone;
			}
		}

		private static void Hook(Action<float> hook, float dt)
		{
			try
			{
				hook?.Invoke(dt);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void Reset()
		{
			DeferDepth = 0;
			DestroyScene(true);
			foreach (GameObject go in Objects)
			{
				go.m_destroyed = true;	// made by OnDestroy/OnDisable during the reset
				go.m_components.ForEach(c => c.m_destroyed = true);
			}
			s_dirty = true;
			s_pendingAwake.Clear();
			s_pendingStart.Clear();
			s_destroyQueue.Clear();
			s_delayedDestroys.Clear();
			Coroutines.Reset();
			Invokes.Reset();
			Compact();
		}
	}
}
