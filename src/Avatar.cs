using System;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// 角色外观: wraps the role's Spine skeleton. It plays animations, turns the skeleton's Start,
/// Complete and Event callbacks into onStart/onComplete/onEvent, and holds the boxes and points
/// the battle code uses.
/// </summary>
public class Avatar : MonoBehaviour
{
    /// <summary>
    /// A Spine animation event, by name.
    /// </summary>
    public class Event
    {
        public string name;
    }

    public SkeletonAnimation skel;
    /// <summary>
    /// Parent of effects that have no bone.
    /// </summary>
    public Transform effectPos;
    /// <summary>
    /// Where blocking is measured, placed for a left-facing role.
    /// </summary>
    public Transform blockPoint;
    [SerializeField]
    private Collider2D hitBox;
    public Collider2D attackBox;
    public Collider2D roleFeetBox;
    public Collider2D roleJumpFeetBox;

    /// <summary>
    /// Raised with the animation name and whether it started part-way through (a start time above 0).
    /// </summary>
    public event Action<string, bool> onStart;
    public event Action onComplete;
    public event Action<Event> onEvent;

    [NonSerialized]
    private Spine.AnimationState hookedState;

    /// <summary>
    /// The skeleton faces left unflipped: FlipX true is RIGHT. Setting UP, DOWN or Not leaves it as it is.
    /// </summary>
    public FaceDirection faceDirection
    {
        get { return skel.Skeleton.FlipX ? FaceDirection.RIGHT : FaceDirection.LEFT; }
        set
        {
            if (value == FaceDirection.RIGHT)
                skel.Skeleton.FlipX = true;
            else if (value == FaceDirection.LEFT)
                skel.Skeleton.FlipX = false;
        }
    }

    public Role role
    {
        get { return GetComponentInParent<Role>(); }
    }

    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Finds the skeleton if none is set and hooks its animation state once.
    /// </summary>
    public void Initialize()
    {
        if (skel == null)
            skel = GetComponentInChildren<SkeletonAnimation>();
        if (skel == null || hookedState == skel.AnimationState)
            return;
        hookedState = skel.AnimationState;
        hookedState.Start += OnSpineStart;
        hookedState.Complete += OnSpineComplete;
        hookedState.Event += OnSpineEvent;
    }

    private void OnSpineStart(Spine.TrackEntry entry)
    {
        if (onStart != null)
            onStart(entry.Animation.Name, entry.TrackTime > 0f);
    }

    private void OnSpineComplete(Spine.TrackEntry entry)
    {
        if (onComplete != null)
            onComplete();
    }

    private void OnSpineEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        if (onEvent != null)
            onEvent(new Event { name = e.Data.Name });
    }

    public void Play(string animName, bool loop, bool ignoreSame, float startTime)
    {
        Play(0, animName, loop, ignoreSame, startTime);
    }

    /// <summary>
    /// Plays animName on the track layer from startTime seconds. With ignoreSame, an animation of
    /// that name already on the track is left running.
    /// </summary>
    public void Play(int layer, string animName, bool loop, bool ignoreSame, float startTime)
    {
        Spine.TrackEntry current = skel.AnimationState.GetCurrent(layer);
        if (ignoreSame && current != null && current.Animation.Name == animName)
            return;
        Spine.TrackEntry entry = skel.AnimationState.SetAnimation(layer, animName, loop);
        entry.TrackTime = startTime;
    }

    public bool AnimationExist(string animName)
    {
        return skel.Skeleton.Data.FindAnimation(animName) != null;
    }

    /// <summary>
    /// The transform named boneName under the skeleton, created there when missing; null for no name.
    /// </summary>
    public Transform GetOrCreateBone(string boneName)
    {
        if (string.IsNullOrEmpty(boneName))
            return null;
        Transform bone = skel.transform.FindDeepChild(boneName);
        if (bone == null)
        {
            bone = new GameObject(boneName).transform;
            bone.SetParent(skel.transform, false);
        }
        return bone;
    }

    public void SetHitBoxLayer(int layer, string tag)
    {
        if (hitBox == null)
            return;
        hitBox.gameObject.layer = layer;
        hitBox.tag = tag;
    }

    /// <summary>
    /// Puts the feet box on the shadow, so it stays on the ground at the shadow's place and size.
    /// </summary>
    public void InitRoleFeetBox(Transform shadow)
    {
        if (roleFeetBox == null)
            return;
        roleFeetBox.transform.SetParent(shadow, false);
        roleFeetBox.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Hides the effects of every AvatarAttacher on the avatar.
    /// </summary>
    public void StopAllEffect()
    {
        foreach (AvatarAttacher attacher in GetComponentsInChildren<AvatarAttacher>())
            attacher.StopAllEffect();
    }
}
