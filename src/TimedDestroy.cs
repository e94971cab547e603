/*
 * Destroys its GameObject time seconds after Start through a coroutine started by name.
 * WaitForSeconds uses scaled time, so a timeScale of 0 holds it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TimedDestroy : MonoBehaviour
{
    public float time = 2f;

    private void Awake()
    {

    }

    private void Start()
    {
        StartCoroutine("DestroyTime");
    }

    private IEnumerator DestroyTime()
    {
        yield return new WaitForSeconds(time);

        Destroy(gameObject);
    }
}
