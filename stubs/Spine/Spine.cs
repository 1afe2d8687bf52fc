// Stand-in for the Spine runtime (namespace Spine): skeleton data read from the skeleton JSON, skeletons, slots and an animation state that plays on time.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Spine
{
    public class ExposedList<T> : List<T> { }

    public class Skin
    {
        internal Skin(string name) { Name = name; }
        public string Name { get; }
    }

    public class Animation
    {
        internal Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        internal float Duration { get; }
    }

    public class Attachment { }

    public class Slot
    {
        internal Slot(string name) { this.name = name; }
        internal readonly string name;
        public Attachment Attachment { get; set; }
    }

    /// <summary>Skins, slots and animations of a skeleton JSON; an animation lasts until its last key.</summary>
    public class SkeletonData
    {
        public ExposedList<Skin> Skins { get; } = new ExposedList<Skin>();
        internal readonly List<string> slots = new List<string>();
        readonly List<Animation> animations = new List<Animation>();

        /// <summary>Skins may be a list of {name} objects (Spine 3.8+) or an object keyed by skin name.</summary>
        internal static SkeletonData Parse(string json)
        {
            var root = string.IsNullOrWhiteSpace(json) ? new JObject() : JObject.Parse(json);
            var data = new SkeletonData();
            var skins = root["skins"] is JArray list ? list.Select(s => (string)s["name"]) : (root["skins"] as JObject)?.Properties().Select(p => p.Name);
            data.Skins.AddRange((skins ?? Enumerable.Empty<string>()).Select(n => new Skin(n)));
            data.slots.AddRange((root["slots"] as JArray ?? new JArray()).Select(s => (string)s["name"]));
            foreach (var a in (root["animations"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                data.animations.Add(new Animation(a.Name, a.Value.SelectTokens("..time").Select(t => (float)t).DefaultIfEmpty(0).Max()));
            return data;
        }

        internal Animation FindAnimation(string animationName) => animations.Find(a => a.Name == animationName);
    }

    public class Skeleton
    {
        internal readonly SkeletonData data;
        readonly List<Slot> slots;

        internal Skeleton(SkeletonData data)
        {
            this.data = data;
            slots = data.slots.Select(n => new Slot(n)).ToList();
        }

        public float ScaleX { get; set; } = 1;
        public Slot FindSlot(string slotName) => slots.Find(s => s.name == slotName);
    }

    public class TrackEntry
    {
        internal TrackEntry(Animation animation, bool loop) { Animation = animation; this.loop = loop; }
        public Animation Animation { get; }
        internal readonly bool loop;
        internal float time;
        internal bool finished;
    }

    /// <summary>Plays one animation per track: a loop completes at each turn, a single play completes and ends once its time has passed.</summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Complete, End;

        readonly SkeletonData data;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        internal AnimationState(SkeletonData data) { this.data = data; }

        /// <summary>A name the skeleton lacks plays for one second.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
            => tracks[trackIndex] = new TrackEntry(data.FindAnimation(animationName) ?? new Animation(animationName, 1f), loop);

        internal void Update(float delta)
        {
            foreach (var entry in tracks.Values.ToArray())
            {
                if (entry.finished) continue;
                float before = entry.time, duration = entry.Animation.Duration;
                entry.time += delta;
                if (entry.loop)
                {
                    if (duration > 0 && (int)(entry.time / duration) > (int)(before / duration)) Complete?.Invoke(entry);
                }
                else if (entry.time >= duration)
                {
                    entry.finished = true;
                    Complete?.Invoke(entry);
                    End?.Invoke(entry);
                }
            }
        }
    }
}
