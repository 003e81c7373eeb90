// Stand-in for Unity's engine: GameObject (components, tag, active state, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    /// <summary>
    /// A scene node: holds a Transform (always first) and the other components.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeSelfField = true;
        internal bool isAsset;
        string tagField = "Untagged";

        public GameObject(string _name) : this(_name, new Type[0])
        {
        }

        /// <summary>A RectTransform among the types gives the object a RectTransform, as in Unity.</summary>
        public GameObject(string _name, params Type[] _components)
        {
            name = _name;
            Transform t = Array.IndexOf(_components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Engine.Attach(this, t);
            Engine.objects.Add(this);
            foreach (Type type in _components)
            {
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
            }
        }

        /// <summary>Bare object used by Instantiate.</summary>
        internal GameObject(string _name, Transform _transform)
        {
            name = _name;
            Engine.Attach(this, _transform);
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return transformRef; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagField; }
            // Any string is stored here, unlike Unity, whose tag setter throws for a tag that is
            // not defined in the project's tag list.
            set { tagField = value; }
        }

        public bool CompareTag(string _tag)
        {
            return tagField == _tag;
        }

        #region Active state
        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return activeSelfField && (transformRef.parentT == null || transformRef.parentT.gameObject.activeInHierarchy);
            }
        }

        /// <summary>Parameter named as Unity's, since callers pass it by name.</summary>
        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) Engine.Activate(this);
            else Engine.Deactivate(this);
        }
        #endregion

        #region Components
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type _type)
        {
            if (typeof(Transform).IsAssignableFrom(_type))
            {
                if (_type == typeof(RectTransform) && !(transformRef is RectTransform)) Engine.UseRectTransform(this);
                return transformRef;
            }
            Component c = (Component)Activator.CreateInstance(_type, true);
            Engine.Attach(this, c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type _type)
        {
            foreach (Component c in components)
            {
                if (_type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool _includeInactive)
        {
            List<Component> list = Collect(typeof(T), true, _includeInactive);
            return list.Count > 0 ? (T)(object)list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive)
        {
            List<Component> list = Collect(typeof(T), true, _includeInactive);
            T[] result = new T[list.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)(object)list[i];
            return result;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformRef; t != null; t = t.parentT)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>Components of _type on this object (and its children when _deep), depth first.</summary>
        List<Component> Collect(Type _type, bool _deep, bool _includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(_type, _deep, _includeInactive, list);
            return list;
        }

        void Collect(Type _type, bool _deep, bool _includeInactive, List<Component> _list)
        {
            if (!_includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
            {
                if (_type.IsInstanceOfType(c)) _list.Add(c);
            }
            if (!_deep) return;
            foreach (Transform child in transformRef.children)
            {
                child.gameObject.Collect(_type, true, _includeInactive, _list);
            }
        }
        #endregion

        #region Messages
        /// <summary>Calls the method on every MonoBehaviour of this object, enabled or not.</summary>
        public void SendMessage(string _methodName, object _value, SendMessageOptions _options)
        {
            if (isAsset) return;
            bool received = false;
            // The object's active state is not checked, unlike Unity, which sends no message to an
            // inactive GameObject. In both, disabled behaviours on an active object still receive
            // the call.
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed) received |= Engine.Message(b, _methodName, _value);
            }
            if (!received && _options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + _methodName + " has no receiver!");
            }
        }
        #endregion
    }
}
