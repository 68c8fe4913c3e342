using System.Collections.Generic;
using System.Linq;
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
}
