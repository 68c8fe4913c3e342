/// <summary>
/// Plain data holder for a level, a room, a bonus-room flag and the last exit door.
/// </summary>
public class GamingRoom
{
    public int Level;
    public int Room;
    public bool InBonusRoom;
    public DoorPos LastRoomOutDoor;
}
