using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// Shows the result of a finished or paused level, pays the reward into the account and wires the
/// single continue/replay button to whatever comes next.
/// </summary>
public class EndScreen : MonoBehaviour
{
    [Header("Standard Objects")]
    public GameObject ParentObject;                     //Parent Object of the EndScreen Screen
    public GameObject VictoryText;                      //Victory text + texture
    public GameObject DefeatText;                       //Defeat text + texture
    public GameObject EndlessText;                      //Endless text + texture

    [Header("Normal Info")]
    public GameObject NormalInfo;
    public Text GameTime;                               //Time passed tijdens het level
    public Text EnemiesDefeated;                        //Enemies defeated tijdens het level
    public Text Reward;                                 //Amount of reward for winning
    public Color DubbleRewardTextColor;


    [Header("Endless Info")]
    public GameObject EndlessLeaderBoardBtn;
    public GameObject EndlessLeaderBoardWindow;
    public GameObject EndlessInfo;
    public Text GameTimeElapsed;           //Time passed tijdens het level
    public Text CurrentEnemiesDefeated;    //Enemies defeated tijdens het level
    public Text NextWaveTarget;
    public Text NextReward;

    [Header("Buttons")]
    public Button RewardVideo;                          //Button for Reward Video
    public Button ContineAndReplayBtn;                  //Button which is used to contine or replay
    public Text ContineAndReplayText;                   //Text from the Button that is used to contine
    public Button MainMenuButton;                       //Button to return to main menu

    [Header("Backgrounds")]
    public RawImage VictoryBG;
    public RawImage neutralBG1;
    public RawImage neutralBG2;
    public RawImage defeatBG;

    [Header("Audio")]
    public AudioClip VictoryMusic;                      //Music played when you win
    public AudioClip DefeatMusic;                       //Music played when you loose

    /// <summary>
    /// Set by OnEndlessMode so that OnEndlessEnded knows the endless info panel is showing and
    /// switches back to the normal panel.
    /// </summary>
    private bool endlessScreen = false;
    /// <summary>
    /// Last reward paid on this screen; AddCurrency pays it a second time after the video ad, so it
    /// must be set before the ad button can be used.
    /// </summary>
    private int rewardCurrency = 0;
    private int endlessRewardPaid = 0;

    private void Start()
    {
        // Main menu button keeps one listener for the object's lifetime, unlike the continue
        // button, which is rewired per result.
        MainMenuButton.onClick.AddListener(ReturnToMainMenu);
        if(RewardVideo != null)
        {
            RewardVideo.onClick.AddListener(OnClick);
        }
    }
   
    //resgister events on enable
    public void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so handlers fire only while this
        // object is active and are never attached twice.
        EventManager.OnGameWon += OnGameWon;
        EventManager.OnGameDefeat += OnGameDefeat;
        EventManager.OnEndlessEnded += OnEndlessEnded;
        EventManager.OnEndlessMode += OnEndlessMode;
        EventManager.OnEndlessPause += OnEndlessPause;

        EventManager.OnTutorialEnded += OnTutorialWon;
        EventManager.OnTutorialLost += OnTutorialLost;

