// Stand-in for the Unity engine: coroutines and what they can wait on (Coroutine, WaitForSeconds).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// <summary>A running coroutine; yield it to wait for its end.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
		internal Coroutine m_WaitingOn;
		internal WWW m_WaitWww;
		internal int m_ResumeFrame;
		internal double m_ResumeTime;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			m_Owner = owner;
			m_Root = root;
			m_Stack.Push(root);
		}
	}

	/// <summary>Waits the given seconds of game time (at least one frame).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
}
