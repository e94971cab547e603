/*
 * Destroys its GameObject on the first frame its ParticleSystem is not playing, including a system
 * that never started.
 */
using UnityEngine;

public class FXeffect : MonoBehaviour
{
    public FX Type;

    private ParticleSystem particle;

    private void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    void Update()
    {

        if (!particle.isPlaying)
        {
            Destroy(this.gameObject);
        }
    }
}
