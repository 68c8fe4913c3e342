using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : World
{
    const string Pause = "PauseUI/";

    // The object at the path under GameManager, shown or not.
    static GameObject At(string path)
    {
        return GameManager.Instance.transform.Find(path).gameObject;
    }

    static T Find<T>(string path) where T : Component
    {
        return At(path).GetComponent<T>();
    }

    static int Coins()
    {
        return GameUtils.GetModule<ItemManager>().GetItemEntity(AssetType.COIN).Count;
    }

    [Fact]
    public void ConfirmBoxCallsBackYesAndNo()
    {
        StartGame();
        var answers = new List<bool>();
        Singleton<UIManager>.Instance.LoadUI<ConfirmBox>(GlobalConfig.ConfirmBox, ui => ui.OnShow(new ConfirmInfo("Sure?", answers.Add, "", "Yes")));
        // A button shows its label, or its image when it has none.
        Assert.Equal("Sure?", Find<Text>("ConfirmBox/Box/Text").text);
        Assert.True(At("ConfirmBox/Box/Cancel/Image").activeSelf);
        Assert.False(At("ConfirmBox/Box/Cancel/Text").activeSelf);
        Assert.True(At("ConfirmBox/Box/Confirm/Text").activeSelf);
        Click("GameManager/ConfirmBox/Box/Confirm");
        Assert.Equal(new[] { true }, answers);
        Assert.False(Singleton<UIManager>.Instance.GetUI<ConfirmBox>().gameObject.activeSelf);

        // Shown again, each button calls back once: the last show's listeners went with the close.
        Singleton<UIManager>.Instance.LoadUI<ConfirmBox>(GlobalConfig.ConfirmBox, ui => ui.OnShow(new ConfirmInfo("Again?", answers.Add)));
        Click("GameManager/ConfirmBox/Box/Cancel");
        Assert.Equal(new[] { true, false }, answers);
    }

    [Fact]
    public void PauseStopsTimeAndGoOnResumes()
    {
        StartGame();
        GameUtils.GetModule<SkillManager>().SetElementSkill(0, 20101);
        Click("GameManager/BattleUI/BattleView/PauseBtn");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(At(Pause + "Views/SettingUI").activeSelf);
        Assert.False(At("BattleUI/BattleView").activeSelf);

        // The equipment tab shows one view per equipped item, with its props.
        Find<Toggle>(Pause + "Btns/Equip").OnPointerClick(null);
        Assert.False(At(Pause + "Views/SettingUI").activeSelf);
        var shown = At(Pause + "Views/BodyEquipView/Content").GetComponentsInChildren<EquipView>();
        var equips = GameUtils.GetModule<EquipManager>().PlayerEquips.Values.ToList();
        Assert.Equal(equips.Count, shown.Length);
        Assert.Equal(equips[0].Data.name, shown[0].transform.Find("name").GetComponent<Text>().text);
        Assert.NotEqual("", shown[0].transform.Find("props").GetChild(0).GetComponentInChildren<Text>().text);

        // The skill tab shows an element skill's cooldown beside its description.
        Find<Toggle>(Pause + "Btns/Skill").OnPointerClick(null);
        Assert.Equal("冷却时间: 6S", Find<Text>(Pause + "Views/SkillDetailsView/elementSkill1/Yes/Type").text);

        // The tabs are a group: clicking the first tab again shows its view again.
        Find<Toggle>(Pause + "Btns/Setting").OnPointerClick(null);
        Assert.True(At(Pause + "Views/SettingUI").activeSelf);
        Assert.False(At(Pause + "Views/BodyEquipView").activeSelf);

        Click("GameManager/" + Pause + "GoOnBtn");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(At("PauseUI").activeSelf);
        Assert.True(At("BattleUI/BattleView").activeSelf);

        // Back (give up the run) is clickable only in battle, not in the first (guide) room.
        Click("GameManager/BattleUI/BattleView/PauseBtn");
        Assert.False(Find<Button>(Pause + "BackBtn").interactable);
    }

    [Fact]
    public void ARowOrColumnWithOneChildLongerThanItKeepsItsSpacing()
    {
        // 100 long, spaced 10, with one child 150 long: there is no gap to shrink.
        foreach (var layout in new[] { "HorizontalLayoutGroup", "VerticalLayoutGroup" })
        {
            var row = Object.Instantiate(PrefabReader.Read("Row\n  + RectTransform sizeDelta=100,100\n  + " + layout
                + " spacing=10\n  + ContentChildAdapter\n  Child\n    + RectTransform sizeDelta=150,150\n", "Row"));
            row.GetComponent<ContentChildAdapter>().Adapte();
            Assert.Equal(10f, row.GetComponent<HorizontalOrVerticalLayoutGroup>().spacing);
        }
    }

    [Fact]
    public void SettingsKeepTheVolumes()
    {
        var game = StartGame();
        Click("GameManager/BattleUI/BattleView/PauseBtn");
        var music = Find<Slider>(Pause + "Views/SettingUI/musicVol");
        Assert.Equal(1f, music.value);
        music.value = 0.3f;
        Find<Slider>(Pause + "Views/SettingUI/audioVol").value = 0.6f;
        // The music volume applies at once; both are kept when the panel closes.
        Assert.Equal(0.3f, game.audioInstance.volume);
        Assert.Equal(1f, game.audioVol);
        Click("GameManager/" + Pause + "GoOnBtn");
        Assert.Equal((0.3f, 0.6f), (game.musicVol, game.audioVol));

        Click("GameManager/BattleUI/BattleView/PauseBtn");
        Assert.Equal(0.3f, Find<Slider>(Pause + "Views/SettingUI/musicVol").value);
        Assert.Equal(0.6f, Find<Slider>(Pause + "Views/SettingUI/audioVol").value);
    }

    [Fact]
    public void StoryDialogAndItsOption()
    {
        StartGame();
        GameUtils.GetModule<ItemManager>().AddItemCount(1, 50);
        int coins = Coins();
        // The room's globals declare the monsters array; NPCs of story 1 (story.csv rows 1-5), their
        // talk starting at the given line.
        PlayMakerGlobals.Instance.Variables.AddVariable(new FsmArray("monsters"));
        StoryRole StoryNpc(string name, int talk)
        {
            var npc = new GameObject(name);
            npc.AddComponent<Role>();
            var role = npc.AddComponent<StoryRole>();
            role.Init(new NpcSpawn { npcId = 1, name = name, defaultTalkId = talk, defaultTalk = "Help!" });
            return role;
        }
        var story = StoryNpc("Elder", 1);

        story.StartNewTalk();
        Assert.Equal("欢迎来到营地，旅行者。", Find<Text>("StoryUI/content").text);
        Assert.Equal("Elder", Find<Text>("StoryUI/name/Text").text);
        Assert.True(At("StoryUI/portrait").activeSelf);
        Engine.RunFrames(50);
        Assert.Equal("你是谁？", Find<Text>("StoryUI/content").text);
        Assert.Equal(GlobalConfig.PlayerName, Find<Text>("StoryUI/name/Text").text);
        Assert.True(At("StoryUI/player").activeSelf);
        Engine.RunFrames(50);

        // The option line asks; "付钱" (pay) takes 10 coins and goes on to line 4.
        Assert.Equal("付钱", Find<Text>("ConfirmBox/Box/Confirm/Text").text);
        Click("GameManager/ConfirmBox/Box/Confirm");
        Assert.Equal(coins - 10, Coins());
        Assert.Equal("挖掘机怕火。祝你好运！", Find<Text>("StoryUI/content").text);
        Engine.RunFrames(50);
        Assert.False(At("StoryUI").activeSelf);

        // Line 4 leads back to the start (next 1): talking again, "不用了" (no thanks) keeps the coins and goes to line 5.
        story.StartNewTalk();
        Assert.Equal("欢迎来到营地，旅行者。", Find<Text>("StoryUI/content").text);
        Engine.RunFrames(100);
        Click("GameManager/ConfirmBox/Box/Cancel");
        Assert.Equal(coins - 10, Coins());
        Assert.Equal("准备好了再来吧。", Find<Text>("StoryUI/content").text);
        Engine.RunFrames(50);

        // An NPC whose talk starts at line 2, which starts no group of its own.
        StoryNpc("Stranger", 2).StartNewTalk();
        Assert.Equal("你是谁？", Find<Text>("StoryUI/content").text);
    }

    // The GM panel's open-screen command of that label: the type button shows it, a click sends it.
    static void OpenByGM(string label)
    {
        At("DebugUI/GMPanel/typeGrid").transform.GetChild(5).GetComponent<Button>().onClick.Invoke();
        At("DebugUI/GMPanel/Grid").GetComponentsInChildren<Button>()
            .Single(b => b.transform.Find("Instructions").GetComponent<Text>().text == label).onClick.Invoke();
        Engine.RunFrames(1);
    }

    [Fact]
    public void GMPanelAddsGold()
    {
        StartGame(debug: true);
        Click("GameManager/BattleUI/BattleView/DebugBtn");
        Assert.StartsWith("生命: ", Find<Text>("DebugUI/playerInfoPanel/hp").text);
        int coins = Coins();
        Click("GameManager/DebugUI/BtnList/addGoldButton");
        Assert.Equal(coins + 10000, Coins());
        Assert.Equal((coins + 10000).ToString(), At("BattleUI/BattleView/Coin").GetComponentInChildren<Text>().text);

        // The open-screen commands: the type button shows them, one click opens the screen.
        Click("GameManager/DebugUI/BtnList/SendGMButton");
        OpenByGM("暂停界面");
        Assert.False(At("DebugUI").activeSelf);
        Assert.True(At("PauseUI").activeSelf);
    }

    [Fact]
    public void DevilScreenLearnsUpToTheLimit()
    {
        StartGame(debug: true);
        Click("GameManager/BattleUI/BattleView/DebugBtn");
        Click("GameManager/DebugUI/BtnList/addDevilLimitButton");
        Click("GameManager/DebugUI/BtnList/SendGMButton");
        OpenByGM("恶魔之魂");

        // With a limit of one, the first unlocked cell is learned and the second refused.
        var devils = GameUtils.GetModule<DevilManager>();
        var cells = At("DevilUI/Content").GetComponentsInChildren<DevilCell>().Where(c => !c.lockIcon.gameObject.activeSelf).ToArray();
        cells[0].btn.onClick.Invoke();
        Assert.True(devils.GetData(cells[0].Data.id).Learned);
        Assert.True(cells[0].hook.gameObject.activeSelf);
        cells[1].btn.onClick.Invoke();
        Assert.False(devils.GetData(cells[1].Data.id).Learned);
        Assert.False(cells[1].hook.gameObject.activeSelf);
        Assert.Contains(At("TipsUI").GetComponentsInChildren<Text>(), t => t.text == "恶魔之魂已达上限");
    }
}

