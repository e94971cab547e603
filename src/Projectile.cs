/*
 * Moves a shot toward its target each physics step, applies damage on collision, and then returns
 * the shot to its SpawnPool or destroys it if it has no pool. Fire starts straight-line or homing
 * flight plus a MaxTimeAlive timer; FireAsArtillery uses a DOTween jump instead. Tower shots
 * damage objects tagged Enemy, while other shots damage towers, the HQ, walls and units. Each
 * impact can play hit or miss effects and sounds.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public bool IsActive;
    /// <summary>
    /// Tower shots home in on a live target and hurt enemies; other shots fly to TargetPos and hurt
    /// the player's side.
    /// </summary>
    public bool IsFiredByTower = true;
    public float Speed = 3f;
    public float Damage = 5f;
    public float MaxTimeAlive = 5f;

    public ProjectileType Type;
    public FX ExtraParticleEffect;

    [HideInInspector]
    public SpawnPool pool;
    [HideInInspector]
    public bool resetToPool;
    [HideInInspector]
    public bool isPartOfArtillery;
    public bool IsAbility;

    public Transform Target;
    public Vector3 TargetPos;

    public GameObject HitFX;
    public GameObject MisFX;

    public AudioClip HitClip;
    public AudioClip MisClip;

    private bool fired;
    private float firespeed;
    private Tween tween;
    private bool artilleryFired;

    /// <summary>
    /// The aim point is raised 5 units above the target for towers and 10 units for other shooters.
    /// </summary>
    public void Fire(Transform target, Vector3 startPos, bool IsTower = true)
    {
        Target = target;

        if (IsTower)
        {
            Fire(new Vector3(target.position.x, target.position.y + 5f, target.position.z), startPos);
        }
        else
        {
            Fire(new Vector3(target.position.x, target.position.y + 10f, target.position.z), startPos);
        }
    }

    public void Fire(Vector3 target, Vector3 startPos)
    {
        firespeed = Vector3.Distance(transform.position, target) / Speed;
        TargetPos = target;

        fired = true;

        // Pooled shots are reused, so any lifetime timer left over from a previous flight is
        // stopped before a new one starts.
        StopAllCoroutines();
        StartCoroutine(ResetProjectile());
    }

    /// <summary>
    /// A 5-second single jump of height 20. Because fired stays false, FixedUpdate neither moves
    /// nor retires the shot, and no lifetime timer starts.
    /// </summary>
    public void FireAsArtillery(Vector3 endpos)
    {
        tween = transform.DOJump(endpos, 20, 1, 5, true);
        transform.LookAt(endpos);
    }

    public void FixedUpdate()
    {
        if (fired)
        {
            // A tower shot follows the target's current position, while other shots keep to the
            // fixed TargetPos; once the target is lost, every shot heads for TargetPos. Inside
            // FixedUpdate, Time.deltaTime is the fixed step, so Speed is in units per second.
            if (Target != null)
            {
                transform.LookAt(Target);
                if (IsFiredByTower)
                {
                    transform.position = Vector3.MoveTowards(transform.position, Target.transform.position, Speed * Time.deltaTime);
                }
                else
                {
                    transform.position = Vector3.MoveTowards(transform.position, TargetPos, Speed * Time.deltaTime);
                }
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, TargetPos, Speed * Time.deltaTime);
            }

            // Shots that are neither ability nor artillery are retired as soon as their target is
            // gone, so only ability and artillery shots keep flying to TargetPos after losing it.
            if (!IsAbility)
            {
                if (!artilleryFired && !isPartOfArtillery)
                {
                    if (Target == null && pool == null)
                    {
                        Destroy(gameObject);
                    }
                    else if (Target == null)
                    {
                        pool.ResetProjectile(this);
                        resetToPool = true;
                    }
                }
            }

            // Any shot that falls below y −9 is retired.
            if (transform.position.y < -9f)
            {
                if (pool == null)
                {
                    Destroy(gameObject);
                }
                else
                {
                    pool.ResetProjectile(this);
                    resetToPool = true;
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (IsFiredByTower)
        {
            // Mortar fireballs are always destroyed, never pooled; artillery pieces deal a fifth
            // of Damage, so 50 becomes 10.
            if (Type == ProjectileType.MortarFireBall)
            {
                if (isPartOfArtillery)
                {
                    if (collision.transform.tag == "Enemy")
                    {
                        collision.transform.root.GetComponent<ObjectHealth>().DoDamage(Damage / 5);
                    }
                }
                else
                {
                    if (collision.transform.tag == "Enemy")
                    {
                        collision.transform.root.GetComponent<ObjectHealth>().DoDamage(Damage);
                    }
                }

                Destroy(gameObject);
            }
            else
            {
                // Other tower shots hurt an Enemy they strike; any other contact counts as a miss
                // and plays the miss effects.
                if (collision.transform.tag == "Enemy")
                {
                    collision.transform.root.GetComponent<ObjectHealth>().DoDamage(Damage);

                    if (HitFX != null)
                    {
                        SpawnPool.instance.FireFX(transform.position, ProjectileType.RocketFX, HitFX);
                    }

                    if (HitClip != null)
                    {
                        AudioManager.instance.PlayOneShot(HitClip, SoundType.FX);
                    }

                    IsActive = false;
                    fired = false;
                    if (pool != null)
                    {
                        pool.ResetProjectile(this);
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
                else
                {
                    if (MisFX != null)
                    {
                        SpawnPool.instance.FireFX(transform.position, ProjectileType.MisFX, MisFX);
                    }

                    if (MisClip != null)
                    {
                        AudioManager.instance.PlayOneShot(MisClip, SoundType.FX);
                    }

                    IsActive = false;
                    fired = false;

                    if (pool == null)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        pool.ResetProjectile(this);
                    }
                }
            }
        }
        else
        {
            string Tag = collision.transform.tag;

            if (Tag == "Tower" || Tag == "HQ" || Tag == "Wall" || Tag == "Unit")
            {
                // Units are children of their dock tower, so the unit's own ObjectHealth is hit;
                // the root would be the tower.
                if (Tag == "Unit")
                {
                    collision.transform.GetComponent<ObjectHealth>().DoDamage(Damage);
                }
                else
                {
                    collision.transform.root.GetComponent<ObjectHealth>().DoDamage(Damage);
                }

                if (HitFX != null)
                {
                    SpawnPool.instance.FireFX(transform.position, ProjectileType.RocketFX, HitFX);
                }

                if (HitClip != null)
                {
                    AudioManager.instance.PlayOneShot(HitClip, SoundType.FX);
                }

                IsActive = false;
                fired = false;
                if (pool != null)
                {
                    pool.ResetProjectile(this);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            else if (Tag == "Enemy")
            {
                return;
            }
            else
            {
                if (MisFX != null)
                {
                    SpawnPool.instance.FireFX(transform.position, ProjectileType.MisFX, MisFX);
                }

                if (MisClip != null)
                {
                    AudioManager.instance.PlayOneShot(MisClip, SoundType.FX);
                }

                IsActive = false;
                fired = false;

                if (pool == null)
                {
                    Destroy(gameObject);
                }
                else
                {
                    pool.ResetProjectile(this);
                }
            }
        }
    }

    /// <summary>
    /// Retires the shot MaxTimeAlive seconds (5 by default) after Fire, unless a new Fire call
    /// restarts the timer.
    /// </summary>
    private IEnumerator ResetProjectile()
    {
        yield return new WaitForSeconds(MaxTimeAlive);

        fired = false;
        if (pool != null)
        {
            pool.ResetProjectile(this);
        }
        else
        {
            Destroy(gameObject);
        }

        yield return null;
    }
}
