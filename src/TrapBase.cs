/*
 * Shared trap base providing guarded self-destruction and the filters subclasses apply before
 * hurting a role: camp mask, feet layer and depth range.
 */
using UnityEngine;
using PolyNav;
using UniRx;

public class TrapBase : MonoBehaviour, ITrap
{
	[Tooltip("是否依靠触发器，如果依赖(true)本身不能触发")]
	[SerializeField]
	public bool dependTrigger = false;
    protected bool isRun;
	public bool keepOnTrigger;
	public float upDepth = 0;
	public float downDepth = 0;
	private bool isDestroy = false;
	[SerializeField]
	public bool isJump = false;
	[BitMask(typeof(CampType))]
	[SerializeField]
	public CampType targatType = CampType.PLAYER | CampType.FRIENDLYARMY;

	public virtual void Destroy()
	{
		// isDestroy makes repeated calls, such as from a group trigger and an animation end,
		// destroy the object only once.
		if (!isDestroy)
		{
			Object.Destroy(gameObject);
		}
		isDestroy = true;
	}

	/// <summary>
	/// A trap's hit: the role loses damage HP and plays its hit reaction, unless traps cannot hurt it.
	/// </summary>
	protected void Hurt(Role role, int damage)
	{
		if (role.battleObj.trapImmune) return;
		role.battleObj.CurHp -= damage;
		role.battleObj.SendDamage(damage, BeatenType.Skill);
	}

	public virtual bool IsRoleTarget(Role role)
	{
		// The role's camp must share a bit with targatType. The default PLAYER | FRIENDLYARMY
		// accepts a role of either camp.
		if (role == null || (targatType & role.roleCamp) == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 检测跳跃层问题
	/// </summary>
	public virtual bool CheckJumpLayer(GameObject go)
	{
		// Non-jump traps react only to RoleFeetLayer colliders, and jump traps only to
		// RoleJumpFeetLayer ones.
		if (!isJump && go.layer == LayersMgr.RoleFeetLayer)
		{
			return true;
		}
		else if (isJump && go.layer == LayersMgr.RoleJumpFeetLayer)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 检测深度问题
	/// </summary>
	public virtual bool CheckDepth(Transform target)
	{
		return UnityExtend.CheckDepth(transform,target.transform,upDepth,downDepth);
	}

	public virtual void Trigger()
	{
		
	}
}
