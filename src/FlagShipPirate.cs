/*
 * Remembers where the pirate ship was sent and, each frame while travelling, holds isAttacking
 * false until it is within 10 units of that point; it then calls AttackTarget once.
 */
using UnityEngine;

/// <summary>
/// Manager for the Pirate flagship.
/// </summary>
public class FlagShipPirate: FlagShipBasis
{
    private Vector3 TargetPosition;
    private bool isMoving;

    //Flagship moving
    public override void MoveToPostion(Vector3 pos)
    {
        // Stored before calling the base so that Update checks arrival against this target.
        TargetPosition = pos;
        isMoving = true;

        base.MoveToPostion(pos);
    }

    public void Update()
    {
        if(isMoving)
        {
            isAttacking = false;
            if (Vector3.Distance(transform.position, TargetPosition) < 10)
            {
                isMoving = false;
                AttackTarget();
            }
        }
    }
}
