/*
 * Waits for the particle length measured once on entry from obj's hierarchy, adds frame time each
 * update, then sends finishEvent and finishes the action.
 */
using UnityEngine;
using HutongGames.PlayMaker;


/// <summary>
/// 粒子播放完成之后 触发事件
/// </summary>
[ActionCategory("MyAction")]
public class ParticlePlayCheck : FsmStateAction
{
    //检测的对象
    public FsmGameObject obj;

    public FsmEvent finishEvent;


    float timer;
    float totalTimer;
    public override void OnEnter()
    {
        base.OnEnter();
        timer = 0;
        // Measured only once on entry; a length of zero or less makes the event fire on the first
        // update.
        totalTimer = GameUtils.ParticleSystemLength(obj.Value.transform);
    }

    public override void OnUpdate()
    {
        timer += Time.deltaTime;

        if (timer >= totalTimer)
        {
            Fsm.Event(finishEvent);
            Finish();
        }
    }
}
