using System.Collections.Generic;
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// Gameplay of a run: chapter layout, rooms and doors, saving and resuming, monsters and loot.
public class RunTests : Rooms
{
    [Fact]
    public void DoorsTakeTheHeroThroughTheChapter()
    {
        Start();
        var levels = GameUtils.GetModule<LevelManager>();
        Assert.Equal(RoomType.Camp, levels.GetCurRoomInfo().SelfType);
        // The first room holds two waves: a slime, then a goblin.
        GameManager.Instance.GetMapDic()[CSV.map.getline(levels.GetAllChapterData()[0][0][0].Id).prefab] = new MapConfig.MapInfo {
            allEnemies = new List<EnemyWave> { Wave(1001, 0), Wave(1002, 1) } };
        // The chapter door in the camp starts the run in the first room.
        Walk(GameObject.Find("Camp/ChapterDoor").transform.position, 10);
        Assert.Equal(RoomType.Normal, levels.GetCurRoomInfo().SelfType);
        Assert.Equal((0, 0), (levels.GetCurLevel(), levels.GetCurRoom()));
        var room = levels.GetCurRoomInfo();
        Assert.Equal(Part(DoorPos.LeftMiddle, "EnterPos").transform.position, GameUtils.Hero.transform.position);
        // The entry door closes behind the hero; of the right doors only the room's out doors show, closed.
        // (The floor map shows first and holds the game for up to 3.5 s.)
        Walk(Vector3.zero, 200);
        Assert.True(Part(DoorPos.LeftMiddle, "Obstacle").activeSelf);
        for (var pos = DoorPos.RightUp; pos <= DoorPos.RightDown; pos++)
            Assert.Equal(room.RandomOutDoors.Contains(pos), Part(pos, "Anim").activeSelf);
        Assert.All(room.RandomOutDoors, pos => Assert.True(Part(pos, "Obstacle").activeSelf));

        // Left mid-fight (the pause panel's restart), the room is not cleared by its monsters going with it.
        levels.RestartCurRoom();
        Engine.RunFrames(200);
        Assert.False(levels.IsCurRoomSuccess());
        // The fight started with the door: the first wave is up, the second waits for it to fall.
        var slime = EnemyBornMgr.CurrentEnemies[0].enemies[0].obj;
        var goblin = EnemyBornMgr.CurrentEnemies[1].enemies[0].obj;
        Assert.True(slime.activeSelf);
        Assert.False(goblin.activeSelf);
        Kill(slime);
        Assert.True(goblin.activeSelf);
        Assert.All(room.RandomOutDoors, pos => Assert.True(Part(pos, "Obstacle").activeSelf));
        // The last monster falls: the out doors open, the room is saved cleared.
        Kill(goblin);
        Assert.All(room.RandomOutDoors, pos => Assert.False(Part(pos, "Obstacle").activeSelf));
        Assert.True(levels.IsCurRoomSuccess());
        // Room after room to the chapter's end: each cleared and left by an out door. The first door
        // taken from a room with a reward room leads there, and its entry door leads back.
        while (!levels.IsChapterEnd() || levels.InBonusRoom())
        {
            room = levels.GetCurRoomInfo();
            if (levels.InBonusRoom())
            {
                var host = levels.GetCurChapterData()[levels.GetCurLevel()][levels.GetCurRoom()];
                Assert.Equal(host.BonusRoomId, room.Id);
                Walk(Part(levels.CurRoomEnterDoor, "EnterPos").transform.position, 10);
                Assert.Same(host, levels.GetCurRoomInfo());
                Walk(Vector3.zero, 200);
                continue;
            }
            if (!room.Succeess)
                KillWaves();
            var exit = room.RandomOutDoors.Last(d => !room.HasBonus || room.BonusPos == DoorPos.None || d != room.BonusPos);
            Walk(Part(exit, "EnterPos").transform.position, 10);
            Walk(Vector3.zero, 200);
            if (!levels.InBonusRoom())
                Assert.Equal(exit, Singleton<SaveManager>.Instance.GetCurRoomInfo().LastRoomOutDoor);
        }
        Assert.Equal(RoomType.Final, levels.GetCurRoomInfo().SelfType);
        Assert.True(levels.IsChapterEnd());
        for (var pos = DoorPos.RightUp; pos <= DoorPos.RightDown; pos++)
            Assert.False(Part(pos, "Anim").activeSelf);
        // Cleared, the room puts the end door where the last monster fell, and saves the spot.
        var last = KillWaves();
        Engine.RunFrames(3);
        var end = GameUtils.Scene.GetComponentInChildren<FinalDoor>();
        Assert.Equal(last, end.transform.position);
        Assert.Equal(last, Singleton<SaveManager>.Instance.GetFinalRoomPos());
        // The hero takes it: the game holds for the way-back-to-camp question.
        Walk(end.transform.position);
        Assert.Equal(0f, Time.timeScale);
    }

