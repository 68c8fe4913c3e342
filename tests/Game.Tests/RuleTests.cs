using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Rules the gameplay rests on, across the parts: buffs, avatar events, pools and statistics, the
// PlayMaker actions' inputs, traps, the battle screen, panels and tables, NPCs and the floor map.
public class RuleTests : World
{
    readonly List<string> exceptions = new List<string>();
    readonly List<string> logs = new List<string>();

    public RuleTests() { Debug.Logged += OnLog; }

    void OnLog(string type, string text) { (type == "Exception" ? exceptions : logs).Add(text); }

    public override void Dispose()
    {
        Debug.Logged -= OnLog;
        base.Dispose();
    }

    // A fighter as its prefab holds it: Role, Avatar on a Spine skeleton; Role.Init adds the battle parts.
    static Role MakeRole(string name, CampType camp)
    {
        var go = new GameObject(name);
        go.AddComponent<SkeletonAnimation>();
        var role = go.AddComponent<Role>();
        role.avatar = go.AddComponent<Avatar>();
        role.boneAttachments = new Role.BoneAttachment[0];
        role.roleCamp = camp;
        var props = new float[GameUtils.GetEnumCount<PropType>()];
        props[(int)PropType.hp] = 100;
        props[(int)PropType.atk] = 10;
        role.Init(props);
        return role;
    }

    [Fact]
    public void EndedBuffsGiveBackTheirStatsAndSigns()
    {
        // The guard potion (magic 81007) adds 2 to the stat changes of poison buffs 2, 4 and 6.
        DataManager.SetKey("magics", JsonArrayHelper.arrayToJson(new[] { "81007" }));
        StartGame();
        var role = MakeRole("Monster", CampType.MONSTER);
        role.battleObj.AddBuff(2); // Poison: interval, 3 s, sign Poison
        role.battleObj.AddBuff(6); // Venom: sustained, 5 s, atk -3, sign Poison
        Assert.Equal(9, role.battleObj.GetProp(PropType.atk));
        Assert.True(role.battleObj.HasSign(BuffSignType.Poison));
        // Poison ends first; Venom still holds the sign.
        Engine.RunFrames(100);
        Assert.Single(role.battleBuff.Buffs);
        Assert.True(role.battleObj.HasSign(BuffSignType.Poison));
        Engine.RunFrames(100);
        Assert.Empty(role.battleBuff.Buffs);
        Assert.Equal(10, role.battleObj.GetProp(PropType.atk));
        Assert.False(role.battleObj.HasSign(BuffSignType.Poison));
    }

    [Fact]
    public void AvatarEventsStepOncePerEventAndBreakOnce()
    {
        // The hero's skeleton with an attacher: two "fx" events of the attack show two effects, then one.
        var go = new GameObject("Hero");
        go.SetActive(false);
        var skel = go.AddComponent<SkeletonAnimation>();
        var avatar = go.AddComponent<Avatar>();
        var attacher = go.AddComponent<AvatarAttacher>();
        AvatarAttacher.AttachInfo.Event Fx(params string[] names) => new AvatarAttacher.AttachInfo.Event
        {
            attachments = names.Select(n => new AvatarAttacher.AttachInfo.Attachment { boneName = "hand", attachment = new GameObject(n) }).ToArray()
        };
        attacher.avatar = avatar;
        attacher.evtName = "fx";
        attacher.attachments = new[] { new AvatarAttacher.AttachInfo { aniName = "attack", events = new[] { Fx("slash", "spark"), Fx("wave") } } };
        // Its FSM: the break action's event leaves for idle; a second one would go on to stale.
        var fsm = go.AddComponent<PlayMakerFSM>().Fsm;
        var skill = ScriptableObject.CreateInstance<AttackSkill>();
        skill.breaks = new BreakArgs[0];
        fsm.AddState("attack", new AvatarBreakEvent { gameObject = new FsmOwnerDefault(), breakEvent = FsmEvent.GetFsmEvent("break"), skill = skill });
        fsm.AddState("idle");
        fsm.AddState("stale");
        fsm.AddTransition("attack", "break", "idle");
        fsm.AddTransition("idle", "break", "stale");
        go.SetActive(true);
        Engine.RunFrames(1);

        skel.timeScale = 0; // the attack starts but holds until the events are sent
        avatar.Play("attack", false, false, 0);
        Engine.RunFrames(1);
        skel.AnimationState.FireEvent(0, "fx");
        skel.AnimationState.FireEvent(0, "fx");
        Assert.NotNull(avatar.GetOrCreateBone("hand").Find("wave(Clone)"));

        skel.AnimationState.FireEvent(0, "break");
        skel.timeScale = 1;
        Engine.RunFrames(1);
        Assert.Equal("idle", fsm.ActiveStateName);
    }

