/*
 * Controls game speed through Time.timeScale from a pause button and three speed buttons, and
 * highlights the chosen one by swapping its Active and UnActive images. Awake publishes the
 * singleton instance and wires the buttons. Each button handler first updates the highlights with
 * SetButtonColor and then calls SetGameSpeed. lastSpeed keeps the last nonzero scale and
 * lastButton the last speed button. A pause, whether from the button or the OnIsGamePaused event,
 * can later be undone by SetGameSpeed(lastSpeed) or LastGameSpeed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameSpeed : MonoBehaviour
{
    public static GameSpeed instance;

    /// <summary>
    /// Scale values for the three speed buttons, set in the inspector; LastGameSpeed matches
    /// lastSpeed against them in the order Speed1, Speed2, Speed3.
    /// </summary>
    [System.Serializable]
    public class GameSpeedConfig
    {
        public int Speed1;
        public int Speed2;
        public int Speed3;
    }

    [Header("Data")]
    public GameSpeedConfig SpeedSettings;


    [Header("Buttons")]
    public Button PauseBtn;
    public Image PauseActive;
    public Image PauseUnActive;

    public Button GameSpeedBtn1;
    public Image GS1Active;
    public Image GS1UnActive;

    public Button GameSpeedBtn2;
    public Image GS2Active;
    public Image GS2UnActive;

    public Button GameSpeedBtn3;
    public Image GS3Active;
    public Image GS3UnActive;

    protected int normalSpeed = 1;
    /// <summary>
    /// Last nonzero scale given to SetGameSpeed, next to the index (1 to 3) of the last speed
    /// button; both start at 1, matching the speed-1 highlight that Awake sets.
    /// </summary>
    private int lastSpeed = 1;
    private int lastButton = 1;

    private void Awake()
    {
        instance = this;
        GS1Active.enabled = true;
        GS1UnActive.enabled = false;
        PauseBtn.onClick.AddListener(PauseButton);
        GameSpeedBtn1.onClick.AddListener(SpeedButton1);
        GameSpeedBtn2.onClick.AddListener(SpeedButton2);
        GameSpeedBtn3.onClick.AddListener(SpeedButton3);
    }

    //resgister events on enable
    private void OnEnable()
    {
        EventManager.OnIsGamePaused += EventManager_OnIsGamePaused;
    }

    //unregister on disable
    private void OnDisable()
    {
        EventManager.OnIsGamePaused -= EventManager_OnIsGamePaused;
    }

    private void EventManager_OnIsGamePaused(bool value)
    {
        // Pausing sets the scale directly and leaves lastSpeed untouched, so unpausing resumes the
        // earlier speed.
        if (value)
        {
            Time.timeScale = 0;
        }
        else
        {
            SetGameSpeed(lastSpeed);
        }
    }

    public void SetGameSpeed(int speed)
    {
        // Zero is not stored, so after a pause lastSpeed still holds the speed to return to.
        if(speed != 0)
        {
            lastSpeed = speed;
        }
        Time.timeScale = speed;
    }

    public void LastGameSpeed()
    {
        // Example: with Speed2 = 2 and the game paused after pressing button 2, lastSpeed is 2, so
        // SpeedButton2 restores both the highlight and the scale. If two settings share a value,
        // the first match wins.
        if (lastSpeed == SpeedSettings.Speed1)
        {
            SpeedButton1();
        }
        else if (lastSpeed == SpeedSettings.Speed2)
        {
            SpeedButton2();
        }
        else if (lastSpeed == SpeedSettings.Speed3)
        {
            SpeedButton3();
        }
        else
        {
            Debug.LogError("NO GAME SPEED GIVEN");
            SpeedButton1();
        }
    }

    public void PauseButton()
    {
        SetButtonColor(0, lastButton);
        SetGameSpeed(0);
    }

    public void SpeedButton1()
    {
        SetButtonColor(1, lastButton);
        SetGameSpeed(SpeedSettings.Speed1);
    }

    public void SpeedButton2()
    {
        SetButtonColor(2, lastButton);
        SetGameSpeed(SpeedSettings.Speed2);
    }

    public void SpeedButton3()
    {
        SetButtonColor(3, lastButton);
        SetGameSpeed(SpeedSettings.Speed3);
    }

    /// <summary>
    /// BtnNum and LastBtnNum are button indexes, 0 (pause) to 3.
    /// </summary>
    public void SetButtonColor(int BtnNum, int LastBtnNum)
    {
        if (BtnNum != 0) //because when you press a button as last speed it will read it as last button and comes back to the button
        {
            lastButton = BtnNum;
            // A speed button also ends a pause, so the pause highlight goes.
            PauseActive.enabled = false;
            PauseUnActive.enabled = true;
        }

        //last speeds
        switch (LastBtnNum)
        {
            // Clears the previous button's highlight before the next switch sets the new one, so
            // pressing the already active button leaves it highlighted.
            case 0:
                PauseActive.enabled = false;
                PauseUnActive.enabled = true;
                break;
            case 1:
                GS1Active.enabled = false;
                GS1UnActive.enabled = true;
                break;
            case 2:
                GS2Active.enabled = false;
                GS2UnActive.enabled = true;
                break;
            case 3:
                GS3Active.enabled = false;
                GS3UnActive.enabled = true;
                break;
        }

        //active speeds
        switch (BtnNum)
        {
            case 0:
                PauseActive.enabled = true;
                PauseUnActive.enabled = false;
                break;
            case 1:
                GS1Active.enabled = true;
                GS1UnActive.enabled = false;
                break;
            case 2:
                GS2Active.enabled = true;
                GS2UnActive.enabled = false;
                break;
            case 3:
                GS3Active.enabled = true;
                GS3UnActive.enabled = false;
                break;
        }
    }

    
    public void UnPauze()
    {
        PauseActive.enabled = false;
        PauseUnActive.enabled = true;
        SetButtonColor(lastButton, lastSpeed);
        SetGameSpeed(lastSpeed);
    }
} //END OF GameSpeed.cs
