/*
 * Deals a skill's damage to the player while the player's 2D collider touches this trap. Enter,
 * stay and exit events all run one handler, which drops jumping players, repeat hits when
 * OneDamage is set, trap-immune objects and hits refused by the battle object's interval check. It
 * then computes the damage and hands it to the player's "beaten" state machine as FSM variables
 * followed by the "beaten" event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class AttackTrap : MonoBehaviour
{
    public AttackSkill skill;

    public int skillDataIndex;

    public bool OneDamage;

    private float interval = 1f;

    private Collider2D m_Collider2D;

    private Transform m_transform;

    private List<PlayMakerFSM>_hitFsms = new List<PlayMakerFSM>();

    private void Start()
    {
        // Because stay and exit also call OnTrigger, a player standing in the trap keeps being
        // hit, limited only by the interval check.
        this.OnTriggerEnter2DAsObservable().Subscribe(OnTrigger).AddTo(gameObject);

        this.OnTriggerStay2DAsObservable().Subscribe(OnTrigger).AddTo(gameObject);

        this.OnTriggerExit2DAsObservable().Subscribe(OnTrigger).AddTo(gameObject);

        m_transform = transform;

        m_Collider2D = m_transform.GetComponent<Collider2D>();
    }

    private void OnTrigger(Collider2D collider2D)
    {
        if (collider2D.tag == TagMgr.Player && collider2D.gameObject.layer == LayersMgr.DefaultLayer)
        {
            PlayMakerFSM BeatenFsm = PlayMakerFSM.FindFsmOnGameObject(collider2D.gameObject, "beaten");

            if (BeatenFsm != null)
            {
                Role beaten = BeatenFsm.GetComponent<Role>();

                AttackArgs attack = skill.attacks[skillDataIndex];

                //跳跃状态的无敌帧判定移到攻击前面，让他生效
                if (beaten.JumpAttr.isJumping)
                {
                    return;
                }

                if (OneDamage)
                {
                    // With OneDamage a state machine is recorded on its first hit and later hits
                    // return here; this class never clears the list, so each target is hit once
                    // for the trap's lifetime. Jumping targets are not recorded, but trap-immune
                    // ones are, since that check comes later.
                    var _fsm = _hitFsms.Find(makerFsm => BeatenFsm == makerFsm);

                    if (_fsm==null)
                    {
                        _hitFsms.Add(BeatenFsm);
                    }
                    else
                    {
                        return;
                    }
                }

                BattleObject battleObj = collider2D.GetComponent<BattleObject>();

                if (battleObj != null && battleObj.trapImmune)
                {
                    return;
                }

                int damage = attack.damage;
                bool isCritical = false;
                bool isDodge = false;

                if (battleObj != null)
                {
                    // interval stays 1 in this class, so the check always runs; a false result
                    // from CheckInterval skips this contact.
                    if (interval > 0 && !battleObj.CheckInterval(skill, interval))
                    {
                        return;
                    }
                    // GetDamages rewrites damage, crit and dodge through ref, using the trap
                    // collider's center x; without a BattleObject the raw attack damage is used.
                    BattleObject.GetDamages(ref damage, ref isCritical, battleObj, null, null, skill, attack, ref isDodge, m_Collider2D.bounds.center.x);
                }

                if (damage > 0)
                {
                    Func<Bounds, Transform, Vector3> ClosestPoint = (bounds, go) =>
                    {
                        Vector3 point = bounds.ClosestPoint(go.position);
                        // The max of min.y and max.y is always max.y, so the hit point sits on the
                        // target's top edge, e.g. bounds from y 0 to 2 give y 2 at the x nearest
                        // the trap.
                        point.y = Mathf.Max(bounds.min.y, bounds.max.y);
                        return point;
                    };

                    var damageArgs = new DamageArgs(damage, attack.force, m_transform.position, ClosestPoint(collider2D.bounds, m_transform), FaceDirection.RIGHT, BeatenAnimation.Ordinary, BeatenType.Skill, skill.hitEffect, isCritical, isDodge);
                    // Both variables are written before SendEvent so the state entered on "beaten"
                    // can read them.
                    BeatenFsm.Fsm.GetFsmObject("damageArgs").Value = damageArgs;
                    BeatenFsm.Fsm.GetFsmObject("attackObject").Value = null;
                    BeatenFsm.SendEvent("beaten");
                }
            }
        }
    }
}
