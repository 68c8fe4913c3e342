using UnityEngine;

[System.Serializable]
public class ItemEntity
{
    [SerializeField] private int     m_Id;
    [SerializeField] private int     m_Count;

    public ItemEntity() { }

    public ItemEntity(int id)
    {
        m_Id = id;
        // Goes through the setter, but m_Count is already zero, so the unchanged check returns
        // early and nothing is saved.
        Count = 0;
    }

    public ItemEntity(ItemEntity other)
    {
        m_Id = other.id;
        m_Count = other.Count;
    }

    public int id
    {
        get { return m_Id; }
    }

    public int Count
    {
        get { return m_Count; }
        set
        {
            // Clamps only from above: with maxStack 99, setting 150 stores 99, while negative
            // values pass through.
            int newCount = value > Data.maxStack ? Data.maxStack : value;
            if (m_Count == newCount)
                return;
            m_Count = newCount;
            // Saves this entity's JSON under the prefix plus id, and only when the stored count
            // changed.
            DataManager.SetKey(ItemManager.itemPrev + m_Id, ToJson());
        }
    }

    public ReserveType ReservedType { get { return (ReserveType)Data.reservedType; } }
    public CSV.item.line Data { get { return CSV.item.getline(id.ToString()); } }
    public virtual int Price { get { return 0; } }

    public virtual string ToJson()
    {
        return JsonUtility.ToJson(this);
    }
}
