/*
 * Marks a scene item as used in LevelManager, using the index stored in the target's PrefabConfig,
 * then finishes.
 */
using UnityEngine;
using System;
using HutongGames.PlayMaker;

public class SceneItemUsed : FsmStateAction
{
    [CheckForComponent(typeof(PrefabConfig))]
    [RequiredField]
    public FsmOwnerDefault gameObject;
    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        PrefabConfig config = go.GetComponent<PrefabConfig>();
        // Any exception from the lookup or the call is swallowed, so the action finishes either
        // way.
        try
        {
            GameUtils.GetModule<LevelManager>().SetSceneDynamicItemUsed(config.ItemStatus.Index);
        }
        catch(Exception)
        {

        }
        

        Finish();
    }
}
