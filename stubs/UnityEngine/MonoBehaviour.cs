// Stand-in for Unity's MonoBehaviour: lifecycle state (messages are sent by Engine, by reflection) and coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;       // Awake has run
		internal bool m_EnableCalled; // OnEnable has run and OnDisable not yet
		internal bool m_Started;      // Start has run
		internal bool m_Deferred;     // created during a scene build: Awake waits until the build is done

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartNamed(methodName, false, null); }

		public Coroutine StartCoroutine(string methodName, object value) { return StartNamed(methodName, true, value); }

		Coroutine StartNamed(string methodName, bool hasValue, object value)
		{
			MethodInfo method = Engine.FindMessage(GetType(), methodName, hasValue, value);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
			var routine = (IEnumerator)method.Invoke(this, args);
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Engine.coroutines)
				if (co.m_Owner == this && co.m_MethodName == methodName)
					co.m_Done = true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in Engine.coroutines)
				if (co.m_Owner == this && co.m_Routine == routine)
					co.m_Done = true;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this)
				routine.m_Done = true;
		}

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		public static void print(object message) { Debug.Log(message); }
	}
}
