/// <summary>
/// Pairs a property type with an add amount and a change amount defaulting to 0.
/// </summary>
public struct PropItem
{
    public PropType ItemType;
    public float Add;
    public float Change;

    public PropItem(PropType _type, float _add, float _change = 0)
    {
        ItemType = _type;
        Add = _add;
        Change = _change;
    }
}
