/*
 * A base wave spawner with virtual hooks. The game manager fills its spawn and end positions,
 * calls InitializeSpawner, then calls SpawnWave(0) and CountdownToNextWave. The manager reads its
 * wave counters every frame to decide when a game ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ObjectsToSpawn
{
	public EnemyType Type;
	public int Amount;
	public float Time;
}

public class TDSpawner : MonoBehaviour
{
	//Spawn Limit Set-ups
	[Header("Current Info")]
	public int AmountOfWaves;
	public int CurrentWave;
	public int fullWavesSpawned;
	public bool CanSpawnNextWave = false;
	//Vars
	[Header("Objects")]
	public GameObject UI;
	public TDGameManager GM;
	public EnemyPrefabs Prefabs;
	LevelData LvlData;
	[HideInInspector]
	public LevelDifficultyInfo Data;
	public List<Transform> SpawnPositions = new List<Transform>();
	public List<Transform> EndPositions = new List<Transform>();
	public List<WaveData> Waves = new List<WaveData>();
	public List<EnemyWave> currentEnemyWave = new List<EnemyWave>();
	[HideInInspector]
	public List<EnemySpawnData> SpawnData = new List<EnemySpawnData>();

	public virtual void InitializeSpawner()
	{
	}

	//Go Next Wave
	public virtual void NextWave()
	{
	}
	//New next wave early
	public virtual void StartNextWaveEarly()
	{
		CanSpawnNextWave = true;
		StopCoroutine(CountdownToNextWave(0,false));
		NextWave();
	}
	//New next wave countdown
	public virtual IEnumerator CountdownToNextWave(float time, bool force = false)
	{
		yield return new WaitForSeconds(time);
		// Moves on only while another wave remains: with 5 waves it calls NextWave from wave 3 but
		// not from wave 4.
		if(CurrentWave+1 < AmountOfWaves)
			NextWave();
	}

	public virtual void SpawnWave(int waveNum)
	{
	}
	
	public virtual IEnumerator SpawnEnemies(List<ObjectsToSpawn> spawnOrder)
	{
		yield return null;
	}

	/// <summary>
	/// Returns the data of the first SpawnData entry with that type, or null if there is none.
	/// </summary>
	public virtual EnemyData GetTypeData(EnemyType type)
	{
		for (int i = 0; i < SpawnData.Count; i++)
		{
			if(SpawnData[i].Type == type)
			{
				return SpawnData[i].Data;
			}
		}
		return null;
	}
}
