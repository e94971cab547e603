/*
 * Flagship that flies at the fixed height YHeight and moves with DOTween tweens instead of the
 * NavMeshAgent. On death it releases its target, spawns FxDeath and destroys itself instead of
 * sinking.
 */
using UnityEngine;
using DG.Tweening;

public class FlagShipAirship : FlagShipBasis
{
    public GameObject FxDeath;

    public float YHeight = 10;

    public override void Start()
    {
        // The base Start still needs a NavMeshAgent, and its first move call runs this class's
        // override.
        base.Start();
    }

    public override void MoveToPostion(Vector3 pos)
    {
        // The duration is distance divided by speed; for example, 30 units at MovementSpeed 5
        // takes 6 seconds. The distance is measured to pos before its height is replaced.
        transform.DOMove(new Vector3(pos.x, YHeight, pos.z), Vector3.Distance(transform.position, pos) / MovementSpeed);
        transform.DOLookAt(new Vector3(pos.x,YHeight,pos.z), 1);
    }

    public override void OnFlagshipDied()
    {
        if (CurrentTarget != null)
        {
            CurrentTarget.StoppedByUnit(false, 1, GetComponent<ObjectHealth>());
        }
        Instantiate(FxDeath, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
