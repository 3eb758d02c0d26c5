// Stand-in for the Unity engine (not Unity itself): coroutines and what they can wait for
// (null, WaitForSeconds, WaitForEndOfFrame, an AsyncOperation, a nested coroutine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WaitForSeconds
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	public class AsyncOperation
	{
		internal bool m_done;
		public bool isDone { get { return m_done; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal bool m_done;
		internal Wait m_wait;
		internal int m_yieldFrame;
		internal double m_resumeAt;
		internal AsyncOperation m_op;
		internal Coroutine m_child, m_parent;

		internal enum Wait { NextFrame, Seconds, EndOfFrame, Async, Child }

		internal Coroutine() { }
	}

	public static partial class Engine
	{
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly Predicate<Coroutine> s_coDone = c => c.m_done;

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_owner = owner, m_routine = routine };
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		// Stops the owner's coroutines.
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines)
				if (!co.m_done && co.m_owner == (object)owner) co.m_done = true;
		}

		// Runs the coroutine to its next yield and records what it waits for.
		static void Advance(Coroutine co)
		{
			if (co.m_done) return;
			bool more;
			try { more = co.m_routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (co.m_done) return;
			if (!more)
			{
				co.m_done = true;
				Coroutine parent = co.m_parent;
				if (parent != null && !parent.m_done && parent.m_wait == Coroutine.Wait.Child && parent.m_child == co && parent.m_owner.Live)
					Advance(parent);
				return;
			}
			object y = co.m_routine.Current;
			co.m_yieldFrame = Time.s_frameCount;
			switch (y)
			{
				case WaitForSeconds w:
					co.m_wait = Coroutine.Wait.Seconds;
					co.m_resumeAt = Time.s_time + w.m_Seconds;
					break;
				case WaitForEndOfFrame _:
					co.m_wait = Coroutine.Wait.EndOfFrame;
					break;
				case AsyncOperation op:
					co.m_wait = Coroutine.Wait.Async;
					co.m_op = op;
					break;
				case Coroutine child:
					if (child.m_done) co.m_wait = Coroutine.Wait.NextFrame;
					else
					{
						co.m_wait = Coroutine.Wait.Child;
						co.m_child = child;
						child.m_parent = co;
					}
					break;
				case IEnumerator nested:
					var sub = new Coroutine { m_owner = co.m_owner, m_routine = nested, m_parent = co };
					co.m_wait = Coroutine.Wait.Child;
					co.m_child = sub;
					s_coroutines.Add(sub);
					Advance(sub);
					break;
				default:
					co.m_wait = Coroutine.Wait.NextFrame;
					break;
			}
		}

		static void CoroutinePass(bool endOfFrame)
		{
			int n = s_coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine co = s_coroutines[i];
				if (co.m_done) continue;
				if (!co.m_owner.Live) { co.m_done = true; continue; }
				bool due;
				switch (co.m_wait)
				{
					case Coroutine.Wait.EndOfFrame: due = endOfFrame; break;
					case Coroutine.Wait.NextFrame: due = !endOfFrame && Time.s_frameCount > co.m_yieldFrame; break;
					case Coroutine.Wait.Seconds: due = !endOfFrame && Time.s_frameCount > co.m_yieldFrame && Time.s_time + 1e-9 >= co.m_resumeAt; break;
					case Coroutine.Wait.Async: due = !endOfFrame && co.m_op.isDone; break;
					default: due = !endOfFrame && co.m_child.m_done; break;
				}
				if (due) Advance(co);
			}
		}
	}
}
