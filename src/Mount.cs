/*
 * Holds a role's animation state names and attack ids, plus a mount's avatar, mounted flag, facing
 * option and speed.
 */
using UnityEngine;

[System.Serializable]
public struct RoleInfo
{
    public string move;
    public string stand;
    public string jump;
    public string preDown;
    public string fall;
    public string getUp;
    public string[] hits;
    public string dead;

    public int attackId;
    public int jumpAttackId;

    /// <summary>
    /// Only this constructor fills the default state names; default(RoleInfo) leaves them null.
    /// </summary>
    public RoleInfo(int attackId, int jumpAttackId)
    {
        move = "move";
        stand = "stand";
        jump = "jump";
        preDown = "pre_down";
        fall = "fall_down";
        getUp = "get_up";
        hits = new string[] { "hit", "hit2" };
        dead = "die";

        this.attackId = attackId;
        this.jumpAttackId = jumpAttackId;
    }
}

public class Mount : MonoBehaviour
{
    public Avatar avatar;

    public bool Mounted
    {
        get;
        set;
    }

    public bool keepFace;

    public Vector2 speed;

    public RoleInfo info;
}
