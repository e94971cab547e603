/*
 * Runs one level of the tower defense game. Awake reads the mode and level data from
 * LevelDifficulty, instantiates the map, indexes the tiles it registered by position and announces
 * itself. Start sets the wave count and gold, gives the spawner its spawn and end tiles, and asks
 * for the HQ. Each frame Update copies the spawner's wave and the HQ's health, then checks for a
 * win, loss or endless pause; an ending goes through a delayed coroutine that raises the result
 * event. Event handlers keep the tower and enemy lists, gold and tile types in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// One wave's time limit and its enemy groups.
/// </summary>
[System.Serializable]
public class WaveData
{
	public float MaxWaveTime = 60;
	public List<EnemyWave> Enemies = new List<EnemyWave>();
}

[System.Serializable]
public class EnemyPrefabs
{
	public List<GameObject> LightPrefabs = new List<GameObject>();
	public List<GameObject> NormalPrefabs = new List<GameObject>();
	public List<GameObject> HeavyPrefabs = new List<GameObject>();
}

public class TDGameManager : MonoBehaviour {
	
	// Variables
	public static TDGameManager instance;
	public bool EndlessMode = false;
	public bool Tutorial = false;
	
	[Header("RunTime Data")]
	public int LevelNum;
	public float GameTime;
	public int AmountOfWaves;
	public int CurrentWave;
	public GameStatus Gstatus;
	
	[Header("Level Settings")]
	public HQTower TargetHQ;
	private int rewardCurrency;
	private int rewardIAPCurrency;
	public float PlayerHQHealth = 100;
	public float PlayerHQMaxHealth = 100;
	public int GoldCurrency = 100;
	public Vector2 mapSize;
	public float MapScaleSize = 5;
	private TowerBuildMenu towerBuild;
	private ObjectHealth HQhealth;
	
	[Header("Data")]
	public Transform MapParent;
	public TDSpawner Spawner;
	public Transform FlagShipSpawnPos;
	public Transform FlagShipFirstMovePos;
	[HideInInspector]
	public int EnemiesDefeated;
	float StartTime;
	[HideInInspector]
	public float EndTime;
	
	[Header("Current Objects")]
	public List<TowerBasis> CurrentTowers = new List<TowerBasis>();
	public List<EnemyBasis> CurrentEnemies = new List<EnemyBasis>();
	/// <summary>
	/// Cache for WallToAttack: the last wall returned and the position it was asked for.
	/// </summary>
	TowerBasis lastWallToAttack = null;
	Vector3 lastWallToAttackPosition;
	
	public List<Tile> TilesList = new List<Tile>();
	/// <summary>
	/// Tiles keyed by the text "X:&lt;x&gt; Y:&lt;y&gt;" built from Tile.Pos, so a tile at (3, 4)
	/// is "X:3 Y:4". OnNewTower and Tile.ChangeTileStatus build the same key.
	/// </summary>
	public Dictionary<string, Tile> Tiles = new Dictionary<string, Tile>();


	int totalEndlessReward = 0;
	LevelDifficultyInfo Data;
	bool IsDailyMission = false;

	[HideInInspector]
	public int nextEndlessModePauseWave = 5;

	// On Load
	void Awake()
	{
		//Instance des GameManager
		if (!instance)
		{
			instance = this;
		}
		else
		{
			Destroy(this.gameObject);
		}

		Data = LevelDifficulty.instance.LevelData;
		EndlessMode = LevelDifficulty.instance.EndlessMode;
		int LevelForMap = 0;
		// Endless mode uses a fixed map index and starts with 200 gold; other modes load the
		// current level's map.
		if (EndlessMode)
		{
			LevelForMap = 31;
			GoldCurrency = 200;
		}
		else
		{
			LevelForMap = LevelDifficulty.instance.CurrentLevel;
		}
		//Level Map Spawner
		if (Tutorial)
		{
			Instantiate(Database.instance.GetLevelMap(10),Vector3.zero,Quaternion.identity);
		}
		else
		{
			Instantiate(Database.instance.GetLevelMap(LevelForMap), Vector3.zero, Quaternion.identity);
		}

		// Runs right after the map is created, reading TilesList as GridView.Awake left it. Two
		// tiles with the same Pos make Dictionary.Add throw.
		for(int i = 0; i < TilesList.Count;i++)
		{
			Vector2 tilePos = TilesList[i].Pos;
			Tiles.Add("X:"+tilePos.x+" Y:"+tilePos.y, TilesList[i]);
		}

		//WaveSpawner
		Spawner= GetComponent<TDSpawner>();
		//Send Game Manager to other scripts
		EventManager.GameManagerLoaded(this);
	}

	// Use this for initialization
	void Start()
	{
		LevelNum = LevelDifficulty.instance.CurrentLevel;
		if (DailyMissionManager.Instance != null)
		{
			IsDailyMission = DailyMissionManager.Instance.DailyMissionIsActive;
		}

		// Tutorial takes precedence over endless: it gets 3 waves and 200 gold. Only normal levels
		// give the spawner their level data and take wave count and gold from it.
		if(Tutorial)
		{
			AmountOfWaves = 3;
			GoldCurrency = 200;
		}
		else if (EndlessMode)
		{
			AmountOfWaves = 9999;
		}
		else if(!Tutorial)
		{
			Spawner.Data = Data;
			AmountOfWaves = Data.WaveAmount;
			GoldCurrency = Data.CurrencyAmount;
		}
        if(Tutorial)
		{
			GoldCurrency = 200;
		}
		//Change Game Status
		Gstatus = GameStatus.BuildingFase;
		//Spawner Pos Dia
		for (int i = 0; i < TilesList.Count; i++)
		{
			if (TilesList[i].Type == TileType.EnemySpawn)
			{
				Spawner.SpawnPositions.Add(TilesList[i].transform);
			}
			else if (TilesList[i].Type == TileType.Border)
			{
				Spawner.EndPositions.Add(TilesList[i].transform);
			}
		}
		//Spawner Start set up
		Spawner.InitializeSpawner();
		
		//Spawn Player HQ
		EventManager.SpawnHQ();
	}
	#region Event Manager Catagories
	void OnEnable()
	{
		EventManager.OnNewTower += OnNewTower;
		EventManager.OnDeleteTower += OnDeleteTower;
		EventManager.OnShowTileStatus += OnShowTileStatus;
		// A destroyed wall takes the same path as a deleted tower.
		EventManager.OnWallDestroyed += OnDeleteTower;
		EventManager.OnEnemyDied += OnEnemyDied;
		EventManager.OnHQSpawned += OnHQSpawned;
		EventManager.OnCurrencySpent += OnCurrencySpent;
		EventManager.OnSellTower += OnSellTower;
		EventManager.OnUpgradeTower += OnUpgradeTower;

	}
	void OnDisable()
	{
		EventManager.OnNewTower -= OnNewTower;
		EventManager.OnDeleteTower -= OnDeleteTower;
		EventManager.OnShowTileStatus -= OnShowTileStatus;
		EventManager.OnWallDestroyed -= OnDeleteTower;
		EventManager.OnEnemyDied -= OnEnemyDied;
		EventManager.OnHQSpawned -= OnHQSpawned;
		EventManager.OnCurrencySpent -= OnCurrencySpent;
		EventManager.OnSellTower -= OnSellTower;
		EventManager.OnUpgradeTower -= OnUpgradeTower;
	}
	// Update is called once per frame
	void Update()
	{
		GameTime = Time.timeSinceLevelLoad;

		//Game Status Manager
		if (Gstatus == GameStatus.GameFase)
		{
			//Check if game has ended
			//Check if game has ended - Tutorial
			if(Tutorial)
			{
				// The tutorial ends once the last wave is current, the spawner has fully spawned
				// all its waves and no enemy is alive. For example, with 3 waves, CurrentWave is 3
				// when the spawner's index is 2.
				if(AmountOfWaves == CurrentWave && Spawner.AmountOfWaves == Spawner.fullWavesSpawned && CurrentEnemies.Count == 0)
				{
					Gstatus = GameStatus.GameFinishedFase;
					EndTime = Time.time;
					StartCoroutine(EndWithDelay(GameEndStatus.TutorialEnd));
				}
			}

            // Each check below also asks that Gstatus is still GameFase, so once one has ended the
            // game no other can end it again in the same frame.
            if (PlayerHQHealth <= 0 && Gstatus == GameStatus.GameFase)
			{
				Gstatus = GameStatus.GameFinishedFase;
				EndTime = Time.time;
				Debug.Log("GAME HAS ENDED");
				
				// The loss event is chosen by mode in this order: tutorial, endless, daily
				// mission, normal.
				if(Tutorial)
				{
					StartCoroutine(EndWithDelay(GameEndStatus.TutorialLose));
				}
				else if (EndlessMode)
				{
					StartCoroutine(EndWithDelay(GameEndStatus.EndlessEnd));
				}
				else if (IsDailyMission)
				{
					StartCoroutine(EndWithDelay(GameEndStatus.DailyDefeat));
				}
				else
				{
					StartCoroutine(EndWithDelay(GameEndStatus.Lose));
				}
			}
			
			//Check if game won
			if(!Tutorial && !EndlessMode && Gstatus == GameStatus.GameFase)
			{
				// A normal or daily level is won under the same three conditions as the tutorial.
				if (AmountOfWaves == CurrentWave && Spawner.AmountOfWaves == Spawner.fullWavesSpawned && CurrentEnemies.Count == 0)
				{
					Gstatus = GameStatus.GameFinishedFase;
					EndTime = Time.time;
					Debug.Log("GAME HAS ENDED");
					if (IsDailyMission)
					{
						StartCoroutine(EndWithDelay(GameEndStatus.DailyWin));
					}
					else
					{
						StartCoroutine(EndWithDelay(GameEndStatus.Win));
					}
				}
			}
			if (EndlessMode && Gstatus == GameStatus.GameFase)
			{
				// With the pause at wave 5, the pause triggers once CurrentWave is 5, the spawner
				// has spawned 5 full waves and no enemy is alive. The next pause then moves to 10,
				// the reward for wave 10 is added to the running total, and the pause event fires
				// after the delay. Gstatus stays GameFase.
				if (CurrentWave == nextEndlessModePauseWave && nextEndlessModePauseWave == Spawner.fullWavesSpawned && CurrentEnemies.Count == 0)
				{
					nextEndlessModePauseWave += 5;
					int newReward = LevelDifficulty.instance.GetReward(true,nextEndlessModePauseWave);
					totalEndlessReward += newReward;
					StartCoroutine(EndWithDelay(GameEndStatus.EndlessPause));
				}

			}
		}
		
		//Get latest wave
		CurrentWave = Spawner.CurrentWave + 1;
		//Get health
		if (HQhealth != null)
		{
			// HQhealth stays null until OnHQSpawned, so until then the health field keeps its set
			// value.
			PlayerHQHealth = HQhealth.Health;
		}
	}
	#endregion

	/// <summary>
	/// Waits waitTime seconds (2 by default), then raises the event for the status. It passes
	/// enemies defeated, seconds played and a reward. An endless pause measures time up to now
	/// because EndTime is not set for it. A tutorial gives a fixed 500 on an end and 0 on a loss.
	/// </summary>
	public IEnumerator EndWithDelay(GameEndStatus status, float waitTime = 2)
	{
		yield return new WaitForSeconds(waitTime);
		if(status == GameEndStatus.Win)
		{
			EventManager.GameWon(EnemiesDefeated, EndTime-StartTime, LevelDifficulty.instance.GetReward(false, 1));
		}
		if (status == GameEndStatus.Lose)
		{
			EventManager.GameDefeat(EnemiesDefeated, EndTime - StartTime, LevelDifficulty.instance.GetReward(false, 1));
		}
		if (status == GameEndStatus.EndlessPause)
		{
			EventManager.EndlessPause(EnemiesDefeated, Time.time - StartTime, totalEndlessReward, nextEndlessModePauseWave);
		}
		if (status == GameEndStatus.EndlessEnd)
		{
			EventManager.EndlessEnded(EnemiesDefeated, EndTime - StartTime, totalEndlessReward);
		}
		if (status == GameEndStatus.TutorialEnd)
		{
			EventManager.TutorialEnded(EnemiesDefeated, EndTime - StartTime, 500);
		}
		if (status == GameEndStatus.TutorialLose)
		{
			EventManager.TutorialLost(EnemiesDefeated, EndTime - StartTime,0);
		}
		if (status == GameEndStatus.DailyWin)
		{
			EventManager.DailyWon(EnemiesDefeated, EndTime - StartTime, LevelDifficulty.instance.GetReward(false, 1));
		}
		if (status == GameEndStatus.DailyDefeat)
		{
			EventManager.DailyDefeat(EnemiesDefeated, EndTime - StartTime, LevelDifficulty.instance.GetReward(false, 1));
		}
	}
	//All Game Functions
	#region Functions
	public void StartGame()
	{
		//Spawn The first wave
		Spawner.SpawnWave(0);
		//StartGame
		StartTime = Time.time;
		
		// Normal levels start a zero-second countdown that moves to the next wave while waves
		// remain. Endless mode raises its own event instead.
		if (!EndlessMode)
		{
			StartCoroutine(Spawner.CountdownToNextWave(0, true));
		}
		else
		{
			EventManager.EndlessMode();
		}
	}

    void OnShowTileStatus(bool value)
    {
        // True tints each tile by its status; false returns it to the default tint.
        foreach (KeyValuePair<string, Tile> t in Tiles)
        {
            if (value)
            {
                t.Value.ShowTileStatus();
            }
            else
            {
                t.Value.ShowDefaultTile();
            }
        }
    }

    /// <summary>
    /// Drops the dead enemy from CurrentEnemies, counts the kill and adds the reward that the
    /// database lists under the enemy type's name.
    /// </summary>
    void OnEnemyDied(EnemyBasis value)
    {
		for (int i = 0; i < CurrentEnemies.Count; i++)
		{
			if (value == CurrentEnemies[i])
			{
				CurrentEnemies.RemoveAt(i);
			}
		}
		EnemiesDefeated++;
		GoldCurrency += Database.instance.GetEnemyData(value.Type.ToString()).CurrencyReward;
    }

	void OnNewTower(TowerBasis value)
	{
		CurrentTowers.Add(value);
		// Marking the tile as Tower also sets its status to Used. A position with no key throws
		// KeyNotFoundException.
		Tiles["X:"+value.Pos.x + " Y:" + value.Pos.y].ChangeTileType(TileType.Tower);
	}
    
    /// <summary>
    /// Finds TowerBuildMenu on first use. If gold is short, it returns before anything changes:
    /// with 100 gold and a price of 150, nothing happens. Otherwise it pays the price, fills both
    /// multipliers by ref and applies them.
    /// </summary>
    void OnUpgradeTower(TowerBasis value)
    {
		float damageMultiplier = 0;
		float healthMultiplier = 0;
		if (towerBuild == null)
		{
			towerBuild = FindObjectOfType<TowerBuildMenu>();
		}
		int currencyToSpend = towerBuild.GetTowerUpgradePrice(value.TowerLevel, value.Type);
		if (GoldCurrency < currencyToSpend)
		{
			return;
		}
		else
		{
			GoldCurrency -= currencyToSpend;
		}
		towerBuild.GetTowerUpgradeStats(value.Type, ref damageMultiplier, ref healthMultiplier);
		value.UpgradeTower(damageMultiplier, healthMultiplier);
    }
    
	void OnSellTower(TowerBasis value)
	{
		if (towerBuild == null)
		{
			towerBuild = FindObjectOfType<TowerBuildMenu>();
		}
		// Refunds half the level-one price with integer division, so a price of 75 returns 37.
		GoldCurrency += towerBuild.GetTowerPrice(1, value.Type) / 2;
		value.CurrentTile.Status = TileStatus.Free;
		value.CurrentTile.Type = TileType.Water;
		OnDeleteTower(value);
	}
    
	void OnDeleteTower(TowerBasis value)
	{
		// For each matching entry, it resets that entry's tile to free Water, destroys the tower
		// object and removes the entry.
		for (int i = 0; i < CurrentTowers.Count; i++)
		{
			if(CurrentTowers[i] == value)
			{
				CurrentTowers[i].CurrentTile.ResetTile();
				Destroy(CurrentTowers[i].gameObject);
				CurrentTowers.RemoveAt(i);
			}
		}
	}
    
	void OnHQSpawned(HQTower value)
	{
		TargetHQ = value;
		HQhealth = value.GetComponent<ObjectHealth>();
		// From here on, Update reads this component's health each frame.
		PlayerHQMaxHealth = HQhealth.MaxHealth;
	}
    
	void OnCurrencySpent(float value)
	{
		// Rounds to the nearest whole gold, so 12.6 costs 13.
		GoldCurrency -= Mathf.RoundToInt(value);
	}

	/// <summary>
	/// Returns the wall nearest to position, compared by squared distance: walls 3 and 2 units away
	/// give 9 and 4, so the second is chosen. Asking again with the same position returns the
	/// cached wall without searching.
	/// </summary>
	public TowerBasis WallToAttack(Vector3 position)
	{
		if (lastWallToAttack != null && position == lastWallToAttackPosition)
		{
			return lastWallToAttack;
		}

		TowerBasis CurrentTower = CurrentTowers[0];
		// 12345 marks that no wall has been seen yet; the first wall found replaces it.
		float nearesDistance = 12345;
		for (int i = 0; i < CurrentTowers.Count; i++)
		{
			if (CurrentTowers[i].Type == TowerType.Wall)
			{
				if (nearesDistance == 12345)
				{
					CurrentTower = CurrentTowers[i];
					nearesDistance = (position - CurrentTower.gameObject.transform.position).sqrMagnitude;
				}
				else
				{
					Vector3 VectorDist = position - CurrentTowers[i].gameObject.transform.position;
					if (VectorDist.sqrMagnitude < nearesDistance)
					{
						CurrentTower = CurrentTowers[i];
						nearesDistance = VectorDist.sqrMagnitude;
					}
				}
			}
		}
		
		lastWallToAttackPosition = position;
		lastWallToAttack = CurrentTower;
		
		return CurrentTower;
	}
	#endregion
}
