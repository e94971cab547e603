/*
 * Raises a mine to height YPos over one second and stops that rise when it touches layer 9, the
 * layer MapBuilderEditor gives tiles. When it touches an object tagged Enemy, it damages the
 * ObjectHealth on that object's root, spawns a hit effect and destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class Mine : MonoBehaviour
{
    public int YPos = 1;
    public float Damage;
    public GameObject HitFX;

    private Tween movement;

    public void Start()
    {
        movement = transform.DOMoveY(YPos, 1.0f);
    }

    public void OnTriggerEnter(Collider collision)
    {
        if (collision.transform.gameObject.layer == 9)
        {
            movement.Kill();
        }
        if (collision.transform.tag == "Enemy")
        {
            collision.transform.root.GetComponent<ObjectHealth>().DoDamage(Damage);
            PlayFX();
        }
    }

    public void PlayFX()
    {
        SpawnPool.instance.FireFX(transform.position, ProjectileType.RocketFX, HitFX);
        Destroy(gameObject);
    }
}
