/*
 * Prepares a scene on entry. In debug mode with no hero yet, it first sets up a test scene. It
 * then fits the camera follower to the bounds of the current PolyNav2D's BoxCollider2D and stores
 * the camera in FSM variables. It needs a MainCamera-tagged object carrying CameraFollow, and FSM
 * variables named mainCamera and cameraFollow.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/scene")]
public class SceneInit : FsmStateAction
{
    public SceneInit()
	{
	}

	public override void OnEnter()
	{
        base.OnEnter();
        if(GameManager.Instance.isDebug 
                            && GameUtils.Hero == null)   
        {
			GameScene scene = Owner.GetComponent<GameScene>();

            Vector2 playerPos = Vector3.zero;
            // A zero defaultPos counts as unset, so the spawn point then comes from the scene's
            // SceneTestRunner.
            if(scene.defaultPos != Vector2.zero)
            {
                playerPos = scene.defaultPos;
            }
            else
            {
                playerPos = GameObject.FindObjectOfType<SceneTestRunner>().playerPos;
            }

            GameUtils.GetModule<LevelManager>().SetTestScene(scene,playerPos);
        }

        Player player = GameUtils.Hero;
        GameObject cameraGo = GameObject.FindWithTag("MainCamera");
        Camera cam = cameraGo.GetComponent<Camera>();
        CameraFollow camFollow = cameraGo.GetComponent<CameraFollow>();
        BoxCollider2D bound = PolyNav2D.current.GetComponent<BoxCollider2D>();


        //设置偏移量
        bound.offset += (Vector2)bound.transform.position;
        //采集点是以中点为基准的
        bound.transform.position = Vector3.zero;

        // With offset (3,1) and size (20,10), the bounds run from (-7,-4) to (13,6).
        Vector2 curDownLeft = bound.offset - bound.size/2;
        camFollow.Init(player.transform,cam,curDownLeft,curDownLeft + bound.size);
        camFollow.lookAheadPos = 0;
        Fsm.GetFsmGameObject("mainCamera").Value = cameraGo;
        Fsm.GetFsmGameObject("cameraFollow").Value = cameraGo;

        Finish();
    }
}
