using UnityEngine;
using DG.Tweening;

/// <summary>
/// Manager for the submarine flagship.
/// </summary>
public class FlagShipSubmarine : FlagShipBasis
{
    private Vector3 TargetPosition;
    private float YHeight;

    public override void Start()
    {
        // Stores the surface height so the ship can rise back to it after moving underwater.
        YHeight = transform.position.y;
        base.Start();
    }

    //Flagship moving
    public override void MoveToPostion(Vector3 pos)
    {
        // Sink the boat
        TargetPosition = pos;
        // The ship sinks to y = -1 over one second before it starts to travel.
        transform.DOMoveY(-1, 1.0f).OnComplete(MoveTowards);

        this.transform.DOLookAt(pos, 1.0f);

        // The attack stops while the ship dives and starts again when the position is reached.
        StopAllCoroutines();
        isAttacking = true;
    }

    public void MoveTowards()
    {
        // Travel time is distance divided by movement speed, so the speed stays constant; 20 units
        // at speed 5 takes 4 seconds.
        transform.DOMove(new Vector3(TargetPosition.x, -1, TargetPosition.z), Vector3.Distance(transform.position, TargetPosition) / MovementSpeed).OnComplete(PositionReached);
    }

    public void PositionReached()
    {
        // The ship attacks straight away while it is still rising back to the surface over half a
        // second.
        transform.DOMoveY(YHeight, 0.5f);
        AttackTarget();
    }
}
