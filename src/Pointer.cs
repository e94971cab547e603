/*
 * Moves the object up and down forever on local Y, between -moveDistance and 0 at one second per
 * leg. Two tweens call each other through OnComplete, and snapping rounds the values to integers.
 */
using UnityEngine;
using DG.Tweening;


public class Pointer : MonoBehaviour
{

    public float moveDistance = 20f;

    private void Start()
    {
        transform.DOLocalMoveY(-moveDistance, 1f, true).OnComplete(MoveForward);
    }

    public void MoveForward()
    {
        transform.DOLocalMoveY(0, 1f, true).OnComplete(MoveBackward);
    }

    public void MoveBackward()
    {
        transform.DOLocalMoveY(-moveDistance, 1f, true).OnComplete(MoveForward);
    }
}