    static EnemyWave Wave(int monster, int wave)
    {
        return new EnemyWave { enemies = new List<EnemySpawn> { new EnemySpawn { id = monster, pos = new Vector3(4, wave, 0), scale = Vector3.one, wave = wave } } };
    }

    // A killing blow; the monster's graph then gives it back to the pool (or destroys it).
    static void Kill(GameObject monster)
    {
        monster.GetComponent<Monster>().battleObj.CurHp = 0;
        ObjLoadManager.DestroyObj(monster);
        Engine.RunFrames(2);
    }

    // Each wave's monsters killed in turn; where the last one fell.
    static Vector3 KillWaves()
    {
        var at = Vector3.zero;
        while (EnemyBornMgr.CurEnemyWave < EnemyBornMgr.CurrentEnemies.Count)
            foreach (var spawn in EnemyBornMgr.CurrentEnemies[EnemyBornMgr.CurEnemyWave].enemies)
            {
                at = spawn.obj.transform.position;
                Kill(spawn.obj);
            }
        return at;
    }

    static GameObject Part(DoorPos door, string part)
    {
        return GameUtils.Scene.transform.Find(door + "/" + part).gameObject;
    }

    [Fact]
    public void SavedRunComesBackOnTheNextStartAndQuitEndsIt()
    {
        var levels = EnterChapter();
        var layout = levels.GetCurChapterData().SelectMany(l => l).Select(r => r.Id + r.BonusRoomId).ToList();
        var room = levels.GetCurRoomInfo().Id;
        GameUtils.GetModule<ItemManager>().AddGeneralItem(CSV.item.getline("10002"));
        KillWaves();

        Restart();
        Start();
        levels = GameUtils.GetModule<LevelManager>();
        Engine.RunFrames(200);
        // The same chapter layout, the same room, still cleared, and the crystal still in the run's pool.
        Assert.Equal(layout, levels.GetCurChapterData().SelectMany(l => l).Select(r => r.Id + r.BonusRoomId));
        Assert.Equal((room, 0, 0), (levels.GetCurRoomInfo().Id, levels.GetCurLevel(), levels.GetCurRoom()));
        Assert.True(levels.IsCurRoomSuccess());
        Assert.All(levels.GetCurRoomInfo().RandomOutDoors, pos => Assert.False(Part(pos, "Obstacle").activeSelf));
        var items = GameUtils.GetModule<ItemManager>();
        Assert.Equal(new[] { 10002 }, Singleton<SaveManager>.Instance.GetTempItemList());
        int crystals = items.GetItemEntity(10002)?.Count ?? 0;

        // Quit (the settle panel's way out): the pool is settled, the saved run cleared, back to camp.
        levels.Quit(false);
        Engine.RunFrames(5);
        Assert.Equal(crystals + 1, items.GetItemEntity(10002).Count);
        Assert.False(Singleton<SaveManager>.Instance.GetGamingStatus());
        Assert.Null(Singleton<SaveManager>.Instance.GetCurChapterData());
        Assert.Null(Singleton<SaveManager>.Instance.GetCurRoomInfo());
        Assert.Equal(RoomType.Camp, levels.GetCurRoomInfo().SelfType);
    }

