/*
 * Turret that turns to face a target every frame while AimAtTarget has set one. It fires by
 * playing each muzzle particle and launching one projectile from each muzzle, and it plays
 * FireSound through the AudioManager singleton. StartRotation records the world rotation at Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class Turrets : MonoBehaviour
{
    public Quaternion StartRotation;

    public float MaximalRotation;
    public float MinimunRotation;

    private Transform currentTarget;

    public List<ParticleSystem> FireParticle = new List<ParticleSystem>();

    public AudioClip FireSound;

    private float CurrentRotation;

    void Start()
    {
        StartRotation = transform.rotation;
    }

    void Update()
    {
        if (currentTarget != null)
        {
            // LookAt points the forward axis straight at the target, with no limit on the angle.
            transform.LookAt(currentTarget);
        }
    }

    /// <summary>
    /// Functions that determins what the turret is aiming at
    /// </summary>
    public void AimAtTarget(bool DoRotate, Transform target = null)
    {
        // A false flag clears the target whatever is passed, and a true flag with no target also
        // clears it.
        if (DoRotate)
        {
            currentTarget = target;
        }
        else
        {
            currentTarget = null;
        }
    }

    /// <summary>
    /// Function to fire the turret
    /// </summary>
    public void Fire(Transform Target, ProjectileType type, float Damage)
    {
        // Damage is split evenly: 30 over 3 muzzles is 10 per projectile. With an empty list
        // nothing fires, but the sound still plays.
        for (int i = 0; i < FireParticle.Count; i++)
        {
            FireParticle[i].Play();
            SpawnPool.instance.FireProjectile(FireParticle[i].transform.position, Target, TowerType.None, type, Damage / FireParticle.Count, false);
        }

        // Uses the FX type, so the SFX slider sets the volume; a null FireSound plays nothing.
        AudioManager.instance.PlayOneShot(FireSound);
    }
}
