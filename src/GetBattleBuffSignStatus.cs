/*
 * Checks the owner Role's battle object for buff signs in list order and sends the event paired
 * with the first sign present, or NoEvent if none match. It runs once on entry, or every frame
 * while the state is active when isUpdate is set.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;

[Tooltip("检测Buff状态")]
[ActionCategory("MyAction")]
public class GetBattleBuffSignStatus : FsmStateAction
{
    //### START PUBLIC
    [RequiredField] public FsmOwnerDefault gameObject;
    private Role role;
    [ObjectType(typeof(BuffSignType))]
    public FsmEnum[] GetTypes;
    public FsmEvent[] SendEvent;
    public FsmEvent NoEvent;
    public bool isUpdate;

    public override void Awake()
    {
        role = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Role>();
        if (role == null)
        {
            Finish();
            return;
        }
    }
    //-------------------------------------------------
    // 进入
    //-------------------------------------------------
    public override void OnEnter()
    {
        if (role == null)
        {
            // Looks up the Role again when Awake found none.
            role = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Role>();
        }
        if (role == null || role.battleObj == null)
        {
            Finish();
            return;
        }
        Call();
        if (!isUpdate)
        {
            Finish();
        }
    }

    public override void OnUpdate()
    {
        if (isUpdate)
        {
            Call();
        }
    }

    private void Call()
    {
        for (int i = 0; i < GetTypes.Length; i++)
        {
            BuffSignType type = (BuffSignType)GetTypes[i].Value;
            bool isHasSign = role.battleObj.HasSign(type);
            // A present sign whose event entry is missing or null is passed over, so the search
            // continues with later types. Example: types [A, B] and events [null, E]; if both
            // signs are present, E is sent.
            if (isHasSign && SendEvent.Length > i && SendEvent[i] != null)
            {
                Fsm.Event(SendEvent[i]);
                return;
            }
        }
        Fsm.Event(NoEvent);
    }
    //-------------------------------------------------
    // 退出状态
    //-------------------------------------------------
    public override void OnExit()
    {
        base.OnExit();
    }
}
