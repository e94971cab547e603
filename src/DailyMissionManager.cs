/*
 * Keeps three daily missions, each a distinct level picked at random from the unlocked ones, and
 * saves them in ZPlayerPrefs as XML along with the date they were made. Start runs Initialize only
 * when at least five levels are unlocked and a DailyMissionUI is found. Initialize reloads the
 * saved set on the same date and makes a new one otherwise. After creating, loading or replacing a
 * mission, the manager calls UI.Initialize so the boxes redraw; the UI in turn calls
 * CreateNewMission and reads Missions and CurrentMission.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XMLDATA.Serialize;

[Serializable]
public class DailyMissions
{
    public int RefreshedByAdCounter = 0;
    public List<DailyMissionData> Mission = new List<DailyMissionData>();
}

public class DailyMissionManager : MonoBehaviour
{
    [Header("Main Data")]
    public bool MakeNewMissionsForced = false;
    /// <summary>
    /// The first instance becomes Instance and survives scene loads; any later instance destroys
    /// its own object in Awake.
    /// </summary>
    public static DailyMissionManager Instance = null;
    public DailyMissions Missions;
    public DailyMissionUI UI;

    [Header("Current Mission Data")]
    public bool DailyMissionIsActive = false;
    public DailyMissionData CurrentMission;

    private DateTime today;
    private DateTime lastDate;
    private int unlockedLevels;
    private bool firstInitDone = false;
    private bool playerReachedMinimumLevel = false;
    private List<string> levelNames = new List<string>();

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Destroy(gameObject);
        DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
        unlockedLevels = Account.instance.LevelsUnlocked;

        if (UI == null)
        {
            UI = FindObjectOfType<DailyMissionUI>();
        }

        if (UI != null && unlockedLevels >= 5)
        {
            Initialize();
        }
        else if (UI == null)
        {
            Debug.LogError("--------------- DAILY MISSIONS THERE IS NO UI, SCRIPT WILL STOP RUNNING ");
        }
        else
            Debug.LogError("--------------- NOT FAR ENOUGH FOR DAILY MISSIONS: lastlevel: " + unlockedLevels);

    }

    /// <summary>
    /// Re-runs Start when missions were set up before or the five-level check failed, so the level
    /// count is read again and the set is reloaded or rebuilt.
    /// </summary>
    public void AskForInitilazation()
    {
        if (firstInitDone || !playerReachedMinimumLevel)
            Start();
    }

    private void Initialize()
    {
        levelNames = new List<string>(Database.instance.LevelNames);
        today = WelbeVel.TimeTools.ProtectedTime.GetUTCTime();

        // Walks from the end so that RemoveAt does not shift names still to be checked. The walk
        // stops before index 0, so that entry is kept whatever its name.
        for (int i = levelNames.Count - 1; i > 0; i--)
        {
            if (!levelNames[i].Contains("Level"))
                levelNames.RemoveAt(i);
        }

        if (ZPlayerPrefs.GetInt("DailyMissionsSet", 0, true) == 1)
        {
            lastDate = SerializeToString.XmlDeserializeFromString<DateTime>(ZPlayerPrefs.GetString("DailyMissionsLastDate"));

            if (today.Date == lastDate.Date)
            {
                LoadCreatedMissions();
            }
            else
            {
                CreateNewMissions();
            }
        }
        else
        {
            CreateNewMissions();
        }
    }

    private void CreateNewMissions()
    {
        DailyMissions missions = new DailyMissions();

        for (int i = 0; i < 3; i++)
        {
            bool isNewMission = false;

            while (!isNewMission)
            {
                // Draws 0 to unlockedLevels - 1, so levelNames needs at least that many entries.
                // MissionNum stores the draw plus 1; for example, a draw of 4 shows as MISSION 5.
                int number = UnityEngine.Random.Range(0, unlockedLevels);
                string levelName = levelNames[number]; 

                //Do i need to ad a mission
                if (missions.Mission.Count < i + 1)
                    missions.Mission.Add(new DailyMissionData());
                //Check if the mission isnt in the misison pool
                for (int j = 0; j < missions.Mission.Count; j++)
                {
                    if (missions.Mission[j].MissionName == levelName)
                    {
                        isNewMission = false;
                        break;
                    }
                    else
                        isNewMission = true;
                }

                // Slot i is written on every pass, so a rejected draw is overwritten by the next
                // one. On later passes, the check above also compares against the rejected draw
                // still held in slot i.
                missions.Mission[i].MissionName = levelName;
                missions.Mission[i].MissionNum = number + 1;
            }
        }
        Missions = missions;
        // A fresh set resets the daily count of ad refreshes that DailyMissionUI limits to 3.
        Missions.RefreshedByAdCounter = 0;
        ZPlayerPrefs.SetInt("DailyMissionsSet", 1);
        ZPlayerPrefs.SetString("DailyMissionsLastDate", SerializeToString.XmlSerializeToString(today));
        ZPlayerPrefs.SetString("DailyMissionsData", SerializeToString.XmlSerializeToString(missions));

        firstInitDone = true;
        playerReachedMinimumLevel = true;

        if (UI != null)
        {
            UI.Initialize();
        }
        else
        {
            Debug.LogError("--------------- DAILY MISSIONS UI SCRIPT NOT AVALIBLE");
        }
    }

    private void LoadCreatedMissions()
    {

        Missions = SerializeToString.XmlDeserializeFromString<DailyMissions>(ZPlayerPrefs.GetString("DailyMissionsData"));

        firstInitDone = true;
        playerReachedMinimumLevel = true;

        if (UI != null)
        {
            UI.Initialize();
        }
        else
        {
            Debug.LogError("--------------- DAILY MISSIONS UI SCRIPT NOT AVALIBLE");
        }
    }

    public void MissionCompleted()
    {

        // Marks the entry that DailyMissionUI put into CurrentMission, then saves the whole set,
        // so a completed mission stays completed when reloaded on the same day.
        for (int i = 0; i < Missions.Mission.Count; i++)
        {
            if (CurrentMission == Missions.Mission[i])
            {
                Missions.Mission[i].MissionCompleted = true;
                break;
            }
        }

        ZPlayerPrefs.SetString("DailyMissionsData", SerializeToString.XmlSerializeToString(Missions));

    }

    public void CreateNewMission(int num)
    {
        bool isNewMission = false;

        // Loops until the draw matches no slot, including slot num itself, so the replacement
        // differs from every current mission. Its completion flag is cleared so it can be played.
        while (!isNewMission)
        {
            int number = UnityEngine.Random.Range(0, unlockedLevels);

            string levelName = levelNames[number];

            //Check if the mission isnt in the misison pool
            for (int j = 0; j < Missions.Mission.Count; j++)
            {
                if (Missions.Mission[j].MissionName == levelName)
                {
                    isNewMission = false;
                    break;
                }
                else
                    isNewMission = true;
            }
            if (isNewMission)
            {
                Missions.Mission[num].MissionName = levelName;
                Missions.Mission[num].MissionNum = number + 1;
                Missions.Mission[num].MissionCompleted = false;
            }
        }
        ZPlayerPrefs.SetString("DailyMissionsData", SerializeToString.XmlSerializeToString(Missions));
        // UI.Initialize redraws the boxes and rebinds their buttons for the new mission.
        UI.Initialize();

    }
}
