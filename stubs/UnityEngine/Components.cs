// Stand-in for the Unity engine: the built-in components and assets that the scripts use. No art
// is rendered: clips have a name and a length, materials a colour, and a sound that starts is
// reported to the host's output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }

        public float length { get; private set; }
    }

    public class AnimationClip : Object
    {
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }

        public float length { get; private set; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public static class AudioListener
    {
        /// <summary>At 0 nothing reaches the speakers.</summary>
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;

        [NonSerialized] float playedTime;
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            if (clip == null)
                return;
            playing = true;
            playedTime = 0f;
            Host.playingSources.Add(this);
            Report(clip);
        }

        public void Stop() { playing = false; }

        public void Pause() { playing = false; }

        /// <summary>
        /// The position is ignored and the sound is only reported here; Unity plays it from a
        /// temporary object placed at that point.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Report(clip); }

        static void Report(AudioClip clip)
        {
            if (clip != null && AudioListener.volume > 0f)
                Host.Print("sound: " + clip.name);
        }

        internal override void EngineEnable()
        {
            if (playOnAwake)
                Play();
        }

        internal override void EngineDisable() { playing = false; }

        /// <summary>Plays on until the clip's length has passed, unless it loops.</summary>
        internal bool Advance(float seconds)
        {
            playedTime += seconds;
            if (playing && !loop && playedTime >= clip.length)
                playing = false;
            return playing;
        }
    }

    public class AnimationState
    {
        public float speed = 1f;
        public AnimationClip clip { get; internal set; }
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour
    {
        /// <summary>The default clip.</summary>
        public AnimationClip clip;
        [SerializeField] List<AnimationClip> clips = new List<AnimationClip>();
        [SerializeField] List<string> clipNames = new List<string>();
        [NonSerialized] Dictionary<string, AnimationState> states;

        public void AddClip(AnimationClip clip, string newName)
        {
            clips.Add(clip);
            clipNames.Add(newName);
            states = null;
        }

        public AnimationState this[string name]
        {
            get
            {
                if (states == null)
                {
                    states = new Dictionary<string, AnimationState>();
                    for (int i = 0; i < clips.Count; i++)
                        states[clipNames[i]] = new AnimationState { clip = clips[i] };
                }
                AnimationState state;
                return states.TryGetValue(name, out state) ? state : null;
            }
        }

        [NonSerialized] string playing;

        /// <summary>Whether the named clip is the one that played last; nothing is drawn.</summary>
        public bool IsPlaying(string name) { return playing == name; }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string name)
        {
            if (this[name] == null)
                return false;
            playing = name;
            return true;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// A trigger stays set here until ResetTrigger; in Unity a transition that fires on it
        /// consumes it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        /// <summary>
        /// Integers and floats share one table here, so GetInteger truncates a value set by
        /// SetFloat.
        /// </summary>
        public void SetInteger(string name, int value) { values[name] = value; }
        public int GetInteger(string name) { float value; return values.TryGetValue(name, out value) ? (int)value : 0; }
        public void SetFloat(string name, float value) { values[name] = value; }
        /// <summary>True while a trigger is set and not yet reset.</summary>
        public bool GetBool(string name) { return triggers.Contains(name); }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// The position changes at once here; Unity applies MovePosition during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class CapsuleCollider : Collider
    {
        public float height = 2f;
    }

    public class Collision
    {
        public Collision(Collider other) { collider = other; }

        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        public Material material
        {
            // This returns the shared material, so a change reaches every renderer using it; Unity
            // gives the renderer its own copy on first access.
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        [NonSerialized] readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;

        /// <summary>Nothing is drawn.</summary>
        public void Play() { }
    }
}
