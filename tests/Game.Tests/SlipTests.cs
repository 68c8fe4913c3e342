using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using Spine.Unity;
using UnityEngine;
using Xunit;

// Slips of issue 11: each test fails without its mend.
public class SlipTests : World
{
    readonly List<string> exceptions = new List<string>();

    public SlipTests() { Debug.Logged += OnLog; }

    void OnLog(string type, string text) { if (type == "Exception") exceptions.Add(text); }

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
        // The Potion of Warding (magic 8002) adds 2 to the stat changes of poison buffs 2, 4 and 6.
        DataManager.SetKey("magics", JsonArrayHelper.arrayToJson(new[] { "8002" }));
        StartGame();
        var role = MakeRole("Monster", CampType.MONSTER);
        role.battleObj.AddBuff(2); // Poison: interval, 3 s, sign Poison
        role.battleObj.AddBuff(6); // Venom: sustained, 5 s, atk -3, sign Poison
        Assert.Equal(9, role.battleObj.GetProp(PropType.atk));
        Assert.True(role.battleObj.HasSign(BuffSignType.Poison));
        Engine.RunFrames(200);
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
    }
}
