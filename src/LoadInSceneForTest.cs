/*
 * Adds "TestScene" on top of the current scene when it wakes and logs an error-level message, so
 * its presence shows in the console.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class LoadInSceneForTest : MonoBehaviour
{
    void Awake()
    {
        SceneManager.LoadSceneAsync("TestScene", LoadSceneMode.Additive);

        Debug.LogError("scene loader is active");
    }


    void Update()
    {

    }
}
