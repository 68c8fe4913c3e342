using UnityEngine;
using Xunit;

public class BaseTests : World
{
    [Fact]
    public void HeroRowIsReadFromTheTable()
    {
        var row = CSV.hero.getline("1");
        Assert.Equal(1, row.id);
        Assert.Equal(1, row.level);
        Assert.True(row.exp > 0);
    }

    [Fact]
    public void SavedRoomReadsBackAfterPrefsReload()
    {
        var room = new GamingRoom { Level = 2, Room = 3, InBonusRoom = true, LastRoomOutDoor = DoorPos.RightDown };
        DataManager.SetKey("GamingRoom", room);
        Engine.RunFrames(1);
        PlayerPrefs.Reload();
        var back = DataManager.GetKey<GamingRoom>("GamingRoom");
        Assert.Equal(2, back.Level);
        Assert.Equal(3, back.Room);
        Assert.True(back.InBonusRoom);
        Assert.Equal(DoorPos.RightDown, back.LastRoomOutDoor);
    }
}
