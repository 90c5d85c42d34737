// Stand-in additions for Unity's immediate-mode GUI (GUI), legacy Animation (Animation, AnimationClip, AnimationCurve,
// Keyframe, WrapMode, QueueMode) and Handheld movies (UnityEngine): nothing is drawn and no movie plays; animation
// clips that animate a Transform's localPosition are played frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Controls drawn from OnGUI (rectangles in GUI coordinates, origin at the top left): nothing is drawn; a
    /// button or toggle answers a tap that ends inside it, and the labels of the frame are kept for the host to show.</summary>
    public partial class GUI
    {
        /// <summary>The texts of the labels drawn in this frame's OnGUI.</summary>
        public static readonly List<string> Labels = new List<string>();

        /// <summary>True on the frame the button is clicked.</summary>
        public static bool Button(Rect position, string text) { return Tapped(position); }

        public static void Label(Rect position, string text) { Labels.Add(text); }

        /// <summary>The toggle's new state: switched by a tap inside it.</summary>
        public static bool Toggle(Rect position, bool value, string text) { return Tapped(position) ? !value : value; }

        private static bool Tapped(Rect position)
        {
            return Input.touches.Any(t => t.phase == TouchPhase.Ended && t.position.x >= position.xMin && t.position.x <= position.xMax
                && Screen.height - t.position.y >= position.yMin && Screen.height - t.position.y <= position.yMax);
        }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public partial struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }

        /// <summary>A key with flat tangents.</summary>
        public Keyframe(float time, float value) : this() { this.time = time; this.value = value; }
    }

    /// <summary>Keys sorted by time; between two keys the value follows the cubic Hermite curve of their tangents.</summary>
    public partial class AnimationCurve
    {
        private readonly List<Keyframe> keyList = new List<Keyframe>();

        public Keyframe[] keys { get { return keyList.ToArray(); } }

        /// <summary>Inserts the key in time order and returns its index; -1 when a key already has that time.</summary>
        public int AddKey(Keyframe key)
        {
            if (keyList.Any(k => k.time == key.time)) return -1;
            int index = keyList.TakeWhile(k => k.time < key.time).Count();
            keyList.Insert(index, key);
            return index;
        }

        /// <summary>The value at this time; before the first key and after the last, the end key's value.</summary>
        public float Evaluate(float time)
        {
            if (keyList.Count == 0) return 0f;
            if (time <= keyList[0].time) return keyList[0].value;
            if (time >= keyList[keyList.Count - 1].time) return keyList[keyList.Count - 1].value;
            int i = keyList.FindIndex(k => k.time > time);
            Keyframe k0 = keyList[i - 1], k1 = keyList[i];
            float dt = k1.time - k0.time;
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }

    /// <summary>Curves that drive properties of the object animated or of objects below it.</summary>
    public partial class AnimationClip : Object
    {
        private List<(string path, Type type, string property, AnimationCurve curve)> bindings
            = new List<(string, Type, string, AnimationCurve)>();

        public WrapMode wrapMode { get; set; }

        /// <summary>Seconds up to the last key of any curve.</summary>
        public float length { get { return bindings.Count == 0 ? 0f : bindings.Max(b => b.curve.keys.Select(k => k.time).DefaultIfEmpty(0f).Max()); } }

        /// <summary>Animates the property of the component of this type at the path below the animated object ("" for
        /// the object itself). Played here: a Transform's "localPosition.x", ".y" and ".z".</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            bindings.RemoveAll(b => b.path == relativePath && b.type == type && b.property == propertyName);
            if (curve != null) bindings.Add((relativePath, type, propertyName, curve));
        }

        internal void SampleAnimation(GameObject go, float time)
        {
            foreach (var b in bindings)
            {
                Transform target = string.IsNullOrEmpty(b.path) ? go.transform : go.transform.Find(b.path);
                if (target == null || b.type != typeof(Transform) || !b.property.StartsWith("localPosition.")) continue;
                Vector3 p = target.localPosition;
                float v = b.curve.Evaluate(time);
                switch (b.property.Substring("localPosition.".Length))
                {
                    case "x": p.x = v; break;
                    case "y": p.y = v; break;
                    case "z": p.z = v; break;
                }
                target.localPosition = p;
            }
        }
    }

    /// <summary>Plays one clip at a time by name; CrossFade switches at once, as the stand-in does not blend.</summary>
    public partial class Animation : Behaviour
    {
        private List<string> clipNames = new List<string>();
        private List<AnimationClip> clips = new List<AnimationClip>();
        private List<string> queued = new List<string>();
        private string playing;
        private float playTime;

        public void AddClip(AnimationClip clip, string newName)
        {
            int i = clipNames.IndexOf(newName);
            if (i >= 0) clips[i] = clip;
            else { clipNames.Add(newName); clips.Add(clip); }
        }

        /// <summary>Stops the others and plays this clip from its start; false, with a warning, when there is no clip
        /// of that name.</summary>
        public bool Play(string animation)
        {
            if (Clip(animation) == null) return false;
            queued.Clear();
            Begin(animation);
            return true;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        /// <summary>CompleteOthers plays the clip once those playing have finished; PlayNow plays it at once.</summary>
        public void PlayQueued(string animation, QueueMode queue)
        {
            if (Clip(animation) == null) return;
            if (playing == null || queue == QueueMode.PlayNow) Begin(animation);
            else queued.Add(animation);
        }

        private AnimationClip Clip(string animation)
        {
            int i = clipNames.IndexOf(animation);
            if (i >= 0) return clips[i];
            Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
            return null;
        }

        private void Begin(string animation)
        {
            playing = animation;
            playTime = 0f;
            clips[clipNames.IndexOf(animation)].SampleAnimation(gameObject, 0f);
        }

        void Update()
        {
            if (playing == null) return;
            AnimationClip clip = clips[clipNames.IndexOf(playing)];
            playTime += Time.deltaTime;
            float length = clip.length;
            if (clip.wrapMode == WrapMode.Loop)
            {
                clip.SampleAnimation(gameObject, length > 0f ? playTime % length : 0f);
                return;
            }
            if (playTime < length)
            {
                clip.SampleAnimation(gameObject, playTime);
                return;
            }
            clip.SampleAnimation(gameObject, length);
            playing = null;
            if (queued.Count > 0)
            {
                string next = queued[0];
                queued.RemoveAt(0);
                Begin(next);
            }
        }
    }

    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    public static partial class Handheld
    {
        /// <summary>Plays a movie over the screen on phones; here no movie plays, and it returns false at once.</summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            return false;
        }
    }
}
