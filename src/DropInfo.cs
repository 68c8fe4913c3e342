/*
 * Serializable pair of an item id to drop and how many copies to spawn.
 */
using System;

[Serializable]
public struct DropInfo
{
    public int dropId;
    public int count;

    public DropInfo(int dropId, int count)
    {
        this.dropId = dropId;
        this.count = count;
    }
}
