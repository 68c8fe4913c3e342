/*
 * Sets the scene's MapArea to a chosen BoxCollider2D, or clears it when none is given, then
 * finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/scene")]
public class SceneLock : ComponentAction<GameScene>
{
    [RequiredField]
    [CheckForComponent(typeof(GameScene))]
    public FsmOwnerDefault gameObject;

    [CheckForComponent(typeof(BoxCollider2D))]
    [HutongGames.PlayMaker.Tooltip("为空则是默认范围")]
    public FsmGameObject BoxCollider2;
    
    public override void OnEnter()
    {
        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        if(!UpdateCache(go))
        {
            Finish();
            return ;
        }
        if(BoxCollider2.Value != null)
        {
            // An object without a BoxCollider2D makes GetComponent return null, which clears
            // MapArea the same way an empty field does.
            gameScene.MapArea = BoxCollider2.Value.GetComponent<BoxCollider2D>();
        }
        else
        {
            gameScene.MapArea = null;
        }
        
        Finish();
    }
	
}
