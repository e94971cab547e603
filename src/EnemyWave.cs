/*
 * Serializable entry giving a count of enemies of one type, editable in Unity's inspector.
 */
using UnityEngine;

[System.Serializable]
public class EnemyWave
{
	public EnemyType Type;
	public int Amount;
}