    [Fact]
    public void PoolUnitsStatisticsAndUnownedCurrencyCountRight()
    {
        StartGame();
        var items = GameUtils.GetModule<ItemManager>();
        // 5 crystals in the bag and 2 in this run's pool: spending 3 takes the 2 and one from the bag.
        items.AddItemCount(10002, 5);
        Singleton<SaveManager>.Instance.SaveTempItemList(new List<int> { 10002, 10002 });
        items.GetStoredTempListData();
        Assert.Equal(4, items.DeductItem(10002, 3));

        // Two finished runs: the totals add up, the bests keep the shorter time and the more kills.
        new StasticsData { PlayTime = 100, KillCount = 3 }.OnLevelFinished(LevelFinishedType.Win);
        new StasticsData { PlayTime = 80, KillCount = 2 }.OnLevelFinished(LevelFinishedType.Win);
        Assert.Equal(180, StasticsData.GetTotalStastics().PlayTime);
        Assert.Equal(80, StasticsData.GetBestStastics().PlayTime);
        Assert.Equal(3, StasticsData.GetBestStastics().KillCount);

        // A stand priced in soul stones, which the player never had: the purchase is refused.
        Assert.Null(items.GetItemEntity(10001));
        bool? bought = null;
        vp_GlobalEvent<bool>.Register("MonitorSellerBuy", b => bought = b);
        var stand = new GameObject("Goods").AddComponent<Goods>();
        var goods = new CSV.goods.line { costItemId = 10001, itemId = 4, count = 1 };
        new Goods.GoodsTrigger { go = stand, goodsInfo = goods, price = 1 }.Trigger();
        Assert.False(bought);

        // Energy (kept in proportion) taken out of the bag leaves the reserve index too: the death
        // screen's energy loss no longer looks it up in the bag.
        items.RemoveItem(3);
        Assert.Equal(0, items.GetEnergyLossNum());
    }

    // An FSM on go whose first state runs the actions; FINISHED leads to "done".
    static Fsm RunState(GameObject go, string name, params FsmStateAction[] actions)
    {
        var pm = go.AddComponent<PlayMakerFSM>();
        pm.FsmName = name;
        pm.Fsm.AddState("run", actions);
        pm.Fsm.AddState("done");
        pm.Fsm.AddTransition("run", "FINISHED", "done");
        return pm.Fsm;
    }

