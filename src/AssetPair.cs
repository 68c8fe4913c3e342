/*
 * Serializable pairing of an AssetType with an integer value.
 */
using System;
[Serializable]
public struct AssetPair
{
    public AssetType type;
    public int value;

    public AssetPair(AssetType type, int value)
    {
        this.type = type;
        this.value = value;
    }
}
