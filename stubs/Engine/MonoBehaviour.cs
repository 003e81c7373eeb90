// Stand-in for Unity's engine: MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Waits the given seconds of scaled game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float _seconds)
        {
            seconds = _seconds;
        }
    }

    /// <summary>Resumes at the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it finishes.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int stepFrame;
        internal double resumeAt;
        internal bool endOfFrame;
        internal Coroutine waitFor;
    }

    /// <summary>
    /// Base of the game's scripts. Life-cycle messages (Awake, OnEnable, Start, FixedUpdate,
    /// Update, LateUpdate, OnDisable, OnDestroy) are found by name and called by Engine.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;
        internal Messages messages;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        internal override void EnabledChanged()
        {
            if (!awoken || destroyed || go.isAsset || Engine.loadingScene) return;
            if (enabledField && !enabledCalled && go.activeInHierarchy)
            {
                enabledCalled = true;
                Engine.Call(this, Messages.Of(this).onEnable);
            }
            else if (!enabledField && enabledCalled)
            {
                enabledCalled = false;
                Engine.Call(this, Messages.Of(this).onDisable);
            }
        }

        public static void print(object _message)
        {
            Debug.Log(_message);
        }

        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            if (_routine == null) throw new NullReferenceException("routine is null");
            return Engine.StartRoutine(this, _routine, null);
        }

        public Coroutine StartCoroutine(string _methodName)
        {
            return StartCoroutine(_methodName, null);
        }

        public Coroutine StartCoroutine(string _methodName, object _value)
        {
            IEnumerator routine = Engine.CallForRoutine(this, _methodName, _value);
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + _methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartRoutine(this, routine, _methodName);
        }

        public void StopCoroutine(IEnumerator _routine)
        {
            if (_routine == null) throw new NullReferenceException("routine is null");
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.routine == _routine) Engine.StopRoutine(c);
            }
        }

        public void StopCoroutine(string _methodName)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.methodName == _methodName) Engine.StopRoutine(c);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in routines.ToArray()) Engine.StopRoutine(c);
        }
        #endregion

        #region Invoke
        /// <summary>Calls the named method after _time seconds of scaled game time.</summary>
        public void Invoke(string _methodName, float _time)
        {
            Engine.invokes.Add(new Engine.InvokeCall { owner = this, methodName = _methodName, due = Time.timeD + _time });
        }
        #endregion
    }
}
