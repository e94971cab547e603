using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;
using WelbeVel.LoadingScreen;

/// <summary>
/// Starts a forced ad fake load when the scene begins, then hides the screen and frees assets.
/// </summary>
public class StartFakeLoading : MonoBehaviour {

    public string levelName = "FakeLoading";
    // Use this for initialization
    void Start ()
    {
        LoadingScreen.Instance.LoadFake(UnloadLevel, true);
        //LoadFake true will force video ad to play, set to false to show video if it can
    }

    void UnloadLevel()
    {
        LoadingScreen.Instance.HideLoadingScreen();
        Debug.Log("StartFakeLoading - UnLoadLevel");
        // Runs once the ad closes or fails, after the scene it covered is done with.
        Resources.UnloadUnusedAssets();
    }
}
