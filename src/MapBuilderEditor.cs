/*
 * Builds and deletes a grid of tile objects from inspector checkboxes while in the editor. Update
 * also runs in edit mode; when StartBuildingMap or DeleteMap is ticked, it clears the flag and
 * runs CreateMap or DeleteMapData. CreateMap makes one tile per cell, records it in CurrentTiles
 * and passes the list and map size to the TDGameManager. DeleteMapData destroys those tiles and
 * empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MapBuilderEditor : MonoBehaviour
{
    [Header("Map Size")]
    public Vector2 MapSize;
    [Header("BUILD MAP")]
    public bool StartBuildingMap = false;
    [Header("DELETE MAP")]
    public bool DeleteMap = false;
    [Header("Data")]
    public TDGameManager Gm;
    public GameObject TilePrefab;
    public GameObject TileParent;

    public List<Tile> CurrentTiles = new List<Tile>();

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (StartBuildingMap)
        {
            // The flag is cleared before acting, so each tick of the checkbox runs the build once.
            StartBuildingMap = false;
            CreateMap();
        }
        if (DeleteMap)
        {
            DeleteMap = false;
            DeleteMapData();
        }
    }

    void CreateMap()
    {
        // Sizes are floored, so a width of 10.7 gives 10 columns.
        int mapSizeX = Mathf.FloorToInt(MapSize.x);
        int mapSizeY = Mathf.FloorToInt(MapSize.y);

        Quaternion quat = Quaternion.Euler(new Vector3(90, 0, 0));

        for (int x = 0; x < mapSizeX; x++)
        {
            for (int y = 0; y < mapSizeY; y++)
            {
                // A manager in the scene is looked up if none is assigned, because its
                // MapScaleSize spaces the tiles.
                if (Gm == null)
                {
                    Gm = FindObjectOfType<TDGameManager>();
                }
                // Each cell is placed at its index times MapScaleSize. At scale 2, cell (3,4)
                // lands at (6,0,8), rotated 90 degrees about X.
                GameObject tileClone = Instantiate(TilePrefab, new Vector3(x*Gm.MapScaleSize, 0, y * Gm.MapScaleSize), quat, TileParent.transform);
                Tile tileScript = tileClone.GetComponent<Tile>();
                CurrentTiles.Add(tileScript);
                tileScript.Pos = new Vector2(x, y);
                tileClone.name = "MapTile X:" + x + " Y:" + y;
                tileClone.tag = "Tile";
                tileClone.layer = 9;


                // Row 0 is a used border, the last row is a free enemy spawn and every other row
                // is free water. With only one row, that row is a border.
                if (y == 0)
                {
                    tileScript.Type = TileType.Border;
                    tileScript.Status = TileStatus.Used;
                }
                else if (y == mapSizeY - 1)
                {
                    tileScript.Type = TileType.EnemySpawn;
                    tileScript.Status = TileStatus.Free;
                }
                else
                {
                    tileScript.Type = TileType.Water;
                    tileScript.Status = TileStatus.Free;
                }

            }
        }

        if(Gm != null)
        {
            // Gm gets the same list object, not a copy. While it still refers to that list,
            // clearing CurrentTiles also empties Gm.TilesList.
            Gm.TilesList = CurrentTiles;
            Gm.mapSize = this.MapSize;
        }
        else
        {
            Debug.Log("TD Game Manager not assigned!! no tiles copyed");
        }
        
    }

    void DeleteMapData()
    {
        // Game objects are gathered before any is destroyed, so no Tile is read after its object
        // is gone. DestroyImmediate is used because deferred Destroy is not allowed in edit mode.
        List<GameObject> toDelete = new List<GameObject>();
        for (int i = 0; i < CurrentTiles.Count; i++)
        {
            toDelete.Add(CurrentTiles[i].gameObject);
        }

        for (int i = 0; i < toDelete.Count; i++)
        {
            DestroyImmediate(toDelete[i]);
        }

        CurrentTiles.Clear();

        if (Gm != null)
        {
            Gm.TilesList.Clear();
        }
        else
        {
            Debug.Log("TD Game Manager not assigned!! no tiles copyed");
        }
    }
}
