/*
 * Remembers the BattleObject sent through this GameObject's "AttackObject" event. When destroyed,
 * it fires DevilManager's BreakThing trigger if that attacker's role is a Player.
 */
using UnityEngine;

public class BreakableObject : MonoBehaviour {
    BattleObject m_attackObj = null;
    public bool penetrable;
    void Awake()
    {
        vp_TargetEvent<object>.Register(gameObject, "AttackObject", SetObject);
    }

    void SetObject(object _obj)
    {
        m_attackObj = (BattleObject)_obj;
    }

    void OnDestroy()
    {
        if (m_attackObj != null)
        {
            var _role = m_attackObj.role;
            if (_role != null && _role is Player)
            {
                GameUtils.GetModule<DevilManager>().TryTrigger(DevilTriggerType.BreakThing);
            }
        }
        vp_TargetEvent<object>.Unregister(gameObject, "AttackObject", SetObject);
    }
}
