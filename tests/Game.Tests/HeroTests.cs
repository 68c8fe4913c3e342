using System.Collections.Generic;
using HutongGames.PlayMaker;
using UniRx;
using UnityEngine;
using Xunit;

// Gameplay whose objects come from rooms, NPCs and prefabs (engine content): each test builds
// just those objects in code and drives the game's own code.
public class HeroTests : World
{
    [Fact]
    public void PurchaseAnswersUnpaid()
    {
        StartGame();
        bool? paid = null;
        string code = null;
        GameUtils.GetModule<AppleIAP>().Pay("gems_1", (ok, c) => { paid = ok; code = c; });
        Assert.False(paid);
        Assert.Equal("PaymentInvalid", code);
    }

    [Fact]
    public void HexEditorSelectsAndClearsTheClickedCell()
    {
        // A 3x3 pointy-top grid (radius 1) with one immovable sprite cell at (2,0), as the map scene holds it.
        var grid = new GameObject("grid").AddComponent<HexGrid>();
        grid.hexMesh = new GameObject("mesh").AddComponent<HexMesh>();
        grid.gridInfo = new HexGridInfo { outerRadius = new FloatReactiveProperty(1f), scale = 1f };
        grid.gridInfo.row.Value = 3;
        grid.gridInfo.col.Value = 3;
        var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        grid.grids = new List<HexGridData> { new HexGridData { coor = 2, sprite = sprite, inmoveable = true } };
        grid.Refresh();
        var mesh = grid.hexMesh.GetComponent<MeshFilter>().mesh;
        Assert.Equal(9 * 6 * 3, mesh.vertices.Length);
        Assert.Single(grid.GetComponentsInChildren<PolyNavObstacle>());

        // A camera straight above cell (1,1); a tap at the screen centre is a left click there.
        var cam = new GameObject("cam") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(1.5f * 1.7320508f, 10f, 1.5f);
        cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        new GameObject("editor").AddComponent<HexMapEditor>().hexGrid = grid;
        Input.Tap(new Vector2(Screen.width / 2, Screen.height / 2));
        Engine.RunFrames(1);
        Assert.Equal(new List<int> { 1 | 1 << 16 }, grid.selecteds);
        Assert.Equal(10 * 6 * 3, mesh.vertices.Length);

        var ray = cam.GetComponent<Camera>().ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2));
        Assert.True(grid.HandleEditorInput(ray, true));
        Assert.Empty(grid.selecteds);
        Assert.False(grid.HandleEditorInput(new Ray(new Vector3(50f, 10f, 50f), new Vector3(0f, -1f, 0f)), false));
        // After the clicks the immovable cell still has one outline, and once made walkable and
        // refreshed, no obstacle is left.
        Assert.Single(grid.transform.Find("colliderObj").GetComponents<PolygonCollider2D>());
        grid.grids[0] = new HexGridData { coor = 2, sprite = sprite, go = grid.grids[0].go };
        grid.Refresh();
        Assert.Empty(grid.GetComponentsInChildren<PolyNavObstacle>());
    }

    [Fact]
    public void CompanionLevelsUpAndFetchesItems()
    {
        StartGame();
        var sprites = GameUtils.GetModule<SpriteManager>();
        sprites.OnCollect(110101);
        sprites.OnCollect(110101);
        sprites.OnCollect(110102); // already at the top level of its type
        Assert.Equal(110102, sprites.CurrentData.Id);
        Assert.Equal(new[] { 20102 }, sprites.CurrentData.CurLevel.skillIds);
        // The next start reads the saved sprite back; quitting drops it.
        var next = new SpriteManager();
        next.OnModuleInit(GameManager.Instance);
        Assert.Equal(110102, next.CurrentData.Id);
        GameManager.Instance.QuitModule<SpriteManager>();
        Assert.Null(sprites.CurrentData);
        Assert.False(DataManager.HasKey(SpriteManager.keyCurSprite));
        // A wisp collected after that starts again at level one.
        sprites.OnCollect(110101);
        Assert.Equal(110101, sprites.CurrentData.Id);

        // The assistant (tagged Pet) touches a coin that sprites may fetch; it stays the target
        // until it is gone.
        var pet = new GameObject("assistant") { tag = TagMgr.Pet };
        pet.AddComponent<Spine.Unity.SkeletonAnimation>();
        pet.AddComponent<BoxCollider2D>().isTrigger = true;
        var assistant = pet.AddComponent<SpriteAssistant>();
        assistant.skel = pet.GetComponent<Spine.Unity.SkeletonAnimation>();
        assistant.SpriteData = new SpriteData(110101);
        var coin = new GameObject("coin");
        coin.AddComponent<BoxCollider2D>().isTrigger = true;
        coin.transform.position = new Vector3(0.5f, 0f, 0f);
        coin.AddComponent<ItemBase>().SetData(CSV.item.getline("1"), coin.transform.position, false);
        Engine.RunFrames(2);
        Assert.Null(assistant.GetCollectGo(5f)); // too near to be fetched
        Assert.Same(coin, assistant.GetCollectGo(0f));
        Assert.Same(coin, assistant.GetCollectGo(0f));
        Object.Destroy(coin);
        Engine.RunFrames(1);
        Assert.Null(assistant.GetCollectGo(0f));
        Assert.Equal(Time.time, assistant.LastCollectTime, 2);
    }

    [Fact]
    public void GuideStepsSendTheirEventsAndSaveProgress()
    {
        StartGame();
        Assert.True(GuideManager.IsGuidLevel());
        // The guide level's FSM, as Guid_level_1 holds it: wait for a screen (a skip button ends the
        // guide meanwhile), then a button under the canvas, then save the step and end the guide.
        foreach (var name in new[] { "GuideBtn", "SkipBtn" })
            new GameObject(name).AddComponent<UnityEngine.UI.Button>().transform.SetParent(GameManager.Instance.transform);
        var go = new GameObject("Guid_level_1");
        var fsm = go.AddComponent<PlayMakerFSM>().Fsm;
        fsm.Name = "main";
        fsm.AddState("ui", new MonitorUIUpAction { MonitorUI = new[] { new MonitorUIUpAction.MonitorUIInfoAction { UiName = "TipsUI", UpEvent = FsmEvent.GetFsmEvent("UP") } } },
            new MonitorUIButtonAction { MonitorButton = new[] { new MonitorUIButtonAction.MonitorUIButtonInfoAction { UiButtonPath = "SkipBtn", ClickedEvent = FsmEvent.GetFsmEvent("SKIP") } } });
        fsm.AddState("button", new MonitorUIButtonAction { MonitorButton = new[] { new MonitorUIButtonAction.MonitorUIButtonInfoAction { UiButtonPath = "GuideBtn", ClickedEvent = FsmEvent.GetFsmEvent("CLICKED") } } });
        fsm.AddState("save", new GuidStepsOverAction { SaveType = new FsmEnum { Value = GuideManager.GuidSave.level_1_BasicOperation } });
        fsm.AddState("over", new GuidOverAction());
        fsm.AddTransition("ui", "UP", "button");
        fsm.AddTransition("button", "CLICKED", "save");
        fsm.AddTransition("save", "FINISHED", "over");
        fsm.AddGlobalTransition("SKIP", "over");
        Engine.RunFrames(1);
        Singleton<UIManager>.Instance.LoadUI(GlobalConfig.TipsUI, "ui");
        Assert.Equal("button", fsm.ActiveStateName);
        Click("GameManager/SkipBtn"); // no longer heard
        Assert.Equal("button", fsm.ActiveStateName);
        Click("GameManager/GuideBtn");
        Assert.Equal("over", fsm.ActiveStateName);
        Assert.True(Singleton<SaveManager>.Instance.GetGuid(101));
        Assert.Null(GameObject.Find("GameManager/GuideManager"));

        // Skipping the guide marks every step done.
        GameManager.Instance.SkipGuide = true;
        GuideManager.CreateGuid("100");
        Assert.True(Singleton<SaveManager>.Instance.GetGuid(202));
        Assert.False(GuideManager.IsGuidLevel());
    }

    [Fact]
    public void SellerStocksOneGoodsPerStandAndKeepsItsStock()
    {
        StartGame();
        var template = PrefabReader.Read(SellerPrefab("0,0,0", "A", "B", "C", "D"), "Seller");
        var seller = Object.Instantiate(template);
        Engine.RunFrames(1);
        // Seller 1 has three goods groups: potions (50, or 80 for two), magic (100) and crystals (90).
        var prices = new List<string>();
        foreach (var goods in seller.GetComponentsInChildren<Goods>())
            prices.Add(goods.costTxt.text);
        Assert.Contains(prices[0], new[] { "50", "80" });
        Assert.Equal(new[] { "100", "90" }, prices.GetRange(1, 2));
        Assert.False(seller.transform.Find("Goods/D").gameObject.activeSelf);
        var saved = Singleton<SaveManager>.Instance.GetSellerData();
        Assert.Equal(3, saved.Count);

        // The next visit in this run restores the same stock.
        var again = Object.Instantiate(template);
        Engine.RunFrames(1);
        Assert.Equal(prices[0], again.transform.Find("Goods/A/Cost/Text").GetComponent<TextMesh>().text);
        Assert.Equal(saved[1].GoodsId, Singleton<SaveManager>.Instance.GetSellerData()[1].GoodsId);
    }

    [Fact]
    public void SellerWithNothingLeftToSellShowsNoStands()
    {
        StartGame();
        // Seller 2 sells the blueprints 41106 and 42007, each only to a hero without it; this hero has both.
        GameUtils.GetModule<ItemManager>().AddItem(41106);
        GameUtils.GetModule<ItemManager>().AddItem(42007);
        var seller = Object.Instantiate(PrefabReader.Read(SellerPrefab("0,0,0", "A", "B").Replace("sellerId=1", "sellerId=2"), "Seller"));
        Engine.RunFrames(1);
        Assert.DoesNotContain(seller.GetComponentsInChildren<Goods>(true), g => g.gameObject.activeSelf);
        Assert.Empty(Singleton<SaveManager>.Instance.GetSellerData());
    }

    [Fact]
    public void HeroPropsComeFromTalentsAndEquipment()
    {
        StartGame();
        var hero = GameUtils.Hero.battleObj;
        // Talents 100 hp, 10 atk, 2 def; Rusty Sword +10 atk, Cloth Armor +20 hp +3 def.
        Assert.Equal(120f, hero.GetProp(PropType.hp));
        Assert.Equal(20f, hero.GetProp(PropType.atk));
        Assert.Equal(5f, hero.GetProp(PropType.def));
        Assert.Equal(10f, hero.GetProp(PropType.weight));
        Assert.Equal(3100f, hero.GetProp(PropType.mspd));
        Assert.Equal(120, hero.CurHp);
        // The potential armor (+50 hp, +8 def) replaces the Cloth Armor; props refresh at full HP.
        GameUtils.GetModule<EquipManager>().ChangeSingleEquip(new EquipData("52007"), false);
        Assert.Equal(150f, hero.GetProp(PropType.hp));
        Assert.Equal(10f, hero.GetProp(PropType.def));
        Assert.Equal(150, hero.CurHp);
    }

    [Fact]
    public void TheWornWeaponsSkinIsDrawnAtLogin()
    {
        StartGame();
        var hero = GameUtils.Hero;
        // The hero's skeleton with its weapon slot (set up with the default bow) and the wooden bow's art.
        var skeleton = hero.avatar.skel.Skeleton;
        var weapon = new Spine.SlotData("weapon", null) { AttachmentName = "bow_default" };
        skeleton.Data.Slots.Add(weapon);
        skeleton.Slots.Add(new Spine.Slot(weapon, null));
        skeleton.Data.DefaultSkin = new Spine.Skin("default");
        skeleton.Data.DefaultSkin.SetAttachment(skeleton.Slots.Count - 1, "bow_wood", new Spine.Attachment("bow_wood"));
        // The next login restores a run in which the hero wears the wooden bow (slot weapon/bow_wood).
        Singleton<SaveManager>.Instance.SaveBodyEquip(EquipType.Weapon, "51501");
        Singleton<SaveManager>.Instance.SetGamingStatus(true);
        new EquipManager().Init(hero.battleObj);
        Assert.Equal("bow_wood", skeleton.FindSlot("weapon").Attachment?.Name);
    }

    [Fact]
    public void SkillsCastAndCoolDownOnTheBattleScreen()
    {
        StartGame();
        var hero = GameUtils.Hero;
        var slot = GameObject.Find("GameManager/BattleUI/BattleView/Skills/Attack").transform;
        Assert.True(hero.CastSkill(10011)); // the sword's attack skill, cd 4 s
        Assert.False(hero.CastSkill(10011));
        Assert.False(hero.CanUseSkill(10011, 0));
        Engine.RunFrames(1);
        Assert.Equal("4", slot.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
        // A ready skill interrupts a cast only with at least the same priority.
        Assert.True(hero.CanUseSkill(10021, 10001));
        Assert.False(hero.CanUseSkill(10001, 10021));
        Engine.RunFrames(4 * 30);
        Assert.False(slot.Find("Mask").gameObject.activeSelf);
        Assert.True(hero.CastSkill(10011));

        // A new hero (a debug room's test hero) takes over the screen: its play time counts once a second.
        var levels = GameUtils.GetModule<LevelManager>();
        levels.SetTestScene(levels.GameScene, Vector3.zero);
        var data = GameUtils.Hero.gamingDataMgr;
        int played = data.stasticsData.PlayTime;
        Engine.RunFrames(2 * 30);
        Assert.Equal(played + 2, data.stasticsData.PlayTime);
    }

    [Fact]
    public void HeroJumpsFallsAndLands()
    {
        StartGame();
        var hero = GameUtils.Hero;
        var fsm = hero.gameObject.AddComponent<PlayMakerFSM>().Fsm;
        fsm.Name = "jump";
        fsm.AddState("jump", new PlayerJump { gameObject = new FsmOwnerDefault(), jumpVelocity = 6f, gavityDelta = 12f, attackMinHeight = 1f,
            attackVelocity = -9f, attackGravity = 0f, attackTimer = 1f, finishEvent = FsmEvent.GetFsmEvent("FALL"), attackEvent = FsmEvent.GetFsmEvent("ATTACK") });
        fsm.AddState("fall", new PlayerJumpEnd { gameObject = new FsmOwnerDefault(), finishEvent = FsmEvent.GetFsmEvent("LAND") });
        fsm.AddState("landed");
        fsm.AddState("hurt");
        fsm.AddTransition("jump", "FALL", "fall");
        fsm.AddTransition("jump", "ATTACK", "fall");
        fsm.AddTransition("fall", "LAND", "landed");
        fsm.AddGlobalTransition("JUMP", "jump");
        fsm.AddGlobalTransition("HIT", "hurt");
        // Velocity 6 against gravity 12 tops out at 1.5 after half a second, then falls back.
        Engine.RunFrames(18);
        Assert.Equal("fall", fsm.ActiveStateName);
        Assert.InRange(hero.CurJumpHeight, 1.4f, 1.6f);
        Engine.RunFrames(20);
        Assert.Equal("landed", fsm.ActiveStateName);
        Assert.True(hero.OnTheGround());

        // A jump attack asked for dives once the hero is 1 high, and lands sooner.
        var attack = new FsmBool("isJumpAttack") { Value = true };
        fsm.Variables.AddVariable(attack);
        fsm.Event("JUMP");
        Engine.RunFrames(8);
        Assert.Equal("fall", fsm.ActiveStateName);
        Assert.False(attack.Value);
        Assert.InRange(hero.CurJumpHeight, 0.01f, 1f);
        Engine.RunFrames(4);
        Assert.Equal("landed", fsm.ActiveStateName);

        // Hit on the way up, the hero leaves the jump: an attack asked for in the air is not the
        // jump's to take any more.
        fsm.Event("JUMP");
        Engine.RunFrames(2);
        fsm.Event("HIT");
        attack.Value = true;
        Engine.RunFrames(10);
        Assert.Equal("hurt", fsm.ActiveStateName);
        Assert.True(attack.Value);

        // RoleJump lifts a role by exactly jumpHigh and brings it down again.
        var box = new GameObject("box");
        var boxFsm = box.AddComponent<PlayMakerFSM>().Fsm;
        boxFsm.AddState("up", new RoleJump { gameObject = new FsmOwnerDefault(), jumpType = JumpType.Up, jumpHigh = 1f, jumpSpeed = 15f,
            jumpMoveValue = new FsmVector2(), finishEvent = FsmEvent.GetFsmEvent("TOP") });
        boxFsm.AddState("down", new RoleJump { gameObject = new FsmOwnerDefault(), jumpType = JumpType.Down, jumpHigh = 1f, jumpSpeed = 15f,
            jumpMoveValue = new FsmVector2(), finishEvent = FsmEvent.GetFsmEvent("GROUND") });
        boxFsm.AddState("still");
        boxFsm.AddTransition("up", "TOP", "down");
        boxFsm.AddTransition("down", "GROUND", "still");
        Engine.RunFrames(3);
        Assert.Equal("down", boxFsm.ActiveStateName);
        Assert.Equal(1f, box.transform.localPosition.y, 3);
        Engine.RunFrames(20);
        Assert.Equal("still", boxFsm.ActiveStateName);
        Assert.Equal(0f, box.transform.localPosition.y, 3);

        // A slow rise whose eased speed is spent short of jumpHigh (3 a second covers 0.55 in
        // 10 frames) still reaches the top.
        var crate = new GameObject("crate");
        var crateFsm = crate.AddComponent<PlayMakerFSM>().Fsm;
        crateFsm.AddState("up", new RoleJump { gameObject = new FsmOwnerDefault(), jumpType = JumpType.Up, jumpHigh = 1f, jumpSpeed = 3f,
            jumpMoveValue = new FsmVector2(), finishEvent = FsmEvent.GetFsmEvent("TOP") });
        crateFsm.AddState("top");
        crateFsm.AddTransition("up", "TOP", "top");
        Engine.RunFrames(15);
        Assert.Equal("top", crateFsm.ActiveStateName);
        Assert.Equal(1f, crate.transform.localPosition.y, 3);
    }

    [Fact]
    public void DeadHeroRevivesForDiamonds()
    {
        StartGame();
        var hero = GameUtils.Hero;
        // The hero's main FSM, as its graph holds it: the dying state settles the death, Revive
        // brings it back.
        var main = hero.gameObject.AddComponent<PlayMakerFSM>().Fsm;
        main.Name = "main";
        main.AddState("alive");
        main.AddState("die", new SceneLevelComplete());
        main.AddGlobalTransition("Die", "die");
        main.AddGlobalTransition("Revive", "alive");
        Engine.RunFrames(1);
        hero.battleObj.CurHp = 0;
        main.Event("Die");
        Engine.RunFrames(90); // 1.5 s to the panel, 1 s of fade
        const string relive = "GameManager/BattleUI/ReliveLayer/View/";
        // The first death tells its story, page by page.
        var page = GameObject.Find(relive + "Dialogue/Content").GetComponent<UnityEngine.UI.Text>();
        Assert.Equal("你倒下了。在这里，死亡并不是终点。", page.text);
        Click(relive + "Dialogue/Next");
        Assert.Equal("每次你重新站起，森林都会改变。", page.text);
        var diamonds = GameUtils.GetModule<ItemManager>().GetItemEntity(2);
        Assert.Equal(10, diamonds.Count);
        Click(relive + "Confirm"); // 5 diamonds
        Assert.Equal(5, diamonds.Count);
        Assert.Equal(120, hero.battleObj.CurHp);
        Assert.Equal("alive", main.ActiveStateName);
        Assert.Equal(1, hero.gamingDataMgr.stasticsData.DeadCount);
        Assert.Null(GameObject.Find("GameManager/BattleUI/ReliveLayer"));

        // The second death counts down instead; the next revive costs 10, more than is left.
        main.Event("Die");
        Engine.RunFrames(90);
        Assert.False(GameObject.Find(relive + "Dialogue") != null);
        Assert.Equal("(29)", GameObject.Find(relive + "Time").GetComponent<UnityEngine.UI.Text>().text);
        Click(relive + "Confirm");
        Assert.Equal(5, diamonds.Count);
        Assert.Equal(1, GameUtils.GetModule<LevelManager>().CurLevelRelieveCount);
        Assert.NotNull(GameObject.Find("GameManager/BattleUI/ReliveLayer"));
    }

    [Fact]
    public void NpcOpensItsScreenFromTheInteractButton()
    {
        StartGame();
        // An NPC that opens a screen (here the tips screen, closed first), standing where the hero is.
        Singleton<UIManager>.Instance.CloseUI(GlobalConfig.TipsUI);
        var npc = Object.Instantiate(PrefabReader.Read(@"
Npc
  + BoxCollider2D isTrigger=true size=2,2
  + Npc enableTouch=true type=OpenUI uiInfo.uiName=TipsUI", "Npc"));
        npc.transform.position = GameUtils.Hero.transform.position;
        Engine.RunFrames(2);
        var button = GameObject.Find("GameManager/BattleUI/BattleView/NpcEventBtn");
        Assert.NotNull(button);
        Assert.Null(GameObject.Find("GameManager/TipsUI"));
        Click("GameManager/BattleUI/BattleView/NpcEventBtn");
        Assert.NotNull(GameObject.Find("GameManager/TipsUI"));
        // Walking away while an item's popup shows, and back once it has closed: the button is the NPC's again.
        Singleton<UIManager>.Instance.CloseUI(GlobalConfig.TipsUI);
        Singleton<ItemUiPopmgr>.Instance.popUi(ItemType.Magic, 81004, null);
        Engine.RunFrames(1);
        npc.transform.position += new Vector3(10f, 0f, 0f);
        Engine.RunFrames(2);
        Singleton<ItemUiPopmgr>.Instance.AllClose();
        npc.transform.position -= new Vector3(10f, 0f, 0f);
        Engine.RunFrames(2);
        Assert.True(button.activeSelf);
        Click("GameManager/BattleUI/BattleView/NpcEventBtn");
        Assert.NotNull(GameObject.Find("GameManager/TipsUI"));
        // Walking away hides the button.
        npc.transform.position += new Vector3(10f, 0f, 0f);
        Engine.RunFrames(2);
        Assert.False(button.activeSelf);
    }
}