// The GM panel in a room of the run, where a drop has a scene to land in.
public class GMPanelInARoomTests : Rooms
{
    [Fact]
    public void GMAddAndDropCommandsGiveTheItemsTheirLabelsName()
    {
        EnterChapter();
        Singleton<UIManager>.Instance.LoadUI(GlobalConfig.DebugUI, "ui"); // as the debug button does
        Engine.RunFrames(1);
        Click("GameManager/DebugUI/BtnList/SendGMButton");
        var items = GameUtils.GetModule<ItemManager>();
        items.SetItemCount(GlobalConfig.HpPotionId, 0);
        var panel = GameManager.Instance.transform.Find("DebugUI/GMPanel");
        System.Func<int, Button[]> commands = type =>
        {
            panel.Find("typeGrid").GetChild(type - 1).GetComponent<Button>().onClick.Invoke();
            return panel.Find("Grid").GetComponentsInChildren<Button>();
        };

        // 增加道具 adds 100 of item 10004, 增加血瓶 fills the HP potions up to their stack of 2.
        foreach (var command in commands(2))
            command.onClick.Invoke();
        Assert.Equal(100, items.GetItemCount(10004));
        Assert.Equal(2, items.GetItemCount(GlobalConfig.HpPotionId));

        // Each drop command throws one item beside the hero, the one its label names.
        var dropped = new List<int>();
        vp_GlobalEvent<GameObject, int>.Register("DoDrop", (go, id) => dropped.Add(id));
        var drops = commands(5);
        foreach (var command in drops)
        {
            dropped.Clear();
            command.onClick.Invoke();
            string label = command.transform.Find("Instructions").GetComponent<Text>().text;
            Assert.Equal(label, CSV.item.getline(Assert.Single(dropped).ToString()).name);
        }
        Engine.RunFrames(40);
        Assert.Equal(drops.Length, GameUtils.Scene.GetComponentsInChildren<ItemBase>().Length);
    }
}
