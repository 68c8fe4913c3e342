/*
 * Describes one room: its entry and exit doors, map id and name, type, level, and an optional
 * bonus room. The constructor takes Name from the map row for the id and starts with no bonus room
 * and no entry door.
 */
using System.Collections.Generic;
				public class RoomInfo
{
    public DoorPos InDoor;
    public DoorPos OutDoor;
    public List<DoorPos> RandomOutDoors;
    public string Name;
    public string Id;
    public RoomType SelfType;
    public int SelfLevel;
    public bool HasBonus;
    public string BonusRoomId;
    public DoorPos BonusPos;
    public bool Succeess;

    public RoomInfo(RoomType _type, int _selfLevel, string _id = "", bool _success = false)
    {
        InDoor = DoorPos.None;
        Id = _id;
        Name = CSV.map.getline(_id).name;
        SelfType = _type;
        SelfLevel = _selfLevel;
        HasBonus = false;
        BonusRoomId = string.Empty;
        Succeess = _success;
    }
}
