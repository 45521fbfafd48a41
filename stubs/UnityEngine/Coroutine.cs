// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds (game time),
// WaitForFixedUpdate, WaitForEndOfFrame, and IYieldWait (WWW and AsyncOperation wait through it).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// A yielded object that holds its coroutine while keepWaiting is true.
	internal interface IYieldWait
	{
		bool keepWaiting { get; }
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal IEnumerator m_Routine;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>(); // nested IEnumerators run inline
		internal object m_Wait;
		internal float m_ResumeAt;
		internal bool m_Done;

		internal Coroutine() { }
	}
}
