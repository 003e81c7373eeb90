// Stand-in for Unity's engine: Camera, renderers, AudioSource, Animation, Animator and
// ParticleSystem, holding their state; clips "play" for a short fixed time.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Camera.main is the first enabled camera tagged MainCamera in the scene.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.components)
                {
                    if (c is Camera cam && !cam.destroyed && cam.enabledField && !cam.go.isAsset
                        && cam.go.activeInHierarchy && cam.go.CompareTag("MainCamera")) return cam;
                }
                return null;
            }
        }
    }

    public class Renderer : Component
    {
        Material materialField;

        public bool enabled { get; set; } = true;

        /// <summary>A blank material is made on first use when none was set.</summary>
        public Material material
        {
            get
            {
                if (materialField == null) materialField = new Material();
                return materialField;
            }
            set { materialField = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    /// <summary>A clip plays for playLength seconds of real time (loop: until stopped).</summary>
    public class AudioSource : Behaviour
    {
        internal const float playLength = 0.5f;
        bool playing;
        double playEnd;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return playing && (loop || Time.unscaledD < playEnd); }
        }

        /// <summary>Plays the clip (nothing plays without one, as in Unity).</summary>
        public void Play()
        {
            playing = clip != null;
            playEnd = Time.unscaledD + playLength;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip _clip)
        {
        }

        public void PlayOneShot(AudioClip _clip, float _volumeScale)
        {
        }
    }

    /// <summary>Playback settings of one clip of an Animation.</summary>
    [System.Serializable]
    public class AnimationState
    {
        public float time { get; set; }
        public float speed { get; set; } = 1f;
    }

    /// <summary>Legacy animation: a clip plays for playLength seconds of game time.</summary>
    public class Animation : Behaviour
    {
        internal const float playLength = 0.5f;
        string playingName;
        double playEnd = -1;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string _name]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(_name, out state)) states[_name] = state = new AnimationState();
                return state;
            }
        }

        public AnimationClip clip { get; set; }

        public bool isPlaying
        {
            get { return Time.timeD < playEnd; }
        }

        public bool IsPlaying(string _name)
        {
            return isPlaying && playingName == _name;
        }

        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            return Play(clip != null ? clip.name : "");
        }

        public bool Play(string _animation)
        {
            playingName = _animation;
            playEnd = Time.timeD + playLength;
            return true;
        }

        public void CrossFade(string _animation)
        {
            Play(_animation);
        }

        public void Stop()
        {
            playEnd = -1;
        }
    }

    /// <summary>Remembers the parameters set and the last state played.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal string state;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public void Play(string _stateName)
        {
            state = _stateName;
        }

        public void SetTrigger(string _name) { parameters[_name] = true; }
        public void ResetTrigger(string _name) { parameters[_name] = false; }
        public void SetBool(string _name, bool _value) { parameters[_name] = _value; }
        public void SetInteger(string _name, int _value) { parameters[_name] = _value; }
        public void SetFloat(string _name, float _value) { parameters[_name] = _value; }

        public bool GetBool(string _name)
        {
            object v;
            return parameters.TryGetValue(_name, out v) && v is bool b && b;
        }

        public int GetInteger(string _name)
        {
            object v;
            return parameters.TryGetValue(_name, out v) && v is int i ? i : 0;
        }

        public float GetFloat(string _name)
        {
            object v;
            return parameters.TryGetValue(_name, out v) && v is float f ? f : 0f;
        }
    }

    /// <summary>Plays from Play until Stop.</summary>
    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool _withChildren)
        {
            foreach (ParticleSystem p in Systems(_withChildren)) p.playing = true;
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool _withChildren)
        {
            foreach (ParticleSystem p in Systems(_withChildren)) p.playing = false;
        }

        public void Clear()
        {
        }

        ParticleSystem[] Systems(bool _withChildren)
        {
            return _withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
