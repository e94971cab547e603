/*
 * Shows the daily missions from DailyMissionManager as three boxes, lets the player pick one to
 * start, and offers an ad-paid replacement for a completed mission. Initialize, called by the
 * manager, copies its Missions, rebinds each box's buttons and sets each box's status.
 * SetMissionWindow then turns a status into visibility, dimming and button state. Selecting a box
 * sets Manager.CurrentMission and the level in LevelDifficulty and enables the start button.
 * StartMission then flags the daily mission as active and loads the game scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class DailyMissionBox
{
    [Header("Mission Data")]
    public Button StartBtn;
    public Text MissionNameText;
    public Text RewardAmountText;
    /// <summary>
    /// Open, Selected, Closed or ClosedAd; SetMissionWindow turns it into what the box shows.
    /// </summary>
    public DailyMissionStatus Status;

    [Header("Mission Status Objects")]
    public GameObject Selected;
    public CanvasGroup CGroup;
    public GameObject WatchAd;
    public Button AdRefresh;
}

public class DailyMissionUI : MonoBehaviour
{
    public DailyMissionManager Manager;
    public Button StartGameBtn;
    public Button CloseWindowBtn;
    public GameObject DailyMissionsWindow;
    public GameObject WarningWindow;
    public List<DailyMissionBox> MissionBoxes = new List<DailyMissionBox>();

    private DailyMissions CurrentMissions;
    /// <summary>
    /// Remembers which slot an ad refresh was asked for, because the ad callback AddNewMission
    /// takes no argument.
    /// </summary>
    private int newMissionNum;

    private void Start()
    {
        StartGameBtn.onClick.AddListener(StartMission);
        CloseWindowBtn.onClick.AddListener(CloseWindow);
        // Stays off until a mission box is selected, so the game cannot start before a mission is
        // picked.
        StartGameBtn.interactable = false;

        Manager = DailyMissionManager.Instance;
        if (Manager == null)
        {
            Manager = FindObjectOfType<DailyMissionManager>();
        }

        if (Manager != null)
        {
            Manager.AskForInitilazation();
        }
        else
        {
            Debug.LogError("--------------- DAILY MISSIONS MANAGER SCRIPT NOT AVALIBLE");
        }
    }

    public void Initialize()
    {
        CurrentMissions = Manager.Missions;
        // Listeners are removed first because Initialize runs again after every mission change,
        // and adding without removing would stack handlers.
        for (int i = 0; i < MissionBoxes.Count; i++)
        {
            MissionBoxes[i].StartBtn.onClick.RemoveAllListeners();
            MissionBoxes[i].AdRefresh.onClick.RemoveAllListeners();
        }


        for (int i = 0; i < MissionBoxes.Count; i++)
        {
            int missionIndex = 0;
            MissionBoxes[i].MissionNameText.text = "MISSION " + CurrentMissions.Mission[i].MissionNum;
            // SetCurrentLevel must come before GetReward, which reads the reward of the current
            // level. The shown reward is 1.5 times that value; for example, 100 becomes 150.
            LevelDifficulty.instance.SetCurrentLevel(CurrentMissions.Mission[i].MissionNum);
            MissionBoxes[i].RewardAmountText.text = Mathf.RoundToInt(LevelDifficulty.instance.GetReward(false, 1) * 1.5f).ToString();

            switch (i)
            {
                case 0:
                    MissionBoxes[i].StartBtn.onClick.AddListener(ActivateDailyMission1);
                    // Both buttons of a box call the same handler, which starts an ad refresh when
                    // the mission is completed and selects the mission otherwise.
                    MissionBoxes[i].AdRefresh.onClick.AddListener(ActivateDailyMission1);
                    missionIndex = 0;
                    break;
                case 1:
                    MissionBoxes[i].StartBtn.onClick.AddListener(ActivateDailyMission2);
                    MissionBoxes[i].AdRefresh.onClick.AddListener(ActivateDailyMission2);
                    missionIndex = 1;
                    break;
                case 2:
                    MissionBoxes[i].StartBtn.onClick.AddListener(ActivateDailyMission3);
                    MissionBoxes[i].AdRefresh.onClick.AddListener(ActivateDailyMission3);
                    missionIndex = 2;
                    break;
                // Boxes past the third get no listener and take their status from mission 0.
                default:
                    break;
            }

            if (!CurrentMissions.Mission[missionIndex].MissionCompleted)
            {
                MissionBoxes[i].Status = DailyMissionStatus.Open;
                MissionBoxes[i].StartBtn.interactable = true;
            }
            else
            {
                // A completed mission keeps a clickable button while fewer than 3 refreshes have
                // been used, so it can be swapped through an ad.
                if (Manager.Missions.RefreshedByAdCounter < 3)
                {
                    MissionBoxes[i].Status = DailyMissionStatus.ClosedAd;
                    MissionBoxes[i].StartBtn.interactable = true;
                }
                else
                {
                    MissionBoxes[i].Status = DailyMissionStatus.Closed;
                    MissionBoxes[i].StartBtn.interactable = false;
                }
            }

            SetMissionWindow(MissionBoxes[i]);
        }
    }

    public void NewMission(int num)
    {
        // Caps ad refreshes at 3 per set; the manager resets the counter when it makes a new set.
        if (Manager.Missions.RefreshedByAdCounter >= 3)
            return;
        newMissionNum = num;
        // With no rewarded video available, the request is dropped and nothing changes.
        if (VideoAdHandler.Instance.IsRewardedVideoAvailable())
            VideoAdHandler.Instance.ShowRewardVideo(AddNewMission);
    }

    public void AddNewMission()
    {

        // Counted only in the ad reward callback, so a skipped ad costs nothing, and before the
        // new mission is saved, so the count is saved with it.
        Manager.Missions.RefreshedByAdCounter++;
        Manager.CreateNewMission(newMissionNum);
    }

    public void StartMission()
    {
        // The flag is set on the manager, which survives the scene load through DontDestroyOnLoad.
        Manager.DailyMissionIsActive = true;
        LevelManager.instance.LoadGameScene();
    }

    public void OpenWindow()
    {
        // Uses the same threshold of five unlocked levels as DailyMissionManager.Start.
        if (Account.instance.LevelsUnlocked >= 5)
        {
            DailyMissionsWindow.SetActive(true);
        }
        else
        {
            WarningWindow.SetActive(true);
        }
    }

    public void CloseWindow()
    {
        DailyMissionsWindow.SetActive(false);
    }

    public void ActivateDailyMission1()
    {
        // A completed mission with refreshes left goes to the ad flow instead of being selected.
        if (CurrentMissions.Mission[0].MissionCompleted && Manager.Missions.RefreshedByAdCounter < 3)
        {
            NewMission(0);
            return;
        }


        Manager.CurrentMission = CurrentMissions.Mission[0];
        SetMissionStatus(MissionBoxes[0]);
        // The level is set again because Initialize leaves it on the last box's mission.
        LevelDifficulty.instance.SetCurrentLevel(CurrentMissions.Mission[0].MissionNum);
        StartGameBtn.interactable = true;
    }

    public void ActivateDailyMission2()
    {
        if (CurrentMissions.Mission[1].MissionCompleted && Manager.Missions.RefreshedByAdCounter < 3)
        {
            NewMission(1);
            return;
        }
        Manager.CurrentMission = CurrentMissions.Mission[1];
        SetMissionStatus(MissionBoxes[1]);
        LevelDifficulty.instance.SetCurrentLevel(CurrentMissions.Mission[1].MissionNum);
        StartGameBtn.interactable = true;
    }

    public void ActivateDailyMission3()
    {
        if (CurrentMissions.Mission[2].MissionCompleted && Manager.Missions.RefreshedByAdCounter < 3)
        {
            NewMission(2);
            return;
        }
        Manager.CurrentMission = CurrentMissions.Mission[2];
        SetMissionStatus(MissionBoxes[2]);
        LevelDifficulty.instance.SetCurrentLevel(CurrentMissions.Mission[2].MissionNum);
        StartGameBtn.interactable = true;
    }

    private void SetMissionStatus(DailyMissionBox mission)
    {
        // Loops over the mission count and uses it to index MissionBoxes, so there must be at
        // least as many boxes as missions.
        for (int i = 0; i < CurrentMissions.Mission.Count; i++)
        {
            if (MissionBoxes[i] == mission)
            {
                MissionBoxes[i].Status = DailyMissionStatus.Selected;
            }
            else if (MissionBoxes[i] != mission && MissionBoxes[i].Status != DailyMissionStatus.Closed && MissionBoxes[i].Status != DailyMissionStatus.ClosedAd)
            {
                // Other boxes fall back to Open, which clears an earlier selection; Closed and
                // ClosedAd boxes keep their state.
                MissionBoxes[i].Status = DailyMissionStatus.Open;
            }
            SetMissionWindow(MissionBoxes[i]);
        }
    }

    private void SetMissionWindow(DailyMissionBox mission)
    {
        switch (mission.Status)
        {
            case DailyMissionStatus.Open:
                mission.Selected.SetActive(false);
                mission.CGroup.alpha = 1f;
                mission.StartBtn.interactable = true;
                mission.WatchAd.SetActive(false);
                break;
            case DailyMissionStatus.Closed:
                mission.Selected.SetActive(false);
                // Closed and ClosedAd boxes are dimmed to 0.3 alpha. Of these two, only ClosedAd
                // keeps the start button clickable and shows the watch-ad object.
                mission.CGroup.alpha = 0.3f;
                mission.StartBtn.interactable = false;
                mission.WatchAd.SetActive(false);
                break;
            case DailyMissionStatus.Selected:
                mission.Selected.SetActive(true);
                mission.CGroup.alpha = 1f;
                mission.StartBtn.interactable = true;
                mission.WatchAd.SetActive(false);
                break;
            case DailyMissionStatus.ClosedAd:
                mission.Selected.SetActive(false);
                mission.CGroup.alpha = 0.3f;
                mission.StartBtn.interactable = true;
                mission.WatchAd.SetActive(true);
                break;
            default:
                break;
        }
    }
}
