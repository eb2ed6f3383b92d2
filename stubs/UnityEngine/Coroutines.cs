// Stand-in for Unity's coroutines (Unity engine): YieldInstruction, CustomYieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation, and the scheduler of coroutines and Invoke that the frame loop runs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>
	/// Only isDone and progress exist here; Unity's AsyncOperation also has allowSceneActivation,
	/// priority and a completed event, which this stub lacks.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		internal float m_progress;

		public bool isDone { get { return m_done; } }
		public float progress { get { return m_progress; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal const int WaitFrame = 0, WaitSeconds = 1, WaitEndOfFrame = 2, WaitFixed = 3, WaitCoroutine = 4, WaitAsync = 5, WaitCustom = 6;

		internal MonoBehaviour m_owner;
		internal string m_name;			// started by name
		internal IEnumerator m_root;
		internal readonly List<IEnumerator> m_stack = new List<IEnumerator>();
		internal bool m_done;
		internal int m_wait;
		internal int m_frame;			// frame of the yield (or, for end of frame / fixed update, the frame to resume in)
		internal double m_until;
		internal object m_on;			// the Coroutine, AsyncOperation or CustomYieldInstruction waited on
		internal List<Coroutine> m_waiters;

		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		private static readonly List<Coroutine> s_running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			// A null routine gives null here with no error, unlike Unity, whose StartCoroutine
			// throws a NullReferenceException for it.
			if (routine == null)
			{
				return null;
			}
			if (!owner.m_gameObject.m_aih || owner.m_destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = owner, m_name = name, m_root = routine };
			co.m_stack.Add(routine);
			s_running.Add(co);
			Advance(co);
			return co;
		}

		// Runs the coroutine until its next yield (nested IEnumerators run inside it) and records what it waits for.
		private static void Advance(Coroutine co)
		{
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack[co.m_stack.Count - 1];
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_done)
				{
					return;
				}
				if (!more)
				{
					co.m_stack.RemoveAt(co.m_stack.Count - 1);
					if (co.m_stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				co.m_on = y;
				co.m_frame = Time.frameCount;
				if (y is CustomYieldInstruction)
				{
					co.m_wait = Coroutine.WaitCustom;
				}
				else if (y is IEnumerator nested)
				{
					co.m_stack.Add(nested);
					continue;
				}
				else if (y is WaitForSeconds w)
				{
					co.m_wait = Coroutine.WaitSeconds;
					co.m_until = Time.s_time + w.m_Seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					co.m_wait = Coroutine.WaitEndOfFrame;
					co.m_frame = World.InFrame && World.Phase < World.PhaseEndOfFrame ? Time.frameCount : Time.frameCount + 1;
				}
				else if (y is WaitForFixedUpdate)
				{
					co.m_wait = Coroutine.WaitFixed;
					co.m_frame = World.InFrame && World.Phase <= World.PhaseFixed ? Time.frameCount : Time.frameCount + 1;
				}
				else if (y is Coroutine inner && !inner.m_done)
				{
					co.m_wait = Coroutine.WaitCoroutine;
					(inner.m_waiters ?? (inner.m_waiters = new List<Coroutine>())).Add(co);
				}
				else if (y is AsyncOperation)
				{
					co.m_wait = Coroutine.WaitAsync;
				}
				else
				{
					co.m_wait = Coroutine.WaitFrame;
				}
				return;
			}
		}

		private static void Finish(Coroutine co)
		{
			if (co.m_done)
			{
				return;
			}
			co.m_done = true;
			if (co.m_waiters != null)
			{
				foreach (Coroutine waiter in co.m_waiters)
				{
					if (!waiter.m_done && waiter.m_on == co)
					{
						Advance(waiter);
					}
				}
			}
		}

		// Resumes the coroutines whose wait is over: kind WaitFrame (after Update: null, seconds, async operations,
		// custom instructions), WaitFixed (after the physics step) or WaitEndOfFrame (after LateUpdate).
		internal static void Run(int kind)
		{
			int frame = Time.frameCount;
			foreach (Coroutine co in s_running.ToArray())
			{
				if (co.m_done)
				{
					continue;
				}
				bool resume;
				switch (co.m_wait)
				{
					case Coroutine.WaitFrame: resume = kind == Coroutine.WaitFrame && frame > co.m_frame; break;
					case Coroutine.WaitSeconds: resume = kind == Coroutine.WaitFrame && frame > co.m_frame && Time.s_time >= co.m_until - 1e-6; break;
					case Coroutine.WaitAsync: resume = kind == Coroutine.WaitFrame && frame > co.m_frame && ((AsyncOperation)co.m_on).isDone; break;
					case Coroutine.WaitCustom: resume = kind == Coroutine.WaitFrame && frame > co.m_frame && !KeepWaiting((CustomYieldInstruction)co.m_on); break;
					case Coroutine.WaitEndOfFrame: resume = kind == Coroutine.WaitEndOfFrame && frame >= co.m_frame; break;
					case Coroutine.WaitFixed: resume = kind == Coroutine.WaitFixed && frame >= co.m_frame; break;
					default: resume = false; break;
				}
				if (resume)
				{
					Advance(co);
				}
			}
			s_running.RemoveAll(co => co.m_done);
		}

		private static bool KeepWaiting(CustomYieldInstruction y)
		{
			try
			{
				return y.keepWaiting;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
		}

		// Stops the owner's coroutines that match (all of them when match is null).
		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_running.ToArray())
			{
				if (co.m_owner == (object)owner && !co.m_done && (match == null || match(co)))
				{
					Finish(co);
				}
			}
		}

		internal static void Reset()
		{
			foreach (Coroutine co in s_running)
			{
				co.m_done = true;
			}
			s_running.Clear();
		}
	}

	internal static class Invokes
	{
		private sealed class Entry
		{
			internal MonoBehaviour Owner;
			internal string Name;
			internal double Due;
			internal float Rate;		// < 0: once
			internal bool Cancelled;
		}

		private static readonly List<Entry> s_entries = new List<Entry>();

		internal static void Add(MonoBehaviour owner, string name, float time, float rate)
		{
			s_entries.Add(new Entry { Owner = owner, Name = name, Due = Time.s_time + time, Rate = rate });
		}

		internal static void Cancel(MonoBehaviour owner, string name)
		{
			foreach (Entry e in s_entries)
			{
				if (e.Owner == (object)owner && (name == null || e.Name == name))
				{
					e.Cancelled = true;
				}
			}
		}

		internal static bool IsInvoking(MonoBehaviour owner, string name)
		{
			return s_entries.Exists(e => !e.Cancelled && e.Owner == (object)owner && (name == null || e.Name == name));
		}

		internal static void Run()
		{
			foreach (Entry e in s_entries.ToArray())
			{
				if (e.Cancelled || Time.s_time < e.Due - 1e-6)
				{
					continue;
				}
				if (e.Rate > 0f)
				{
					e.Due += e.Rate;
				}
				else
				{
					e.Cancelled = true;
				}
				object result;
				if (!e.Owner.m_destroyed && !Messaging.Call(e.Owner, e.Name, null, false, out result))
				{
					Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called.");
				}
			}
			s_entries.RemoveAll(e => e.Cancelled);
		}

		internal static void Reset()
		{
			s_entries.Clear();
		}
	}
}
