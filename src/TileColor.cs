/*
 * Serializable holder for four materials that are assigned through Unity's inspector.
 */
using UnityEngine;

[System.Serializable]
public class TileColor
{
	public Material Grid;
	public Material Green;
	public Material Red;
	public Material HQ;
}