        EventManager.OnDailyWon += OnDailyWon;
        EventManager.OnDailyDefeat += OnDailyDefeat;
    }

    //unregister on disable
    public void OnDisable()
    {
        EventManager.OnGameWon -= OnGameWon;
        EventManager.OnGameDefeat -= OnGameDefeat;
        EventManager.OnEndlessEnded -= OnEndlessEnded;
        EventManager.OnEndlessMode -= OnEndlessMode;
        EventManager.OnEndlessPause -= OnEndlessPause;

        EventManager.OnTutorialEnded -= OnTutorialWon;
        EventManager.OnTutorialLost -= OnTutorialLost;

        EventManager.OnDailyWon -= OnDailyWon;
        EventManager.OnDailyDefeat -= OnDailyDefeat;
    }

    private void OnGameDefeat(int enemiesDefeated, float gameTime, int reward)
    {
        // Resets any pause or speed-up so the end screen animations and music run at normal speed.
        Time.timeScale = 1;
        ParentObject.SetActive(true);
        RewardVideo.gameObject.SetActive(false);
        PlayBackgroundMusic(false);
        // Listeners are added, not replaced; a leftover listener from an earlier showing (for
        // example ReturnToGame from an endless pause) would also run.
        ContineAndReplayBtn.onClick.AddListener(ReplayLevel);
        ContineAndReplayText.text = "REPLAY";
        VictoryOrDefeat(false);
        EndlessLeaderBoardBtn.SetActive(false);
        
        // de info die getoond wordt op het eind scherm
        SetGameInfo(enemiesDefeated, gameTime, 0);

        SetBackground(EndScreenBackground.defeat);

        EndlessLeaderBoardWindow.SetActive(false);

        WelbeVel.Analytics.AnalyticsManager.CreateEvent("Levels", "Defeated lvl:" + LevelDifficulty.instance.CurrentLevel);
    }

    /// <summary>
    /// When the game is won
    /// </summary>
    /// <param name="enemiesDefeated"></param>
    /// <param name="gameTime"></param>
    /// <param name="reward"></param>
    private void OnGameWon(int enemiesDefeated, float gameTime, int reward)
    {
        Time.timeScale = 1;
        // The last level has no next level, so the continue button is disabled instead of wired.
        if (LevelDifficulty.instance.LevelAmount != TDGameManager.instance.LevelNum)
        {
            ContineAndReplayBtn.onClick.AddListener(ContinueToNextLevel);
            ContineAndReplayText.text = "CONTINUE";
        }
        else
        {
            ContineAndReplayBtn.interactable = false;
        }

        ParentObject.SetActive(true);
        VictoryOrDefeat(true);
        PlayBackgroundMusic(true);
        RewardVideo.gameObject.SetActive(true);
        EndlessLeaderBoardBtn.SetActive(false);

        // de info die weergegeven wordt op het eind scherm
        SetGameInfo(enemiesDefeated, gameTime, reward);

        SetBackground(EndScreenBackground.victory);

        EndlessLeaderBoardWindow.SetActive(false);

        // Unlocks the next level only when this was the newest unlocked level and not the final
        // one; replaying an older level unlocks nothing.
        if (Account.instance.LevelsUnlocked + 1 == LevelDifficulty.instance.CurrentLevel && LevelDifficulty.instance.LevelAmount > LevelDifficulty.instance.CurrentLevel)
        {
            Account.instance.LevelsUnlocked += 1;
            Account.instance.SaveData(Account.instance.SaveFileNumber);
        }

        //reward toevoegen
        Account.instance.InGameCurrency += reward;
        // Stored so a completed reward video can pay the same amount again.
        rewardCurrency = reward;
        Account.instance.SaveData(0);
        ZPlayerPrefs.SetInt("Level" + LevelDifficulty.instance.CurrentLevel + "Completed", 1);
        ZPlayerPrefs.SetInt("AskToRate", ZPlayerPrefs.GetInt("AskToRate") + 1);

        WelbeVel.Analytics.AnalyticsManager.CreateEvent("Levels", "Won lvl:" + LevelDifficulty.instance.CurrentLevel);
    }


    private void OnTutorialWon(int enemiesDefeated, float gameTime, int reward)
    {
        Time.timeScale = 1;
        // Tutorial clears old listeners first, so only the main menu action runs.
        ContineAndReplayBtn.onClick.RemoveAllListeners();
        ContineAndReplayBtn.onClick.AddListener(ReturnToMainMenu);
        ContineAndReplayText.text = "CONTINUE";

        ParentObject.SetActive(true);
        VictoryOrDefeat(true);
        PlayBackgroundMusic(true);
        RewardVideo.gameObject.SetActive(true);
        // Main menu is hidden because the continue button already returns there.
        MainMenuButton.gameObject.SetActive(false);
        EndlessLeaderBoardBtn.SetActive(false);

        // de info die weergegeven wordt op het eind scherm
        SetGameInfo(enemiesDefeated, gameTime, reward);

        SetBackground(EndScreenBackground.victory);

        EndlessLeaderBoardWindow.SetActive(false);
        Account.instance.InGameCurrency += reward;
        rewardCurrency = reward;
        Account.instance.SaveData(0);
        ZPlayerPrefs.SetInt("AskToRate", ZPlayerPrefs.GetInt("AskToRate") + 1);
        ZPlayerPrefs.SetInt("LevelTutorialCompleted", 1);

        WelbeVel.Analytics.AnalyticsManager.CreateEvent("Levels", "Tutorial Completed");
    }


    private void OnTutorialLost(int enemiesDefeated, float gameTime, int reward)
    {
        Time.timeScale = 1;
        ContineAndReplayBtn.onClick.RemoveAllListeners();
        ContineAndReplayBtn.onClick.AddListener(ReplayTutorial);
        ContineAndReplayText.text = "RESTART";

        ParentObject.SetActive(true);
        VictoryOrDefeat(false);
        PlayBackgroundMusic(false);
        RewardVideo.gameObject.SetActive(false);
        MainMenuButton.gameObject.SetActive(false);
        EndlessLeaderBoardBtn.SetActive(false);

        // de info die weergegeven wordt op het eind scherm
        SetGameInfo(enemiesDefeated, gameTime, 0);

        SetBackground(EndScreenBackground.defeat);

        EndlessLeaderBoardWindow.SetActive(false);

        Account.instance.SaveData(0);

        WelbeVel.Analytics.AnalyticsManager.CreateEvent("Levels", "Tutorial Failed");
    }


    /// <summary>
    /// Event when you win a daily mission
    /// </summary>
    /// <param name="enemiesDefeated"></param>
    /// <param name="gameTime"></param>
    /// <param name="reward"></param>
    private void OnDailyWon(int enemiesDefeated, float gameTime, int reward)
    {
        Time.timeScale = 1;
        // Daily missions offer neither continue nor replay after a win.
        ContineAndReplayBtn.gameObject.SetActive(false);

        DailyMissionManager.Instance.MissionCompleted();
        DailyMissionManager.Instance.DailyMissionIsActive = false;

        ParentObject.SetActive(true);
        VictoryOrDefeat(true);
        PlayBackgroundMusic(true);
        RewardVideo.gameObject.SetActive(true);
        EndlessLeaderBoardBtn.SetActive(false);

        // de info die weergegeven wordt op het eind scherm
        SetGameInfo(enemiesDefeated, gameTime, Mathf.RoundToInt(reward * 1.5f));

        SetBackground(EndScreenBackground.victory);

        EndlessLeaderBoardWindow.SetActive(false);
        
        //reward toevoegen
        Account.instance.InGameCurrency += Mathf.RoundToInt(reward * 1.5f);
        rewardCurrency = Mathf.RoundToInt(reward * 1.5f);
        Account.instance.SaveData(0);
        ZPlayerPrefs.SetInt("AskToRate", ZPlayerPrefs.GetInt("AskToRate") + 1);

        WelbeVel.Analytics.AnalyticsManager.CreateEvent("DailyMissions", "Won lvl:" + LevelDifficulty.instance.CurrentLevel);
    }

    /// <summary>
    /// Event for when you lose a daily mission
    /// </summary>
    /// <param name="enemiesDefeated"></param>
    /// <param name="gameTime"></param>
    /// <param name="reward"></param>
    private void OnDailyDefeat(int enemiesDefeated, float gameTime, int reward)
    {
        DailyMissionManager.Instance.DailyMissionIsActive = false;

        Time.timeScale = 1;
        ParentObject.SetActive(true);
        RewardVideo.gameObject.SetActive(false);
        PlayBackgroundMusic(false);
        ContineAndReplayBtn.onClick.AddListener(ReplayLevel);
        ContineAndReplayText.text = "REPLAY";
        VictoryOrDefeat(false);
        EndlessLeaderBoardBtn.SetActive(false);

        // de info die getoond wordt op het eind scherm
        SetGameInfo(enemiesDefeated, gameTime, 0);

        SetBackground(EndScreenBackground.defeat);

        EndlessLeaderBoardWindow.SetActive(false);

        WelbeVel.Analytics.AnalyticsManager.CreateEvent("DailyMissions", "Defeated lvl:" + LevelDifficulty.instance.CurrentLevel);
    }



    /// <summary>
    /// When the game ended 
    /// </summary>
    private void OnEndlessEnded(int enemiesDefeated, float gameTime, int reward)
    {
        //when you press next button
        if (endlessScreen)
        {
            // Coming from an endless pause: restore the normal info panel and drop the
            // ReturnToGame listener before the replay one is added.
            endlessScreen = false;
            NormalInfo.SetActive(true);
            EndlessInfo.SetActive(false);
            ContineAndReplayBtn.onClick.RemoveAllListeners();
        }

        Time.timeScale = 1;
        RewardVideo.gameObject.SetActive(false);
        ParentObject.SetActive(true);
        PlayBackgroundMusic(true);
        EndlessLeaderBoardBtn.SetActive(true);

        ContineAndReplayBtn.onClick.AddListener(ReplayLevel);
        ContineAndReplayText.text = "REPLAY";

        // Endless runs always show the endless banner, never victory or defeat.
        VictoryOrDefeat(true, true);
        SetGameInfo(enemiesDefeated, gameTime, reward);


        // The reward is the run's running total; the endless pauses have paid part of it already.
        Account.instance.InGameCurrency += reward - endlessRewardPaid;
        rewardCurrency = reward;

        Account.instance.SaveData(0);
        SetBackground(EndScreenBackground.neutral);

        ZPlayerPrefs.SetInt("AskToRate", ZPlayerPrefs.GetInt("AskToRate") + 1);
        // zelfde code als de default eind scherm. 

        WelbeVel.Analytics.AnalyticsManager.CreateEvent("Levels", "Endless Finished Wave:" + TDGameManager.instance.CurrentWave);
    }

    /// <summary>
    /// When the game is on endless mode
    /// </summary>
    private void OnEndlessMode()
    {
        endlessScreen = true;
        NormalInfo.SetActive(false);
        EndlessInfo.SetActive(true);
        RewardVideo.gameObject.SetActive(false);
    }

    /// <summary>
    /// When the player want's to see the score sofar and check for next wave
    /// + amount earned out of the match so far
    /// pauses the game
    /// </summary>
    /// <param name="enemiesDefeated"></param>
    /// <param name="gameTime"></param>
    /// <param name="reward"></param>
    /// <param name="nextWave"></param>
    private void OnEndlessPause(int enemiesDefeated, float gameTime, int reward, int nextWave)
    {
        // Freezes the game while the wave info is shown; ReturnToGame restores the speed chosen
        // before.
        Time.timeScale = 0;
        ParentObject.SetActive(true);
        RewardVideo.gameObject.SetActive(false);
        EndlessLeaderBoardBtn.SetActive(false);
        ContineAndReplayBtn.onClick.AddListener(ReturnToGame);
        ContineAndReplayText.text = "CONTINUE";

        SetGameInfo(enemiesDefeated, gameTime, reward,nextWave,true);
        SetBackground(EndScreenBackground.neutral);

        //when you press endlessleaderboard button it closes
        EndlessLeaderBoardWindow.SetActive(false);

        // The reward is the run's running total, so each pause pays what the last one did not, and
        // saves straight away; it is not stored in rewardCurrency, so the ad bonus does not apply.
        Account.instance.InGameCurrency += reward - endlessRewardPaid;
        endlessRewardPaid = reward;
        Account.instance.SaveData(0);
    }

    /// <summary>
    /// Set the game info. Times, EnemiesDefeated, Reward.
    /// Wave targets for endless pause if True.
    /// </summary>
    /// <param name="enemiesDefeated"></param>
    /// <param name="gameTime"></param>
    /// <param name="reward"></param>
    /// <param name="NextWave"></param>
    /// <param name="EndlessPause"></param>
    private void SetGameInfo(int enemiesDefeated, float gameTime, int reward, int NextWave = 0, bool EndlessPause = false)
    {
        if (EndlessPause)
        {
            GameTimeElapsed.text = GetGameTime(gameTime);
            CurrentEnemiesDefeated.text = enemiesDefeated.ToString();
            // Both modes write to the same Reward text; the endless panel has no reward field of
            // its own here.
            Reward.text = reward.ToString();
            NextWaveTarget.text = NextWave.ToString();
        }
        else
        {
            GameTime.text = GetGameTime(gameTime);
            EnemiesDefeated.text = enemiesDefeated.ToString();
            Reward.text = reward.ToString();
        }
    }


    /// <summary>
    /// Sets the background of the EndScreen (if there are more than 1)
    /// The neutral background is set randomly
    /// </summary>
    /// <param name="BG"></param>
    private void SetBackground(EndScreenBackground BG)
    {
        // All backgrounds are hidden first so exactly one stays enabled.
        VictoryBG.enabled = false;
        neutralBG1.enabled = false;
        neutralBG2.enabled = false;
        defeatBG.enabled = false;

        switch (BG)
        {
            case EndScreenBackground.neutral:
                // The upper bound is exclusive, so this picks 0 or 1 with even odds.
                if (Random.Range(0, 2) == 0)
                {
                    neutralBG1.enabled = true;
                }
                else
                {
                    neutralBG2.enabled = true;
                }
                break;
            case EndScreenBackground.victory:
                VictoryBG.enabled = true;
                break;
            case EndScreenBackground.defeat:
                defeatBG.enabled = true;
                break;
        }
    }

    protected void OnClick()
    {
        VideoAdHandler.Instance.ShowRewardVideo(RewardVideoComplete);

        WelbeVel.Analytics.AnalyticsManager.CreateEvent("VideoRewards", "Watch Double Reward after Win");
    }

    /// <summary>
    /// This method is called when the player earn some coins for watching a reward  video ad.
    /// </summary>
    protected virtual void RewardVideoComplete()
    {
        StartCoroutine(AddCurrency());
        // Disabled so the bonus can be claimed only once per showing.
        RewardVideo.interactable = false;

        WelbeVel.Analytics.AnalyticsManager.CreateEvent("VideoRewards", "Complete Double Reward after Win");
    }


    public IEnumerator AddCurrency()
    {
        var animation = Reward.GetComponent<DOTweenAnimation>();

        // Real-time wait, so the delay still passes if timeScale is 0.
        yield return new WaitForSecondsRealtime(0.3f);

        // Pays the stored reward once more; the text shows the doubled total, e.g. 40 becomes 80.
        Account.instance.InGameCurrency += rewardCurrency;
        Reward.text = (rewardCurrency * 2).ToString();
        Reward.color = DubbleRewardTextColor;
        animation.DOPlay();

        Account.instance.SaveData(0);
    }

    /// <summary>
    /// Get the game time elpased from gtime
    /// </summary>
    /// <param name="gtime"></param>
    /// <returns></returns>
    private string GetGameTime(float gtime)
    {
        string time;
        float gameTime = gtime;
        int minutes = 0;
        float seconds = 0;

        //Float to display realtime, in seconds as minutes
        for (int totalSeconds = 0; totalSeconds < 100; totalSeconds++) //Counts at most 100 minutes
        {
            if (gameTime >= 60f)
            {
                gameTime -= 60f;
            }
            else
            {
                minutes = totalSeconds;
                seconds = gameTime;
                break;
            }
        }
        // Rounding can give 60, so 59.6 s shows as "0:60" and not "1:00".
        float ElapsedSeconds = Mathf.Round(seconds);

        if (ElapsedSeconds < 10)
        {
            // Adds a leading zero to single-digit seconds, e.g. 3:07.
            time = minutes + ":" + 0 + ElapsedSeconds;
        }
        else
        {
            time = minutes + ":" + ElapsedSeconds;
        }

        return time;
    }

    /// <summary>
    /// Set which texture should be shown, victory or defeat (stars or skuls)
    /// </summary>
    /// <param name="victory"></param>
    /// <param name="IsEndless"></param>
    private void VictoryOrDefeat(bool victory, bool IsEndless = false)
    {
        if (!IsEndless)
        {
            if (victory)
            {
                VictoryText.SetActive(true);
                DefeatText.SetActive(false);
            }
            else
            {
                VictoryText.SetActive(false);
                DefeatText.SetActive(true);
            }
        }
        else
        {
            VictoryText.SetActive(false);
            DefeatText.SetActive(false);
            // EndlessText is only ever turned on here, never turned off in this class.
            EndlessText.SetActive(true);
        }
    }

    /// <summary>
    /// Go back to main menu level
    /// </summary>
    private void ReturnToMainMenu()
    {
        Time.timeScale = 1;
        LevelManager.instance.LoadMainMenu();
    }

    /// <summary>
    /// Continue to next level
    /// </summary>
    private void ContinueToNextLevel()
    {
        Time.timeScale = 1;
        ContineAndReplayBtn.onClick.RemoveAllListeners();
        ParentObject.SetActive(false);
        LevelManager.instance.LoadNextLevel();
    }

    /// <summary>
    /// Replay this level
    /// </summary>
    private void ReplayLevel()
    {
        Time.timeScale = 1;
        ContineAndReplayBtn.onClick.RemoveAllListeners();
        ParentObject.SetActive(false);
        LevelManager.instance.ReloadLevel();
    }

    private void ReplayTutorial()
    {
        Time.timeScale = 1;
        ContineAndReplayBtn.onClick.RemoveAllListeners();
        ParentObject.SetActive(false);
        LevelManager.instance.LoadTutorial();
    }

    /// <summary>
    /// return to the game, after seeing wave info  
    /// </summary>
    private void ReturnToGame()
    {
        // Restores the speed and button highlight chosen before the pause.
        GameSpeed.instance.LastGameSpeed();
        ParentObject.SetActive(false);
    }



    /// <summary>
    /// Plays a UI sound through the AudioManager.
    /// </summary>
    /// <param name="soundNum"></param>
    public void PlayUISound(int soundNum)
    {
        AudioManager.instance.PlayUISound((UISounds)soundNum);
    }

    /// <summary>
    /// Plays the background music on the AudioSource of the MainCamera
    /// </summary>
    /// <param name="victory"></param>
    public void PlayBackgroundMusic(bool victory = true)
    {
        AudioSource source = Camera.main.GetComponent<AudioSource>();

        if (victory)
        {
            source.clip = VictoryMusic;
            source.Play();
        }
        else
        {
            source.clip = DefeatMusic;
            // Defeat music plays once; victory music keeps whatever loop setting the source
            // already has.
            source.loop = false;
            source.Play();
        }
    }
} //END OF EndScreen.cs
