// Stand-in for Unity's engine: assets (Sprite, Texture, Material, AudioClip, AnimationClip,
// RuntimeAnimatorController), Resources (blank placeholders) and AnimationCurve.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        /// <summary>
        /// Does nothing here; Unity assigns the texture to the named shader property.
        /// </summary>
        public void SetTexture(string _name, Texture _value)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    /// <summary>A data asset.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type _type)
        {
            return (ScriptableObject)Activator.CreateInstance(_type, true);
        }
    }

    /// <summary>Nothing is packed with the game: Load gives a blank object named after the path.</summary>
    public static class Resources
    {
        /// <summary>
        /// Never null here, unlike Unity, which gives null when no asset is at the path.
        /// </summary>
        public static Object Load(string _path, Type _systemTypeInstance)
        {
            if (_systemTypeInstance == typeof(GameObject))
            {
                GameObject prefab = new GameObject(_path);
                Engine.MarkAsPrefab(prefab);
                return prefab;
            }
            Object o = (Object)Activator.CreateInstance(_systemTypeInstance, true);
            o.name = _path;
            return o;
        }

        public static T Load<T>(string _path) where T : Object
        {
            return (T)Load(_path, typeof(T));
        }

        /// <summary>
        /// Always empty here; Unity returns every matching asset under the path.
        /// </summary>
        public static Object[] LoadAll(string _path, Type _systemTypeInstance)
        {
            return new Object[0];
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float _time, float _value)
        {
            time = _time;
            value = _value;
        }
    }

    /// <summary>Keys evaluated linearly between them, clamped outside.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] _keys)
        {
            keys = _keys;
        }

        public static AnimationCurve Linear(float _timeStart, float _valueStart, float _timeEnd, float _valueEnd)
        {
            return new AnimationCurve(new Keyframe(_timeStart, _valueStart), new Keyframe(_timeEnd, _valueEnd));
        }

        /// <summary>
        /// Straight lines here; Unity follows each key's tangents.
        /// </summary>
        public float Evaluate(float _time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (_time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (_time > keys[i].time) continue;
                Keyframe a = keys[i - 1], b = keys[i];
                return b.time > a.time ? a.value + (b.value - a.value) * (_time - a.time) / (b.time - a.time) : b.value;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
