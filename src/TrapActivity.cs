/*
 * Trap base class whose behaviours are switched on in Awake by trapActivityType bit flags: a
 * navigation obstacle, a hittable BattleObject, and removal when the player touches it. Each hit
 * arrives at OnDamage and bumps curHitNum through AddHitNum. Subclasses override AddHitNum to
 * react once MaxHitNum is reached.
 */
using UnityEngine;
using PolyNav;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// 可动作的陷阱
/// </summary>
public class TrapActivity : TrapBase
{
	[SerializeField]
	protected int MaxHitNum = 0;
	//碰撞组件
	protected BattleObject battleObject;
	//伤害值
	[SerializeField]
	protected int damage = 0;

	protected int curHitNum = 0;

	[BitMask(typeof(TrapActivityType))]
	[SerializeField]
	public TrapActivityType trapActivityType = 0;
    [SerializeField]
    private Collider2D navCollider2D = null;//导航用碰撞体

    private void Awake()
	{ 
		Register();
	}

	//注册行为
	protected virtual void Register()
	{
		//导航
		if ((trapActivityType & TrapActivityType.Nav) != 0)
		{
			RegisterNav();
		}

		//受击
		if ((trapActivityType & TrapActivityType.Hit) != 0)
		{
			RegisterHit();
		}

        //被触发伤害
        if ((trapActivityType & TrapActivityType.TriggerDamage) != 0)
        {
            RegisterTrigger();
        }
    }

    //注册触发伤害
    protected virtual void RegisterTrigger()
    {
        // Only a Player-tagged collider whose parent Role passes the depth check sets it off.
        // keepOnTrigger makes the trap hide instead of being destroyed.
        var _observableTrigger2DTrigger = gameObject.AddComponent<ObservableTrigger2DTrigger>();
        _observableTrigger2DTrigger.OnTriggerEnter2DAsObservable().
            Subscribe(collider2D =>
            {
                if (collider2D.gameObject.tag != TagMgr.Player)
                {
                    return;
                }
                var _role = collider2D.GetComponentInParent<Role>();
                if (_role == null ||!CheckDepth(_role.transform))
                {
                    return;
                }
                if (keepOnTrigger)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Destroy(gameObject);
                }
            }).AddTo(gameObject);
    }
    
	protected virtual void RegisterNav()
	{
        if (navCollider2D == null)
            return;
        PolyNavObstacle.ShapeType _type = PolyNavObstacle.ShapeType.Polygon;
        // A BoxCollider2D becomes a box obstacle and any other collider a polygon. With no
        // navCollider2D, no obstacle is added.
        if ((navCollider2D as BoxCollider2D) != null)
        {
            _type = PolyNavObstacle.ShapeType.Box;
        }
        var _polyNavObstacle = navCollider2D.gameObject.AddComponent<PolyNavObstacle>();
        _polyNavObstacle.shapeType = _type;
    }

	protected virtual void RegisterHit()
	{
		if (battleObject == null)
		{
			battleObject = gameObject.AddComponent<BattleObject>();
			// The BattleObject starts with a zeroed value for every PropType and no camp.
			battleObject.Init(new float[GameUtils.GetEnumCount<PropType>()],null, CampType.NONE);
		}
	}

	// Sent by the trap's beaten FSM for each hit.
	protected virtual void OnDamage(DamageArgs obj)
	{
		AddHitNum();
	}

	protected virtual void AddHitNum()
	{
		curHitNum++;
	}

	public virtual void HitComplete()
	{
		
	}
}