    [Fact]
    public void ActionsUseTheirInputsAndStopAtFinish()
    {
        // A role whose battle parts are not set up yet: both actions finish without reading them.
        var goblin = new GameObject("Goblin");
        goblin.AddComponent<Role>();
        var saved = new FsmInt { Value = -1 };
        var status = RunState(goblin, "main", new UpdateBattleObject { gameObject = new FsmOwnerDefault(), propertyType = "atk", saveValue = saved },
            new UpdateBattleStatus { gameObject = new FsmOwnerDefault() });

        // GetDirection faces its target, and the pos input once the target is gone.
        var target = new GameObject("Target");
        target.transform.position = new Vector3(-5, 0, 0);
        var dir = new FsmEnum { Value = FaceDirection.Not };
        RunState(new GameObject("Bat"), "main", new GetDirection { gameObject = new FsmOwnerDefault(), target = new FsmGameObject { Value = target },
            pos = new FsmVector3 { Value = new Vector3(10, 0, 0) }, directionValue = dir, isUpdate = true });

        // An attack box set to the skill's second attack touches a hero's hit box.
        var skill = ScriptableObject.CreateInstance<AttackSkill>();
        skill.attacks = new[] { new AttackArgs { damage = 1 }, new AttackArgs { damage = 7 } };
        var box = new GameObject("AttackBox");
        box.AddComponent<BoxCollider2D>().isTrigger = true;
        RunState(box, "attack", new AttackTrigger2dEvent { gameObject = new FsmOwnerDefault(), trigger = Trigger2DType.OnTriggerEnter2D,
            collideTags = new FsmString[] { "Player" }, collideLayers = new FsmInt[] { 0 }, faceDirection = new FsmEnum { Value = FaceDirection.LEFT },
            battleObj = new FsmObject(), findFsmName = "beaten", skillDataIndex = 1, skill = skill });
        var hero = new GameObject("Hero") { tag = "Player" };
        hero.AddComponent<BoxCollider2D>();
        var beaten = RunState(hero, "beaten");
        beaten.Variables.AddVariable(new FsmObject("damageArgs"));
        beaten.Variables.AddVariable(new FsmObject("attackObject"));

        // A fighter reads its facing once, sets a template on a new FSM and weighs a value by its
        // attack (100 / 1.01); an arrow with no object to watch leaves at once.
        var orc = MakeRole("Orc", CampType.MONSTER);
        var facing = new FsmEnum { Value = FaceDirection.Not };
        var weighed = new FsmFloat();
        var steps = RunState(orc.gameObject, "steps", new GetSkeletonAnimationDirection { gameObject = new FsmOwnerDefault(), setDirectionValue = facing },
            new SetFsmTemplate { target = new FsmOwnerDefault(), template = ScriptableObject.CreateInstance<FsmTemplate>(), tempName = "ai" },
            new UpdatePropBattleObject { gameObject = new FsmOwnerDefault(), initValue = 100, propType = PropType.hp, basicPropType = PropType.atk, saveValue = weighed });
        var arrow = RunState(new GameObject("Arrow"), "arrow", new TriggerArraydEvent { gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject } });

