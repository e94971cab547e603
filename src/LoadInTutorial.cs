/*
 * Additively loads the scene named by scenename once, when Start runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadInTutorial : MonoBehaviour
{
    public string scenename;
    private void Start()
    {
        SceneManager.LoadSceneAsync(scenename, LoadSceneMode.Additive);
    }
}
