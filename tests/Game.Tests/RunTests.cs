using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// Gameplay of a run: chapter layout, rooms and doors, saving and resuming, monsters and loot.
public class RunTests : World
{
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
            Assert.Equal("Campfire", first.Last().Name);
            // Level 2: two rooms, the puzzle room always on one, the fixed final room, no rest room.
            var second = chapter[1];
            Assert.Equal(3, second.Count);
            Assert.Contains(second, r => r.Id == "1005");
            Assert.Contains(second, r => r.BonusRoomId == "1301");
            Assert.Equal("1099", second.Last().Id);
            Assert.Equal("Excavator Pit", second.Last().Name);
        }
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
