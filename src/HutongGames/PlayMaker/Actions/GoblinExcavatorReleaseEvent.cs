/*
 * Waits for the owner Avatar's "release" event and answers only the first one per state entry by
 * spawning two rockets above the owner. It then writes them into the "r" and "l" variables of the
 * owner's "skill" FSM, together with the release type, and sends that FSM "UseSkill". The handler
 * is attached to avatar.onEvent on entry and removed on exit, and the action never finishes on its
 * own once subscribed.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction/Avatar")]
    public class GoblinExcavatorReleaseEvent : ComponentAction<Avatar>
    {
        [RequiredField]
        [CheckForComponent(typeof(Avatar))]
        public FsmOwnerDefault gameObject;

        GameObject go;
        [RequiredField]
        public FsmGameObject rocket;

        public ExcavatorReleaseType type;

        bool isRelease;
        public override void OnEnter()
        {
            go = Fsm.GetOwnerDefaultTarget(gameObject);
       
            // If the target has no Avatar, the action finishes and logs an error without
            // subscribing.
            if (!UpdateCache(go))
            {
                Finish();
                UnityEngine.Debug.LogError("GoblinExcavatorReleaseEvent 参数错误");
                return;
            }
			// Reset on each entry; the first "release" event sets it, so one pair is spawned per entry.
			isRelease = false;
            avatar.onEvent += OnEvent;

        }


        public override void OnExit()
        {
            base.OnExit();
            avatar.onEvent -= OnEvent;
        }
        void OnEvent(Avatar.Event evt)
        {
            if (evt.name == "release")
            {
				if(isRelease)
				{
					return;
				}
				isRelease = true;
                var roll1 = GameObject.Instantiate(rocket.Value);
                var roll2 = GameObject.Instantiate(rocket.Value);

                roll1.transform.SetParent(Owner.transform, false);
                roll2.transform.SetParent(Owner.transform, false);
                // The pair sits 6.25 units up, mirrored by facing: LEFT puts roll1 at x -0.14 and
                // roll2 at 1.1, and any other facing swaps the signs.
                if (avatar.faceDirection == FaceDirection.LEFT)
                {
                    roll1.transform.localPosition = new UnityEngine.Vector3(-0.14f, 6.25f, 0);
                    roll2.transform.localPosition = new UnityEngine.Vector3(1.1f, 6.25f, 0);
                }
                else
                {
                    roll1.transform.localPosition = new UnityEngine.Vector3(0.14f, 6.25f, 0);
                    roll2.transform.localPosition = new UnityEngine.Vector3(-1.1f, 6.25f, 0);
                }
                // Each rocket's "item" child is activated, and its "item/item" renderer moves to
                // the Foreground layer at sorting order 1000.
                roll1.transform.Find("item").gameObject.SetActive(true);
                roll2.transform.Find("item").gameObject.SetActive(true);
                roll1.transform.Find("item/item").GetComponent<Renderer>().sortingLayerName = "Foreground";
                roll2.transform.Find("item/item").GetComponent<Renderer>().sortingLayerName = "Foreground";
                roll2.transform.Find("item/item").GetComponent<Renderer>().sortingOrder = 1000;
                roll1.transform.Find("item/item").GetComponent<Renderer>().sortingOrder = 1000;


                // 传入数据
                PlayMakerFSM fsmObj = PlayMakerFSM.FindFsmOnGameObject(go, "skill");
                if (fsmObj != null)
                {
                    // roll1 goes into "r" and roll2 into "l". Nothing is handed over if the target
                    // has no FSM named "skill".
                    fsmObj.Fsm.GetFsmGameObject("r").Value = roll1;
                    fsmObj.Fsm.GetFsmGameObject("l").Value = roll2;
                    fsmObj.Fsm.GetFsmEnum("type").Value = type;
                    fsmObj.SendEvent("UseSkill");
                }


            }
        }

    }
}
