// Stand-in for the Spine Unity runtime (Spine.Unity): SkeletonAnimation, SkeletonGraphic and the skeleton colour extension.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        [SerializeField] protected string _animationName;
        public bool loop;
        public float timeScale = 1f;
        // Stand-in only: animation names the (absent) skeleton data holds, so FindAnimation knows them.
        public List<string> knownAnimations = new List<string>();

        [System.NonSerialized] public bool valid;
        [System.NonSerialized] public Spine.AnimationState state;
        [System.NonSerialized] public Skeleton skeleton;

        public Spine.AnimationState AnimationState
        {
            get { Initialize(false); return state; }
        }

        public Skeleton Skeleton
        {
            get { Initialize(false); return skeleton; }
        }

        // Setting a name plays it on track 0 with the current loop flag; the same name already
        // playing with the same loop flag is left running; null or empty clears track 0.
        public string AnimationName
        {
            get
            {
                if (!valid)
                    return _animationName;
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                Initialize(false);
                TrackEntry entry = state.GetCurrent(0);
                if (entry != null && entry.Animation.Name == value && entry.Loop == loop)
                    return;
                _animationName = value;
                if (string.IsNullOrEmpty(value))
                    state.ClearTrack(0);
                else
                    state.SetAnimation(0, value, loop);
            }
        }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
                return;
            // Unlike the Spine Unity component, no data asset is read: the skeleton has no bones,
            // slots or skins, and its only animations are the knownAnimations names, each of zero
            // length.
            skeleton = SkeletonFactory.NewSkeleton(knownAnimations);
            state = new Spine.AnimationState(skeleton.Data);
            valid = true;
            if (!string.IsNullOrEmpty(_animationName))
                state.SetAnimation(0, _animationName, loop);
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Update()
        {
            if (!valid)
                return;
            // Only the animation state advances; unlike the Spine Unity component, nothing is
            // applied to the skeleton afterwards.
            state.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        // Stand-in only: animation names the (absent) skeleton data holds, so FindAnimation knows them.
        public List<string> knownAnimations = new List<string>();

        [System.NonSerialized] private bool valid;
        [System.NonSerialized] private Spine.AnimationState state;
        [System.NonSerialized] private Skeleton skeleton;

        public bool IsValid
        {
            get { return valid; }
        }

        public Spine.AnimationState AnimationState
        {
            get { Initialize(false); return state; }
        }

        public Skeleton Skeleton
        {
            get { Initialize(false); return skeleton; }
        }

        public void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
                return;
            skeleton = SkeletonFactory.NewSkeleton(knownAnimations);
            state = new Spine.AnimationState(skeleton.Data);
            valid = true;
            if (!string.IsNullOrEmpty(startingAnimation))
                state.SetAnimation(0, startingAnimation, startingLoop);
        }

        protected virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Update()
        {
            if (!valid)
                return;
            // As in SkeletonAnimation in this stub, the skeleton itself is never posed by this
            // update.
            state.Update(Time.deltaTime * timeScale);
        }
    }

    internal static class SkeletonFactory
    {
        internal static Skeleton NewSkeleton(List<string> knownAnimations)
        {
            SkeletonData data = new SkeletonData();
            if (knownAnimations != null)
                foreach (string name in knownAnimations)
                    if (!string.IsNullOrEmpty(name) && data.FindAnimation(name) == null)
                        data.Animations.Add(new Animation(name, 0f));
            return new Skeleton(data);
        }
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.R = color.r;
            skeleton.G = color.g;
            skeleton.B = color.b;
            skeleton.A = color.a;
        }
    }
}
