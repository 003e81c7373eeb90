// Stand-in for Unity's engine: Component and Behaviour (forwarding to the GameObject, enabled state).
namespace UnityEngine
{
    /// <summary>
    /// Part of a GameObject; the lookups and messages forward to it.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transformRef; }
        }

        public override string name
        {
            // Without a GameObject, the name is kept on the component itself; in Unity every
            // component belongs to a GameObject, so its name is always that object's name.
            get { return go != null ? go.name : base.name; }
            set
            {
                if (go != null) go.name = value;
                else base.name = value;
            }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        #region Lookups
        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool _includeInactive)
        {
            return go.GetComponentInChildren<T>(_includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive)
        {
            return go.GetComponentsInChildren<T>(_includeInactive);
        }
        #endregion

        #region Messages
        public void SendMessage(string _methodName, object _value, SendMessageOptions _options)
        {
            go.SendMessage(_methodName, _value, _options);
        }
        #endregion
    }

    /// <summary>
    /// A component that can be switched on and off.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                EnabledChanged();
            }
        }

        internal virtual void EnabledChanged()
        {
        }
    }
}
