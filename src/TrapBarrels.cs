/*
 * Barrel trap that shakes on each hit below MaxHitNum. The hit that reaches it hides the static
 * sprite and plays the Spine break animation.
 */
using UnityEngine;
using PolyNav;
using UniRx;
using Spine;
using Spine.Unity;
using UniRx.Triggers;
using DG.Tweening;

/// <summary>
/// 摧毁竹筒
/// </summary>
public class TrapBarrels : TrapActivity
{
	[SerializeField]
	private SkeletonAnimation skeletonAnimation;
	[SerializeField]
	private SpriteRenderer sprite;

    protected override void AddHitNum()
    {
        base.AddHitNum();
        if(curHitNum< MaxHitNum)
        {
            transform.DOPunchPosition(new Vector3(0.08f, 0.08f), 0.3f, 300, 500f);
        }
        else
        {
            //播放摧毁动作并监听完成事件
            skeletonAnimation.AnimationName = "animation";
            sprite.gameObject.SetActive(false);
            skeletonAnimation.state.Complete += OnplayComplete;
        }
    }

    void OnplayComplete(TrackEntry trackEntry)
    {
        // The handler removes itself before the guarded Destroy, so a completing animation ends
        // the trap once.
        skeletonAnimation.state.Complete -= OnplayComplete;
        Destroy();
    }
    
}
