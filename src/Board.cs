/*
 * Holds the square grid of cells, scatters ghosts over it at build time and applies the player's
 * reveal, mark and grave actions. BuildBoard must run first: it sizes the grid, fills it with
 * hidden cells and places ghosts with odds that rise with distance from 512,512 and with a
 * normalised Perlin height. Reveal, Mark and Grave change only hidden or marked cells and then
 * raise CellChanged, which the owner must have subscribed to beforehand because it is invoked
 * directly. CheckSurroundingEntities counts the ghosts that are still hidden around a cell.
 */
using System;
using UnityEngine;

public class Board
{
    /// <summary>
    /// Raised with the position and the cell after each successful Reveal, Mark or Grave; ClearCell
    /// does not raise it.
    /// </summary>
    public Action<Vector2Int, Cell> CellChanged;

    private Cell[,] m_Board;
    private int m_BoardSize;

    public Cell[,] GetBoard { get { return m_Board; } }

    public Cell GetCell(int x, int y)
    {
        return m_Board[x, y];
    }

    public void BuildBoard(int _size)
    {
        m_BoardSize = _size;
        m_Board = new Cell[m_BoardSize, m_BoardSize];

        for (int y = 0; y < m_BoardSize; y++)
        {
            for (int x = 0; x < m_BoardSize; x++)
            {
                m_Board[x, y] = new Cell();
            }
        }

        SetUpBoardEntities(ref m_Board);
    }

    private void SetUpBoardEntities(ref Cell[,] Board)
    {
        float[,] heightMap;
        BuildPerlinMap(out heightMap, m_BoardSize);

        // The chance per cell is 0.05, plus 0.1 per 512 cells of distance from 512,512, plus 0.05
        // times the height. A cell at the centre with height 0 gets 0.05, and one 512 away with
        // height 1 gets 0.2.
        float baseSpawnRate = 0.05f;
        float distance = 0.0f;
        float height = 0.0f;
        Vector2Int center = new Vector2Int(512, 512);

        for (int y = 0; y < m_BoardSize; y++)
        {
            for (int x = 0; x < m_BoardSize; x++)
            {
                height = heightMap[x, y];
                distance = Vector2Int.Distance(new Vector2Int(x, y), center);
                distance /= 512f;

                float spawnRate = baseSpawnRate + (0.1f * distance) + (0.05f * height);

                if (UnityEngine.Random.value < spawnRate)
                {
                    // An ID of 1 is what BoardManager checks for when it spawns a BadGhost on
                    // reveal.
                    Board[x, y].m_EntityID = 1;
                    Board[x, y].m_EntityType = EntityType.Ghost;
                }

            }
        }
    }

    void BuildPerlinMap(out float[,] perlinMap, int size)
    {
        float max = 0f;
        float min = 1f;
        perlinMap = new float[size, size];

        float scale = 1f;
        float frequency = 1f;
        float totalFactor = 0f;
        // With depth 1 the octave loop runs once, so each value is a single Perlin sample.
        int depth = 1;


        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                totalFactor = 0f;
                scale = 1f;
                frequency = 1;
                perlinMap[x, y] = 0f;

                for (int d = 0; d < depth; d++)
                {
                    perlinMap[x, y] += (Mathf.PerlinNoise(x * 0.01234f * frequency, y * 0.01234f * frequency)) * scale;
                    totalFactor += scale;
                    scale *= 0.5f;
                    frequency *= 2;
                }

                perlinMap[x, y] /= totalFactor;

                if (perlinMap[x, y] > max)
                {
                    max = perlinMap[x, y];
                }

                if (perlinMap[x, y] < min)
                {
                    min = perlinMap[x, y];
                }
            }
        }

        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                //Converts the value to range from 0 to 1 from local min to max.
                perlinMap[x, y] = (perlinMap[x, y] - min) / (max - min);
            }
        }
    }

    public bool Reveal(Vector2Int cellPos)
    {
        if (!OnBoard(cellPos))
        {
            return false;
        }

        // Hidden is also true for marked cells, so a candle-marked cell can still be revealed.
        if (m_Board[cellPos.x, cellPos.y].Hidden)
        {
            m_Board[cellPos.x, cellPos.y].Reveal();
            CellChanged(cellPos, m_Board[cellPos.x, cellPos.y]);
            return true;
        }

        return false;

    }

    public bool Mark(Vector2Int cellPos){
		if (!OnBoard(cellPos)) {
			return false;
		}

		if(m_Board[cellPos.x, cellPos.y].Hidden){
            Debug.Log("Mark");
			m_Board[cellPos.x, cellPos.y].Mark();
			CellChanged(cellPos, m_Board[cellPos.x, cellPos.y]);
			return true;
		}

		return false;

	}

	public bool Grave(Vector2Int cellPos){
		if (!OnBoard(cellPos)) {
			return false;
		}

		if (m_Board [cellPos.x, cellPos.y].Hidden) {
			m_Board [cellPos.x, cellPos.y].Grave ();
			CellChanged (cellPos, m_Board [cellPos.x, cellPos.y]);
			return true;
		}

		return false;

	}

	/// <summary>
	/// Skips the bounds check and the CellChanged event, so callers must pass on-board positions
	/// and refresh any display themselves.
	/// </summary>
	public void ClearCell(Vector2Int cellPos){
		m_Board [cellPos.x, cellPos.y].m_EntityID = -1;
		m_Board [cellPos.x, cellPos.y].Reveal ();
	}

	public bool OnBoard(Vector2Int cellPos)
	{
		return !(cellPos.x < 0 || cellPos.x > m_BoardSize - 1 || cellPos.y < 0 || cellPos.y > m_BoardSize - 1);
	}

	public int CheckSurroundingEntities(Vector2Int cellPos)
	{
		int count = 0;

		// Scans the 3x3 block around the cell; the cell itself and cells off the board are skipped.
		for (int y = cellPos.y - 1; y < cellPos.y + 2; y++) {
			for (int x = cellPos.x - 1; x < cellPos.x + 2; x++) {
				if ((x == cellPos.x && y == cellPos.y) || !OnBoard(new Vector2Int(x, y))) {
					continue;
				}
                // Only hidden cells with a positive ID count, so a revealed or cleared ghost no
                // longer adds to a neighbour's number.
                if (m_Board[x, y].m_EntityID > 0 && m_Board[x, y].Hidden == true)
                {
                    count++;
                }
            }
		}
		return count;
	}

}
