/*
 * Contact-damage trap on a child named SpriteRenderer. A role entering it that passes the layer,
 * target and depth checks and is tagged Player takes damage. If isDestroy is set, the trap then
 * removes itself. isRun is set in Start, so no Trigger call is needed to arm it.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class TrapTIEJILI : TrapBase
{
    public int damage = 5;

    public bool isDestroy = true;

    void Start()
    {
        isRun = true;
        // Find only looks for a direct child with this exact name and returns null otherwise. The
        // child needs a trigger Collider2D for the enter events.
        var sprite = transform.Find("SpriteRenderer");
        var trigger = sprite.gameObject.AddComponent<ObservableTrigger2DTrigger>();
        trigger.OnTriggerEnter2DAsObservable()
            .Subscribe(collider2D =>
            {
                if (!CheckJumpLayer(collider2D.gameObject)) return;
                var role = collider2D.GetComponentInParent<Role>();
                if (!IsRoleTarget(role)) return;
                if (!CheckDepth(role.transform)) return;
                if (role.tag != TagMgr.Player) return;
                Hurt(role, damage);
                if (isDestroy)
                {
                    // With keepOnTrigger, the object is only deactivated, so it can be enabled
                    // again. Otherwise it is destroyed after its first hit on the player.
                    if (keepOnTrigger)
                    {
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
            })
            .AddTo(gameObject);
    }
}
