/*
 * On entry, moves the owner's hit boxes to the not-detected layer, clears all its buffs and
 * finishes at once; a null owner just finishes.
 */
using HutongGames.PlayMaker;
[ActionCategory("MyAction")]
public class DisableHitBoxLayer : FsmStateAction
{

    //----------------------------------
    // 状态开始时
    //----------------------------------
    public override void OnEnter()
    {
        if (Owner != null)
        {
            Owner.GetComponent<Avatar>().SetHitBoxLayer(LayersMgr.NotDetected,TagMgr.Monsters);
            //清空Buff的目的是 靶子如果是不可移动 上一个Buff导致怪物无法移动 会使怪物卡住 死循环
            Owner.GetComponent<BattleObject>().ClearAllBuffs();
        }
        Finish();
    }
}
