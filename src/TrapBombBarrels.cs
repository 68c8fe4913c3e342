using UnityEngine;
using PolyNav;
using UniRx;
using Spine;
using Spine.Unity;
using UniRx.Triggers;
using DG.Tweening;

/// <summary>
/// 竹筒炸弹
/// </summary>
public class TrapBombBarrels : TrapActivity
{
	/// <summary>
	/// 拖尾偏移量
	/// </summary>
	public Vector3 offset = Vector3.zero;
	/// <summary>
	/// 爆炸图
	/// </summary>
	public SpriteRenderer sprite = null;
    /// <summary>
    /// 爆炸范围
    /// </summary>
    public BoxCollider2D boxCollider2D = null;
	/// <summary>
	/// 爆炸前一刻停留时间
	/// </summary>
	public float time = 0;
    private SkeletonAnimation skeletonAnimation = null;
	/// <summary>
	/// Kills tweens on the sprite so none keep running on a destroyed object.
	/// </summary>
	private void OnDestroy()
    {
        sprite.DOKill();
    }

    /// <summary>
    /// Left empty, so hits add nothing here and the base shake and break steps are never run.
    /// </summary>
    protected override void AddHitNum()
    {
          
    }
}
