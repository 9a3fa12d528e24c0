/*
 * Draws a square window of the board with one reusable sprite renderer per cell. Awake creates
 * ChunkSize by ChunkSize renderers. RebuildChunk places the window around a centre and sets each
 * base sprite from the cell's state and seed. UpdateCell then redraws one cell and adds or removes
 * its candle attachment. UpdateCell maps board positions into the window by subtracting the
 * anchor, so RebuildChunk must have run first and the position must lie inside the window.
 */
using UnityEngine;
/// <summary>
/// Pairs a cell's base sprite renderer with an optional child renderer, such as a candle, drawn on
/// top.
/// </summary>
public class CellDisplay{
	public SpriteRenderer Renderer;
	public SpriteRenderer Attachment;

	public CellDisplay(SpriteRenderer _renderer) {
		Renderer = _renderer;
	}
}
public class BoardChunk : MonoBehaviour {
	public GameObject spritePrefab;
	public GameObject candlePrefab;
	public GameObject gravePrefab;

	CellDisplay[,] m_Renderers;

	public Sprite[] revealed;
	public Sprite[] hidden;
	public Sprite mine;

	public Sprite boneFloor;

	public Sprite[] m_Numbers;

	Vector2Int m_Anchor;
	public int ChunkSize = 64;
	// Use this for initialization
	void Awake () {

		m_Renderers = new CellDisplay[ChunkSize, ChunkSize];

		for (int y = 0; y < ChunkSize; y++) {
			for (int x = 0; x < ChunkSize; x++) {
				m_Renderers [x, y] = new CellDisplay(Instantiate (spritePrefab).GetComponent<SpriteRenderer>());
				m_Renderers [x, y].Renderer.transform.SetParent (this.transform);
			}
		}

	}

	public void RebuildChunk(Cell[,] chunkData, Vector2Int center){
		m_Anchor = center;
		
		// The anchor is the window's bottom left: a centre of 512,512 with size 64 gives 480,480.
		m_Anchor -= new Vector2Int (ChunkSize/2, ChunkSize/2);
		// Clamped so the window never starts below 0 on either axis.
		m_Anchor = Vector2Int.Max (m_Anchor, Vector2Int.zero);

		for (int y = 0; y < ChunkSize; y++) {
			for (int x = 0; x < ChunkSize; x++) {
				m_Renderers [x, y].Renderer.transform.position = new Vector3(m_Anchor.x + x, m_Anchor.y + y,0);
				m_Renderers [x, y].Renderer.sprite = chunkData [m_Anchor.x + x, m_Anchor.y + y].Hidden ? HiddenSprite (chunkData [m_Anchor.x + x, m_Anchor.y + y].Seed) : RevealedSprite (chunkData [m_Anchor.x + x, m_Anchor.y + y].Seed);
			}
		}
	}

    public void UpdateCell(Cell c, Vector2Int pos)
    {
        switch (c.State)
        {
            case CellState.Hidden:
                m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Renderer.sprite = HiddenSprite(c.Seed);
                if (m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Attachment != null)
                {
                    Destroy(m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Attachment.gameObject);
                    m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Attachment = null;
                }
                break;
            case CellState.Marked:
                print("Do mark");
                m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Renderer.sprite = HiddenSprite(c.Seed);
                if (m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Attachment == null)
                {
                    print("Do mark 2");
                    m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Attachment = Instantiate(candlePrefab).GetComponent<SpriteRenderer>();
                    m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Attachment.transform.SetParent(m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Renderer.transform);
                    m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Attachment.transform.localPosition = Vector3.zero;
                    // A sorting order of 100 draws the candle above renderers with a lower order.
                    m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Attachment.sortingOrder = 100;
                }
                break;
            case CellState.Revealed:
                    // Revealed ghost cells show the bone floor instead of a seed-picked tile.
                    m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Renderer.sprite = (c.m_EntityType == EntityType.Ghost) ? boneFloor : RevealedSprite(c.Seed); 
                if (m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Attachment != null)
                {
                    Destroy(m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Attachment.gameObject);
                    m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Attachment = null;
                }
                break;
            case CellState.Graved:
                print("Do Grave");
                // A graved cell keeps any attachment; the gravestone itself is a separate entity
                // spawned by BoardManager.
                m_Renderers[pos.x - m_Anchor.x, pos.y - m_Anchor.y].Renderer.sprite = RevealedSprite(c.Seed);
                break;
        }
    }

    /// <summary>
    /// Seeds below Length-1 map to revealed[i+1] and all others to revealed[0]. With 5 sprites,
    /// seed 2 gives revealed[3], and seeds 4 to 19 all give revealed[0].
    /// </summary>
    Sprite RevealedSprite(int i){

		if (i < revealed.Length -1) {
			return revealed [i+1];
		} else {
			return revealed [0];
		}

	}
	/// <summary>
	/// Same mapping as RevealedSprite, applied to the hidden sprite array.
	/// </summary>
	Sprite HiddenSprite(int i){

		if (i < hidden.Length -1) {
			return hidden [i+1];
		} else {
			return hidden [0];
		}

	}
}
