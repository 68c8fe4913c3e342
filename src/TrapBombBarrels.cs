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
    /// On the hit that reaches MaxHitNum the barrel waits time seconds, then explodes once: the
    /// explosion sprite shows, every target role standing in boxCollider2D is hurt, and the barrel
    /// goes when the sprite has faded.
    /// </summary>
    protected override void AddHitNum()
    {
        base.AddHitNum();
        if (curHitNum < MaxHitNum || isRun) return;
        isRun = true;
        Observable.Timer(System.TimeSpan.FromSeconds(time)).Subscribe(_ =>
        {
            sprite.gameObject.SetActive(true);
            OverlapCollider overlap = boxCollider2D.OverlapColliderTrap();
            for (int i = 0; i < overlap.num; i++)
            {
                if (!CheckJumpLayer(overlap.result[i].gameObject)) continue;
                var role = overlap.result[i].GetComponentInParent<Role>();
                if (!IsRoleTarget(role) || !CheckDepth(role.transform)) continue;
                Hurt(role, damage);
            }
            sprite.DOFade(0, 0.5f).OnComplete(() => Destroy());
        }).AddTo(gameObject);
    }
}
