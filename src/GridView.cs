/*
 * Shows or hides the grid by switching every renderer in TilesMesh on or off when the grid events
 * fire. At load it hands its Tiles list to the game manager, which indexes those tiles by
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridView : MonoBehaviour
{
	// Variables
	public MeshRenderer[] TilesMesh;
	public List<Tile> Tiles = new List<Tile>();
	bool gridIsActive = false;

	// On Load
	private void Awake()
	{
		// Assigns the list reference itself, so the manager reads whatever this list holds.
		TDGameManager.instance.TilesList = Tiles;
	}

	/*
	* Event Manager Catagories 
	*/
	#region Event Manager Catagories

	private void OnEnable()
	{
		EventManager.OnShowGrid += OnShowGrid;
		EventManager.OnHideGrid += OnHideGrid;
	}

	private void OnDisable()
	{
		EventManager.OnShowGrid -= OnShowGrid;
		EventManager.OnHideGrid -= OnHideGrid;
	}
    
	#endregion

	void OnHideGrid()
	{
		gridIsActive = false;
		ShowGrid(gridIsActive);
	}
	void OnShowGrid()
	{
		gridIsActive = true;
		ShowGrid(gridIsActive);
	}
	void ShowGrid(bool show)
	{
		for (int i = 0; i < TilesMesh.Length; i++)
		{
			TilesMesh[i].enabled = show;
		}
	}
}
