using System;
using UnityEngine;

/// <summary>
/// Walks with the arrow keys; a step into a talkable entity talks to it and a step into a hidden
/// cell uses the equipped item on it.
/// </summary>
public class Player : BoardEntity
{
    public Action DeathAction;

    private InventoryManager m_Inventory;

    protected override void OnAwake()
    {
        m_Inventory = GetComponent<InventoryManager>();
        m_Inventory.ChangeEquipment += OnChangeEquipment;
    }

    private void Update()
    {
        Vector2Int direction = Vector2Int.zero;
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            direction = new Vector2Int(0, 1);
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            direction = new Vector2Int(0, -1);
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            direction = new Vector2Int(-1, 0);
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            direction = new Vector2Int(1, 0);
        }
        else
        {
            return;
        }

        Vector2Int cell = BoardPosition + direction;
        if (BoardManager.Talk(cell) is DialogueEntity speaker)
        {
            DialogueObject dialogue = speaker.GetDialogue();
            // Null once the speaker has nothing left to say.
            if (dialogue != null)
            {
                dialogue.dialogues.ForEach(line => Debug.Log(line));
            }
        }
        else if (!Move(direction))
        {
            UseEquipment(cell);
        }
    }

    /// <summary>
    /// No item digs the cell and shows the ghost counts around it; a candle or gravestone is used
    /// up only when it changes the cell.
    /// </summary>
    private void UseEquipment(Vector2Int cell)
    {
        InventoryItem item = m_Inventory.CurrentEquipment;
        if (item.m_IsLimited && item.m_Count < 1)
        {
            return;
        }

        if (BoardManager.Interact(cell, item.m_Type))
        {
            if (item.m_Type == Equipment.NONE)
            {
                BoardManager.Instance.SpawnNumbers(cell);
            }
            else
            {
                m_Inventory.UseEquipment();
            }
        }
    }

    private void OnChangeEquipment(Equipment equipment)
    {
        Debug.Log("Equipped " + equipment);
    }

    public void Spawn(Vector2Int pos)
    {
        SetPosition(pos);
    }

    /// <summary>
    /// Counts the death in PP_DeathCount, which dialogue death conditions read.
    /// </summary>
    public void Die()
    {
        PlayerPrefs.SetInt("PP_DeathCount", PlayerPrefs.GetInt("PP_DeathCount", 0) + 1);
        DeathAction();
    }
}