    [Fact]
    public void LootDropsArePickedUpAndTheRunPoolSettles()
    {
        var levels = EnterChapter();
        var items = GameUtils.GetModule<ItemManager>();
        System.Func<int, int> bag = id => items.GetItemEntity(id)?.Count ?? 0;
        int coins = bag(1), crystals = bag(10002);
        // An elite's drop: 2-3 coin piles always, a crystal half the time, each a pickup thrown nearby.
        // Elites fall until a crystal shows.
        int elites = 0;
        ItemBase[] drops;
        do
        {
            ItemCollect.AddDrop(2, new Vector3(0, 5, 0)); // away from the hero and the doors
            Engine.RunFrames(30);
            drops = GameUtils.Scene.GetComponentsInChildren<ItemBase>();
        } while (++elites < 20 && !drops.Any(d => d.name == "Crystal"));
        Assert.InRange(drops.Count(d => d.name == "CoinPile"), 2 * elites, 3 * elites);
        int crystalDrops = drops.Count(d => d.name == "Crystal");
        foreach (var drop in drops.Where(d => d != null))
            Walk(drop.transform.position);
        Walk(GameUtils.Hero.transform.position, 60); // coins fly to the hero first
        Assert.Empty(GameUtils.Scene.GetComponentsInChildren<ItemBase>());
        Assert.True(bag(1) >= coins + 2 * drops.Count(d => d.name == "CoinPile"));
        // Crystals wait in the run's pool and reach the bag when the run ends.
        Assert.Equal(crystals, bag(10002));
        Assert.Equal(crystalDrops, Singleton<SaveManager>.Instance.GetTempItemList().Count);
        // A coin dropped by itself (the GM panel's drop command) is picked up once, like the piles.
        coins = bag(1);
        ItemCollect.DoDrop(new DropInfo(1, 1), new Vector3(0, 5, 0));
        Engine.RunFrames(30);
        var coin = GameUtils.Scene.GetComponentsInChildren<ItemBase>().Single();
        Walk(coin.transform.position);
        Walk(GameUtils.Hero.transform.position, 60);
        Assert.True(coin == null);
        Assert.Equal(coins + 1, bag(1));
        levels.Quit(true);
        Engine.RunFrames(5);
        Assert.Equal(crystals + crystalDrops, bag(10002));
        // Settled, the pool leaves the save too, or a resumed later run would settle it again.
        Assert.Empty(Singleton<SaveManager>.Instance.GetTempItemList());
    }

    [Fact]
    public void ADropThrownToThreeTimesItsStartOnTheOtherSideArcsOverToIt()
    {
        // From x 1 to x -3, the apex (x -1, half a unit up) is as far from 0 as the start.
        var drop = new GameObject("Drop");
        drop.transform.position = new Vector3(1, 0, 0);
        var step = MotionHelper.ParabolicMove(drop.transform, new Vector3(-3, 0, 0), new ParabolaMotionArgs(0.5f, 0.5f));
        step(0.25f);
        Assert.Equal(-1f, drop.transform.position.x, 3);
        Assert.Equal(0.5f, drop.transform.position.y, 3);
        step(0.2f);
        Assert.Equal(0.18f, drop.transform.position.y, 3);
    }

