/*
 * Runs the play field as one shared instance: it builds the Board, keeps the list of board
 * entities and turns cell changes into visuals, spawned entities, sounds and minimap pixels. Start
 * builds the board, subscribes to CellChanged, collects the scene's BoardEntity objects, resets
 * the stage, clears a safe block, paints the map texture and draws the chunk around 512,512.
 * Player actions arrive through the static Interact, which picks the Board action for the equipped
 * item, and come back through OnCellChanged. A player death wipes the screen, resets the stage
 * mid-wipe and wipes back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoardManager : MonoBehaviour
{
    public static BoardManager Instance;
    public int size = 256;
    public SpriteRenderer[,] boardSprites;
    public Sprite testSprite;
    public GameObject prefab;
    [SerializeField] private AudioClip sfx_Break;
    [SerializeField] private AudioClip sfx_Ghost;
    [SerializeField] private AudioClip sfx_Item;

    public BoardEntity m_Ghost;
    public BoardEntity m_BadGhost;
    public Gravestone m_Gravestone;

    Color[] pixels;
    public Texture2D map;


    private Board m_Board;
    private List<BoardEntity> m_Entities;
    private Player m_Player;
    private BoardChunk m_ChunkRenderer;
    private NumberRenderer m_NumberRenderer;

    /// <summary>
    /// Static entry used by BoardEntity.Move; it relies on Instance being set in Awake.
    /// </summary>
    public static bool CheckCollision(Vector2Int pos)
    {
        return Instance.CheckCollision(pos.x, pos.y);
    }

    /// <summary>
    /// Returns false when the cell is off the board or already revealed or graved, since the Board
    /// methods act only on hidden or marked cells.
    /// </summary>
    public static bool Interact(Vector2Int pos, Equipment item)
    {
        bool hit = false;

        switch (item)
        {
            case Equipment.NONE:
                hit = Instance.m_Board.Reveal(pos);
                break;
            case Equipment.Candle:
                hit = Instance.m_Board.Mark(pos);
                break;
            case Equipment.Gravestone:
                hit = Instance.m_Board.Grave(pos);
                break;
        }

        return hit;
    }

    public static BoardEntity Talk(Vector2Int pos)
    {
        foreach (BoardEntity e in Instance.m_Entities)
        {
            if (pos == e.BoardPosition && e.m_Talkable)
            {
                return e;
            }
        }

        return null;
    }

    private void Awake()
    {
        Instance = this;
        // Child 0 must carry the BoardChunk and child 1 the NumberRenderer.
        m_ChunkRenderer = transform.GetChild(0).GetComponent<BoardChunk>();
        m_NumberRenderer = transform.GetChild(1).GetComponent<NumberRenderer>();
    }

    void Start()
    {
        m_Board = new Board();
        m_Board.BuildBoard(size);
        // Subscribed after BuildBoard, which raises no events, and before any reveal can fire it.
        m_Board.CellChanged += OnCellChanged;

        m_Entities = new List<BoardEntity>(FindObjectsOfType<BoardEntity>());

        m_Player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        m_Player.DeathAction += OnPlayerDeath;
        ResetStage();

        // Clears cells 508 through 516 on both axes, a 9 by 9 area centred on the 512,512 spawn.
        // ClearCell fires no event, so the map loop below is what picks these cells up.
        for (int y = 508; y < 517; y++)
        {
            for (int x = 508; x < 517; x++)
            {
                m_Board.ClearCell(new Vector2Int(x, y));
            }
        }
        pixels = new Color[size * size];


        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                if (m_Board.GetCell(x, y).m_EntityID > 0)
                {

                    // The index x + y * size matches the row-by-row order SetPixels reads, so map
                    // must be size by size.
                    pixels[x + y * size] = Color.red;
                }
                else if (m_Board.GetCell(x, y).Hidden)
                {
                    pixels[x + y * size] = Color.grey;
                }
                else
                {
                    pixels[x + y * size] = Color.white;
                }
            }
        }
        map.SetPixels(pixels);
        map.Apply();

        m_ChunkRenderer.RebuildChunk(m_Board.GetBoard, new Vector2Int(512, 512));
    }

    private void Update()
    {
        int i = 0;
        // The index advances only when nothing is removed, so RemoveAt does not skip the next
        // entity.
        while (i < m_Entities.Count)
        {
            if (m_Entities[i].BoardUpdate())
            {
                Destroy(m_Entities[i].gameObject);
                m_Entities.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    public bool CheckCollision(int x, int y)
    {
        // A cell is walkable only if it is on the board, revealed or graved and free of entities.
        return m_Board.OnBoard(new Vector2Int(x, y)) && !m_Board.GetCell(x, y).Hidden && CheckEntityCollision(x, y);
    }

    /// <summary>
    /// True means no entity occupies the cell.
    /// </summary>
    public bool CheckEntityCollision(int x, int y)
    {
        Vector2Int pos = new Vector2Int(x, y);
        foreach (BoardEntity e in Instance.m_Entities)
        {
            if (pos == e.BoardPosition)
            {
                return false;
            }
        }

        return true;
    }

    void OnCellChanged(Vector2Int pos, Cell cell)
    {
        m_ChunkRenderer.UpdateCell(cell, pos);
        switch (cell.State)
        {
            case CellState.Graved:
                Gravestone grave = Instantiate(m_Gravestone);
                // Passing the cell lets the gravestone choose its animation from what the cell
                // holds.
                grave.SetUp(cell);
                grave.BoardPosition = pos;
                m_Entities.Add(grave);
                break;
            case CellState.Revealed:
                switch (cell.m_EntityType)
                {
                    case EntityType.None:
                        SoundManager.PlayOneShot(sfx_Break);
                        break;
                    case EntityType.Ghost:   
                        // Only ID 1 cells, the ones Board seeded with ghosts, spawn a BadGhost;
                        // the ghost sound plays for any ghost cell.
                        if(cell.m_EntityID == 1){
                            BoardEntity newGhost = Instantiate(m_BadGhost);
                            newGhost.BoardPosition = pos;
                            m_Entities.Add(newGhost);
                        }
                        SoundManager.PlayOneShot(sfx_Ghost);
                        break;
                    case EntityType.Item:
                        SoundManager.PlayOneShot(sfx_Item);
                        break;
                }
                break;
        }
        // Hidden covers marked cells, so a candle shows grey, and an entity's red pixel from Start
        // is overwritten once its cell changes.
        if (cell.Hidden)
        {
            map.SetPixel(pos.x, pos.y, Color.grey);
        }
        else
        {
            map.SetPixel(pos.x, pos.y, Color.white);
        }
        map.Apply();
    }

	public void SpawnNumbers(Vector2Int pos)
	{
		// Collects the 3 by 3 block around pos, pos included, keeping only on-board visible cells.
		List<Vector2Int> positions = new List<Vector2Int> ();

		// Only cells in the 3x3 block that are on the board and already visible get numbers.
		for (int y = pos.y - 1; y < pos.y + 2; y++) {
			for (int x = pos.x - 1; x < pos.x + 2; x++) {
				if (m_Board.OnBoard (new Vector2Int (x, y)) && !m_Board.GetCell (x, y).Hidden) {
					positions.Add (new Vector2Int (x, y));
				}
			}
		}

		List<Vector2Int> numberPositions = new List<Vector2Int> ();
		List<int> numbers = new List<int> ();

		int count = 0;

		for (int i = 0; i < positions.Count; i++) {
            // For example, a revealed cell with two hidden ghosts next to it gets a 2; cells with
            // no hidden neighbour get no number.
            count = m_Board.CheckSurroundingEntities(positions[i]);
            if (count > 0) {
				numbers.Add (count);
				numberPositions.Add (positions [i]);
			}
		}

		m_NumberRenderer.RefreshNumbers (numbers.ToArray(), numberPositions.ToArray());
	}

    void OnPlayerDeath()
    {
        // MidWipe runs once the screen is covered, so the reset happens out of sight.
        ScreenWipe.Instance.BeginWipe(true, MidWipe);
    }

    void MidWipe()
    {
        ResetStage();
        ScreenWipe.Instance.BeginWipe(false);
    }

    /// <summary>
    /// Removes every BadGhost, lets each DialogueEntity recheck its trees, leaves gravestones and
    /// other entities in place, and respawns the player at 512,512.
    /// </summary>
    void ResetStage()
    {
        int i = 0;
        while (i < m_Entities.Count)
        {
            if(m_Entities[i] is BadGhost)
            {
                Destroy(m_Entities[i].gameObject);
                m_Entities.RemoveAt(i);
            }
            else if(m_Entities[i] is DialogueEntity dialogue)
            {
                i++;
                dialogue.UpdateDialogue();
            }
            else
            {
                i++;
            }
        }

        m_Player.Spawn(new Vector2Int(512, 512));
    }
}
