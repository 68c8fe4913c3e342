using System.IO;
using UnityEngine;
using Xunit;

// The screens between runs (smithy, talents, element altar, shop) and the pickup popups, opened by
// name through UIManager and driven by clicks on their views' buttons.
public class ShopSmithyTests : World
{
    static UIManager UI { get { return Singleton<UIManager>.Instance; } }
    static ItemManager Items { get { return GameUtils.GetModule<ItemManager>(); } }

    // Engine content that a swap or a forge drops into: the camp room the start enters, and the drop
    // objects of equipment and skills, put beside the project's own bundles.
    public ShopSmithyTests()
    {
        string bundles = BundlesBeside("shopbundles");
        Directory.CreateDirectory(Path.Combine(bundles, "scenes"));
        File.WriteAllText(Path.Combine(bundles, "scenes", "Camp.prefab"), "Camp\n  + GameScene\n");
        Directory.CreateDirectory(Path.Combine(bundles, "battleitem"));
        foreach (var name in new[] { "EquipItem", "SkillItem" })
            File.WriteAllText(Path.Combine(bundles, "battleitem", name + ".prefab"), name + "\n  + BoxCollider2D isTrigger=true\n  + ItemBase\n");
        SkipTutorial();
        MainCamera();
    }

    // The hero touches a drop: its popup opens, and the battle screen's interact button runs the trigger.
    static void PickUp(ItemType type, int id, INpcTrigger trigger)
    {
        Singleton<ItemUiPopmgr>.Instance.popUi(type, id, null);
        Engine.RunFrames(1);
        trigger.Trigger();
        Engine.RunFrames(1);
    }

