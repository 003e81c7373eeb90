// Stand-in for Unity's UnityEngine.Events: listener lists that Invoke calls in the order added.
using System;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 _arg0);
	public delegate void UnityAction<T0, T1>(T0 _arg0, T1 _arg1);

	[Serializable]
	public class UnityEvent
	{
		private UnityAction calls;

		/// <summary>
		/// Unlike Unity's UnityEvent, this one has no AddListener, so Invoke never calls anything.
		/// </summary>
		public void Invoke() { if (calls != null) calls(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		private UnityAction<T0> calls;

		public void AddListener(UnityAction<T0> _call) { calls += _call; }
		public void Invoke(T0 _arg0) { if (calls != null) calls(_arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1>
	{
		private UnityAction<T0, T1> calls;

		public void AddListener(UnityAction<T0, T1> _call) { calls += _call; }
		public void Invoke(T0 _arg0, T1 _arg1) { if (calls != null) calls(_arg0, _arg1); }
	}
}