    [Fact]
    public void SceneMaskItemsKeepTheirSpotOnTheRoomsMask()
    {
        Start();
        // The camp's mask, a unit a side (100 pixels), and a static light half a unit right of it,
        // whose own scene was unloaded: the camp's mask takes it.
        var mask = new GameObject("Mask");
        mask.SetActive(false);
        var sp = mask.AddComponent<SpriteRenderer>();
        sp.sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.zero);
        sp.sharedMaterial = new Material(Shader.Find("SceneMask"));
        GameUtils.Scene.sceneMask = mask.AddComponent<SceneMask>();
        GameUtils.Scene.sceneMask.sp = sp;
        mask.SetActive(true);
        var gone = new GameObject("OldRoom").AddComponent<GameScene>();
        Object.Destroy(gone.gameObject);
        var light = new GameObject("Light");
        light.SetActive(false);
        light.transform.position = new Vector3(0.5f, 0, 0);
        light.AddComponent<SceneMaskItem>().s = gone;
        Engine.RunFrames(1);
        light.SetActive(true);
        // Switched off and on again, it stays where it is.
        light.SetActive(false);
        light.SetActive(true);
        Engine.RunFrames(1);
        Assert.Equal(new[] { new Vector4(0.5f, 0, 0, 0) }, sp.material.GetVectorArray("_Masks"));
    }

    [Fact]
    public void RoomWavesSpawnMonstersFromTheTable()
    {
        EnterChapter();
        // Room_1001's map info holds one wave with a slime at (4,0,0).
        EnemyBornMgr.InitCurSceneEnemy(GameManager.Instance.GetMapDic()["Room_1001"], "Room_1001");
        Assert.Equal(-1, EnemyBornMgr.CurEnemyWave);
        var slime = EnemyBornMgr.CurrentEnemies[0].enemies[0].obj;
        Assert.False(slime.activeSelf);
        Assert.Equal(new Vector3(4, 0, 0), slime.transform.position);
        Assert.Equal(1001, slime.GetComponent<PrefabConfig>().ID);
        var monster = slime.GetComponent<Monster>();
        Assert.Equal((30f, 5f, 1000f), (monster.battleObj.GetProp(PropType.hp), monster.battleObj.GetProp(PropType.atk), monster.battleObj.GetProp(PropType.mspd)));
        Assert.Equal((1, 1, 30), (monster.dropId, monster.battleObj.level, monster.battleObj.CurHp));
        // A boss: immunity from the sign bits "5|7", its own bar hidden for the battle screen's boss bar.
        var boss = AssetBundleMgr.LoadAssetBundle("monsters", "GoblinExcavator").GetComponent<Monster>();
        boss.SelfInit(1003);
        Assert.Equal((BuffSignType)(1 << 5 | 1 << 7), boss.battleObj.immueSign);
        Assert.Equal(800f, boss.battleObj.GetProp(PropType.aspd));
        Assert.False(boss.hpBar.gameObject.activeSelf);
        Assert.True(GameUtils.BattleUi.BossHpBarP.activeSelf);
    }

    [Fact]
    public void ChapterLayoutFollowsLevelTable()
    {
        StartGame();
        var levels = GameUtils.GetModule<LevelManager>();
        // The layout is random: roll it a number of times and check the table's rules each time.
        for (int n = 0; n < 30; n++)
        {
            levels.CalcSingleLevel(0);
            var chapter = levels.GetAllChapterData()[0];
            Assert.Equal(2, chapter.Count);
            foreach (var level in chapter)
            {
                var normal = level.Where(r => r.SelfType == RoomType.Normal).ToList();
                Assert.All(normal, r => Assert.InRange(r.RandomOutDoors.Count, r.HasBonus ? 2 : 1, 3));
                Assert.All(normal, r => Assert.All(r.RandomOutDoors, d => Assert.True(d >= DoorPos.RightUp)));
                Assert.All(level.Where(r => r.SelfType != RoomType.Normal), r => Assert.Empty(r.RandomOutDoors));
                Assert.Single(level, r => r.SelfType == RoomType.Final);
            }
            // Level 1: 2-3 rooms with fixed 1001, one reward room, a random final room, then the rest room.
            var first = chapter[0];
            Assert.InRange(first.Count, 4, 5);
            Assert.Contains(first, r => r.Id == "1001");
            Assert.Contains(first.Single(r => r.HasBonus).BonusRoomId, new[] { "1201", "1202" });
            Assert.Contains(first[first.Count - 2].Id, new[] { "1091", "1092" });
            Assert.Equal(RoomType.Final, first[first.Count - 2].SelfType);
            Assert.Equal(RoomType.Rest, first.Last().SelfType);
            Assert.Equal("营火", first.Last().Name);
            // Level 2: two rooms, the puzzle room always on one, the fixed final room, no rest room.
            var second = chapter[1];
            Assert.Equal(3, second.Count);
            Assert.Contains(second, r => r.Id == "1005");
            Assert.Contains(second, r => r.BonusRoomId == "1301");
            Assert.Equal("1099", second.Last().Id);
            Assert.Equal("挖掘机深坑", second.Last().Name);
        }
    }

    // The excavator boss as its prefab and graph would hold it: on the avatar's "release" event its
    // "main" FSM makes the pair that its "skill" FSM lifts away before firing count rockets at the
    // target, each told where to land through the rocket's own "main" FSM.
    static GameObject Excavator(GameObject target, GameObject rocket, ExcavatorReleaseType type, int count)
    {
        var boss = new GameObject("Excavator");
        boss.AddComponent<Spine.Unity.SkeletonAnimation>();
        boss.AddComponent<Avatar>().Play("attack", false, false, 0);
        var skill = boss.AddComponent<PlayMakerFSM>();
        skill.FsmName = "skill";
        var kind = new FsmEnum("type");
        skill.Fsm.Variables.AddVariable(kind);
        skill.Fsm.Variables.AddVariable(new FsmGameObject("r"));
        skill.Fsm.Variables.AddVariable(new FsmGameObject("l"));
        skill.Fsm.AddState("Idle");
        skill.Fsm.AddState("Fire", new GoblinExcavatorRelease { target = new FsmGameObject { Value = target },
            rocket = new FsmGameObject { Value = rocket }, type = kind, intervalTime = 0.1f, Maxnum = count });
        skill.Fsm.AddGlobalTransition("UseSkill", "Fire");
        boss.AddComponent<PlayMakerFSM>().Fsm.AddState("Attack", new GoblinExcavatorReleaseEvent { gameObject = new FsmOwnerDefault(),
            rocket = new FsmGameObject { Value = rocket }, type = type });
        return boss;
    }

    [Fact]
    public void ExcavatorReleasesOnePairAndLandsItsRocketsOnALineOrRingRoundTheTarget()
    {
        Start();
        var rocket = new GameObject("Rocket");
        rocket.SetActive(false);
        new GameObject("item").transform.SetParent(rocket.transform);
        new GameObject("item").AddComponent<SpriteRenderer>().transform.SetParent(rocket.transform.GetChild(0));
        var land = rocket.AddComponent<PlayMakerFSM>();
        land.FsmName = "main";
        land.Fsm.Variables.AddVariable(new FsmVector3("initPos"));
        land.Fsm.Variables.AddVariable(new FsmObject("battleObj"));
        land.Fsm.AddState("Idle");
        var near = new GameObject("Near");
        near.transform.position = new Vector3(10, 2, 0);
        var line = Excavator(near, rocket, ExcavatorReleaseType.Line, 8);
        var ring = Excavator(new GameObject("Far"), rocket, ExcavatorReleaseType.Sphere, 7);
        Engine.RunFrames(1);

        // Two "release" events in one attack make one pair.
        foreach (var boss in new[] { line, ring })
        {
            boss.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState.FireEvent(0, "release");
            boss.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState.FireEvent(0, "release");
        }
        Assert.Equal(2, line.transform.childCount);
        Engine.RunFrames(90);

        // The line is centred on the target; the ring's 7 rockets stand evenly round it.
        var landed = GameUtils.Scene.GetComponentsInChildren<PlayMakerFSM>(true).Where(f => f.name.StartsWith("Rocket"))
            .Select(f => f.Fsm.GetFsmVector3("initPos").Value).ToList();
        Assert.Equal(15, landed.Count);
        var lined = landed.Where(p => p.y == 2).ToList();
        Assert.Equal((4.75f, 15.25f), (lined.First().x, lined.Last().x));
        var round = landed.Except(lined).ToList();
        for (int i = 0; i < round.Count; i++)
            Assert.Equal(2 * 1.5f * Mathf.Sin(Mathf.PI / 7), Vector3.Distance(round[i], round[(i + 1) % round.Count]), 3);
    }

    [Fact]
    public void LoadSyncPutsEachObjectAtItsLoadPointOrElseAtTheOwner()
    {
        Start();
        File.WriteAllText(Path.Combine(Engine.StreamingAssetsPath, "sceneitem", "Rock.prefab"), "Rock\n");
        var caster = new GameObject("Caster");
        caster.transform.position = new Vector3(3, 1, 0);
        var point = new GameObject("Point");
        point.transform.position = new Vector3(-2, 0, 0);
        caster.AddComponent<PlayMakerFSM>().Fsm.AddState("Cast", new GameObjectABLoadSync { assetBundleName = "sceneitem",
            loadObjNames = new FsmString[] { "Rock", "Rock" }, pos = new FsmVector3[0], loadPointObj = new[] { new FsmGameObject { Value = point }, new FsmGameObject() },
            spawnData = new FsmObject(), readProp = new PropType[0], direction = new FsmEnum() });
        Engine.RunFrames(1);
        var rocks = GameUtils.Scene.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("Rock"));
        Assert.Equal(new[] { new Vector3(-2, 0, 0), new Vector3(3, 1, 0) }, rocks.Select(t => t.position));
    }

    // A monster's "main" FSM as its graph would hold it: a ready state that rolls the way to move,
    // a path state for each way, and PosMove walking the path.
    static GameObject AiMonster(GameObject hero, params float[] weights)
    {
        var monster = new GameObject("Monster");
        var fsm = monster.AddComponent<PlayMakerFSM>().Fsm;
        fsm.Name = "main";
        var posList = new FsmArray("posList");
        fsm.Variables.AddVariable(posList);
        var target = new FsmGameObject { Value = hero };
        var none = new FsmVector3 { UseVariable = true };
        fsm.AddState("Ready", new AIReadyMove { probabilitys = weights.Select(w => (FsmFloat)w).ToArray(),
            restEvent = FsmEvent.GetFsmEvent("rest"), findPathEvent = FsmEvent.GetFsmEvent("find"),
            aroundForTargetEvent = FsmEvent.GetFsmEvent("around"), aroundForTargetAnotherSideEvent = FsmEvent.GetFsmEvent("side") });
        fsm.AddState("Find", new FindPath { target = target, targetPosition = none, distanceOffset = new FsmVector2(), posList = posList, finishEvent = FsmEvent.GetFsmEvent("go") });
        fsm.AddState("Around", new MoveAroundForTarget { target = target, pos = none, finishEvent = FsmEvent.GetFsmEvent("go") });
        fsm.AddState("Side", new AroundForTargetAnotherSide { target = target, pos = none, posList = posList, finishEvent = FsmEvent.GetFsmEvent("go") });
        fsm.AddState("Move", new PosMove { gameObject = new FsmOwnerDefault(), holdTime = 0, speed = 4, posList = posList, singlePos = none,
            isNav = false, isPointIsValid = false, finishEvent = FsmEvent.GetFsmEvent("arrived") });
        fsm.AddState("Idle");
        fsm.AddTransition("Ready", "rest", "Idle");
        fsm.AddTransition("Ready", "find", "Find");
        fsm.AddTransition("Ready", "around", "Around");
        fsm.AddTransition("Ready", "side", "Side");
        foreach (var state in new[] { "Find", "Around", "Side" })
            fsm.AddTransition(state, "go", "Move");
        fsm.AddTransition("Move", "arrived", "Idle");
        return monster;
    }

    [Fact]
    public void AiMoveActionsWalkTheMonster()
    {
        var hero = new GameObject("Hero");
        hero.transform.position = new Vector3(6, 3, 0);
        var finder = AiMonster(hero, 0, 100, 0, 0);
        var around = AiMonster(hero, 0, 0, 100, 0);
        var side = AiMonster(hero, 0, 0, 0, 100);
        var rest = AiMonster(hero, 100, 0, 0, 0);
        Engine.RunFrames(200);
        foreach (var m in new[] { finder, around, side, rest })
            Assert.Equal("Idle", PlayMakerFSM.FindFsmOnGameObject(m, "main").ActiveStateName);
        Assert.InRange(Vector2.Distance(finder.transform.position, hero.transform.position), 0, 0.2f);
        Assert.InRange(Vector2.Distance(around.transform.position, hero.transform.position), 1.3f, 3.2f);
        // The other-side path ends level with the hero, 1.6 past it.
        Assert.InRange(Vector2.Distance(side.transform.position, new Vector2(7.6f, 3)), 0, 0.2f);
        Assert.Equal(Vector3.zero, rest.transform.position);
    }
}
