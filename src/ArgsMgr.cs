/*
 * Plain serializable parameter containers that Unity can show and save in the inspector. None of
 * them has behaviour beyond constructors that copy their arguments into fields, so every unit and
 * range is decided by the code that reads them. BlurEventArgs and FlashEventArgs derive from
 * EventArgs so they can travel through standard event handlers. The rest are plain classes or
 * structs nested inside one another, such as AttackArgs holding ShockArgs and TimeScaleArgs.
 */
using System;
using UnityEngine;
using UniRx;

#region ParabolaMotionArgs
//抛物线动作参数
[Serializable]
public struct ParabolaMotionArgs
{
    /// <summary>
    /// Being a struct, each ReleaseArgs.motion holds its own copy. It is never null, and assigning
    /// it copies both fields.
    /// </summary>
    public float height;
    public float duration;

    public ParabolaMotionArgs(float height, float duration)
    {
        this.height = height;
        this.duration = duration;
    }
}
#endregion ParabolaMotionArgs
#region BlurEventArgs
[Serializable]
public class BlurEventArgs : EventArgs
{
    public readonly float time;

    /// <summary>
    /// The value is fixed at construction because time is readonly, so handlers cannot change it
    /// after the event is raised.
    /// </summary>
    public BlurEventArgs(float times)
    {
        time = times;
    }
}
#endregion BlurEventArgs


#region FlashEventArgs
[Serializable]
public class FlashEventArgs : EventArgs
{
    public readonly float time;
    public FlashEventArgs(float times)
    {
        time = times;
    }
}
#endregion FlashEventArg

[Serializable]
public class HitBreakArgs
{
    public int layer;
    public string animationName;
}

/**
 用抛物线类型创建带攻击性的物体到场景中
 */
[Serializable]
public class ReleaseArgs
{
    public MotionType type;

    public bool trackPlayer;

    /// <summary>
    /// The struct is embedded, so an unedited ReleaseArgs still carries a height and duration of
    /// zero rather than null.
    /// </summary>
    public ParabolaMotionArgs motion;

    public ReleaseObjectArgs[] objects;
}

[Serializable]
public class ShockArgs
{
    public bool takeOnAttack;
    public float valueX;
    public float valueY;
    public float interval;
    public int count;
}

[Serializable]
public class TimeScaleArgs
{
    public bool takeOnAttack;
    public float scale;
    public float duration;
}

[Serializable]
public class RotateArgs
{
    public float value;
    public float interval;
    public int count;
}

[Serializable]
public class FocusArgs
{
    public float moveSpeed;
    public float enterSpeed;
    public float cameraSize;
    public float stayTime;
    public float quitSpeed;
}
#region BkurArgs
[Serializable]
public class BlurArgs
{
    public float time;
}
#endregion BlurArgs
[Serializable]
public class FlashArgs
{
    public float time;
}

[Serializable]
public class EndureArgs
{
    public int addWeight;
}


[Serializable]
public class AudioArgs
{
    public string audioName;
}

[Serializable]
public class MoveArgs
{
    public float time;
    public float scale;
}

[Serializable]
public class AttackArgs
{
    public int damage;
    /// <summary>
    /// damageCoef, depthUp and depthDown start at 1 when created in code or freshly in the
    /// inspector, unlike the other numeric fields, which start at 0.
    /// </summary>
    public float damageCoef = 1f;
    public float damageAdd;
    public int force;
    public float depthUp = 1;
    public float depthDown = 1;
    public BeatenAnimation BeatenAnimation;
    public int buffIndex;
    /// <summary>
    /// shock and timeScale are class references. Unity serialization fills serializable class
    /// fields, but an instance made with new in code leaves them null.
    /// </summary>
    public ShockArgs shock;
    public TimeScaleArgs timeScale;
}

[Serializable]
public class BreakArgs
{
    public string animationName;
}

/**
 调用宿主的某个特定方法，在宿主HP低于某个阈值的时候
 */
[Serializable]
public class HpArgs
{
    /// <summary>
    /// Range only limits the inspector slider to 0..1; values assigned from code are not clamped.
    /// </summary>
    [Range(0, 1f)]
    public float lessThanPercent;

    public int count;

    public float moveDuration;
    public float offset;
}
/**
 追随玩家，并且速度可调整，用于助力技能召唤的物体
 */
[Serializable]
public class TrackPlayerArgs
{
    public bool trackPlayer;
    /// <summary>
    /// The inspector slider keeps trackSpeed between -10 and -1, so a value set there is always
    /// negative; code-assigned values are not clamped.
    /// </summary>
    [Range(-10, -1)]
    public float trackSpeed;
    public float arriveX;
}
