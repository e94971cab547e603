/*
 * Serializable pairing of an enemy type with its data, so Unity's inspector can edit it.
 */
using UnityEngine;

[System.Serializable]
public class EnemySpawnData
{
	public EnemyType Type;
	public EnemyData Data;
}
