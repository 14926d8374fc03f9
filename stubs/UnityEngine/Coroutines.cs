// Stand-in for UnityEngine's yield instructions: Coroutine, WaitForSeconds(Realtime), WaitForEndOfFrame, AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done, finished;
		internal object wait;
		internal double until;
		internal long stamp, frame;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal volatile bool done;
		public bool isDone => done;
		/// <summary>
		/// Progress jumps from 0 to 1 here; Unity reports values in between while the operation
		/// runs.
		/// </summary>
		public float progress => done ? 1f : 0f;
	}
}