    [Fact]
    public void ForgingFromABlueprintSpendsTheMaterialsAndUnlocksTheEquipment()
    {
        StartGame();
        // With nothing to forge, the smithy says so.
        UI.LoadUI<SmithyUI>("SmithyUI", null);
        Assert.True(GameObject.Find("GameManager/SmithyUI/forgePanel/noticeTxt").activeSelf);
        Click("GameManager/SmithyUI/closeBtn");

        PickUp(ItemType.EquipBluePrint, 41106, new BlueprintTrigger());
        var sword = GameUtils.GetModule<EquipManager>().AllOwnedEquips;
        Items.AddItemCount(10002, 2);

        // The new blueprint is shown once, its type in brackets; the devil sword costs 3 crystals,
        // paid one a click: the third click finds none left.
        UI.LoadUI<SmithyUI>("SmithyUI", null);
        var line = GameObject.Find("GameManager/SmithyUI/newEquipPanel/content/scroll/Viewport/Content").transform.GetChild(1);
        Assert.Equal("【武器】<color=#ffc600>恶魔剑</color>图纸", line.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(sword["51106"].Unlocked);
        for (int i = 0; i < 3; i++)
            Click("GameManager/SmithyUI/equipPanel/submitBtn");
        Assert.Equal(2, sword["51106"].Progress);
        Assert.Equal(0, Items.GetItemCount(10002));
        Assert.False(sword["51106"].Unlocked);

        // The paid share is kept over closing; the last crystal unlocks it.
        Click("GameManager/SmithyUI/closeBtn");
        Items.AddItemCount(10002, 1);
        UI.LoadUI<SmithyUI>("SmithyUI", null);
        Click("GameManager/SmithyUI/equipPanel/submitBtn");
        Assert.True(sword["51106"].Unlocked);
        Assert.Equal(0, Items.GetItemCount(10002));
        Assert.True(Singleton<SaveManager>.Instance.IsItemUnlocked("51106"));
    }

    [Fact]
    public void SmithyServesAPlayerWhoOwnsNoEquipmentYet()
    {
        StartGame();
        // Nothing is owned yet, not even the start's equipment.
        GameUtils.GetModule<EquipManager>().AllOwnedEquips.Clear();
        // The All tab lists nothing; closed from it and opened again, the smithy is on the weapon tab.
        UI.LoadUI<SmithyUI>("SmithyUI", null);
        Click("GameManager/SmithyUI/btnPanel/allBtn");
        Click("GameManager/SmithyUI/closeBtn");
        Assert.Null(GameObject.Find("GameManager/SmithyUI"));
        UI.LoadUI<SmithyUI>("SmithyUI", null);
        Assert.NotNull(GameObject.Find("GameManager/SmithyUI/btnPanel/weaponBtn/select"));
        Click("GameManager/SmithyUI/closeBtn");

        // The first forge ends the blueprint's news and leaves nothing to forge.
        PickUp(ItemType.EquipBluePrint, 41106, new BlueprintTrigger());
        Items.AddItemCount(10002, 3);
        UI.LoadUI<SmithyUI>("SmithyUI", null);
        for (int i = 0; i < 3; i++)
            Click("GameManager/SmithyUI/equipPanel/submitBtn");
        Assert.Empty(Singleton<SaveManager>.Instance.GetNewLockedEquip(EquipType.Weapon));
        Assert.True(GameObject.Find("GameManager/SmithyUI/forgePanel/noticeTxt").activeSelf);
    }

    [Fact]
    public void LevellingATalentSpendsItsMaterials()
    {
        StartGame();
        Items.SetItemCount(3, 25);
        UI.LoadUI<TalentUI>(GlobalConfig.TalentUI, null);
        var talents = GameUtils.GetModule<TalentManager>().Talents[TalentType.Combat];

        // Level 1 costs 10 energy, level 2 costs 20: the second upgrade is refused.
        Click("GameManager/TalentUI/talentPanel/talentItem0/pic");
        Click("GameManager/TalentUI/levelUpPanel/levelUpBtn");
        Assert.Equal(1, talents[101].Level);
        Assert.Equal(15, Items.GetItemCount(3));
        Assert.True(talents[102].Activated);
        Click("GameManager/TalentUI/levelUpPanel/levelUpBtn");
        Assert.Equal(1, talents[101].Level);
        Assert.Equal(15, Items.GetItemCount(3));
    }

    [Fact]
    public void EveryTalentTabShowsAllItsTalentsAfterASwitch()
    {
        StartGame();
        var talents = GameUtils.GetModule<TalentManager>().Talents;
        // The survival tab's third talent sits in slot 3, which the other tabs leave empty.
        talents[TalentType.Survival][203].Data.uiSlot = 3;
        UI.LoadUI<TalentUI>(GlobalConfig.TalentUI, null);
        var tabs = new[] { (TalentType.Assist, "assistBtn"), (TalentType.Survival, "survivalBtn"), (TalentType.Combat, "combatBtn"), (TalentType.Assist, "assistBtn") };
        foreach (var (type, tab) in tabs)
        {
            Click("GameManager/TalentUI/btnPanel/" + tab);
            Assert.All(talents[type].Values, t => Assert.NotNull(GameObject.Find("GameManager/TalentUI/talentPanel/talentItem" + t.Data.uiSlot)));
        }
    }

    [Fact]
    public void TheAltarSubmitsPickedUpSkillBlueprints()
    {
        StartGame();
        PickUp(ItemType.SkillBluePrint, 60202, new BlueprintTrigger());
        var skills = GameUtils.GetModule<SkillManager>();
        Assert.True(skills.NeedBlueprint("60202"));

        UI.LoadUI(GlobalConfig.SkillUI, "ui");
        Assert.False(skills.NeedBlueprint("60202"));
        Assert.Contains(skills.GetAllActivedSkills(), s => s.Id == "20202");
        Assert.False(Singleton<SaveManager>.Instance.HasNewBluePrint(ItemType.SkillBluePrint));
    }

    [Fact]
    public void PickingUpFromThePopups()
    {
        StartGame();
        PickUp(ItemType.Magic, 81004, new MagicTrigger());
        Assert.NotNull(GameUtils.GetModule<MagicManager>().GetData("81004"));

        PickUp(ItemType.Equipment, 51106, new EquipTrigger());
        Assert.Equal("51106", GameUtils.GetModule<EquipManager>().PlayerEquips[EquipType.Weapon].Id);
        // The old weapon drops beside the hero.
        Assert.NotNull(Object.FindObjectOfType<ItemBase>());
        Assert.False(Singleton<ItemUiPopmgr>.Instance.IsshowUi);

        // A skill goes into the first empty element slot; with both taken, the popup shows them and
        // the one clicked is replaced.
        var skills = GameUtils.GetModule<SkillManager>();
        PickUp(ItemType.Skill, 20301, new SkillTrigger());
        PickUp(ItemType.Skill, 20102, new SkillTrigger());
        Assert.Equal(new[] { 20301, 20102 }, skills.ElementSkills);
        PickUp(ItemType.Skill, 20202, new SkillTrigger());
        Click("GameManager/SkillView/BodySkillView/Skills/Skill0");
        Assert.Equal(new[] { 20202, 20102 }, skills.ElementSkills);
    }

    [Fact]
    public void BuyingFromTheShopSpendsTheDiamonds()
    {
        StartGame();
        Items.SetItemCount(2, 25);
        int coins = Items.GetItemCount(1);
        UI.LoadUI<ShopUI>("ShopUI", null);
        Engine.RunFrames(1);

        // 1000 coins for 10 diamonds, once confirmed.
        Click("GameManager/ShopUI/Items/CoinItem");
        Click("GameManager/ConfirmBox/Box/Confirm");
        Assert.Equal(15, Items.GetItemCount(2));
        Assert.Equal(coins + 1000, Items.GetItemCount(1));
        Assert.Equal("15", GameObject.Find("GameManager/ShopUI/Diamond/Text").GetComponent<UnityEngine.UI.Text>().text);

        // Cancelled, nothing is spent; 100 energy for 20 diamonds is refused without asking.
        Click("GameManager/ShopUI/Items/CoinItem");
        Click("GameManager/ConfirmBox/Box/Cancel");
        Click("GameManager/ShopUI/Items/EnergyItem");
        Assert.Null(GameObject.Find("GameManager/ConfirmBox"));
        Assert.Equal(15, Items.GetItemCount(2));
        Assert.Equal(coins + 1000, Items.GetItemCount(1));
    }
}
