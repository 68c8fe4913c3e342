/*
 * Carries a picked-up item entity, the amount gained and the UI position of the pickup.
 */
using UnityEngine;

public struct PickupInfo
{
    public ItemEntity ie;
    public int count;
    public Vector2 position;

    public PickupInfo(ItemEntity item, int count, Vector2 position)
    {
        ie = item;
        this.count = count;
        this.position = position;
    }
}
