// Stand-in for UnityEngine.YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame and AsyncOperation (Unity 4 engine, not available here), with the engine's coroutine scheduler.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal bool m_done;
		internal object m_wait;          // what the last yield waits for
		internal int m_yieldFrame;       // frame of the last yield
		internal double m_resumeAt;      // for WaitForSeconds
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Done from a given frame on (scene loads set it when they have happened).
	public class AsyncOperation : YieldInstruction
	{
		internal int m_readyFrame = int.MaxValue;
		internal AsyncOperation() { }
		internal AsyncOperation(int readyFrame) { m_readyFrame = readyFrame; }
		public bool isDone { get { return Engine.Frame >= m_readyFrame; } }
	}

	internal static partial class Engine
	{
		static List<Coroutine> s_coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine };
			if (routine == null) { co.m_done = true; return co; }
			if (!owner.m_go.InScene || !owner.m_go.activeInHierarchy)
			{
				Print("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.m_done = true;
				return co;
			}
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		// Runs the routine to its next yield and notes what it waits for.
		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.m_routine.MoveNext(); }
			catch (System.Exception e) { Report(e); more = false; }
			if (!more) { co.m_done = true; return; }
			object w = co.m_routine.Current;
			co.m_wait = w;
			co.m_yieldFrame = Frame;
			if (w is WaitForSeconds ws) co.m_resumeAt = Time.FrameTime(Frame) + ws.m_seconds;
		}

		static bool Stopped(Coroutine co)
		{
			if (co.m_done) return true;
			MonoBehaviour o = co.m_owner;
			if (!Alive(o) || !Alive(o.m_go) || !o.m_go.activeInHierarchy || !o.m_go.InScene) { co.m_done = true; return true; }
			return false;
		}

		static bool Ready(Coroutine co)
		{
			object w = co.m_wait;
			if (w is WaitForEndOfFrame) return false;
			if (w is WaitForSeconds) return Frame > co.m_yieldFrame && Time.FrameTime(Frame) + 1e-6 >= co.m_resumeAt;
			if (w is Coroutine other) return other.m_done || Stopped(other);
			if (w is AsyncOperation op) return op.isDone;
			if (w is WWW www) return www.isDone;
			return Frame > co.m_yieldFrame;
		}

		// After Update: every coroutine whose wait is over goes on.
		static void RunCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (Stopped(co)) continue;
				if (Ready(co)) Step(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		// At the end of the frame: those waiting for WaitForEndOfFrame (yielded before this point).
		static void RunEndOfFrameCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (Stopped(co) || !(co.m_wait is WaitForEndOfFrame)) continue;
				Step(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines)
				if (co.m_owner == (object)owner) co.m_done = true;
		}
	}
}
