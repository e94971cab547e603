/*
 * Runs the mission-select menu. Start reads the unlocked level count, records the info box's
 * closed and open x positions, enables and colors the level buttons, and wires level buttons to
 * OpenMenu and special buttons to OpenSpecial. SelectLevel and SelectEndless set the current level
 * in LevelDifficulty.instance, and OpenMenu zooms to that level's island, so the level must be set
 * before the menu opens. The shared specialLocation picks which box OpenSpecial and CloseSpecial
 * scale. Each open and close method moves the camera and state when passed false, and only
 * animates a box when passed true.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuMissionManager : MonoBehaviour
{
    public MissonInfoScreenState infoScreenState;
    public List<Button> LevelButtons = new List<Button>();
    public List<Button> SpecialLevelButtons = new List<Button>();
    public GameObject MissionMenu;
    public Text MissionName;    
    public Text MissionReward;
    public GameObject RewardObj;
    public GameObject RewardAmountObj;
    public GameObject EndlessInfoObj;
    public RectTransform MissionInfoBox;
	public DailyMissionUI dailyMissionUI;
	public RectTransform DailyMissionsBox;
    public MenuCamera MenuCamera;
    public Color LevelUnlockedColor;
    public Color LevelLockedColor;

    private int unlockedLevels = 0;

    //for animation
    private float missionMenuClosedX;
    private float missionMenuOpenX;

    SpecialLocation specialLocation;

    // Use this for initialization    
    void Start ()
    {
        unlockedLevels = Account.instance.LevelsUnlocked;

        // The open position is one box width further left: x 100 and width 300 give an open x of
        // -200.
        missionMenuClosedX = MissionInfoBox.anchoredPosition.x;
        missionMenuOpenX = MissionInfoBox.anchoredPosition.x - MissionInfoBox.rect.width;

		SetLevelButtons ();
        
		AddListinersToButtons();
    }    

	/// <summary>
	/// Disabling zooms the camera out and marks the state closed before hiding the whole menu
	/// object.
	/// </summary>
	void OnDisable()
	{
		CloseMenu ();

		MissionMenu.SetActive (false);
	}

    private void SetLevelButtons()
    {   
	    //Checks if level has either been visited or played by checking if it is unlocked
        for (int i = 0; i < LevelButtons.Count; i++)
        {
            // Button index i stands for level i + 1 and the test is inclusive, so unlockedLevels 2
            // enables buttons 0 to 2.
            if(i <= unlockedLevels)
            {
                LevelButtons[i].interactable = true;

                //Has it been played?
                if (ZPlayerPrefs.GetInt("Level" + (i + 1) + "Completed") == 1)
                {
                    // Only levels whose "Level{n}Completed" pref is 1 get the unlocked color;
                    // unlocked but unplayed levels keep their default color.
                    LevelButtons[i].image.color = LevelUnlockedColor;
                    LevelButtons[i].GetComponentInChildren<Text>().color = LevelUnlockedColor;
                }
            }

            else
            {
                LevelButtons[i].interactable = false;
                // The last button is disabled like the others but keeps its own color.
                if (i != LevelButtons.Count - 1)
                {
                    LevelButtons[i].image.color = LevelLockedColor;
                    LevelButtons[i].GetComponentInChildren<Text>().color = LevelLockedColor;
                }
            }            
            
        }

        //For special
        for (int i = 0; i < SpecialLevelButtons.Count; i++)
        {
            SpecialLevelButtons[i].interactable = true;
        }
    }   

    private void AddListinersToButtons()
    {
        for (int i = 0; i < LevelButtons.Count; i++)
        {
            // The method group resolves to the parameterless OpenMenu overload, since a click
            // listener takes no arguments; the bool overload could not be used here.
            LevelButtons[i].onClick.AddListener(OpenMenu);
        }


        for (int i = 0; i < SpecialLevelButtons.Count; i++)
        {
            SpecialLevelButtons[i].onClick.AddListener(OpenSpecial);
        }
    }

    /// <summary>
    /// Leaving endless mode first restores the reward objects that SelectEndless hid, so the reward
    /// text set below is visible.
    /// </summary>
    public void SelectLevel(int num)
    {
        if (LevelDifficulty.instance.EndlessMode)
        {
            LevelDifficulty.instance.EndlessMode = false;
            EndlessInfoObj.SetActive(false);
            RewardObj.SetActive(true);
            RewardAmountObj.SetActive(true);
        }

        MissionName.text = "Mission " + num.ToString();

        LevelDifficulty.instance.SetCurrentLevel(num);

        MissionReward.text = LevelDifficulty.instance.GetReward(false, 1).ToString();
    }    

    public void SelectEndless()
    {
        MissionName.text = "Arena";
        LevelDifficulty.instance.EndlessMode = true;
        // The level passed is the count of level maps in the database.
        LevelDifficulty.instance.SetCurrentLevel(Database.instance.LevelMaps.Count);
        specialLocation = SpecialLocation.Endless;
        EndlessInfoObj.SetActive(true);
        RewardObj.SetActive(false);
        RewardAmountObj.SetActive(false);

    }

    public void SelectDailyMissions()
    {
        specialLocation = SpecialLocation.DailyMissions;

    }

    public void OpenMenu()
    {
        OpenMenu(false);
    }

    public void OpenSpecial()
    {
        OpenSpecial(false);
    }

    public void OpenMenu(bool showBox = false)
    {        
        if (!showBox)
        {
            // CurrentLevel is 1-based while the camera takes an island index, so level 3 zooms to
            // island 2.
            MenuCamera.ZoomInOnIsland(true, LevelDifficulty.instance.CurrentLevel - 1);
            infoScreenState = MissonInfoScreenState.Open;            
        }
        else
        {
            MissionInfoBox.transform.localScale = Vector3.zero;
            MissionInfoBox.transform.gameObject.SetActive(true);
            MissionInfoBox.transform.DOScale(Vector3.one, .3f);
        }
    }

    public void OpenSpecial(bool showBox = false)
    {
        if (!showBox)
        {
            this.MenuCamera.ZoomInOnSpecial(true, specialLocation);      
            infoScreenState = MissonInfoScreenState.Open;
        }
        else
        {
            // Only Mystery and DailyMissions show a box here; any other location, such as Endless,
            // leaves the boxes as they are.
            if(specialLocation == SpecialLocation.Mystery)
            {
                MissionInfoBox.transform.localScale = Vector3.zero;
                MissionInfoBox.transform.gameObject.SetActive(true);
                MissionInfoBox.transform.DOScale(Vector3.one, .3f);
            }
            else if(specialLocation == SpecialLocation.DailyMissions)
            {
				// The daily box is shrunk to zero before its window opens, so the tween grows it
				// from nothing.
				DailyMissionsBox.transform.localScale = Vector3.zero;
				dailyMissionUI.OpenWindow ();
				DailyMissionsBox.transform.DOScale(Vector3.one, .3f);
            }
        }
    }

    public void CloseMenu(bool hideBox = false)
    {
        if (!hideBox)
        {
            this.MenuCamera.ZoomInOnIsland(false, 0);
            infoScreenState = MissonInfoScreenState.Closed;
        }
        else
        {
			// The box is deactivated only once the shrink tween finishes, so it stays visible
			// while animating.
			MissionInfoBox.transform.DOScale (Vector3.zero, .3f).OnComplete (DisableMenu);
        }
    }

    public void CloseSpecial(bool hideBox = false)
    {
        if (!hideBox)
        {
            this.MenuCamera.ZoomInOnIsland(false, 0);
            infoScreenState = MissonInfoScreenState.Closed;
        }
        else
        {
            if (specialLocation == SpecialLocation.Mystery)
            {
                MissionInfoBox.transform.DOScale(Vector3.zero, .3f).OnComplete(DisableMenu);
            }
            else if (specialLocation == SpecialLocation.DailyMissions)
            {
				// Unlike the mission box, the daily box is only scaled to zero and is not
				// deactivated afterwards.
				DailyMissionsBox.transform.DOScale(Vector3.zero, .3f);

            }
        }
    }

    public void DisableMenu()
    {        
        MissionInfoBox.transform.gameObject.SetActive(false);
    }
}
