using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Analytics;
using GooglePlayGames;


public class MainMenuManager : MonoBehaviour
{
    public string selectedScene;

    // Select level, loads the selected level select scene

    public void LoadSelectedLevel()
    {
        SceneManager.LoadSceneAsync("TDessentials");
    }

    public void LoadTestLevel()
    {
        // The test scene replaces the current one, which may be the only scene loaded and so can't
        // be unloaded, and the essentials are added on top, so that gameplay and the shared
        // essentials run together.
        SceneManager.LoadSceneAsync("TestScene");
        SceneManager.LoadSceneAsync("TDEssentials", LoadSceneMode.Additive);
    }

    public void LoadMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void loadMissionSelect()
    {
        SceneManager.LoadScene(1);
    }

    public void reloadLevel()
    {
        // LoadScene replaces all scenes, so the essentials scene is then added back on top of the
        // reloaded level.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        SceneManager.LoadSceneAsync("TDEssentials", LoadSceneMode.Additive);
        
    }

    public void Quit()
    {
        Application.Quit();
    }
}
