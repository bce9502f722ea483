/*
 * Holds the ball pool and moves itself to gamePosition for play.
 */
using UnityEngine;
using EZObjectPools;

public class Balls : MonoBehaviour
{
    public EZObjectPool ballPools;
    public Vector3 gamePosition;

    public void GoToGameScene()
    {
        transform.position = gamePosition;
    }
}
