/*
 * Pooled particle effect: once its ParticleSystem is no longer alive, it marks itself inactive and
 * hands itself back to SpawnPool.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class FXObject : MonoBehaviour
{
    private void Awake()
    {
        if (particle == null)
        {
            particle = GetComponent<ParticleSystem>();
        }
    }

    public ProjectileType Type;

    private ParticleSystem particle;

    public bool IsActive = true;

    // Update is called once per frame
    void Update()
    {
        if (!particle.IsAlive())
        {
            IsActive = false;
            SpawnPool.instance.ResetFX(this);
        }
    }

}
