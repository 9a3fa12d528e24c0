/*
 * A board entity whose animation-end callback kills the tagged Player.
 */
using UnityEngine;

public class BadGhost : BoardEntity
{

    public void AnimationFinished()
    {
        GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().Die();
    }
}
