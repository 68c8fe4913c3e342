using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : World
{
    static bool Granted(string equipId)
    {
        return Singleton<SaveManager>.Instance.IsItemActivated(equipId);
    }

    static int Count(int itemId)
    {
        return GameUtils.GetModule<ItemManager>().GetItemEntity(itemId).Count;
    }

    [Fact]
    public void FirstStartGrantsTheStartAndShowsTheHeroHp()
    {
        StartGame();

        // Equipment whose blueprint is "0" is owned; the one behind a blueprint is not.
        Assert.True(Granted("51101") && Granted("51501") && Granted("52001") && Granted("53001"));
        Assert.False(Granted("51106"));
        for (int i = 0; i < CustomVars.Instance.DEFAULT_ASSETS.Length; i++)
            Assert.Equal(CustomVars.Instance.DEFAULT_ASSETS[i], Count(i + 1));

        // LevelManager.Init ran after the intro: the hero and the battle screen are loaded.
        var hero = GameUtils.Hero;
        Assert.NotNull(hero);
        Assert.Same(hero, Player.current);
        int maxHp = (int)hero.battleObj.GetProp(PropType.hp);
        Assert.True(maxHp > 0);
        Assert.Equal(maxHp, hero.battleObj.CurHp);
        var hpText = GameObject.Find("GameManager/BattleUI/BattleView/Hp/Text").GetComponent<Text>();
        Assert.Equal(maxHp + "/" + maxHp, hpText.text);
        Assert.Equal(maxHp + "/" + maxHp, GameUtils.BattleUi.playerHpTxt.text);

        // A hit on the hero shows on the bar.
        hero.battleObj.CurHp = maxHp / 2;
        Engine.RunFrames(1);
        Assert.Equal(maxHp / 2 + "/" + maxHp, hpText.text);
    }

    [Fact]
    public void SecondStartSkipsTheNewPlayerGrant()
    {
        StartGame();
        GameUtils.GetModule<ItemManager>().SetItemCount(2, 3);

        Restart();
        var manager = StartGame();

        // The diamonds spent stay spent, the intro is not played, and the game still starts.
        Assert.Equal(3, Count(2));
        Assert.Equal(CustomVars.Instance.DEFAULT_ASSETS[2], Count(3));
        Assert.False(manager.GetComponent<UnityEngine.Video.VideoPlayer>().isPlaying);
        Assert.True(manager.GetComponent<UnityEngine.Video.VideoPlayer>().enabled);
        Assert.NotNull(GameUtils.Hero);
        Assert.NotNull(GameUtils.BattleUi);
    }

    [Fact]
    public void UIManagerOpensReusesAndClosesAScreen()
    {
        StartGame();
        var ui = Singleton<UIManager>.Instance;
        // A bundle "test" that holds one screen view, CountingUI (below).
        string bundles = Path.Combine(Path.GetTempPath(), "GameTests", "bundles");
        Directory.CreateDirectory(Path.Combine(bundles, "test"));
        File.WriteAllText(Path.Combine(bundles, "test", "CountingUI.prefab"), "CountingUI\n  + CountingUI\n");
        Engine.StreamingAssetsPath = bundles;

        var first = ui.LoadUI("CountingUI", "test") as CountingUI;
        Assert.Same(GameManager.Instance.transform, first.transform.parent);
        Assert.Equal((1, 1, 0), (first.gets, first.inits, first.uninits));
        Assert.Same(first, ui.GetUI<CountingUI>());

        // Open again: the same instance, Init again, OnGetComp not again.
        CountingUI got = null;
        ui.LoadUI<CountingUI>("CountingUI", u => got = u, "test");
        Assert.Same(first, got);
        Assert.Equal((1, 2, 0), (first.gets, first.inits, first.uninits));

        // Close: Uninit once and hidden; a second close does nothing; reopening shows it again.
        first.Close();
        ui.CloseUI("CountingUI");
        Assert.Equal(1, first.uninits);
        Assert.False(first.gameObject.activeSelf);
        Assert.Same(first, ui.LoadUI("CountingUI", "test"));
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal((1, 3), (first.gets, first.inits));

        // Closed with a release delay, the view is destroyed and the next open loads it anew.
        ui.CloseUI<CountingUI>(0.1f);
        Engine.RunFrames(10);
        Assert.True(first == null);
        var second = ui.LoadUI("CountingUI", "test") as CountingUI;
        Assert.NotSame(first, second);
        Assert.Equal(1, second.gets);

        // A view the bundle lacks opens nothing.
        Assert.Null(ui.LoadUI("NoSuchUI", "test"));
    }
}

// A screen that counts the hooks UIManager calls.
public class CountingUI : UIBase
{
    public int gets, inits, uninits;
    public override void OnGetComp() { gets++; }
    public override void Init() { inits++; }
    public override void Uninit() { uninits++; }
}