        Engine.RunFrames(2);
        Assert.Empty(exceptions);
        Assert.Equal("done", status.ActiveStateName);
        Assert.Equal(("done", "done"), (steps.ActiveStateName, arrow.ActiveStateName));
        Assert.Equal(FaceDirection.RIGHT, facing.Value);
        Assert.Equal(100 / 1.01f, weighed.Value, 3);
        Assert.Equal(-1, saved.Value);
        Assert.Equal(FaceDirection.RIGHT, dir.Value);
        Assert.Equal(7, ((DamageArgs)beaten.GetFsmObject("damageArgs").Value).damage);
        Object.Destroy(target);
        Engine.RunFrames(2);
        Assert.Equal(FaceDirection.LEFT, dir.Value);
    }

    [Fact]
    public void TrapsHitTheHeroAndBreakAsTheirRulesSay()
    {
        // The hero, facing left with its block point, blocking, with its beaten FSM.
        var hero = MakeRole("Hero", CampType.PLAYER);
        hero.tag = TagMgr.Player;
        hero.gameObject.AddComponent<BoxCollider2D>();
        hero.avatar.blockPoint = new GameObject("BlockPoint").transform;
        hero.avatar.blockPoint.SetParent(hero.transform, false);
        hero.avatar.blockPoint.localPosition = new Vector3(-0.5f, 0, 0);
        hero.battleObj.canBlock = true;
        var beaten = RunState(hero.gameObject, "beaten");
        beaten.Variables.AddVariable(new FsmObject("damageArgs"));
        beaten.Variables.AddVariable(new FsmObject("attackObject"));

        // Spikes on the hero's left (the side it blocks) and a group trigger over a list with an empty slot.
        var skill = ScriptableObject.CreateInstance<AttackSkill>();
        skill.attacks = new[] { new AttackArgs { damage = 5 } };
        var spikes = new GameObject("Spikes");
        spikes.transform.position = new Vector3(-1, 0, 0);
        spikes.AddComponent<BoxCollider2D>().isTrigger = true;
        spikes.AddComponent<AttackTrap>().skill = skill;
        var stone = new GameObject("Stone").AddComponent<TrapBase>();
        var group = new GameObject("Group");
        group.AddComponent<BoxCollider2D>().isTrigger = true;
        var groupTrigger = group.AddComponent<TrapGroupTrigger>();
        groupTrigger.traps = new GameObject[] { null, stone.gameObject };
        groupTrigger.trapTriggerType = TrapTriggerType.Destroy;

        // A barrel that breaks on its second hit; its beaten FSM hands each hit on as the message OnDamage.
        var barrel = Object.Instantiate(PrefabReader.Read(@"Barrel
  + SkeletonAnimation
  + TrapBarrels MaxHitNum=2 trapActivityType=Hit skeletonAnimation=@.:SkeletonAnimation sprite=@Sprite:SpriteRenderer
  Sprite
    + SpriteRenderer", "Barrel"));
        barrel.transform.position = new Vector3(50, 0, 0);
        var hit = new DamageArgs(3, 0, Vector3.zero, Vector3.zero, FaceDirection.LEFT, BeatenAnimation.Ordinary, BeatenType.Skill);

        Engine.RunFrames(2);
        Assert.Empty(exceptions);
        Assert.Equal(5, ((DamageArgs)beaten.GetFsmObject("damageArgs").Value).damage);
        Assert.True(stone == null);
        barrel.SendMessage("OnDamage", hit);
        Engine.RunFrames(2);
        Assert.True(barrel != null);
        barrel.SendMessage("OnDamage", hit);
        Engine.RunFrames(2);
        Assert.True(barrel == null);
    }

    // A trap that counts the calls it gets.
    class CountingTrap : TrapBase { public int calls; public override void Trigger() { calls++; } }

    [Fact]
    public void TrapTriggerCallsEachListedTrapOnce()
    {
        // A trigger whose list holds an object with a trap of its own and another on its child.
        var net = new GameObject("Net");
        var own = net.AddComponent<CountingTrap>();
        var spring = new GameObject("Spring");
        spring.transform.SetParent(net.transform);
        var inner = spring.AddComponent<CountingTrap>();
        var plate = new GameObject("Plate");
        plate.AddComponent<BoxCollider2D>().isTrigger = true;
        plate.AddComponent<TrapTrigger>().gameObjects = new[] { net };
        Engine.RunFrames(1);
        new GameObject("Hero").AddComponent<BoxCollider2D>();
        Engine.RunFrames(2);
        Assert.Equal(1, own.calls);
        Assert.Equal(1, inner.calls);
    }

    [Fact]
    public void BattleScreenUsesOnePotionPerClickAndShowsWhatWasPickedUp()
    {
        StartGame();
        var ui = GameUtils.BattleUi;
        var items = GameUtils.GetModule<ItemManager>();

        // The potion slots are refreshed twice, then one click on the potion asks for one use.
        GameUtils.Hero.battleObj.CurHp = 1;
        items.SetItemCount(GlobalConfig.HpPotionId, 2);
        int uses = 0;
        vp_GlobalEvent<int, System.Action<bool>>.Register("OnUseItem", (slot, done) => uses++);
        GameMessageBroker.Publish(GameEventType.ChangeBattleItemNum);
        GameMessageBroker.Publish(GameEventType.ChangeBattleItemNum);
        Click("GameManager/BattleUI/BattleView/UseItemBg/HpPotion/Icon");
        Assert.Equal(1, uses);

        // Picked-up diamonds land on the diamond counter; the energy counter is left alone.
        var diamonds = items.GetItemEntity(AssetType.DIAMOND);
        string energy = ui.enegy.GetComponentInChildren<Text>().text;
        ui.OnPickupItem(new PickupInfo(diamonds, 5, Vector2.zero));
        Engine.RunFrames(60);
        Assert.Equal(diamonds.Count.ToString(), ui.diamond.GetComponentInChildren<Text>().text);
        Assert.Equal(energy, ui.enegy.GetComponentInChildren<Text>().text);

        // A boss whose table row has no icon keeps the bar's icon.
        var boss = new GameObject("Goblin").AddComponent<Monster>();
        boss.monsterData = CSV.monster.getline("1002");
        boss.battleObj = boss.gameObject.AddComponent<BattleObject>();
        boss.battleObj.Init(new float[GameUtils.GetEnumCount<PropType>()]);
        var icon = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        ui.BossHpBarP.GetComponent<BossStaus>().BossIcon.sprite = icon;
        ui.ShowBossUi(boss);
        Assert.Same(icon, ui.BossHpBarP.GetComponent<BossStaus>().BossIcon.sprite);
    }

    [Fact]
    public void TriggeredBuffForAllEnemiesLandsOnTheEnemies()
    {
        StartGame();
        // The camp room: its scene (under the main camera) and one goblin in the room's monster list.
        new GameObject("Main Camera") { tag = "MainCamera" };
        var scene = new GameObject("Camp").AddComponent<GameScene>();
        var levels = GameUtils.GetModule<LevelManager>();
        levels.SetGameScene(scene, scene.Init(DoorPos.LeftMiddle, new RoomInfo(RoomType.Camp, 1)));
        var goblin = MakeRole("Goblin", CampType.MONSTER);
        PlayMakerGlobals.Instance.Variables.AddVariable(new FsmArray("monsters") { Values = new object[] { goblin.gameObject } });

        // The hero's sure trigger on hitting an enemy: Might (buff 3) for all enemies.
        var hero = GameUtils.Hero.battleObj;
        hero.triggers = new[] { new AffectTrigger { triggerType = AffectTriggerType.ON_ATTACK_ENEMY, target = TargetType.ENEMYS, buffId = 3, prop = 1000 } };
        hero.HandleTriggers(AffectTriggerType.ON_ATTACK_ENEMY, goblin.battleObj);
        Assert.Single(goblin.battleBuff.Buffs);
        Assert.Empty(GameUtils.Hero.battleBuff.Buffs);
    }

    [Fact]
    public void PanelsAndTablesShowWhatTheyRead()
    {
        StartGame();
        // A float read from a cell that holds text logs that text.
        CSV.map.Instance().getfloatById("100", "prefab");
        Assert.Contains("100 prefab Camp", logs);

        // The talent upgrade panel for a talent whose first level costs two materials, the second one.
        var panel = Object.Instantiate(PrefabReader.Read(@"Panel
  + TalentLevelUpPanel
  talentItem
    pic
      + Image
    level
      + Text
  name
    + Text
  desc
    + Text
  before
    + Text
  after
    + RectTransform
    + Text
  levelUpBtn
    + Button
  closeBtn
    + Button
  arrow
  materialGroup
    material
      pic
        + Image
      num
        + Text", "Panel")).GetComponent<TalentLevelUpPanel>();
        var cost = new TalentManager.TalentData.MaterialInfo { Id = 3, Num = 1 };
        var talent = new TalentManager.TalentData
        {
            TalentId = 102, LevelLimt = 2, Data = CSV.talent.getline("3"),
            LevelUpDesc = new Dictionary<int, string> { { 1, "+20%" }, { 2, "+40%" } },
            LevelArgs = new Dictionary<int, string> { { 1, "0.2" }, { 2, "0.4" } },
            LevelMaterials = new Dictionary<int, List<TalentManager.TalentData.MaterialInfo>>
            {
                { 1, new List<TalentManager.TalentData.MaterialInfo> { cost, new TalentManager.TalentData.MaterialInfo { Id = 10002, Num = 1 } } },
                { 2, new List<TalentManager.TalentData.MaterialInfo> { cost } },
            },
        };
        GameUtils.GetModule<ItemManager>().SetItemCount(10002, 1);
        panel.OnGetComp();
        panel.OnShow(talent);
        var rows = panel.transform.Find("materialGroup");
        Assert.True(rows.GetChild(1).gameObject.activeSelf);
        panel.transform.Find("levelUpBtn").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, talent.Level);
        Assert.True(rows.GetChild(0).gameObject.activeSelf);
        Assert.False(rows.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void NpcActionOffersItsScreenOnTheNpcButton()
    {
        StartGame();
        Singleton<UIManager>.Instance.CloseUI(GlobalConfig.LoadingScreen);
        // The NPC's FSM: near the hero it runs NpcAction, whose inspector names the screen to open.
        var action = new NpcAction();
        var field = typeof(NpcAction).GetField("uiInfo", BindingFlags.Instance | BindingFlags.NonPublic);
        object info = field.GetValue(action);
        info.GetType().GetField("uiName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(info, new FsmString { Value = GlobalConfig.LoadingScreen });
        field.SetValue(action, info);
        var npc = new GameObject("Smith");
        npc.AddComponent<BoxCollider2D>().isTrigger = true;
        var fsm = RunState(npc, "main", action);
        fsm.AddTransition("run", "leave", "done");
        Engine.RunFrames(1);

        var button = GameUtils.BattleUi.npcEventBtn.gameObject;
        Assert.True(button.activeSelf);
        Click("GameManager/BattleUI/BattleView/NpcEventBtn");
        Assert.True(Singleton<UIManager>.Instance.GetUI<LoadingScreen>().gameObject.activeSelf);
        fsm.Event("leave");
        Assert.False(button.activeSelf);
    }

    [Fact]
    public void FloorMapDrawsALineBetweenEveryTwoRooms()
    {
        StartGame();
        var levels = GameUtils.GetModule<LevelManager>();
        levels.EnterRoom(); // the first room of chapter 1 opens the floor map
        Engine.RunFrames(1);
        var map = Singleton<UIManager>.Instance.GetUI<SwitchSceneUI>();
        map.Close();
        // The map is shown again, for a floor two normal rooms longer.
        var floor = levels.GetCurChapterData()[levels.GetCurLevel()];
        floor.Add(new RoomInfo(RoomType.Normal, 1, floor[0].Id));
        floor.Add(new RoomInfo(RoomType.Normal, 1, floor[0].Id));
        Singleton<UIManager>.Instance.LoadUI(GlobalConfig.SwitchSceneUI, "ui");
        int nodes = map.m_grid.Cast<Transform>().Count(t => t.gameObject.activeSelf);
        int lines = map.transform.Find("lineGrid").Cast<Transform>().Count(t => t.gameObject.activeSelf);
        Assert.Equal(nodes - 1, lines);
    }

    [Fact]
    public void ClearedRoomShowsTheArrowOnlyLeftOfTheLeftmostOutDoor()
    {
        StartGame();
        var levels = GameUtils.GetModule<LevelManager>();
        levels.EnterRoom();
        Engine.RunFrames(5);
        exceptions.Clear(); // the room's own scene is engine content and does not load
        // The follow camera on the hero at x 0 sees up to x 1.78.
        var cam = Object.Instantiate(PrefabReader.Read(@"Camera tag=MainCamera
  + Camera orthographicSize=1
  + CameraFollow flashRen=@Flash:SpriteRenderer
  Flash
    + SpriteRenderer", "Camera"));
        GameUtils.Hero.transform.position = Vector3.zero;
        cam.GetComponent<CameraFollow>().Init(GameUtils.Hero.transform, cam.GetComponent<Camera>(), new Vector2(-100, -100), new Vector2(100, 100));
        // A cleared room whose out doors stand at x 1, 5 and 3.
        var scene = Object.Instantiate(PrefabReader.Read(@"Room
  + GameScene
  DoorUp position=1,0,0
    + Door pos=RightUp
    Obstacle
    Item
    Anim
      + SkeletonAnimation
    EnterPos
  DoorMiddle position=5,0,0
    + Door pos=RightMiddle
    Obstacle
    Item
    Anim
      + SkeletonAnimation
    EnterPos
  DoorDown position=3,0,0
    + Door pos=RightDown
    Obstacle
    Item
    Anim
      + SkeletonAnimation
    EnterPos
", "Room")).GetComponent<GameScene>();
        var outDoors = new List<DoorPos> { DoorPos.RightUp, DoorPos.RightMiddle, DoorPos.RightDown };
        scene.Init(DoorPos.RightMiddle, new RoomInfo(RoomType.Normal, 1, levels.GetCurRoomInfo().Id, true) { RandomOutDoors = outDoors });
        Engine.RunFrames(2);
        Assert.Empty(exceptions);
        Assert.False(GameUtils.BattleUi.yellowArrow.activeSelf);
    }
}
