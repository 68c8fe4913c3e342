using System.Collections.Generic;
using HutongGames.PlayMaker;
using UniRx;
using UnityEngine;
using Xunit;

// Gameplay jobs whose objects come from rooms, NPCs and prefabs (engine content): each test builds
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
        // The guide level's FSM, as Guid_level_1 holds it: wait for a screen, then a button under
        // the canvas, then save the step and end the guide.
        var btn = new GameObject("GuideBtn").AddComponent<UnityEngine.UI.Button>();
        btn.transform.SetParent(GameManager.Instance.transform);
        var go = new GameObject("Guid_level_1");
        var fsm = go.AddComponent<PlayMakerFSM>().Fsm;
        fsm.Name = "main";
        fsm.AddState("button", new MonitorUIButtonAction { MonitorButton = new[] { new MonitorUIButtonAction.MonitorUIButtonInfoAction { UiButtonPath = "GuideBtn", ClickedEvent = FsmEvent.GetFsmEvent("CLICKED") } } });
        fsm.AddState("save", new GuidStepsOverAction { SaveType = new FsmEnum { Value = GuideManager.GuidSave.level_1_BasicOperation } });
        fsm.AddState("over", new GuidOverAction());
        fsm.AddTransition("button", "CLICKED", "save");
        fsm.AddTransition("save", "FINISHED", "over");
        Engine.RunFrames(1);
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

    // A seller as a room holds it: its skeleton with the talk trigger and stands of goods.
    const string SellerPrefab = @"
Seller
  + Seller infos.0.sellerId=1 infos.0.weight=1 skel=@Skel goodsBase=@Goods
  Skel
    + Spine.Unity.SkeletonAnimation
    + BoxCollider2D isTrigger=true
  Goods
    A
      + BoxCollider2D isTrigger=true
      + Goods spRen=@Goods/A/Icon costIcon=@Goods/A/Cost costTxt=@Goods/A/Cost/Text
      Icon
        + SpriteRenderer
      Cost
        + SpriteRenderer
        Text
          + TextMesh
      jiapai
    B
      + BoxCollider2D isTrigger=true
      + Goods spRen=@Goods/B/Icon costIcon=@Goods/B/Cost costTxt=@Goods/B/Cost/Text
      Icon
        + SpriteRenderer
      Cost
        + SpriteRenderer
        Text
          + TextMesh
      jiapai
    C
      + BoxCollider2D isTrigger=true
      + Goods spRen=@Goods/C/Icon costIcon=@Goods/C/Cost costTxt=@Goods/C/Cost/Text
      Icon
        + SpriteRenderer
      Cost
        + SpriteRenderer
        Text
          + TextMesh
      jiapai
    D
      + BoxCollider2D isTrigger=true
      + Goods spRen=@Goods/D/Icon costIcon=@Goods/D/Cost costTxt=@Goods/D/Cost/Text
      Icon
        + SpriteRenderer
      Cost
        + SpriteRenderer
        Text
          + TextMesh
      jiapai
";

    [Fact]
    public void SellerStocksOneGoodsPerStandAndKeepsItsStock()
    {
        StartGame();
        var template = PrefabReader.Read(SellerPrefab, "Seller");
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
}
