/*
 * Waits for an NPC-related interaction while the state is active and sends the finished event when
 * the trigger's concrete type matches the selected trigger kind. Entry subscribes to one of two
 * global events, chosen by IsButtonDown, and exit unsubscribes from the same one. Both routes end
 * in one dispatcher, which tests the trigger against each known type in turn. For UI-opening and
 * story triggers, Content must also match.
 */
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
///     监听NPC交互
/// </summary>
[ActionCategory("MyAction/Guide/")]
public class MonitorInteraction : FsmStateAction
{
    [ObjectType(typeof (INpcTriggerType))]
    public FsmEnum iNpcTriggerType;

    /// <summary>
    /// Compared only for UI-opening and story triggers; ignored for every other kind.
    /// </summary>
    public FsmString Content;
    public FsmEvent finishedEvent;
    /// <summary>
    /// Selects which global event is monitored; it must keep its value while the state is active,
    /// or OnExit unregisters the other event.
    /// </summary>
    public FsmBool IsButtonDown = false;

    /// Reset

    public override void Reset()
    {
        base.Reset();
        finishedEvent = null;
    }

    /// 退出状态

    public override void OnExit()
    {
        base.OnExit();
        if (IsButtonDown.Value)
        {
            vp_GlobalEvent<INpcTrigger>.Unregister("MonitorInteractionButton", Interaction);
        }
        else
        {
            vp_GlobalEvent<INpcTrigger, NpcBtnDisplayType>.Unregister("MonitorInteraction", Interaction);
        }
    }

    /// 进入

    public override void OnEnter()
    {
        base.OnEnter();
        if (IsButtonDown.Value)
        {
            vp_GlobalEvent<INpcTrigger>.Register("MonitorInteractionButton", Interaction);
        }
        else
        {
            vp_GlobalEvent<INpcTrigger, NpcBtnDisplayType>.Register("MonitorInteraction", Interaction);
        }
    }

    /// <summary>
    /// The button event carries no display type, so it is forwarded as Talk; the dispatcher does
    /// not read the type.
    /// </summary>
    public void Interaction(INpcTrigger trigger)
    {
        Interaction(trigger, NpcBtnDisplayType.Talk);
    }

    /// <summary>
    /// Type tests run in order and the first match decides; a trigger matching none of them is
    /// ignored. Each branch fires only if the configured kind equals that branch's kind, so a
    /// mismatched kind stays silent.
    /// </summary>
    public void Interaction(INpcTrigger trigger, NpcBtnDisplayType type)
    {
        //祭坛
        if (trigger is Altar.ItemTrigger)
        {
            if ((INpcTriggerType) iNpcTriggerType.Value == INpcTriggerType.t_ItemTrigger)
            {
                // Without a finished event, a matching trigger does nothing.
                if (finishedEvent != null) Fsm.Event(finishedEvent);
            }
        }
        //点击祭坛技能
        else if (trigger is Altar.SkillUITrigger)
        {
            if ((INpcTriggerType) iNpcTriggerType.Value == INpcTriggerType.t_SkillUITrigger)
            {
                if (finishedEvent != null) Fsm.Event(finishedEvent);
            }
        }
        //如果是打开界面
        else if (trigger is Npc.OpenUIInfo)
        {
            if ((INpcTriggerType) iNpcTriggerType.Value == INpcTriggerType.t_OpenUIInfo)
            {
                if (finishedEvent != null)
                {
                    // The opened UI's name must equal Content exactly.
                    if (((Npc.OpenUIInfo) trigger).uiName == Content.Value)
                        Fsm.Event(finishedEvent);
                }
            }
        }
        //如果是NPC对话
        else if (trigger is Npc.StartStoryInfo)
        {
            if ((INpcTriggerType) iNpcTriggerType.Value == INpcTriggerType.t_StartStoryInfo)
            {
                if (finishedEvent != null)
                {
                    var info = (Npc.StartStoryInfo)trigger;
                    // Content must equal the StringTool.toString results for the story id and the
                    // default talk id joined with no separator. Example: if they yield "12" and
                    // "3", Content must be "123".
                    if (Content.Value == StringTool.toString(info.story.id) + StringTool.toString(info.story.defaultTalkId))
                        Fsm.Event(finishedEvent);
                }
            }
        }
        // 如果是商店点击交易
        else if (trigger is Goods.GoodsTrigger)
        {
            if ((INpcTriggerType) iNpcTriggerType.Value == INpcTriggerType.t_GoodsTrigger)
            {
                if (finishedEvent != null) Fsm.Event(finishedEvent);
            }
        }
        else if (trigger is Npc.TalkInfo)
        {
            if ((INpcTriggerType) iNpcTriggerType.Value == INpcTriggerType.t_TalkInfo)
            {
                if (finishedEvent != null) Fsm.Event(finishedEvent);
            }
        }
        else if (trigger is EquipTrigger)
        {
            if ((INpcTriggerType) iNpcTriggerType.Value == INpcTriggerType.t_EquipTrigger)
            {
                if (finishedEvent != null) Fsm.Event(finishedEvent);
            }
        }
        else if (trigger is SkillTrigger)
        {
            if ((INpcTriggerType) iNpcTriggerType.Value == INpcTriggerType.t_SkillTrigger)
            {
                if (finishedEvent != null) Fsm.Event(finishedEvent);
            }
        }
        else if (trigger is MagicTrigger)
        {
            if ((INpcTriggerType)iNpcTriggerType.Value == INpcTriggerType.t_MagicTrigger)
            {
                if (finishedEvent != null) Fsm.Event(finishedEvent);
            }
        }
        else if (trigger is SpriteTrigger)
        {
            if ((INpcTriggerType)iNpcTriggerType.Value == INpcTriggerType.t_SpriteTrigger)
            {
                if (finishedEvent != null) Fsm.Event(finishedEvent);
            }
        }
        else if (trigger is BlueprintTrigger)
        {
            if ((INpcTriggerType)iNpcTriggerType.Value == INpcTriggerType.t_BlueprintTrigger)
            {
                if (finishedEvent != null) Fsm.Event(finishedEvent);
            }
        }
		// 对话
        else if (trigger is NpcDalogue)
        {
            if ((INpcTriggerType)iNpcTriggerType.Value == INpcTriggerType.t_NpcDalogue)
            {
                if (finishedEvent != null) Fsm.Event(finishedEvent);
            }
        }
    }
}
