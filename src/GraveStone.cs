/*
 * Entity placed on a graved cell. SetUp must run before Start, which plays GraveAnim unless the
 * cell holds a ghost.
 */
using UnityEngine;

public class Gravestone : BoardEntity
{

    Cell m_Cell;

    public void SetUp(Cell c)
    {
        m_Cell = c;

    }

    private void Start()
    {

        if (m_Cell.m_EntityType != EntityType.Ghost)
        {
            GetComponent<Animator>().Play("GraveAnim");
        }
    }

    public void AnimationComplete()
    {
    }
}
