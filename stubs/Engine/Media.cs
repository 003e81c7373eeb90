// Stand-in for Unity's engine: Camera, renderers, AudioSource, Animation, Animator and
// ParticleSystem, holding their state; clips "play" for a short fixed time.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Camera.main is the first enabled camera tagged MainCamera in the scene.</summary>
    public class Camera : Behaviour
    {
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

        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            return Play(clip != null ? clip.name : "");
        }

        public bool Play(string _animation)
        {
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

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string _stateName)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Play(true);
        }

        public void Play(bool _withChildren)
        {
        }
    }
}
