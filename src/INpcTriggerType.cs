/// <summary>
/// NPC trigger kinds with explicit consecutive values 0–11, so each stored number maps to exactly
/// one member.
/// </summary>
public enum INpcTriggerType
{
    t_ItemTrigger=0,
    t_SkillUITrigger=1,
    t_OpenUIInfo = 2,
    t_StartStoryInfo = 3,
    t_GoodsTrigger = 4,
    t_TalkInfo=5,
    t_EquipTrigger=6,
    t_SkillTrigger=7,
    t_MagicTrigger=8,
    t_SpriteTrigger=9,
    t_BlueprintTrigger=10,
    t_NpcDalogue=11,
}
