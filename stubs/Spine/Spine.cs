// Stand-in for the Spine runtime (Spine, Spine.Unity): no skeletons and no drawing. An animation state
// plays named animations for their duration (scaled by game time) and raises their events.
//
// Placeholder art data: the animations of the missing prefab at Resources path P (e.g. "hylm/box") are read
// from the text file Assets/Resources/P.prefab.json, for example
//   {"animations": {"open": {"duration": 1.0, "events": ["open", "over"]}, "idle1": {"duration": 1.0}}}
// An animation raises its events, in that order, each time it reaches its end (a looping one at the end of
// each loop). An animation the data does not name (or with no data file) lasts 1 second and has no events.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string name;
        internal float duration = 1;
        internal string[] events = new string[0];
        public string Name => name;
    }

    public class EventData
    {
        public string name;
    }

    public class Event
    {
        public Event(EventData data) { Data = data; }
        public EventData Data { get; }
    }

    public class TrackEntry
    {
        public Animation animation;
        public Animation Animation => animation;
        internal bool loop, completed;
        internal float time, delay;
        internal int loops;
        internal TrackEntry next;
    }

    public class AnimationState
    {
        public delegate void EventDelegate(AnimationState state, int trackIndex, Spine.Event e);
        public event EventDelegate Event;

        readonly Dictionary<string, Animation> animations;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        internal AnimationState(Dictionary<string, Animation> animations) { this.animations = animations; }

        Animation Find(string name) => animations.TryGetValue(name, out var a) ? a : new Animation { name = name };

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry { animation = Find(animationName), loop = loop };
        }

        // Queued after the last entry of the track; a delay <= 0 counts from the end of the one before.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            while (last.next != null) last = last.next;
            if (delay <= 0) delay += last.animation.duration;
            return last.next = new TrackEntry { animation = Find(animationName), loop = loop, delay = delay };
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        internal void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var entry = tracks[i];
                if (entry == null) continue;
                entry.time += delta;
                float length = entry.animation.duration;
                if (entry.loop && length > 0)
                {
                    while (tracks[i] == entry && entry.time >= (entry.loops + 1) * length - 1e-4f)
                    {
                        entry.loops++;
                        Raise(i, entry);
                    }
                }
                else if (!entry.completed && entry.time >= length - 1e-4f)
                {
                    entry.completed = true;
                    Raise(i, entry);
                }
                if (tracks[i] == entry && entry.next != null && entry.time >= entry.next.delay - 1e-4f)
                {
                    entry.next.time = entry.time - entry.next.delay;
                    tracks[i] = entry.next;
                }
            }
        }

        void Raise(int trackIndex, TrackEntry entry)
        {
            foreach (string name in entry.animation.events)
                if (tracks[trackIndex] == entry) Event?.Invoke(this, trackIndex, new Spine.Event(new EventData { name = name }));
        }

        // The placeholder art data of the prefab at that Resources path (see the top of this file).
        internal static Dictionary<string, Animation> ArtData(string path)
        {
            var result = new Dictionary<string, Animation>();
            string file = path == null ? null : Resources.FilePath(path) + ".prefab.json";
            if (file == null || !File.Exists(file)) return result;
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            if (!doc.RootElement.TryGetProperty("animations", out var list)) return result;
            foreach (var a in list.EnumerateObject())
            {
                var anim = new Animation { name = a.Name };
                if (a.Value.TryGetProperty("duration", out var d)) anim.duration = d.GetSingle();
                if (a.Value.TryGetProperty("events", out var e)) anim.events = e.EnumerateArray().Select(x => x.GetString()).ToArray();
                result[a.Name] = anim;
            }
            return result;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public string initialSkinName;
        public Material customMat;
        public MeshRenderer meshRenderer => GetComponent<MeshRenderer>() ?? gameObject.AddComponent<MeshRenderer>();

        // Starts over with no animation playing.
        public virtual void Reset() { }

        void Awake() => Reset();
    }
}

public class SkeletonAnimation : Spine.Unity.SkeletonRenderer
{
    public float timeScale = 1;
    public Spine.AnimationState state;

    public override void Reset() => state = new Spine.AnimationState(Spine.AnimationState.ArtData(gameObject.placeholder));

    void Update() => state.Update(Time.deltaTime * timeScale);
}
