// Stand-in for Spine's runtime (Spine, Spine.Unity): animation state per track and skeleton flags,
// with no skeleton data loaded and nothing drawn. An animation lasts TrackEntry.StandInLength.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public Animation(string name) { Name = name; }
    }

    public class TrackEntry
    {
        /// <summary>Seconds an animation plays before it counts as complete.</summary>
        public const float StandInLength = 0.5f;
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
        public float TrackTime { get; internal set; }
        public bool IsComplete => TrackTime >= StandInLength;
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        /// <summary>
        /// Any name is accepted here; Spine throws when the skeleton data has no animation of that
        /// name.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var e = new TrackEntry { Animation = new Animation(animationName), Loop = loop };
            tracks[trackIndex] = e;
            return e;
        }
        /// <summary>
        /// mixDuration is ignored, so the track switches at once instead of mixing out.
        /// </summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration) => SetAnimation(trackIndex, "<empty>", false);
        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out TrackEntry e) ? e : null;
        public void Update(float delta)
        {
            foreach (TrackEntry e in tracks.Values) e.TrackTime += delta;
        }
    }

    public class Skeleton
    {
        public float ScaleX { get; set; } = 1f;
        /// <summary>Stand-in only: the last skin set.</summary>
        public string Skin { get; private set; }
        /// <summary>
        /// Any skin name is stored; Spine throws for a skin the data lacks.
        /// </summary>
        public void SetSkin(string skinName) => Skin = skinName;
    }
}

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimationAttribute : PropertyAttribute
    {
        public string startsWith, dataField;
        public SpineAnimationAttribute(string startsWith = "", string dataField = "") { this.startsWith = startsWith; this.dataField = dataField; }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
        public Skeleton Skeleton { get; } = new Skeleton();
        void Update() => AnimationState.Update(Time.deltaTime);
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
        public Skeleton Skeleton { get; } = new Skeleton();
        void Update() => AnimationState.Update(Time.deltaTime);
    }
}
