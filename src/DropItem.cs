/*
 * On entry, looks up a Monster on the target object and, if it has a nonzero drop id, asks
 * ItemCollect to add that drop at the object's current world position. Objects without a Monster,
 * or with id zero, produce nothing.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction")]
public class DropItem : FsmStateAction
{
    //### START PUBLIC
    [RequiredField] public FsmOwnerDefault gameObject;

    //### END PUBLIC

    //-------------------------------------------------
    // 进入
    //-------------------------------------------------
    public override void OnEnter()
    {
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go != null)
        {
            var monster = go.GetComponent<Monster>();
            if (monster != null)
                if (monster.dropId != 0)
                    ItemCollect.AddDrop(monster.dropId, go.transform.position, true);
        }
    }
}
