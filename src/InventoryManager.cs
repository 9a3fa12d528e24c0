/*
 * Holds the player's equipment list, cycles the selection on Tab, announces each new selection
 * through ChangeEquipment, and spends one use of the current item with a sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class InventoryManager : MonoBehaviour
{
    public System.Action<Equipment> ChangeEquipment;

    public List<InventoryItem> m_Inventory = new List<InventoryItem>();
    [SerializeField] private AudioClip m_SelectEquipment;
    int m_CurrentEquipment = 0;

    public InventoryItem CurrentEquipment { get { return m_Inventory[m_CurrentEquipment]; } }

    void SwapEquipment(int direction)
    {
        m_CurrentEquipment += direction;
        // Wraps within 0 to Count-1: with 3 items, index 3 goes back to 0 and -1 goes to 2.
        m_CurrentEquipment = Repeat(m_CurrentEquipment, m_Inventory.Count - 1);
        // ChangeEquipment is invoked directly, so it needs a subscriber.
        ChangeEquipment(m_Inventory[m_CurrentEquipment].m_Type);
    }

    public void UseEquipment()
    {
        CurrentEquipment.m_Count--;
        SoundManager.PlayOneShot(m_SelectEquipment);
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            SwapEquipment(1);
        }
    }

    private int Repeat(int t, int length, int min = 0)
    {

        if (t > length)
        {
            return min;
        }
        else if (t < 0)
        {
            return length;
        }

        return t;
    }
}
