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
        var shown = GameObject.Find(button);
        Assert.True(shown.activeSelf);
        Click(button);
        Engine.RunFrames(30);
        Assert.Single(GameUtils.Scene.GetComponentsInChildren<ItemBase>(), i => i.name.StartsWith("SkillItem"));
        // Taken, the altar closes: no pedestal offers its skill any more. (The button itself may
        // show again for the dropped skill, wherever it lands.)
        Assert.All(altar.transform.Find("Skills").GetComponentsInChildren<Collider2D>(), c => Assert.False(c.enabled));
    }

    [Fact]
    public void SettlePanelEndsTheRunAndReturnsToTheCamp()
    {
        var levels = EnterChapter();
        var items = GameUtils.GetModule<ItemManager>();
        int crystals = items.GetItemEntity(10002)?.Count ?? 0;
        items.AddGeneralItem(CSV.item.getline("10002")); // into the run's pool
        GameUtils.Hero.gamingDataMgr.stasticsData.AttackTotal = 42;
        const string settle = "GameManager/BattleUI/SettlePanel/";
        // The chapter's end door asks "Leave this place?": no goes on with the run.
        GameUtils.BattleUi.ShowSwitchMapPanel(GlobalConfig.CampMapID);
        Assert.Equal(0f, Time.timeScale);
        Click("GameManager/ConfirmBox/Box/Cancel");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find(settle));
        // Yes shows the run's figures; its exit opens the talent screen, and closing that settles
        // the run (won: the pool reaches the bag) and goes back to the camp.
        GameUtils.BattleUi.ShowSwitchMapPanel(GlobalConfig.CampMapID);
        Click("GameManager/ConfirmBox/Box/Confirm");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("42", GameObject.Find(settle + "attackTotal").GetComponent<UnityEngine.UI.Text>().text);
        Click(settle + "ExitBtn");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find(settle));
        Assert.Equal(RoomType.Normal, levels.GetCurRoomInfo().SelfType);
        Click("GameManager/TalentUI/closeBtn");
        Engine.RunFrames(5);
        Assert.Null(GameObject.Find("GameManager/TalentUI"));
        Assert.Equal(RoomType.Camp, levels.GetCurRoomInfo().SelfType);
        Assert.NotNull(GameObject.Find("Camp/ChapterDoor"));
        Assert.Equal(crystals + 1, items.GetItemEntity(10002).Count);
        Assert.False(Singleton<SaveManager>.Instance.GetGamingStatus());
    }

    // A killing hit from the hero on the room's slime (its wave started). Its hit animation over,
    // the slime's graph goes on with its death (ContinueDeathAction): its "beaten" FSM gets
    // "Deadly" and gives the slime back to the pool.
    static void KillASlime()
    {
        EnemyBornMgr.InitCurSceneEnemy(GameManager.Instance.GetMapDic()["Room_1001"], "Room_1001");
        var slime = EnemyBornMgr.CurrentEnemies[0].enemies[0].obj.GetComponent<Monster>();
        slime.gameObject.SetActive(true);
        if (PlayMakerFSM.FindFsmOnGameObject(slime.gameObject, "beaten") == null)
        {
            var beaten = slime.gameObject.AddComponent<PlayMakerFSM>();
            beaten.FsmName = "beaten";
            beaten.Fsm.Variables.AddVariable(new FsmObject("damageArgs"));
            beaten.Fsm.AddState("Idle");
            beaten.Fsm.AddState("Dead", new GameObjectDespawn { despawnObj = new FsmOwnerDefault() });
            beaten.Fsm.AddGlobalTransition("Deadly", "Dead");
        }
        Engine.RunFrames(1);
        int damage = slime.battleObj.CurHp;
        bool crit = false, block = false;
        var skill = ScriptableObject.CreateInstance<AttackSkill>();
        BattleObject.GetDamages(ref damage, ref crit, slime.battleObj, new FsmObject(), GameUtils.HeroObj, skill,
            new AttackArgs { damage = damage }, ref block, 0);
        Assert.True(slime.IsDeath);
        slime.ContinueDeathAction();
        Engine.RunFrames(10);
        Assert.False(slime.gameObject.activeSelf);
    }

    [Fact]
    public void RingOfBattleHungerGivesMightOnEverySecondKill()
    {
        EnterChapter();
        // The Copper Ring's Battle Hunger: every second kill gives Might (buff 3, atk +5).
        GameUtils.GetModule<EquipManager>().ChangeSingleEquip(new EquipData("53001"), false);
        var hero = GameUtils.HeroObj;
        float atk = hero.GetProp(PropType.atk);
        KillASlime();
        Assert.Equal(atk, hero.GetProp(PropType.atk));
        KillASlime();
        Assert.Equal(atk + 5, hero.GetProp(PropType.atk));
        // Might wears off (5 s); the count starts anew: the third kill gives nothing, the fourth Might.
        Engine.RunFrames(400);
        Assert.Equal(atk, hero.GetProp(PropType.atk));
        KillASlime();
        Assert.Equal(atk, hero.GetProp(PropType.atk));
        KillASlime();
        Assert.Equal(atk + 5, hero.GetProp(PropType.atk));
    }

    // A guide FSM waiting in its first state, on the monitor action, for the event to go on.
    static Fsm Guide(FsmStateAction monitor, params string[] events)
    {
        var fsm = new GameObject("Guide").AddComponent<PlayMakerFSM>().Fsm;
        fsm.AddState("wait", monitor);
        foreach (var e in events)
        {
            fsm.AddState(e);
            fsm.AddTransition("wait", e, e);
        }
        return fsm;
    }

    [Fact]
    public void GuideMonitorsHearTheStandTheBuyButtonThePurchaseAndTheDrop()
    {
        EnterChapter();
        var goods = INpcTriggerType.t_GoodsTrigger;
        var near = Guide(new MonitorInteraction { iNpcTriggerType = new FsmEnum { Value = goods }, finishedEvent = FsmEvent.GetFsmEvent("near") }, "near");
        var altar = Guide(new MonitorInteraction { iNpcTriggerType = new FsmEnum { Value = INpcTriggerType.t_ItemTrigger }, finishedEvent = FsmEvent.GetFsmEvent("near") }, "near");
        var press = Guide(new MonitorInteraction { iNpcTriggerType = new FsmEnum { Value = goods }, IsButtonDown = true, finishedEvent = FsmEvent.GetFsmEvent("pressed") }, "pressed");
        var buy = Guide(new MonitorSellerBuy { YesEvent = FsmEvent.GetFsmEvent("yes"), NoEvent = FsmEvent.GetFsmEvent("no") }, "yes", "no");
        buy.AddTransition("no", "retry", "wait");
        var potion = new FsmGameObject();
        var drop = Guide(new MonitorDoDropItemAction { ItemId = new FsmInt[] { 20102, 4 }, ItemObj = potion, finishedEvent = FsmEvent.GetFsmEvent("dropped") }, "dropped");
        // Seller 1's first stand sells HP potions (item 4).
        Object.Instantiate(PrefabReader.Read(SellerPrefab("0,-3,0", "A position=5,0,0"), "Seller"));
        Engine.RunFrames(2);
        var coins = GameUtils.GetModule<ItemManager>().GetItemEntity(AssetType.COIN);
        coins.Count = 0;

        // At the stand, once its preview has opened, the buy button shows: only the goods monitor hears it.
        Walk(new Vector3(5, -3, 0), 20);
        Assert.Equal(("near", "wait", "wait"), (near.ActiveStateName, altar.ActiveStateName, press.ActiveStateName));
        // Pressed without the coins: nothing is bought, the preview closes.
        var button = GameObject.Find("GameManager/BattleUI/BattleView/NpcEventBtn");
        Click("GameManager/BattleUI/BattleView/NpcEventBtn");
        Assert.Equal(("pressed", "no", "wait"), (press.ActiveStateName, buy.ActiveStateName, drop.ActiveStateName));
        Assert.False(button.activeSelf);

        // Back at the stand with the coins: bought, the potion drops and the drop monitor holds it.
        coins.Count = 100;
        buy.Event("retry");
        Walk(Vector3.zero);
        Walk(new Vector3(5, -3, 0), 20);
        Click("GameManager/BattleUI/BattleView/NpcEventBtn");
        Assert.Equal(("yes", "dropped"), (buy.ActiveStateName, drop.ActiveStateName));
        Assert.True(coins.Count < 100);
        Assert.StartsWith(CSV.item.getline("4").dropPrefab, potion.Value.name);
    }
}
