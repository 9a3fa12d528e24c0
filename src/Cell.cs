/*
 * One board square: its state, which starts as Hidden because that is the enum's first value, the
 * entity it holds, and a seed from 0 to 19 that picks its tile sprites.
 */
using UnityEngine;

public class Cell
{
	private CellState m_State;
	public EntityType m_EntityType;
	public int m_EntityID = -1;
	public CellState State { get { return m_State; } }
	public bool Hidden { get { return m_State == CellState.Hidden || m_State == CellState.Marked; } }
	private int seed;
	public int Seed { get { return seed; } }

	public Cell()
	{
		seed = Random.Range(0, 20);
	}

	public void Reveal()
	{
		m_State = CellState.Revealed;
	}
	public void Mark(){
		m_State = CellState.Marked;
	}
	public void Grave(){
		m_State = CellState.Graved;
	}
}
