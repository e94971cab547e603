/*
 * Holds a tower's standard material and three build-placement materials.
 */
using UnityEngine;

[System.Serializable]
public class TowerMaterials
{
    public Material Standard;
    public Material BuildAllowed;
    public Material BuildNotOptimale;
    public Material BuildNotAllowed;
}
