/*
 * When an Enemy-tagged collider enters, calls MoveToMapFast(false) on the EnemyBasis at the root
 * of its hierarchy.
 */
using UnityEngine;

public class ShipsOnMapTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            Transform enemy = other.transform.root;
            enemy.GetComponent<EnemyBasis>().MoveToMapFast(false);
        }
    }
}
