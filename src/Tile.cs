/*
 * A grid cell that turns its type into a status, a usable flag and a collider shape, and tints
 * itself by status. ExecuteInEditMode lets Start apply the type in the editor as well, but the
 * tint changes only during play. Each status change writes the tile into
 * TDGameManager.instance.Tiles by position, so that instance must exist first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
[ExecuteInEditMode]
public class Tile : MonoBehaviour
{
	//Variables to be assigned
	public Vector2 Pos;
	public TileType Type;
	public TileStatus Status;
	public bool ShowStatusOnTile = false;
	public TowerBasis CurrentTower;
	
	public TileColor TileMaterials;
	
	//Variables
	TileType lastType;
    MeshRenderer mRenderer;
	/// <summary>
	/// Starts true, so IsTileUsable runs only when a type makes the tile unusable, or later makes
	/// it usable again.
	/// </summary>
	bool usableTile = true;
	
	//==========================
	//Place Tile in correct type
	//==========================
	#region Start tile setup
	public void Start()
	{
		mRenderer = GetComponent<MeshRenderer>();
		ChangeTileType(Type);
		if (Application.isPlaying)
		{
			ShowDefaultTile();
		}
	}
	//All different kind of tiles
	public void ChangeTileType(TileType newType)
	{
		//Log last TileType
		lastType = Type;
		//Give new type
		Type = newType;

		//Change Usable
		bool usable = false;

		//Check Type and asssign correct status
		switch(Type) 
		{
			// Only Water becomes Free. Decorative and Border become NotUsable and unusable, and
			// every other listed type becomes Used.
			case TileType.Water:
				usable = true;
				ChangeTileStatus(TileStatus.Free);
				break;
			case TileType.Decorative:
				usable = false;
				ChangeTileStatus(TileStatus.NotUsable);
				break;
			case TileType.Tower:
				usable = true;
				ChangeTileStatus(TileStatus.Used);
				break;
			case TileType.Wall:
				usable = true;
				ChangeTileStatus(TileStatus.Used);
				break;
			case TileType.EnemySpawn:
				usable = true;
				ChangeTileStatus(TileStatus.Used);
				break;
			case TileType.PlayerHQ:
				usable = true;
				ChangeTileStatus(TileStatus.Used);
				break;
			case TileType.Border:
				usable = false;
				ChangeTileStatus(TileStatus.NotUsable);
				break;
			case TileType.NotUsable:
				usable = true;
				ChangeTileStatus(TileStatus.Used);
				break;
		}
		//if there is a change
		if(usable != usableTile)
		{
			// The collider and layer change only on a flip: Water to Border resizes them, while
			// Border to Decorative leaves them alone.
			IsTileUsable(usable);
		}
	}
	#endregion

	//Check TileStatus
	#region Tile Status Views
	public void ChangeTileStatus(TileStatus newStatus)
	{
		//Assign new status
		Status = newStatus;
		// The indexer adds the tile if its key is missing and replaces the entry if it is present.
		TDGameManager.instance.Tiles["X:"+Pos.x+" Y:"+Pos.y] = this;
		//show new tile status
		if(ShowStatusOnTile)
			ShowTileStatus();
	}

	public void ResetTile()
	{
		// Back to Water, which makes the tile Free and usable.
		ChangeTileType(TileType.Water);
		CurrentTower = null;
	}

	public void ShowTileStatus()
	{
		// Setting this flag makes later status changes repaint the tile.
		ShowStatusOnTile = true;
		Color newColor = Color.white;
		
		// Free is white, NotUsable is black, and the other statuses are red, all at half alpha.
		switch (Status)
		{
			case TileStatus.Free:
				newColor = Color.white;
				break;
			case TileStatus.Used:
				newColor = Color.red;
				break;
			case TileStatus.Border:
				newColor = Color.red;
				break;
			case TileStatus.HQ:
				newColor = Color.red;
				break;
			case TileStatus.SpawnPos:
				newColor = Color.red;
				break;
			case TileStatus.NotUsable:
				newColor = Color.black;
				break;
		}

		newColor.a = 0.5f;
		mRenderer.material.color = newColor;
	}

	public void ChangeMaterial(bool ReturnToOriginal = false, bool isHQ = false)
	{
		if (mRenderer == null)
		{
			mRenderer = GetComponent<MeshRenderer>();
		}
		
		List<Material> materials = new List<Material>();

		// Returning to the original or marking an HQ leaves only the grid material.
		if (ReturnToOriginal || isHQ)
		{
			materials.Add(TileMaterials.Grid);
			mRenderer.materials = materials.ToArray();
			return;
		}


		// A free tile, a border tile or one holding a wall gets grid plus green; anything else
		// gets grid plus red.
		if (Status == TileStatus.Free || Status == TileStatus.Border || (CurrentTower != null && CurrentTower.Type == TowerType.Wall))
		{
			materials.Add(TileMaterials.Grid);
			materials.Add(TileMaterials.Green);
		}
		else
		{
			materials.Add(TileMaterials.Grid);
			materials.Add(TileMaterials.Red);
		}
		mRenderer.materials = materials.ToArray();
	}

	public void ShowDefaultTile()
	{
        ShowStatusOnTile = false;
		Color newColor = Color.white;

		if(Status == TileStatus.NotUsable)
		{
			newColor = Color.black;
		}
		else
		{
			newColor = Color.white;
		}
		// The default look is fainter than the status view at 0.5, with black only for NotUsable
		// tiles.
		newColor.a = 0.3f;
		mRenderer.material.color = newColor;
	}
	#endregion
	
	//Show if it's a usable tile
	public void IsTileUsable(bool istrue)
	{
		usableTile = istrue;

		// A usable tile gets a thin box 0.1 deep, and an unusable one gets a box 2 deep; each sits
		// on its own layer.
		BoxCollider col = GetComponent<BoxCollider>();
		if(istrue)
		{
			col.size = new Vector3(1, 1, 0.1f);
			gameObject.layer = 9;
		}
		else
		{
			col.size = new Vector3(1, 1, 2);
			gameObject.layer = 12;
		}
	}
}
