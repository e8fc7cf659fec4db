// Stand-in for the Unity engine, not the engine: sound, the mixer, cameras, the animator and the blur effect.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, isPlaying;
        public float time, volume = 1;
        bool muted;

        public bool mute
        {
            get => muted;
            set
            {
                if (muted != value) Engine.Say((value ? "muted: " : "unmuted: ") + Sound);
                muted = value;
            }
        }

        string Sound => clip != null ? clip.name : name;

        public void Play()
        {
            if (gameObject.destroyed) return;
            time = 0;
            isPlaying = clip != null;
            Engine.Say("sound: " + Sound);
        }

        // Played time runs in real time; at the clip's end it goes back to 0, and the sound stops unless it loops.
        internal void Advance(float seconds)
        {
            if (!isPlaying) return;
            time += seconds;
            if (time < clip.length) return;
            if (loop) time -= clip.length;
            else { time = 0; isPlaying = false; }
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
    }

    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    /// <summary>
    /// The host sets the state it starts in; trigger "X" moves it to state "Base Layer.X".
    /// </summary>
    public class Animator : Behaviour
    {
        public string state = "Base Layer.Entry";
        public AnimatorUpdateMode updateMode;

        public void SetTrigger(string name)
        {
            Engine.Say("animation: " + this.name + " " + name);
            state = "Base Layer." + name;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { fullPathHash = StringToHash(state) };
        public static int StringToHash(string name) => name.GetHashCode();
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            if (!values.TryGetValue(name, out float old) || old != value) Engine.Say("mixer: " + name + " = " + value);
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityStandardAssets.ImageEffects
{
    // Its enabled is the blur.
    public class BlurOptimized : UnityEngine.MonoBehaviour { }
}
