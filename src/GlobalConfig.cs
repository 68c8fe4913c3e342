/*
 * Static read-only constants shared across the game: skill and item ids, map ids, UI and atlas
 * names, shader paths, the player name, the scene name and level event keys.
 */
using UnityEngine;

public static class GlobalConfig {
    /// <summary>
    /// Five attack skill ids, 10001 to 10005.
    /// </summary>
    public static readonly int[] AttackIDs = new int[] {
        10001,
        10002,
        10003,
        10004,
        10005,
    };

    /// <summary>
    /// These are static readonly rather than const, so code that uses them reads the value at
    /// runtime instead of copying it when compiled.
    /// </summary>
    public static readonly int JumpAttackID = 10099;

    /// <summary>
    /// Map ids are strings, unlike the integer skill and item ids.
    /// </summary>
    public static readonly string CampMapID = "100";
    public static readonly string GuideMapID = "900";

    /// <summary>
    /// Same numeric value as AttackIDs[0], but a separate constant.
    /// </summary>
    public static readonly int KeyItemId = 10001;
    public static readonly int HpPotionId = 4;

    public static readonly string Key_PrefabPool = "PrefabPool";

    /// <summary>
    /// Maximum number of relives, stored as a plain value.
    /// </summary>
    public static readonly int ReliveMaxCount = 3;

    public static readonly string BattleUI = "BattleUI";
    public static readonly string TipsUI = "TipsUI";
    public static readonly string InitialScreen = "InitialScreen";
    public static readonly string LoadingScreen = "LoadingScreen";
    public static readonly string PauseUI = "PauseUI";
    public static readonly string DebugUI = "DebugUI";
    public static readonly string EquipShowUI = "EquipShowUI";
    
    //备战
    public static readonly string SkillView = "SkillView";
    public static readonly string MagicView = "MagicView";
    public static readonly string BlueprintView = "BlueprintView";// 血瓶图
    public static readonly string SkillUI = "SkillUI";
    public static readonly string TalentUI = "TalentUI";
    public static readonly string SpriteUI = "SpriteUI";
    public static readonly string SpriteView = "SpriteView";
    public static readonly string ConfirmBox = "ConfirmBox";
    public static readonly string StoryUI = "StoryUI";
    public static readonly string SwitchSceneUI = "SwitchSceneUI";
    public static readonly string SubmitUI = "SubmitUI";

    public static readonly string Atlas_Skin_Weapon = "Skin_Weapon";
    public static readonly string Atlas_Icon_Item = "Icon_Item";
    public static readonly string Atlas_Icon_Equip = "Icon_Equip";
    public static readonly string Atlas_Icon_Skill = "Icon_Skill";
    public static readonly string Atlas_Icon_Devil = "Icon_Devil";
    public static readonly string Atlas_Icon_Talent = "Icon_Talent";
    public static readonly string Atlas_Icon_Boss = "Icon_Boss";
    

    //Shader 渐变闪烁
    public static readonly string ShaderFlowlight = "UI/Unlit/Flowlight";
    public static readonly string ShaderSkeletonFill = "Spine/Skeleton Fill";

    public static readonly string PlayerName = "沃克";

    public static readonly string Scene_Game = "game";

    /// <summary>
    /// 打点用
    /// </summary>
    public static readonly string leveluse = "leveluse";
    /// <summary>
    /// Status values used together with the leveluse key.
    /// </summary>
    public static readonly string level_begin = "begin";
    public static readonly string level_completed = "completed";
    public static readonly string level_failed = "failed";
    public static readonly string level_cancel = "cancel";

}
