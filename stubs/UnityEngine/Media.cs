// Stand-in for UnityEngine's audio, animation, animator, particles, animation curves and immediate GUI: they hold their values and play nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Length and samples are 0 and frequency is a fixed 44100 here, unlike Unity, which
        /// reports the real duration, sample count and rate of the loaded clip.
        /// </summary>
        public float length { get { return 0f; } }
        public int samples { get { return 0; } }
        public int channels { get { return 1; } }
        public int frequency { get { return 44100; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float time { get; set; }
        /// <summary>
        /// Always false here and the Play methods do nothing, unlike Unity, where a source that has
        /// been started reports true until it stops or finishes.
        /// </summary>
        public bool isPlaying { get { return false; } }
        public void Play() { }
        public void Play(ulong delay) { }
        public void PlayDelayed(float delay) { }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { }
        public void Pause() { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();
        public AnimationEvent[] events { get { return mEvents.ToArray(); } set { mEvents.Clear(); mEvents.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) { mEvents.Add(evt); }
    }

    // An animation event: the clip sends functionName to its GameObject when played (a scene builder adds the clip's events).
    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float normalizedSpeed { get; set; } = 1f;
        public float weight { get; set; }
        public bool enabled { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
    }

    // Legacy animation: any clip name asked for exists (missing art is a blank placeholder); playing ends at once, firing the clip's events.
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public bool isPlaying { get { return false; } }
        public string lastPlayed { get; private set; }

        AnimationState State(string name)
        {
            foreach (AnimationState s in states) if (s.name == name) return s;
            AnimationState n = new AnimationState { name = name, clip = new AnimationClip { name = name } };
            states.Add(n);
            return n;
        }
        public AnimationState this[string name] { get { return State(name); } }
        public bool Play() { return Play(clip != null ? clip.name : "Default"); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation)
        {
            lastPlayed = animation;
            foreach (AnimationEvent e in State(animation).clip.events) gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
            return true;
        }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
        public AnimationState PlayQueued(string animation) { Play(animation); return State(animation); }
        public void Blend(string animation) { State(animation); }
        public void Stop() { }
        public void Stop(string name) { }
        public bool IsPlaying(string name) { return false; }
        public void Rewind() { }
        public void Rewind(string name) { State(name).time = 0f; }
        public void Sample() { }
        public void AddClip(AnimationClip clip, string newName) { State(newName).clip = clip; }
        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
        public AnimationClip GetClip(string name) { return State(name).clip; }
        public int GetClipCount() { return states.Count; }
        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public bool IsName(string name) { return stateName == name || (stateName != null && stateName.EndsWith("." + name)); }
        /// <summary>
        /// Always false here, unlike Unity, which checks the current state's tag.
        /// </summary>
        public bool IsTag(string tag) { return false; }
        public int nameHash { get { return Animator.StringToHash(stateName ?? ""); } }
        public int shortNameHash { get { return nameHash; } }
        public int fullPathHash { get { return nameHash; } }
        /// <summary>
        /// Always 1 here, unlike Unity, which reports how far playback has gone through the current
        /// state.
        /// </summary>
        public float normalizedTime { get { return 1f; } }
        public float length { get { return 0f; } }
        public bool loop { get { return false; } }
    }

    // Holds parameters and the last state played; no state machine runs.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string currentState { get; private set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool isInitialized { get { return true; } }
        public int layerCount { get { return 1; } }

        public static int StringToHash(string name)
        {
            unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
        }
        T Get<T>(string name) { return parameters.TryGetValue(name, out object v) && v is T t ? t : default(T); }
        /// <summary>
        /// The flag stays true until ResetTrigger, whereas in Unity a trigger is cleared once a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { parameters[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer) { currentState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
        public void CrossFade(string stateName, float transitionDuration) { currentState = stateName; }
        public void CrossFade(string stateName, float transitionDuration, int layer) { currentState = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = currentState }; }
        public void Rebind() { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get { return false; } }
        /// <summary>
        /// Always true here, even after Play, and isPlaying and particleCount stay false and 0,
        /// unlike Unity, which runs and counts the particles.
        /// </summary>
        public bool isStopped { get { return true; } }
        public bool isPaused { get { return false; } }
        public int particleCount { get { return 0; } }
        public float time { get; set; }
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float emissionRate { get; set; } = 10f;
        public float gravityModifier { get; set; }
        public int maxParticles { get; set; } = 1000;
        public bool enableEmission { get; set; } = true;
        public void Play() { }
        public void Play(bool withChildren) { }
        public void Stop() { }
        public void Stop(bool withChildren) { }
        public void Pause() { }
        public void Pause(bool withChildren) { }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Emit(int count) { }
        public bool IsAlive() { return false; }
        public bool IsAlive(bool withChildren) { return false; }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public int particleCount { get { return 0; } }
        public void Emit() { }
        public void Emit(int count) { }
        public void ClearParticles() { }
        public void Simulate(float deltaTime) { }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public int tangentMode;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; tangentMode = 0; }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] mKeys;
        public AnimationCurve(params Keyframe[] keys) { mKeys = (Keyframe[])(keys ?? new Keyframe[0]).Clone(); Sort(); }
        public AnimationCurve() { mKeys = new Keyframe[0]; }
        public Keyframe[] keys { get { return (Keyframe[])mKeys.Clone(); } set { mKeys = (Keyframe[])value.Clone(); Sort(); } }
        public int length { get { return mKeys.Length; } }
        public Keyframe this[int index] { get { return mKeys[index]; } }
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        void Sort() { Array.Sort(mKeys, (a, b) => a.time.CompareTo(b.time)); }

        // Cubic Hermite between the keys around t, clamped outside the first and last key.
        public float Evaluate(float t)
        {
            // The curve clamps outside its first and last keys whatever preWrapMode and
            // postWrapMode say, unlike Unity, which also loops or ping-pongs when those modes ask
            // for it.
            if (mKeys.Length == 0) return 0f;
            if (t <= mKeys[0].time) return mKeys[0].value;
            if (t >= mKeys[mKeys.Length - 1].time) return mKeys[mKeys.Length - 1].value;
            int i = 0;
            while (t > mKeys[i + 1].time) i++;
            Keyframe a = mKeys[i], b = mKeys[i + 1];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        /// <summary>
        /// Adds a key even when one already sits at the same time, unlike Unity, which refuses such
        /// a key and returns -1.
        /// </summary>
        public int AddKey(Keyframe key)
        {
            List<Keyframe> l = new List<Keyframe>(mKeys);
            l.Add(key);
            mKeys = l.ToArray();
            Sort();
            return Array.IndexOf(mKeys, key);
        }
        public void RemoveKey(int index) { List<Keyframe> l = new List<Keyframe>(mKeys); l.RemoveAt(index); mKeys = l.ToArray(); }
        public int MoveKey(int index, Keyframe key) { RemoveKey(index); return AddKey(key); }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tg = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tg), new Keyframe(timeEnd, valueEnd, tg, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }

    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    // Immediate-mode GUI draws nothing: a button answers pressed only when the host pressed its text (PlayerLoop.PressGuiButton); fields return what they were given.
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static int depth { get; set; }
        public static bool enabled { get; set; } = true;
        internal static string pressed;
        public static bool Button(Rect position, string text) { return text == pressed; }
        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
        public static string TextField(Rect position, string text) { return text; }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static bool Button(string text, params GUILayoutOption[] options) { return text == GUI.pressed; }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        /// <summary>
        /// Returns the value unchanged here, unlike Unity, which flips the value when the toggle is
        /// clicked.
        /// </summary>
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
    }
}
