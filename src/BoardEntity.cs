/*
 * Base for anything that stands on a board cell. BoardUpdate copies its grid position to the
 * transform each frame and returns the m_Remove flag, which tells BoardManager to destroy it.
 */
using UnityEngine;

public class BoardEntity : MonoBehaviour
{

    public Vector2Int BoardPosition = Vector2Int.zero;
    public bool m_Talkable = false;

    protected SpriteRenderer m_SpriteRenderer;
    protected bool m_Remove = false;

    private void Awake()
    {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        OnAwake();
    }

    /// <summary>
    /// Subclasses hook in here because Awake is private and already caches the renderer.
    /// </summary>
    protected virtual void OnAwake()
    {

    }

    public bool Move(Vector2Int moveDir)
    {
        print("Move");

        Vector2Int newPos = BoardPosition + moveDir;

        if (BoardManager.CheckCollision(newPos))
        {
            // Also sets the draw order from the new row.
            SetPosition(newPos);
            return true;
        }

        return false;
    }

    public bool BoardUpdate()
    {
        transform.position = (Vector2)BoardPosition;

        return m_Remove;
    }

    public void SetPosition(Vector2Int newPos)
    {
        BoardPosition = newPos;
        // Lower rows draw in front: y 512 gives order 512.
        m_SpriteRenderer.sortingOrder = 1024 - BoardPosition.y;
    }
}
