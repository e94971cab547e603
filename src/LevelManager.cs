/*
 * Loads scenes asynchronously for menus, the tutorial and gameplay levels behind a loading screen,
 * and keeps one shared instance alive across scene loads. Each public Load method records a
 * LoadType and calls GetScenesReadyToLoad. That method starts the matching async loads into
 * loadScenes and runs a coroutine that keeps the loading screen up until every load is ready.
 * While the component is enabled, the restart-level event is routed to ReloadLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.LoadingScreen;

public class LevelManager : MonoBehaviour
{
	public static LevelManager instance;

	[HideInInspector]
	public bool LoadMainMenuFromStart = false;
	LoadType CurrentLoadType;
	List<AsyncOperation> loadScenes = new List<AsyncOperation>();
	List<Scene> UnloadScenes = new List<Scene>();

	// Use this for initialization
	public void Awake()
	{
		if (!instance)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);		
	}

	public void OnEnable()
	{
		// Paired with the removal in OnDisable so the static event does not call back into a
		// disabled manager.
		EventManager.OnRestartLevel += OnRestartLevel;
	}

	public void OnDisable()
	{
		EventManager.OnRestartLevel -= OnRestartLevel;
	}

	/// <summary>
	/// loads the gameplay scenes for the current level
	/// </summary>
	public void LoadGameScene()
	{
		CurrentLoadType = LoadType.Levels;
		GetScenesReadyToLoad();
		AnalyticsManager.CreateEvent("Levels", "Start lvl:" +LevelDifficulty.instance.CurrentLevel.ToString());
	}

	/// <summary>
	/// loads the next level depending on the players progress
	/// </summary>
	public void LoadNextLevel()
	{
		CurrentLoadType = LoadType.NextLevel;
		GetScenesReadyToLoad();
		// The analytics event is sent after GetScenesReadyToLoad has already incremented
		// CurrentLevel, so it reports the level being started.
		AnalyticsManager.CreateEvent("Levels", "Start lvl:" + LevelDifficulty.instance.CurrentLevel.ToString());
	}

	/// <summary>
	/// reloads the scene
	/// </summary>
	public void ReloadLevel()
	{
		CurrentLoadType = LoadType.ReloadCurrentLevel;
		GetScenesReadyToLoad();
		AnalyticsManager.CreateEvent("Levels", "Restart lvl:" + LevelDifficulty.instance.CurrentLevel.ToString());
	}

	/// <summary>
	/// load into the start menu
	/// </summary>
	public void LoadStartMenu()
	{
		CurrentLoadType = LoadType.StartMenu;
		GetScenesReadyToLoad();
	}

	/// <summary>
	/// load into Main Menu
	/// </summary>
	public void LoadMainMenu()
	{
		CurrentLoadType = LoadType.MainMenu;
		GetScenesReadyToLoad();
		AnalyticsManager.CreateEvent("Levels", "Main Menu");
	}

    public void LoadEndless()
    {
        CurrentLoadType = LoadType.Endless;
        GetScenesReadyToLoad();
    }

    public void LoadTutorial()
	{
		CurrentLoadType = LoadType.Tutorial;
		GetScenesReadyToLoad();

		AnalyticsManager.CreateEvent("Levels", "Start Tutorial:" );
	}

	void OnRestartLevel()
	{
		ReloadLevel();
	}

	public void GetScenesReadyToLoad()
	{
		// Operations from an earlier call are dropped so the coroutine waits only on this
		// request's loads.
		loadScenes.Clear();
		Debug.Log("Get scenes to load");

		switch (CurrentLoadType)
		{
			case LoadType.None:
				Debug.Log("There is nothing to load");
				break;

			case LoadType.StartMenu:
				loadScenes.Add(SceneManager.LoadSceneAsync("StartMenu", LoadSceneMode.Single));
				break;

			case LoadType.MainMenu:
				loadScenes.Add(SceneManager.LoadSceneAsync("MainMenu", LoadSceneMode.Single));
				break;

			case LoadType.Levels:
				AddGameplayLevels();
				break;

			case LoadType.ReloadCurrentLevel:
				// The three gameplay scenes are unloaded before AddGameplayLevels starts loading
				// them again.
				for (int i = 0; i < SceneManager.sceneCount; i++)
				{
					if (SceneManager.GetSceneAt(i).name == "TDessentials" ||
						SceneManager.GetSceneAt(i).name == "EndScreen" ||
						SceneManager.GetSceneAt(i).name == "GameScene")
						SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(i));
				}
				AddGameplayLevels();
				break;

			case LoadType.NextLevel:
				// The level is advanced before the scenes load, so the gameplay scenes start on
				// the next level.
				LevelDifficulty.instance.CurrentLevel += 1;
				AddGameplayLevels();
				break;

			case LoadType.Endless:
				AddGameplayLevels();
				break;

			case LoadType.Tutorial:
				loadScenes.Add(SceneManager.LoadSceneAsync("TutorialScene", LoadSceneMode.Single));
				loadScenes.Add(SceneManager.LoadSceneAsync("EndScreen", LoadSceneMode.Additive));
				break;
		}

		if (CurrentLoadType == LoadType.Levels || CurrentLoadType == LoadType.ReloadCurrentLevel || CurrentLoadType == LoadType.NextLevel)
		{
			StartCoroutine(LoadYourAsyncScene(1.5f, true));
		}
		else
        {
			StartCoroutine(LoadYourAsyncScene(1.5f, true));
        }
	}

	void AddGameplayLevels()
	{
		// TDessentials loads in Single mode and replaces every open scene; GameScene and EndScreen
		// then load Additive on top of it.
		loadScenes.Add(SceneManager.LoadSceneAsync("TDessentials", LoadSceneMode.Single));
		loadScenes.Add(SceneManager.LoadSceneAsync("GameScene", LoadSceneMode.Additive));
		loadScenes.Add(SceneManager.LoadSceneAsync("EndScreen", LoadSceneMode.Additive));
	}

	IEnumerator LoadYourAsyncScene(float time, bool mainScene = false)
	{
		Debug.Log("load in scenes");
		Singleton<LoadingScreen>.Instance.ShowLoadingScreen();
		// This is the same list object as loadScenes, so removing finished operations here also
		// empties loadScenes.
		List<AsyncOperation> asyncScenes = loadScenes;
		// Wait until the asynchronous scene fully loads
		while (asyncScenes.Count > 0)
		{
			// Walks backwards so that RemoveAt does not shift an unvisited entry into the current
			// index.
			for (int i = asyncScenes.Count - 1; i >= 0; i--)
			{
				// Unity reports progress 0.9 once a scene's data is loaded and only activation
				// remains, so that value counts as finished.
				if (asyncScenes[i].progress >= 0.9 || asyncScenes[i].isDone)
				{
					Debug.Log("scene " + asyncScenes.Count + " " + asyncScenes[i].isDone);
					asyncScenes.RemoveAt(i);
				}
			}
			yield return null;
		}

		Debug.Log("scenes loaded now hide loadingscreen");

        if (Singleton<LoadingScreen>.Instance != null)
		{
			Singleton<LoadingScreen>.Instance.HideLoadingScreen(false);
		}

		// Resumes normal time after every load, whatever time scale the previous scene left.
		Time.timeScale = 1;
		Debug.Log("done");
	}


	public void QuitGame()
	{
		Application.Quit();

		// On Android the current activity is also moved to the background through the UnityPlayer
		// class.
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call<bool>("moveTaskToBack", true);
		}

	}
}
