/*
 * Turns a wake particle effect on or off from the parent enemy ship's CurrentSpeed. It calls Play
 * or Stop only when the state has to change.
 */
using UnityEngine;

public class FXShipSpeed : MonoBehaviour
{
    public float Treshold = .9f;

    private EnemyBasis ship;

    private ParticleSystem ps;

    private void Awake()
    {
        ship = GetComponentInParent<EnemyBasis>();
        // GetComponentInParent also searches this object itself. If either lookup fails, Update
        // does nothing.
        ps = GetComponentInParent<ParticleSystem>();
    }

    private void Update()
    {
        if (ship != null && ps != null)
        {
            // At exactly Treshold the wake keeps playing and never stops.
            if (ship.CurrentSpeed >= Treshold && !ps.isPlaying)
            {
                ps.Play();
            }
            else if (ship.CurrentSpeed < Treshold && ps.isPlaying)
            {
                ps.Stop();
            }
        }
    }
}
