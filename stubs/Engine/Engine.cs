// Stand-in for Unity's engine: the player loop. Engine is the host's handle on it (reset, scene
// building, frame stepping, touches, messages); the rest is the life cycle Unity runs itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the frames: Start, FixedUpdate and physics every 0.02 s of game time, Update,
    /// Invokes and coroutines, LateUpdate, end-of-frame coroutines, then pending Destroys.
    /// </summary>
    public static class Engine
    {
        internal sealed class InvokeCall
        {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
            public bool done;
        }

        sealed class PendingDestroy
        {
            public Object target;
            public double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
        internal static bool loadingScene;
        static bool removed;

        /// <summary>When set, Application.internetReachability reports NotReachable.</summary>
        public static bool Offline { get; set; }

        /// <summary>Run by each physics step after the bodies move: the host's lasting contacts
        /// (trigger stays), which Unity reports once a step.</summary>
        public static Action FixedStepContacts;

        #region Host API
        /// <summary>Destroys everything and starts again: time 0, timeScale 1, no input, online,
        /// fixed random seed, PlayerPrefs loaded from the given folder.</summary>
        public static void Reset(string _persistentDataPath)
        {
            foreach (GameObject g in objects) g.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            objects.Clear();
            components.Clear();
            behaviours.Clear();
            bodies.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            loadingScene = false;
            Offline = false;
            FixedStepContacts = null;
            Time.Reset();
            Input.Reset();
            // The seed is fixed, so every run repeats the same numbers; Unity seeds its generator
            // differently each launch.
            Random.InitState(12345);
            Debug.unityLogger.logEnabled = true;
            Application.persistentDataPath = _persistentDataPath;
            Directory.CreateDirectory(_persistentDataPath);
            PlayerPrefs.Load();
        }

        /// <summary>Objects and components made from here to EndScene get no Awake/OnEnable yet.</summary>
        public static void BeginScene()
        {
            loadingScene = true;
        }

        /// <summary>Awake then OnEnable of every active scene component in creation order,
        /// then OnApplicationPause(false) to all of them.</summary>
        public static void EndScene()
        {
            loadingScene = false;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && !b.go.isAsset) AwakeAndEnable(b);
            }
            SendToAll("OnApplicationPause", false);
        }

        /// <summary>The object and its children become an asset: no life cycle, only cloned.</summary>
        public static void MarkAsPrefab(GameObject _root)
        {
            List<GameObject> all = new List<GameObject>();
            Gather(_root, all);
            foreach (GameObject g in all)
            {
                g.isAsset = true;
                foreach (Component c in g.components)
                {
                    if (c is MonoBehaviour b) b.enabledCalled = false;
                }
            }
        }

        /// <summary>One frame of 1/60 s unscaled time.</summary>
        public static void Step()
        {
            // What was destroyed between frames (a host command) is gone before this frame's Starts
            RunDestroys();
            Time.BeginFrame();
            Input.BeginFrame();
            RunStarts();
            while (Time.NextFixedStep())
            {
                Time.inFixed = true;
                int n = behaviours.Count;
                for (int i = 0; i < n; i++)
                {
                    MonoBehaviour b = behaviours[i];
                    if (b.started && b.enabledCalled) Call(b, Messages.Of(b).fixedUpdate);
                }
                n = bodies.Count;
                for (int i = 0; i < n; i++)
                {
                    Rigidbody2D body = bodies[i];
                    if (!body.destroyed && !body.go.isAsset && body.go.activeInHierarchy) body.Simulate(Time.fixedDeltaTime);
                }
                if (FixedStepContacts != null) FixedStepContacts();
                Time.inFixed = false;
            }
            RunStarts();
            RunPass(false);
            RunInvokes();
            RunCoroutines();
            RunPass(true);
            RunEndOfFrame();
            RunDestroys();
            Cleanup();
        }

        /// <summary>Frames until _seconds of unscaled time have passed.</summary>
        public static void Run(float _seconds)
        {
            int frames = (int)Math.Ceiling(_seconds * 60.0 - 1e-6);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>A finger goes down: the next frame shows a Began touch.</summary>
        public static void Press()
        {
            Input.pendingPress = true;
        }

        /// <summary>The finger lifts (_moved away from where it went down, for a swipe): the next frame
        /// shows an Ended touch, the one after none.</summary>
        public static void Release(Vector2 _moved = default(Vector2))
        {
            Input.pendingRelease = true;
            Input.releaseMove = _moved;
        }

        /// <summary>Delivers a message to every MonoBehaviour of every active scene object.</summary>
        public static void SendToAll(string _message, object _arg)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && !b.go.isAsset && b.go.activeInHierarchy) Message(b, _message, _arg);
            }
        }

        /// <summary>Scene components of the type (or derived) in creation order.</summary>
        public static List<Component> FindAll(Type _type, bool _includeInactive)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in components)
            {
                if (!c.destroyed && !c.go.isAsset && _type.IsInstanceOfType(c) && (_includeInactive || c.go.activeInHierarchy)) list.Add(c);
            }
            return list;
        }
        #endregion

        #region Frame phases
        static void RunStarts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started || !b.enabledCalled) continue;
                b.started = true;
                Call(b, Messages.Of(b).start);
            }
        }

        static void RunPass(bool _late)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && b.enabledCalled) Call(b, _late ? Messages.Of(b).lateUpdate : Messages.Of(b).update);
            }
        }

        static void RunInvokes()
        {
            int n = invokes.Count;
            for (int i = 0; i < n; i++)
            {
                InvokeCall call = invokes[i];
                if (call.done || call.due > Time.timeD + 1e-9) continue;
                call.done = true;
                if (call.owner.destroyed) continue;
                Handler h = Messages.Find(call.owner.GetType(), call.methodName, null);
                if (h == null) Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.methodName + " couldn't be called.");
                else Call(call.owner, h);
            }
        }

        static void RunCoroutines()
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = coroutines[i];
                if (c.done || c.endOfFrame || c.stepFrame == Time.frames || c.resumeAt > Time.timeD + 1e-9) continue;
                if (c.waitFor != null && !c.waitFor.done) continue;
                Advance(c);
            }
        }

        static void RunEndOfFrame()
        {
            foreach (Coroutine c in coroutines.FindAll(x => x.endOfFrame && !x.done)) Advance(c);
        }

        static void RunDestroys()
        {
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                PendingDestroy d = destroyQueue[i];
                if (d.due > Time.timeD + 1e-9) continue;
                destroyQueue.RemoveAt(i--);
                DestroyNow(d.target);
            }
        }

        static void Cleanup()
        {
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(c => c.done);
            if (!removed) return;
            removed = false;
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            bodies.RemoveAll(o => o.destroyed);
        }
        #endregion

        #region Life cycle
        internal static void Attach(GameObject _go, Component _c)
        {
            _c.go = _go;
            _go.components.Add(_c);
            if (_go.transformRef == null) _go.transformRef = (Transform)_c;
            components.Add(_c);
            if (_c is MonoBehaviour b) behaviours.Add(b);
            if (_c is Rigidbody2D body) bodies.Add(body);
        }

        /// <summary>A component just added by AddComponent.</summary>
        internal static void Added(Component _c)
        {
            if (_c is MonoBehaviour b && !loadingScene && !_c.go.isAsset) AwakeAndEnable(b);
        }

        static void AwakeAndEnable(MonoBehaviour _b)
        {
            if (_b.destroyed || !_b.go.activeInHierarchy) return;
            if (!_b.awoken)
            {
                _b.awoken = true;
                Call(_b, Messages.Of(_b).awake);
            }
            if (!_b.enabledCalled && _b.enabledField && !_b.destroyed && _b.go.activeInHierarchy)
            {
                _b.enabledCalled = true;
                Call(_b, Messages.Of(_b).onEnable);
            }
        }

        /// <summary>The object just became active in the hierarchy.</summary>
        internal static void Activate(GameObject _go)
        {
            if (loadingScene || _go.isAsset) return;
            foreach (Component c in _go.components.ToArray())
            {
                if (c is MonoBehaviour b) AwakeAndEnable(b);
            }
            foreach (Transform child in _go.transformRef.children.ToArray())
            {
                if (child.go.activeInHierarchy) Activate(child.go);
            }
        }

        /// <summary>The object just became inactive in the hierarchy: OnDisable, coroutines stop.</summary>
        internal static void Deactivate(GameObject _go)
        {
            foreach (Component c in _go.components.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                if (b.enabledCalled)
                {
                    b.enabledCalled = false;
                    Call(b, Messages.Of(b).onDisable);
                }
                b.StopAllCoroutines();
            }
            foreach (Transform child in _go.transformRef.children.ToArray())
            {
                if (child.go.activeSelfField) Deactivate(child.go);
            }
        }

        /// <summary>Replaces the plain Transform of the object by a RectTransform.</summary>
        internal static void UseRectTransform(GameObject _go)
        {
            Transform old = _go.transformRef;
            RectTransform rect = new RectTransform();
            rect.go = _go;
            rect.localPos = old.localPos;
            rect.localRot = old.localRot;
            rect.localScl = old.localScl;
            rect.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[IndexOf(old.parentT.children, old)] = rect;
            rect.children.AddRange(old.children);
            foreach (Transform child in rect.children) child.parentT = rect;
            _go.components[0] = rect;
            _go.transformRef = rect;
            components[IndexOf(components, old)] = rect;
            old.destroyed = true;
        }

        /// <summary>Index by reference (Equals treats all destroyed objects as equal, as Unity does).</summary>
        internal static int IndexOf<T>(List<T> _list, T _item) where T : class
        {
            return _list.FindIndex(x => ReferenceEquals(x, _item));
        }

        static void Gather(GameObject _go, List<GameObject> _list)
        {
            _list.Add(_go);
            foreach (Transform child in _go.transformRef.children) Gather(child.go, _list);
        }
        #endregion

        #region Messages and coroutines
        /// <summary>Calls a message handler; exceptions are printed and swallowed, as Unity logs them.</summary>
        internal static void Call(MonoBehaviour _b, Handler _h, object _arg = null)
        {
            if (_h == null) return;
            try
            {
                // Any handler that returns an IEnumerator is started as a coroutine here, Awake or
                // Update included, whereas Unity does this only for messages such as Start that
                // may be coroutines.
                object result = _h.method.Invoke(_b, _h.param == null ? null : new[] { _arg });
                if (result is IEnumerator routine && _b.go.activeInHierarchy) StartRoutine(_b, routine, null);
            }
            catch (TargetInvocationException e)
            {
                // The exception goes straight to standard error and bypasses Debug, whereas Unity
                // reports it through its log as an exception.
                Report(e.InnerException);
            }
        }

        internal static bool Message(MonoBehaviour _b, string _name, object _arg)
        {
            Handler h = Messages.Find(_b.GetType(), _name, _arg);
            if (h == null) return false;
            Call(_b, h, _arg);
            return true;
        }

        static void Report(Exception _e)
        {
            Console.Error.WriteLine("[Exception] " + _e);
        }

        internal static IEnumerator CallForRoutine(MonoBehaviour _b, string _name, object _arg)
        {
            Handler h = Messages.Find(_b.GetType(), _name, _arg);
            if (h == null || !typeof(IEnumerator).IsAssignableFrom(h.method.ReturnType)) return null;
            return (IEnumerator)h.method.Invoke(_b, h.param == null ? null : new[] { _arg });
        }

        internal static Coroutine StartRoutine(MonoBehaviour _b, IEnumerator _routine, string _name)
        {
            if (_b.destroyed || _b.go.isAsset || !_b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + _b.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = _b, routine = _routine, methodName = _name };
            _b.routines.Add(c);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutine(Coroutine _c)
        {
            if (_c.done) return;
            _c.done = true;
            _c.owner.routines.Remove(_c);
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine _c)
        {
            _c.stepFrame = Time.frames;
            _c.endOfFrame = false;
            _c.waitFor = null;
            _c.resumeAt = 0;
            bool more;
            try
            {
                more = _c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (_c.done) return;
            if (!more)
            {
                // Coroutines yielding this one go on at once, as in Unity.
                StopRoutine(_c);
                foreach (Coroutine waiting in coroutines.ToArray())
                {
                    if (waiting.waitFor == _c && !waiting.done) Advance(waiting);
                }
                return;
            }
            object current = _c.routine.Current;
            // Any other yielded value, such as null or WaitForFixedUpdate, resumes in the next
            // frame's coroutine pass; Unity resumes a WaitForFixedUpdate after the next physics
            // step instead.
            if (current is WaitForSeconds wait) _c.resumeAt = Time.timeD + wait.seconds;
            else if (current is WaitForEndOfFrame) _c.endOfFrame = true;
            else if (current is Coroutine inner) _c.waitFor = inner;
            else if (current is IEnumerator nested) _c.waitFor = StartRoutine(_c.owner, nested, null);
        }
        #endregion

        #region Instantiate and Destroy
        internal static Object Clone(Object _original, Transform _parent, bool _worldSpace, Vector3? _position, Quaternion? _rotation)
        {
            if (!_original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = _original as GameObject;
            if (_original is Component comp) srcRoot = comp.go;
            if (srcRoot == null) return _original.CloneAsset();

            Cloner cloner = new Cloner();
            List<GameObject> sources = new List<GameObject>();
            Gather(srcRoot, sources);
            List<GameObject> clones = new List<GameObject>();
            foreach (GameObject src in sources)
            {
                Transform st = src.transformRef;
                Transform t = (Transform)Activator.CreateInstance(st.GetType(), true);
                GameObject clone = new GameObject(src == srcRoot ? src.name + "(Clone)" : src.name, t);
                clone.tag = src.tag;
                clone.activeSelfField = src.activeSelfField;
                t.localPos = st.localPos;
                t.localRot = st.localRot;
                t.localScl = st.localScl;
                if (st.parentT != null && src != srcRoot)
                {
                    Transform p = (Transform)cloner.Mapped(st.parentT);
                    t.parentT = p;
                    p.children.Add(t);
                }
                cloner.Map(src, clone);
                cloner.Map(st, t);
                for (int i = 1; i < src.components.Count; i++)
                {
                    Component sc = src.components[i];
                    Component cc = (Component)Activator.CreateInstance(sc.GetType(), true);
                    Attach(clone, cc);
                    cloner.Map(sc, cc);
                }
                clones.Add(clone);
            }
            for (int k = 0; k < sources.Count; k++)
            {
                List<Component> from = sources[k].components, to = clones[k].components;
                for (int i = 0; i < from.Count; i++)
                {
                    cloner.CopyFields(from[i], to[i]);
                    if (from[i] is Behaviour b) ((Behaviour)to[i]).enabledField = b.enabledField;
                }
            }

            Transform root = clones[0].transformRef;
            Transform srcT = srcRoot.transformRef;
            if (_parent != null)
            {
                root.parentT = _parent;
                _parent.children.Add(root);
                if (_worldSpace)
                {
                    root.position = srcT.position;
                    root.rotation = srcT.rotation;
                }
            }
            else if (srcT.parentT != null)
            {
                root.localPos = srcT.position;
                root.localRot = srcT.rotation;
                root.localScl = srcT.lossyScale;
            }
            if (_position.HasValue)
            {
                root.position = _position.Value;
                root.rotation = _rotation.Value;
            }
            if (clones[0].activeInHierarchy) Activate(clones[0]);
            return _original is GameObject ? clones[0] : (Object)cloner.Mapped(_original);
        }

        internal static void QueueDestroy(Object _obj, float _t)
        {
            destroyQueue.Add(new PendingDestroy { target = _obj, due = Time.timeD + _t });
        }

        static void DestroyNow(Object _obj)
        {
            if (_obj.destroyed) return;
            if (_obj is GameObject g)
            {
                List<GameObject> all = new List<GameObject>();
                Gather(g, all);
                foreach (GameObject x in all)
                {
                    foreach (Component c in x.components.ToArray())
                    {
                        if (c is MonoBehaviour b) TearDown(b);
                    }
                }
                foreach (GameObject x in all)
                {
                    x.destroyed = true;
                    foreach (Component c in x.components) c.destroyed = true;
                }
                if (g.transformRef.parentT != null) g.transformRef.parentT.children.RemoveAt(IndexOf(g.transformRef.parentT.children, g.transformRef));
                removed = true;
            }
            else if (_obj is Component c)
            {
                // The Transform is kept with no message here; Unity also keeps it but logs an
                // error.
                if (c is Transform) return;
                if (c is MonoBehaviour b) TearDown(b);
                c.destroyed = true;
                c.go.components.RemoveAt(IndexOf(c.go.components, c));
                removed = true;
            }
            else
            {
                _obj.destroyed = true;
            }
        }

        static void TearDown(MonoBehaviour _b)
        {
            if (_b.enabledCalled)
            {
                _b.enabledCalled = false;
                Call(_b, Messages.Of(_b).onDisable);
            }
            if (_b.awoken) Call(_b, Messages.Of(_b).onDestroy);
            _b.StopAllCoroutines();
        }
        #endregion
    }

    /// <summary>A message method: no parameter (param null) or one.</summary>
    internal sealed class Handler
    {
        public MethodInfo method;
        public Type param;
    }

    /// <summary>
    /// Message methods of a script type, found by name on its class chain (private ones too),
    /// cached per type.
    /// </summary>
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> byType = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string), Handler[]> byName = new Dictionary<(Type, string), Handler[]>();

        public Handler awake, onEnable, onDisable, start, fixedUpdate, update, lateUpdate, onDestroy;

        public static Messages Of(MonoBehaviour _b)
        {
            if (_b.messages != null) return _b.messages;
            Type t = _b.GetType();
            Messages m;
            if (!byType.TryGetValue(t, out m))
            {
                m = new Messages
                {
                    awake = Plain(t, "Awake"),
                    onEnable = Plain(t, "OnEnable"),
                    onDisable = Plain(t, "OnDisable"),
                    start = Plain(t, "Start"),
                    fixedUpdate = Plain(t, "FixedUpdate"),
                    update = Plain(t, "Update"),
                    lateUpdate = Plain(t, "LateUpdate"),
                    onDestroy = Plain(t, "OnDestroy")
                };
                byType[t] = m;
            }
            _b.messages = m;
            return m;
        }

        static Handler[] Candidates(Type _type, string _name)
        {
            Handler[] found;
            if (byName.TryGetValue((_type, _name), out found)) return found;
            List<Handler> list = new List<Handler>();
            for (Type t = _type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != _name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length <= 1) list.Add(new Handler { method = m, param = ps.Length == 1 ? ps[0].ParameterType : null });
                }
            }
            found = list.ToArray();
            byName[(_type, _name)] = found;
            return found;
        }

        /// <summary>The parameterless method of that name, for the life-cycle messages.</summary>
        static Handler Plain(Type _type, string _name)
        {
            return Array.Find(Candidates(_type, _name), h => h.param == null);
        }

        /// <summary>With an argument: a one-parameter method taking it, else a parameterless one.
        /// Without: a parameterless method, else a one-parameter one (given null).</summary>
        public static Handler Find(Type _type, string _name, object _arg)
        {
            Handler[] all = Candidates(_type, _name);
            if (_arg != null)
            {
                foreach (Handler h in all)
                {
                    if (h.param != null && h.param.IsInstanceOfType(_arg)) return h;
                }
            }
            foreach (Handler h in all)
            {
                if (h.param == null) return h;
            }
            if (_arg == null && all.Length > 0) return all[0];
            return null;
        }
    }
}
