using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shipped tables, each read by the game code that uses it.
public class DataTests : World
{
    [Fact]
    public void TheModulesReadTheirTablesOnStart()
    {
        StartGame();
        // level/map: a chapter of two levels; the last level's final room is the second
        // randomFinalRoom, named from the map table; the first level ends with its rest room.
        var chapter = GameUtils.GetModule<LevelManager>().GetAllChapterData()[0];
        Assert.Equal(2, chapter.Count);
        Assert.Contains(chapter[1], r => r.SelfType == RoomType.Final && r.Id == "1099" && r.Name == "挖掘机深坑");
        Assert.Contains(chapter[0], r => r.SelfType == RoomType.Rest && r.Id == "1401");

        // talent: one entry per talent id, a level per row with its args and materials; props: the hero's base.
        var talents = GameUtils.GetModule<TalentManager>();
        var strength = talents.Talents[TalentType.Combat][101];
        Assert.Equal(2, strength.LevelLimt);
        Assert.Equal("10", strength.LevelArgs[2]);
        Assert.Equal(3, strength.LevelMaterials[2][0].Id);
        Assert.Equal(20, strength.LevelMaterials[2][0].Num);
        Assert.Equal(102, strength.UnlockTalents[0].TalentId);
        Assert.Equal(10f, talents.PlayerProps[(int)PropType.atk]);

        // skill: a blueprint leads to its skill; devils: the rows with unlock 1 are unlocked on a first start.
        Assert.Equal("20202", GameUtils.GetModule<SkillManager>().GetSkillByBlueprint("60202"));
        var devils = GameUtils.GetModule<DevilManager>();
        Assert.Equal(0.2f, devils.GetData("2").affectData.value);
        Assert.Null(devils.GetData("4"));

        // equip/equip_effect/scenario: the equipment view shows the effect, or scenario line 16 without one.
        var view = new GameObject("EquipView").AddComponent<EquipView>();
        var texts = new Text[4];
        for (int i = 0; i < texts.Length; i++) texts[i] = new GameObject("t" + i).AddComponent<Text>();
        var props = new GameObject("props").transform;
        for (int i = 0; i < 3; i++) new GameObject("row").AddComponent<Text>().transform.SetParent(props);
        Set(view, "m_nameTxt", texts[0]); Set(view, "m_typeTxt", texts[1]); Set(view, "m_effectTxt", texts[2]);
        Set(view, "m_descTxt", texts[3]); Set(view, "m_icon", new GameObject("icon").AddComponent<Image>()); Set(view, "m_propGroup", props);
        view.Init(new EquipData("51106"));
        Assert.Equal("恶魔剑", texts[0].text);
        Assert.Contains("毒刃", texts[2].text);
        Assert.Contains("8", props.GetChild(0).GetComponent<Text>().text);
        view.Init(new EquipData("52001"));
        Assert.Equal("无特殊效果", texts[2].text);
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    [Fact]
    public void TheDataClassesParseTheirRows()
    {
        // item: the label of a collected item reads its row.
        Assert.Equal("水晶", new ItemManager().GetItemInfoById(10002).name);
        // skill: the activation material "id|sub|total".
        var ice = new SkillData("20202");
        Assert.Equal(10002, ice.Material.Id);
        Assert.Equal(3, ice.Material.TotalNum);
        // magics: the props and the debuff changers "ids/type/value".
        var warding = new MagicData("81007");
        Assert.Equal(20f, warding.Props[PropType.hp]);
        Assert.Equal(new[] { "2", "4", "6" }, warding.buffChangers[0].buffIds);
        Assert.Equal(2, warding.buffChangers[0].value);
        // sprite: a sprite levels up while the next level's row exists.
        var wisp = new SpriteData(110101);
        wisp.AddLevel();
        Assert.Equal(110102, wisp.Id);
        Assert.Equal("wisp_2", wisp.CurLevel.skin);
        wisp.AddLevel();
        Assert.Equal(110102, wisp.Id);
        // buffs: flat props, the percentage "type/percent" and the tag bits.
        var skin = new BaseBuffData("5");
        Assert.Equal(5f, skin.Props[PropType.def].value);
        Assert.Equal(0.1f, skin.Props[PropType.def].percent);
        Assert.Equal((BuffSignType)(1 << 2), new BaseBuffData("2").buffSign);

        // On a device whose locale writes decimals with a comma, the tables' 0.1 still reads 0.1.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(0.1f, new EquipData("51106").Props[PropType.crtr]);
            Assert.Equal(0.1f, new BaseBuffData("5").Props[PropType.def].percent);
            Assert.Equal(0.05f, new EquipData("52007").ExtraProps[1].PropValue);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void AnIdWithoutARowGivesMinusOne()
    {
        var none = new EquipData("4242");
        Assert.Equal(-1, none.Data.id);
        Assert.Equal("-1", none.Data.name);
        Assert.Null(none.Effect);
        Assert.Empty(none.Props);
        Assert.Null(new MagicData("4242").buffChangers);
        Assert.Equal(-1, new ItemManager().GetItemInfoById(4242).type);
    }
}
