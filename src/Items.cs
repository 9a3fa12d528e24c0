/*
 * Shared data types: an inventory entry with its count, sound and sprite, plus the enums for cell
 * contents, dialogue conditions, cell states and equipment.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItem
{
    public Equipment m_Type;
    public bool m_IsLimited;
    public int m_Count = -1;
    public AudioClip m_UseClip;
    public Sprite m_ItemSprite;

    public InventoryItem(Equipment type, bool limited, int startCount)
    {
        m_Type = type;
        m_IsLimited = limited;
        m_Count = startCount;
    }
}

public enum EntityType
{
    None,
    Ghost,
    Item
}

public enum ConditionType
{
    Death
}

public enum CellState
{
    Hidden,
    Marked,
    Revealed,
    Graved
}

public enum Equipment
{
    /// <summary>
    /// In BoardManager.Interact, NONE reveals, Candle marks and Gravestone graves.
    /// </summary>
    NONE,
    Candle,
    Gravestone
}
