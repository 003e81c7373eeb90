// Stand-in for Unity's engine: UnityEngine.Object (names, null semantics of destroyed objects,
// Instantiate with hierarchy cloning and reference remapping, Destroy at the end of the frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object _other)
        {
            Object other = _other as Object;
            if ((object)other == null && _other != null) return false;
            return this == other;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        static bool IsNull(Object _o)
        {
            return (object)_o == null || _o.destroyed;
        }

        public static bool operator ==(Object _a, Object _b)
        {
            bool aNull = IsNull(_a), bNull = IsNull(_b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        public static implicit operator bool(Object _o)
        {
            return !IsNull(_o);
        }

        #region Destroy
        public static void Destroy(Object _obj)
        {
            Destroy(_obj, 0f);
        }

        /// <summary>Destroys at the end of the frame, or after _t seconds of game time.</summary>
        public static void Destroy(Object _obj, float _t)
        {
            if (IsNull(_obj)) return;
            Engine.QueueDestroy(_obj, _t);
        }
        #endregion

        #region Instantiate
        public static T Instantiate<T>(T _original) where T : Object
        {
            return (T)Engine.Clone(_original, null, false, null, null);
        }

        /// <summary>Copy of a plain asset (no hierarchy).</summary>
        internal Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.name = name + "(Clone)";
            return copy;
        }
        #endregion
    }

    /// <summary>
    /// Field-by-field copy used by Instantiate: references into the cloned hierarchy are remapped,
    /// lists/arrays/dictionaries and [Serializable] plain objects are copied, the rest is shared.
    /// </summary>
    internal sealed class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> deepCache = new Dictionary<Type, bool>();

        readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        public void Map(object _from, object _to)
        {
            map[_from] = _to;
        }

        public object Mapped(object _from)
        {
            return map[_from];
        }

        /// <summary>Fields to copy: the class chain down to (not including) the engine base classes.</summary>
        public static FieldInfo[] FieldsOf(Type _type)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(_type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = _type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                // Takes every instance field, private and non-serialized ones included. Unity's
                // Instantiate copies only serialized fields and leaves the others at their
                // defaults.
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            }
            fields = list.ToArray();
            fieldCache[_type] = fields;
            return fields;
        }

        public void CopyFields(object _from, object _to)
        {
            foreach (FieldInfo f in FieldsOf(_from.GetType()))
            {
                f.SetValue(_to, Copy(f.GetValue(_from)));
            }
        }

        static bool IsDeepCopied(Type _t)
        {
            bool deep;
            if (deepCache.TryGetValue(_t, out deep)) return deep;
            string asm = _t.Assembly.GetName().Name;
            deep = _t.IsClass && _t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(_t)
                && _t.Assembly != typeof(object).Assembly && !asm.StartsWith("System");
            deepCache[_t] = deep;
            return deep;
        }

        public object Copy(object _value)
        {
            if (_value == null || _value is string || _value.GetType().IsValueType || _value is Delegate) return _value;
            object mapped;
            if (map.TryGetValue(_value, out mapped)) return mapped;
            if (_value is Object) return _value;
            Type t = _value.GetType();
            if (_value is Array arr)
            {
                if (arr.Rank != 1) return _value;
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[_value] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Copy(arr.GetValue(i)), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)_value;
                IList copy = (IList)Activator.CreateInstance(t);
                map[_value] = copy;
                foreach (object o in src) copy.Add(Copy(o));
                return copy;
            }
            // Dictionaries are copied here, though Unity does not serialize dictionaries, so its
            // Instantiate does not carry their contents over.
            if (_value is IDictionary dict && t.IsGenericType)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                map[_value] = copy;
                foreach (DictionaryEntry e in dict) copy[Copy(e.Key)] = Copy(e.Value);
                return copy;
            }
            if (IsDeepCopied(t))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                map[_value] = copy;
                CopyFields(_value, copy);
                return copy;
            }
            return _value;
        }
    }
}
