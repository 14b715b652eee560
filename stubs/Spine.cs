// Stand-in for the Spine animation runtime (Spine, Spine.Unity), not Spine's code: clips with a
// duration, a track that plays one clip and raises Complete each time the clip reaches its end, and
// the skeleton's colour. Skeleton data is art: a placeholder file "Resources/NAME.json" holding
// { "animations": { "Clip": seconds, ... }, "timelines": { "Clip": count, ... } }.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Count * 2);
            Items[Count++] = item;
        }

        public void Reverse() { Array.Reverse(Items, 0, Count); }
    }

    public class Timeline { }

    public class Animation
    {
        public Animation(string name, ExposedList<Timeline> timelines, float duration)
        {
            Name = name;
            Timelines = timelines;
            Duration = duration;
        }

        public string Name { get; }
        public ExposedList<Timeline> Timelines { get; }
        public float Duration { get; }
    }

    public class SkeletonData
    {
        public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();

        public Animation FindAnimation(string animationName)
        {
            for (int i = 0; i < Animations.Count; ++i)
                if (Animations.Items[i].Name == animationName) return Animations.Items[i];
            return null;
        }

        internal static SkeletonData Parse(string json)
        {
            SkeletonData data = new SkeletonData();
            using JsonDocument document = JsonDocument.Parse(json);
            JsonElement root = document.RootElement;
            root.TryGetProperty("timelines", out JsonElement counts);
            foreach (JsonProperty clip in root.GetProperty("animations").EnumerateObject())
            {
                ExposedList<Timeline> timelines = new ExposedList<Timeline>();
                int count = counts.ValueKind == JsonValueKind.Object && counts.TryGetProperty(clip.Name, out JsonElement n) ? n.GetInt32() : 0;
                for (int i = 0; i < count; ++i) timelines.Add(new Timeline());
                data.Animations.Add(new Animation(clip.Name, timelines, clip.Value.GetSingle()));
            }
            return data;
        }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data) { Data = data; }
        public SkeletonData Data { get; }
        internal float R = 1f, G = 1f, B = 1f, A = 1f;
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        internal bool Loop { get; set; }
        internal float TrackTime { get; set; }
        internal float _nextComplete;
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    /// <summary>One track (index 0) is all the project uses; clips are not mixed.</summary>
    public class AnimationState
    {
        private readonly SkeletonData _data;
        private TrackEntry _current;

        public AnimationState(SkeletonData data) { _data = data; }

        public float TimeScale { get; set; } = 1f;
        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = _data.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName);
            _current = new TrackEntry { Animation = animation, Loop = loop, _nextComplete = animation.Duration };
            return _current;
        }

        /// <summary>
        /// This stub clears the track at once, ignores mixDuration and returns null, unlike Spine,
        /// which returns the new TrackEntry and mixes the old clip out.
        /// </summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            _current = null;
            return null;
        }

        /// <summary>Advances the clip; Complete is raised at each end of a looping clip, once for a clip that does not loop.</summary>
        public void Update(float delta)
        {
            TrackEntry entry = _current;
            if (entry == null) return;
            entry.TrackTime += delta * TimeScale;
            while (entry == _current && entry._nextComplete >= 0f && entry.TrackTime >= entry._nextComplete)
            {
                float duration = entry.Animation.Duration;
                entry._nextComplete = entry.Loop && duration > 0f ? entry._nextComplete + duration : -1f;
                Complete?.Invoke(entry);
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        /// <summary>The placeholder skeleton file to load, set by the prefab.</summary>
        public string skeletonDataAsset;
        public Skeleton skeleton;
        public Spine.AnimationState state;
        public float timeScale = 1f;

        private void Awake()
        {
            SkeletonData data = SkeletonData.Parse(Resources.Load<TextAsset>(skeletonDataAsset).text);
            skeleton = new Skeleton(data);
            state = new Spine.AnimationState(data);
        }

        private void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }

    public static class SkeletonExtensions
    {
        public static Color GetColor(this Skeleton skeleton) { return new Color(skeleton.R, skeleton.G, skeleton.B, skeleton.A); }

        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.R = color.r;
            skeleton.G = color.g;
            skeleton.B = color.b;
            skeleton.A = color.a;
        }
    }
}
