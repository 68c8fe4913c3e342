using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

// Story, NPCs and the end of a run, in rooms built as in RunTests.
public class StoryTests : Rooms
{
    [Fact]
    public void ElderSavesHisUnlockAndLeavesTheCamp()
    {
        Start();
        Engine.RunFrames(5);
        // The camp's map info places the elder (npc 1, shown by default).
        var elder = GameObject.Find("Camp/Elder").GetComponent<StoryRole>();
        Assert.Equal(0, Singleton<SaveManager>.Instance.GetStoryNpcUnlockId(1));
        // His FSM starts group 4 (the secret told), whose line unlocks 4 when it has shown.
        PlayMakerGlobals.Instance.Variables.AddVariable(new FsmArray("monsters"));
        elder.StartNewTalk(4);
        Assert.Equal(0, Singleton<SaveManager>.Instance.GetStoryNpcUnlockId(1));
        Engine.RunFrames(50);
        Assert.Equal(4, Singleton<SaveManager>.Instance.GetStoryNpcUnlockId(1));
        // Unlocked, the elder is no longer placed in the camp.
        GameUtils.GetModule<LevelManager>().EnterCamp();
        Engine.RunFrames(5);
        Assert.NotNull(GameObject.Find("Camp/ChapterDoor"));
        Assert.Null(GameObject.Find("Camp/Elder"));
    }

    // An altar as a room holds it: pedestals whose index picks the drop id (CustomVars
    // ALTAR_SKILLS_DROPID 4, 5: fireball, ice spike), each with its base "DiZuo".
    const string Altar = @"
Altar position=0,-3,0
  + BoxCollider2D isTrigger=true size=0.1,0.1
  + Altar skillsTrans=@Skills
  Skills
    Fire position=-2,0,0
      + BoxCollider2D isTrigger=true
      DiZuo
    Ice position=2,0,0
      + BoxCollider2D isTrigger=true
      DiZuo
";

    [Fact]
    public void AltarDropsOneSkillOnce()
    {
        EnterChapter();
        var altar = Object.Instantiate(PrefabReader.Read(Altar, "Altar"));
        Engine.RunFrames(2);
        const string button = "GameManager/BattleUI/BattleView/NpcEventBtn";
        Walk(new Vector3(-2, -3, 0));
        Assert.True(GameObject.Find(button).activeSelf);
        Click(button);
        Engine.RunFrames(30);
        Assert.Single(GameUtils.Scene.GetComponentsInChildren<ItemBase>(), i => i.name.StartsWith("SkillItem"));
        // Taken, the altar closes: no pedestal offers its skill any more.
        Assert.False(GameObject.Find(button) != null && GameObject.Find(button).activeSelf);
        Walk(new Vector3(2, -3, 0));
        Assert.False(GameObject.Find(button) != null && GameObject.Find(button).activeSelf);
        Assert.All(altar.transform.Find("Skills").GetComponentsInChildren<Collider2D>(), c => Assert.False(c.enabled));
    }
}
