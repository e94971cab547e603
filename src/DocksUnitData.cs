/*
 * Serializable holder for a DocksUnit, its current enemy and its idle and alive flags.
 */
using System;
using UnityEngine;

[Serializable]
public class DocksUnitData
{
    public DocksUnit Unit;
    public EnemyBasis CurrentEnemy;
    public bool IsIdle;
    public bool IsAlive = true;
}
