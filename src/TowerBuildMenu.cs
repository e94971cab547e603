/*
 * Places towers on a tile grid from build buttons and events. CanBuildTower drops any current
 * preview, then either spawns a new preview through OnPlaceTower or lifts the existing HQ through
 * ReplaceTowerStart. From then on, Update calls PlaceTowerPosition each frame, which snaps the
 * preview to the input through PlacePosition and finishes it: OnBuildTower for a single tower,
 * OnPlaceRow and OnBuildRow for walls dragged into a line, and ReplaceTowerEnd for a lifted HQ.
 * The flags canPlaceTower, IsPlacingTower, ReplaceTower, PlaceTowerCanMove and PlaceRowActive,
 * together with the snapped trueX and trueY, carry the state between these calls, and the cancel
 * methods reset them. Map scale, map size and the touch helper are only set by the
 * game-manager-loaded event, so it must fire before any placement, while prices come from data
 * loaded once in TowerPrefabs order and the buttons are recoloured whenever the gold changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerBuildMenu : MonoBehaviour
{
    [Header("Prefabs and Objects")]
    public List<TowerObjectData>    TowerPrefabs        = new List<TowerObjectData>();

    /// <summary>
    /// Each button needs a Text child for its price, and there can be no more buttons than
    /// TowerPrefabs entries, since SetTowerButtons indexes towerData with the button index.
    /// </summary>
    public List<UnityEngine.UI.Button> BuildButtons     = new List<UnityEngine.UI.Button>();
    /// <summary>
    /// Filled once from the Database in TowerPrefabs order; every price and upgrade lookup below
    /// searches it by type.
    /// </summary>
    private List<TowerData>         towerData           = new List<TowerData>();
    private List<UnityEngine.UI.Text>  towerPrices      = new List<UnityEngine.UI.Text>();

    /// <summary>
    /// Gates Update: while true, PlaceTowerPosition runs every frame.
    /// </summary>
    private bool                    canPlaceTower;
    /// <summary>
    /// True while a preview or a lifted HQ is held, so CanBuildTower knows to drop it before
    /// starting another.
    /// </summary>
    private bool                    IsPlacingTower;

    /// <summary>
    /// The preview being placed; for a row of walls it is the fixed anchor the row extends from.
    /// </summary>
    public GameObject               TowerToBePlaced;
    public GameObject               TowerToBeUpgraded;        // The tower to be upgraded
    private TowerBasis              TowerToBePlacedScript;
    /// <summary>
    /// World height of the map parent, used as the preview's height while it follows the input.
    /// </summary>
    private float                   towerYPos;

    private int                     lastClickedButton;

    /// <summary>
    /// Extra wall previews of a row; the anchor is only appended to this list by OnBuildRow.
    /// </summary>
    public List<GameObject>         TowerRow            = new List<GameObject>();
    public bool                     PlaceRowActive;
    private bool                    CanBuildRow;
    /// <summary>
    /// Cleared by OnPlaceRow so the anchor stays put while trueX and trueY follow the drag to the
    /// row's far end.
    /// </summary>
    private bool                    PlaceTowerCanMove = true;
    /// <summary>
    /// World x and z of each row tile, rebuilt on every OnPlaceRow call.
    /// </summary>
    private List<Vector2>           rowPositions        = new List<Vector2>();

    /// <summary>
    /// Tile coordinates of the last built tower, used as the fallback spot when TowerFirstPlacement
    /// finds no free tile.
    /// </summary>
    private Vector2                 LastBuildPos        = Vector2.zero;

    /// <summary>
    /// World units per tile: tile coordinates times this give world coordinates, and world
    /// coordinates divided by this give Pos.
    /// </summary>
    private float                   mapScaleSize;

    /// <summary>
    /// True while the existing HQ is lifted for moving rather than a new tower being placed.
    /// </summary>
    private bool                    ReplaceTower;

    private Vector3                 rayDragPos;
    private Vector3                 lastRayDragPos;
    private Vector3                 lastCombinedPos;

    /// <summary>
    /// Snapped world position of the preview; trueY is used as the world z coordinate.
    /// </summary>
    private int                     trueX;
    private int                     trueY;
    private int                     LastTrueX;
    private int                     LastTrueY;

    /// <summary>
    /// Gold as last seen by Update, and also the budget OnPlaceRow checks new walls against.
    /// </summary>
    private int                     lastCurrency;
    /// <summary>
    /// Set once a PlayerHQ is built; after that the HQ button moves this object instead of spawning
    /// another.
    /// </summary>
    private GameObject              HQ;

    private TowerBuildTouch         buildTouch;

    private TowerType               CurrentTypeToBuild;

    private bool                    gameManagerLoaded;
    private Vector2                 mapsize;

    /// <summary>
    /// Clamped input from the previous PlacePosition call, so input that has not changed skips
    /// re-snapping.
    /// </summary>
    private Vector3                 lastInputPos;
    /// <summary>
    /// Set by OnBuildFreeTower and cleared by the next OnBuildTower, which skips the charge while
    /// it is set.
    /// </summary>
    private bool                    FreeTower;
    public GameObject               cameraMovement;

    [System.Serializable]
    public class TowerObjectData
    {
        public TowerType            Type;
        public GameObject           Prefab;
    }


    // Use this for initialization
    void Start ()
    {
        // Runs before any gold has been read, with lastCurrency at 0, so every priced button
        // starts red; Update refreshes them once the gold differs from that value.
        SetTowerButtons();
    }

    void OnGameManagerLoaded(TDGameManager value)
    {
        // Map scale, map size and the TowerBuildTouch reference are only set here, so placement
        // relies on this event having fired first.
        mapScaleSize                        = TDGameManager.instance.MapScaleSize;
        mapsize                             = TDGameManager.instance.mapSize;
        buildTouch                          = FindObjectOfType<TowerBuildTouch>();
        gameManagerLoaded                   = true;
    }

    // Update is called once per frame
    void Update ()
    {
        if (canPlaceTower)
        {
            PlaceTowerPosition();
        }

        // Buttons are refreshed only when the gold value changes, not on every frame.
        if (gameManagerLoaded && lastCurrency != TDGameManager.instance.GoldCurrency)
        {
            lastCurrency = TDGameManager.instance.GoldCurrency;
            SetTowerButtons();
        }
    }

    private void OnEnable()
    {
        // Each subscription is paired with a removal in OnDisable, so a disabled menu reacts to
        // none of these events.
        EventManager.OnTowerClicked += OnTowerClicked;
        EventManager.OnGameManagerLoaded += OnGameManagerLoaded;
        EventManager.OnSpawnHQ += SpawnHQ;
        EventManager.OnBuildFreeTower += OnBuildFreeTower;
        EventManager.OnBuildTower += OnBuildTowerEvent;
    }

    private void OnDisable()
    {
        EventManager.OnTowerClicked -= OnTowerClicked;
        EventManager.OnGameManagerLoaded -= OnGameManagerLoaded;
        EventManager.OnSpawnHQ -= SpawnHQ;
        EventManager.OnBuildFreeTower -= OnBuildFreeTower;
        EventManager.OnBuildTower -= OnBuildTowerEvent;
    }
    /// <summary>
    /// Spawns the H Q.
    /// </summary>
    public void SpawnHQ()
    {
        // The HQ goes through the same path as a bought tower, but with SpawnHQ set it is placed
        // at once and not charged.
        OnPlaceTower(TowerType.PlayerHQ, true);
    }

    /// <summary>
    /// Sets the tower buttons.
    /// </summary>
    private void SetTowerButtons()
    {
        // Towers' prices and the Text labels are collected only on the first call; later calls
        // just recolour.
        if (towerData.Count == 0)
        {
            for (int i = 0; i < TowerPrefabs.Count; i++)
            {
                towerData.Add(Database.instance.GetTowerData(TowerPrefabs[i].Type.ToString()));
            }

            for (int i = 0; i < BuildButtons.Count; i++)
            {
                towerPrices.Add(BuildButtons[i].GetComponentInChildren<UnityEngine.UI.Text>());
                // Button i shows the price of TowerPrefabs[i].
                towerPrices[i].text = towerData[i].Price.ToString();
            }
        }


        for (int i = 0; i < BuildButtons.Count; i++)
        {
            // A price above the gold turns red. Outside the tutorial the button is also disabled;
            // in the tutorial its interactability is left as it is.
            if (lastCurrency < towerData[i].Price)
            {
                towerPrices[i].color = Color.red;

                if (TDGameManager.instance != null && !TDGameManager.instance.Tutorial)
                {
                    BuildButtons[i].interactable = false;
                }
            }
            else
            {
                towerPrices[i].color = Color.white;
                if (TDGameManager.instance != null && !TDGameManager.instance.Tutorial)
                {
                    BuildButtons[i].interactable = true;
                }
            }
        }
    }

    /// <summary>
    /// Executed when a tower is clicked
    /// </summary>
    /// <param name="value"></param>
    private void OnTowerClicked(GameObject value)
    {
        // Previews carry the BuildMode tag, so clicking one never opens an upgrade.
        if (value.tag != "BuildMode")
        {
            TowerToBeUpgraded = value;
            buildTouch.UpgradeActive = true;
        }
    }

    /// <summary>
    /// Sends data of the build tower after clicking the button to build
    /// </summary>
    /// <param name="value"></param>
    public void CanBuildTower(int value)
    {
        // Clicking another build button while a preview exists drops that preview, with any row
        // of walls dragged from it, and resets their tile highlights first. An HQ being moved is
        // put back instead.
        if (IsPlacingTower && ReplaceTower)
        {
            CancelTowerBuild();
        }
        else if (IsPlacingTower)
        {
            CancelTowerRowBuild();
            buildTouch.BuildRowActive = false;
        }

        lastClickedButton = value;

        // The button value is cast straight to TowerType, so each button must pass its tower's
        // enum value.
        TowerType type = (TowerType)value;

        // With an HQ already on the map, the HQ button lifts that HQ for moving. Otherwise a new
        // HQ preview is spawned, and the last button's label changes to "Replace HQ".
        if (type == TowerType.PlayerHQ && HQ != null)
        {
            CurrentTypeToBuild = type;
            ReplaceTowerStart(HQ);
        }
        else
        {
            if (type == TowerType.PlayerHQ)
            {
                BuildButtons[BuildButtons.Count - 1].GetComponentInChildren<UnityEngine.UI.Text>().text = "Replace HQ";
            }
            CurrentTypeToBuild = type;
            OnPlaceTower(type);
        }

        // With touch input BuildActive stays set, because the touch branch of PlaceTowerPosition
        // never builds on a click; with a mouse, a click there builds directly.
        if (!InputManager.UseTouch)
        {
            buildTouch.BuildActive = false;
        }
        else
        {
            buildTouch.BuildActive = true;
        }
    }

    /// <summary>
    /// Cancels the tower build.
    /// </summary>
    public void CancelTowerBuild()
    {
        // The HQ being moved never leaves its tiles, so it is put back on its own tile.
        if (ReplaceTower)
        {
            TowerToBePlaced.transform.position = TowerToBePlacedScript.CurrentTile.transform.position;
            TowerToBePlacedScript.Pos = TowerToBePlacedScript.CurrentTile.Pos;
            ReplaceTowerEnd();
            buildTouch.BuildActive = false;
            return;
        }

        // For a new preview, placement stops, the preview's tile material is reset, and the
        // preview and any row walls are destroyed.
        canPlaceTower = false;
        PlaceTowerCanMove = false;

        ReplaceTower = false;
        IsPlacingTower = false;
        buildTouch.BuildActive = false;
        TowerToBePlacedScript.CurrentTile.ChangeMaterial(true, false);
        Destroy(TowerToBePlaced);

        if (TowerRow.Count > 0)
        {
            for (int i = 0; i < TowerRow.Count; i++)
            {
                Destroy(TowerRow[i]);
            }
            TowerRow.Clear();
        }
    }

    /// <summary>
    /// Cancels the tower row build.
    /// </summary>
    public void CancelTowerRowBuild()
    {
        // Same teardown as CancelTowerBuild for a new preview, but each row wall's tile material
        // is reset before it is destroyed. PlaceRowActive is cleared so PlaceTowerPosition stops
        // extending the row.
        canPlaceTower = false;
        PlaceTowerCanMove = false;

        ReplaceTower = false;
        IsPlacingTower = false;
        buildTouch.BuildActive = false;
        TowerToBePlacedScript.CurrentTile.ChangeMaterial(true, false);
        Destroy(TowerToBePlaced);

        if (TowerRow.Count > 0)
        {
            for (int i = TowerRow.Count-1; i >= 0; i--)
            {
                TowerRow[i].GetComponent<TowerBasis>().CurrentTile.ChangeMaterial(true, false);
                Destroy(TowerRow[i]);
            }
            TowerRow.Clear();
        }

        PlaceRowActive = false;
    }


    /// <summary>
    /// Called when placing a tower
    /// </summary>
    /// <param name="type"></param>
    private void OnPlaceTower(TowerType type, bool SpawnHQ = false)
    {
        // Choosing the gun tower during the tutorial advances it to step 1; OnBuildTower advances
        // it to step 2 once that tower is built.
        if (TDGameManager.instance.Tutorial && type == TowerType.GunTower)
        {
            EventManager.NextTutorialStep(1);
        }

        InputManager.instance.ChangeCurrentAssignment(InputAssignment.BuildingTowers);

        // Finds the prefab by type; a type missing from TowerPrefabs leaves the index at -1, and
        // the indexing below throws.
        int prefabIndex = -1;

        for (int i = 0; i < TowerPrefabs.Count; i++)
        {
            if (TowerPrefabs[i].Type == type)
            {
                prefabIndex = i;
                break;
            }
        }

        Vector3 firstPos = Vector3.zero;
        if (SpawnHQ)
        {
            firstPos = TowerFirstPlacement(true);
        }
        else
        {
            firstPos = TowerFirstPlacement();
        }

        // Tile coordinates become world coordinates: tile (5, 3) at scale 2 gives trueX 10 and
        // trueY 6.
        trueX = Mathf.RoundToInt(firstPos.x * mapScaleSize);
        trueY = Mathf.RoundToInt(firstPos.y * mapScaleSize);

        TowerToBePlaced = Instantiate(TowerPrefabs[prefabIndex].Prefab, new Vector3(trueX, trueY, 0), Quaternion.identity);
        // With its collider off and the BuildMode tag, the preview cannot be clicked as a built
        // tower while it follows the input.
        TowerToBePlaced.GetComponent<Collider>().enabled = false;
        TowerToBePlaced.tag = "BuildMode";
        TowerToBePlacedScript = TowerToBePlaced.GetComponent<TowerBasis>();
        TowerToBePlacedScript.Pos = firstPos;
        TowerToBePlacedScript.BuildMode = true;

        if (SpawnHQ)
        {
            // No preview phase follows for the HQ, so its tile is looked up here with the same key
            // format that TowerFirstPlacement uses for TDGameManager.Tiles.
            TowerToBePlacedScript.CurrentTile = TDGameManager.instance.Tiles["X:" + firstPos.x + " Y:" + firstPos.y];
            TowerToBePlacedScript.RotateTower();
        }

        InputManager.UpdatedInputPostion = true;

        towerYPos = TDGameManager.instance.MapParent.position.y;
        // Clears any recorded click so PlaceTowerPosition does not act on it.
        InputManager.CurrentClick = ClickType.None;

        // Only walls can be dragged into a row.
        if (type == TowerType.Wall)
        {
            CanBuildRow = true;
        }
        else
        {
            CanBuildRow = false;
        }
        PlaceTowerCanMove = true;
        canPlaceTower = true;
        IsPlacingTower = true;

        // The HQ is built on the spot, without waiting for input.
        if (SpawnHQ)
        {
            OnBuildTower(true);
        }
    }

    private void ReplaceTowerStart(GameObject tower)
    {
        // The existing HQ object becomes the preview, so no new instance is made. Its tiles are
        // marked free while it is lifted.
        TowerToBePlaced = tower;
        TowerToBePlaced.tag = "BuildMode";
        TowerToBePlacedScript = TowerToBePlaced.GetComponent<TowerBasis>();
        for (int i = 0; i < TowerToBePlacedScript.towerTiles.Count; i++)
        {
            TowerToBePlacedScript.towerTiles[i].ChangeTileStatus(TileStatus.Free);
        }

        TowerToBePlacedScript.BuildMode = true;
        InputManager.UpdatedInputPostion = true;
        towerYPos = TDGameManager.instance.MapParent.position.y;
        IsPlacingTower = true;
        canPlaceTower = true;
        PlaceTowerCanMove = true;
        ReplaceTower = true;
        InputManager.instance.ChangeCurrentAssignment(InputAssignment.BuildingTowers);
    }

    private void ReplaceTowerEnd()
    {
        // Sets the lifted HQ down wherever it stands; the placement flags are cleared first so
        // Update stops moving it.
        canPlaceTower = false;
        PlaceTowerCanMove = false;


        ReplaceTower = false;
        IsPlacingTower = false;

        InputManager.UpdatedInputPostion = false;

        TowerToBePlaced.layer = 10;
        // Only the HQ is ever moved, so it gets its own tag back.
        TowerToBePlaced.tag = "HQ";
        TowerToBePlaced.GetComponent<Collider>().enabled = true;
        TowerToBePlacedScript.Place();
        InputManager.instance.ChangeCurrentAssignment(InputAssignment.None);
    }

    /// <summary>
    /// Gets the position and locks the tile in x and y
    /// </summary>
    private void PlaceTowerPosition()
    {
        // Updates trueX and trueY from the input.
        PlacePosition();

        if (PlaceTowerCanMove)
        {
            // The preview follows the snapped position, and Pos gets tile units: trueX 10 at scale
            // 2 gives 5.
            TowerToBePlaced.transform.position = new Vector3(trueX, towerYPos, trueY);
            TowerToBePlacedScript.Pos = new Vector2(trueX / mapScaleSize, trueY / mapScaleSize);
        }


        if (!ReplaceTower)
        {
            // On touch, this branch builds nothing: it only offers the row option for walls and
            // stretches a row once PlaceRowActive is set.
            if (InputManager.UseTouch)
            {
                if (CanBuildRow && CurrentTypeToBuild == TowerType.Wall)
                {
                    buildTouch.ShowRowBuildOption = true;
                }
                else
                {
                    buildTouch.ShowRowBuildOption = false;
                }


                if (PlaceRowActive)
                {
                    OnPlaceRow(TowerType.Wall);
                }
            }
            else
            {
                // With a mouse, a single click builds any non-wall tower on a buildable spot. A
                // wall needs a long click first, which sets PlaceRowActive; a later single click
                // with the button released then finishes the row through OnBuildRow.
                if (!CanBuildRow && TowerToBePlacedScript.canBuild && InputManager.CurrentClick == ClickType.SingleClick)
                {
                    OnBuildTower();
                }

                if (CanBuildRow && InputManager.CurrentClick == ClickType.LongClick)
                {
                    PlaceRowActive = true;
                }
                
                if (PlaceRowActive && TowerToBePlacedScript.canBuild && !InputManager.ClickDown && InputManager.CurrentClick == ClickType.SingleClick)
                {
                    OnBuildRow();
                }
            }
        }
        else if(!InputManager.UseTouch)
        {
            // With a mouse, a single click drops the lifted HQ where it stands.
            if (InputManager.CurrentClick == ClickType.SingleClick)
            {
                ReplaceTowerEnd();
            }
        }
    }

    private Vector3 TowerFirstPlacement(bool placeHQ = false)
    {
        // The HQ goes to the middle column of row 0. With mapsize.x 11 that is column 5; with 10,
        // (10 - 1) / 2 = 4.5 rounds to even, giving column 4.
        if (placeHQ)
        {
            return new Vector3(Mathf.RoundToInt((mapsize.x-1) / 2), 0, InputManager.lastInputPostion.z);
        }

        // Other towers start on the centre tile if it is free, e.g. (5, 5) on a 10 by 10 map.
        string key = "X:" + Mathf.RoundToInt(mapsize.x / 2) + " Y:" + Mathf.RoundToInt(mapsize.y / 2);
        if(TDGameManager.instance.Tiles.ContainsKey(key))
        {
            Tile tile = TDGameManager.instance.Tiles[key];
            if (tile.Status == TileStatus.Free)
            {
                LastBuildPos = new Vector2(Mathf.RoundToInt(mapsize.x / 2), Mathf.RoundToInt(mapsize.y / 2));
                return new Vector3(LastBuildPos.x, LastBuildPos.y, InputManager.lastInputPostion.z);
            }
            else
            {
                // Otherwise the search starts at the middle row and moves down to row 1, checking
                // in each row the middle column, then one right, one left, two right and so on. On
                // a 10 by 8 map, 4.5 and 3.5 round to even, giving column 4 and row 4, and that
                // row is checked as columns 4, 4, 5, 3, 6, 2, 7, 1.
                int middleColumn = Mathf.RoundToInt((mapsize.x - 1) / 2);
                int middleRow = Mathf.RoundToInt((mapsize.y - 1) / 2);

                for (int i = middleRow; i>0; i--)
                {
                    for (int j = 0; j < middleColumn; j++)
                    {
                        if ((middleColumn + j) <= mapsize.x-1)
                        {
                            key = "X:" + (middleColumn + j) + " Y:" + i;
                            if (TDGameManager.instance.Tiles.ContainsKey(key))
                            {
                                tile = TDGameManager.instance.Tiles[key];
                                if (tile.Status == TileStatus.Free)
                                {
                                    LastBuildPos = new Vector2(middleColumn + j, i);
                                    return new Vector3(LastBuildPos.x, LastBuildPos.y, InputManager.lastInputPostion.z);
                                }
                            }

                            if ((middleColumn - j) >= 0)
                            {
                                key = "X:" + (middleColumn - j) + " Y:" + i;
                                if (TDGameManager.instance.Tiles.ContainsKey(key))
                                {
                                    tile = TDGameManager.instance.Tiles[key];
                                    if (tile.Status == TileStatus.Free)
                                    {
                                        LastBuildPos = new Vector2(middleColumn - j, i);
                                        return new Vector3(LastBuildPos.x, LastBuildPos.y, InputManager.lastInputPostion.z);
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        // With no free tile found, or no centre tile in the dictionary, the last built position is
        // reused.
        return new Vector3(LastBuildPos.x, LastBuildPos.y, InputManager.lastInputPostion.z);
    }

    private void PlacePosition()
    {
        Vector3 inputPos;
        Vector3 calcPos = getPlaceInputLocationTouch();      //Where the tower will be placed
        // Input is clamped to one unit outside the map: with mapsize.x 10 at scale 2, x stays
        // within -1 to 19.
        inputPos = new Vector3(Mathf.Clamp(calcPos.x, -1, mapsize.x * mapScaleSize - 1),
                               0,
                               Mathf.Clamp(calcPos.z, -1, mapsize.y * mapScaleSize - 1));

        // Input clamped to (-1, 0, -1), below the map on both axes, or unchanged since the last
        // call leaves the snapped position alone.
        if (inputPos == new Vector3(-1, 0, -1) || inputPos == lastInputPos)
        {
            return;
        }

        lastInputPos = inputPos;

        Vector2 gridPos = new Vector2(Mathf.FloorToInt(inputPos.x), Mathf.FloorToInt(inputPos.z));

        // Saved so the snap can be undone below.
        LastTrueX = trueX;
        LastTrueY = trueY;

        // Snaps trueX/trueY toward the input one grid step at a time, so they always stay whole
        // multiples of the step away from where they began, on the tile nearest the input. With a
        // scale of 2, trueX at 4 and input x at 9.3, trueX goes to 6, 8 and then 10.
        while (inputPos.x > trueX + mapScaleSize / 2)
        {
            trueX += Mathf.FloorToInt(mapScaleSize);
        }

        while (inputPos.x < trueX - mapScaleSize / 2)
        {
            trueX -= Mathf.FloorToInt(mapScaleSize);
        }

        while (inputPos.z > trueY + mapScaleSize / 2)
        {
            trueY += Mathf.FloorToInt(mapScaleSize);
        }

        while (inputPos.z < trueY - mapScaleSize / 2)
        {
            trueY -= Mathf.FloorToInt(mapScaleSize);
        }

        // Input whose floored position is (0, 0), meaning x and z are both within 0 to 1, restores
        // the previous snapped position.
        if (gridPos == Vector2.zero)
        {
            trueX = LastTrueX;
            trueY = LastTrueY;
        }
    }
    

    /// <summary>
    /// Gets the input location touch position with a single or long click 
    /// </summary>
    /// <returns></returns>
    private Vector3 getPlaceInputLocationTouch()
    {
        // The last usable position is kept between calls and seeded from the touch ray the first
        // time.
        if (lastCombinedPos == Vector3.zero)
        {
            lastCombinedPos = InputManager.RayTouchPosition;
        }

        rayDragPos = InputManager.RayDragPosition;
        Vector3 temp = Vector3.zero;

        // A long click follows the drag ray, but only when it has moved since the last read; a
        // single click takes the touch ray. A zero vector counts as no input, so the previous
        // position is returned.
        if (InputManager.CurrentClick == ClickType.LongClick)
        {
            if (lastRayDragPos != rayDragPos)
            {
                lastRayDragPos = rayDragPos;
                temp = rayDragPos;
            }
        }
        else if (InputManager.CurrentClick == ClickType.SingleClick)
        {
            temp = InputManager.RayTouchPosition;
        }

        if (temp != Vector3.zero)
        {
            lastCombinedPos = temp;
        }

        return lastCombinedPos;
    }
    

    /// <summary>
    /// Calculates the space needed to be build, and clones/destroy the buildingtower to the amount needed
    /// </summary>
    /// <param name="spawnType"></param>
    private void OnPlaceRow(TowerType spawnType)
    {
        // Freezes the anchor; from here on, trueX and trueY mark the row's far end.
        PlaceTowerCanMove = false;

        Vector2 towerBuildPosParent = new Vector2(TowerToBePlaced.transform.position.x, TowerToBePlaced.transform.position.z);
        Vector2 towerBuildPos = new Vector2(trueX, trueY);

        rowPositions.Clear();

        float distancePlaced;

        RowDirection direction = RowDirection.None;

        if (towerBuildPosParent.x + 1 > towerBuildPos.x || towerBuildPosParent.x < towerBuildPos.x + 1)
        {
        }
        else if (towerBuildPosParent.y + 1 > towerBuildPos.y || towerBuildPosParent.y < towerBuildPos.y + 1)
        {
        }
        else
        {
            return;
        }

        // A row must be straight: a diagonal drag leaves the direction at None, no positions are
        // added, and every existing row wall is removed below.
        if (towerBuildPos.x == towerBuildPosParent.x && towerBuildPos.y > towerBuildPosParent.y)
        {
            direction = RowDirection.Up;
        }
        else if (towerBuildPos.x == towerBuildPosParent.x && towerBuildPos.y < towerBuildPosParent.y)
        {
            direction = RowDirection.Down;
        }
        else if (towerBuildPos.x < towerBuildPosParent.x && towerBuildPos.y == towerBuildPosParent.y)
        {
            direction = RowDirection.Left;
        }
        else if (towerBuildPos.x > towerBuildPosParent.x && towerBuildPos.y == towerBuildPosParent.y)
        {
            direction = RowDirection.Right;
        }


        switch (direction)
        {
            case RowDirection.Up:
                // Lists the tiles from the anchor to the far end, anchor excluded: anchor z 4, end
                // z 10 and scale 2 give a distance of 3 and positions 6, 8 and 10.
                distancePlaced = (towerBuildPos.y - towerBuildPosParent.y) / mapScaleSize;

                for (int i = 1; i < distancePlaced + 1; i++)
                {
                    rowPositions.Add(new Vector2(towerBuildPosParent.x, towerBuildPosParent.y + i * mapScaleSize));
                }

                break;
            case RowDirection.Down:

                distancePlaced = (towerBuildPosParent.y - towerBuildPos.y) / mapScaleSize;

                for (int i = 1; i < distancePlaced + 1; i++)
                {
                    rowPositions.Add(new Vector2(towerBuildPosParent.x, towerBuildPosParent.y - i * mapScaleSize));
                }
                break;
            case RowDirection.Left:

                distancePlaced = (towerBuildPosParent.x - towerBuildPos.x) / mapScaleSize;

                for (int i = 1; i < distancePlaced + 1; i++)
                {
                    rowPositions.Add(new Vector2(towerBuildPosParent.x - i * mapScaleSize, towerBuildPosParent.y));
                }
                break;
            case RowDirection.Right:

                distancePlaced = (towerBuildPos.x - towerBuildPosParent.x) / mapScaleSize;

                for (int i = 1; i < distancePlaced + 1; i++)
                {
                    rowPositions.Add(new Vector2(towerBuildPosParent.x + i * mapScaleSize, towerBuildPosParent.y));
                }
                break;
            default:
                break;

        }

        if (rowPositions.Count > (TowerRow.Count))
        {
            // New walls are added only while the gold covers them. futureCosts prices the walls
            // already in the row plus the anchor, and wall i + 1 is added if i + 1 walls cost no
            // more than the gold left after that. With a wall price of 10, 50 gold, an empty row
            // and 5 tiles, futureCosts is 10: walls 1 to 4 pass (40 ≤ 40) and the fifth fails, so
            // the anchor and four walls cost 50.
            int refreshTowerCount = rowPositions.Count - TowerRow.Count;

            float futureCosts = GetTowerPrice(TowerRow.Count + 1, TowerType.Wall); //makes sure next towers have enough money

            for (int i = 0; i < refreshTowerCount; i++)
            {
                if (GetTowerPrice(i + 1, TowerType.Wall) <= lastCurrency - futureCosts)
                {
                    // New walls start at the origin at map height and are moved into place by the
                    // loop at the end.
                    GameObject tower = Instantiate(GetTower(spawnType), new Vector3(0, TDGameManager.instance.MapParent.position.y, 0), Quaternion.identity);
                    tower.GetComponent<Collider>().enabled = false;
                    TowerBasis script = tower.GetComponent<TowerBasis>();
                    script.BuildMode = true;
                    tower.tag = "BuildMode";

                    TowerRow.Add(tower);
                }
            }
        }
        else if (rowPositions.Count < TowerRow.Count)
        {
            // A shorter drag removes walls from the end, reverting each one's tile before
            // destroying it.
            int maxAmount = TowerRow.Count - rowPositions.Count;
            for (int i = 0; i < maxAmount; i++)
            {
                TowerRow[TowerRow.Count - 1].GetComponent<TowerBasis>().RevertTile();
                Destroy(TowerRow[TowerRow.Count - 1]);
                TowerRow.RemoveAt(TowerRow.Count - 1);
            }
        }

        // TowerRow never outgrows rowPositions here, since growth stops at the count needed and
        // shrinking trims to it, so each wall gets a position.
        for (int i = 0; i < TowerRow.Count; i++)
        {
            TowerRow[i].transform.position = new Vector3(rowPositions[i].x, TDGameManager.instance.MapParent.position.y , rowPositions[i].y);
            TowerRow[i].GetComponent<TowerBasis>().Pos = rowPositions[i]/mapScaleSize;
        }
    }

    /// <summary>
    /// Fixes the tower row
    /// </summary>
    public void OnBuildRow()
    {
        if (buildTouch.BuildActive)
        {
            buildTouch.BuildActive = false;
        }

        PlaceRowActive = false;
        // The anchor joins the row, so it is built or discarded like the others.
        TowerRow.Add(TowerToBePlaced);
        int builtCount = 0;

        for (int i = 0; i < TowerRow.Count; i++)
        {
            TowerBasis towerBasis = TowerRow[i].GetComponent<TowerBasis>();

            // Walls on a buildable spot are placed and announced as new towers; the rest have
            // their tile material reset and are destroyed.
            if (towerBasis.canBuild)
            {
                builtCount++;
                towerBasis.gameObject.layer = 10;
                towerBasis.transform.tag = "Tower";
                towerBasis.gameObject.GetComponent<Collider>().enabled = true;
                towerBasis.Place();
                EventManager.NewTower(towerBasis);
            }
            else
            {
                towerBasis.CurrentTile.ChangeMaterial(true, false);
                // Destroy takes effect after the current frame, so TowerRow[0] can still be read
                // for the price below even if it was discarded.
                Destroy(TowerRow[i]);
            }
        }

        // The charge is for the walls built, not those just destroyed for being unbuildable. The
        // type is read from the first entry, and the anchor added above guarantees one.
        EventManager.CurrencySpent(GetTowerPrice(builtCount, TowerRow[0].GetComponent<TowerBasis>().Type));

        TowerRow.Clear();

        InputManager.instance.ChangeCurrentAssignment(InputAssignment.None);

        canPlaceTower = false;
        IsPlacingTower = false;
        TowerToBePlaced = null;
        CurrentTypeToBuild = TowerType.None;

        EventManager.MapUpdated();
    }

    /// <summary>
    /// Gets the a TowerPrefab with given TowerType
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private GameObject GetTower(TowerType type)
    {
        // Uses fixed list indexes, not a search by type; any other type logs an error and returns
        // null.
        switch (type)
        {
            case TowerType.Wall:
                return TowerPrefabs[0].Prefab;
            case TowerType.Docks:
                return TowerPrefabs[1].Prefab;
            case TowerType.GunTower:
                return TowerPrefabs[2].Prefab;
            case TowerType.RocketTower:
                return TowerPrefabs[3].Prefab;
            case TowerType.ArtilleryTower:
                return TowerPrefabs[4].Prefab;
            case TowerType.PlayerHQ:
                return TowerPrefabs[5].Prefab;
            default:
                Debug.LogError("No Tower Type");
                return null;
        }
    }

    /// <summary>
    /// Finalises the tower and spawns it
    /// </summary>
    public void OnBuildTower(bool isHQ = false)
    {
        
        // Clearing canPlaceTower first stops Update from moving the tower any further.
        canPlaceTower = false;
        InputManager.UpdatedInputPostion = false;
        TowerToBePlaced.GetComponent<Collider>().enabled = true;
        TowerToBePlacedScript.Place(isHQ);
        EventManager.NewTower(TowerToBePlacedScript);
        InputManager.instance.ChangeCurrentAssignment(InputAssignment.None);

        IsPlacingTower = false;

        // Remembered so that TowerFirstPlacement can fall back to it.
        LastBuildPos = TowerToBePlacedScript.Pos;

        TowerToBePlaced.layer = 10;
        // A free tower skips the charge once, and the flag is reset so the next build is paid
        // again. The HQ spawn is never charged.
        if (!FreeTower && !isHQ)
        {
            EventManager.CurrencySpent(GetTowerPrice(1, TowerToBePlacedScript.Type));
        }
        else
        {
            FreeTower = false;
        }

        // The HQ is raised to height 10 and tagged HQ; every other tower is tagged Tower.
        if (isHQ)
        {
            TowerToBePlaced.tag = "HQ";
            TowerToBePlaced.transform.position = new Vector3(TowerToBePlaced.transform.position.x, 10, TowerToBePlaced.transform.position.z);
        }
        else
        {
            TowerToBePlaced.tag = "Tower";
        }

        // Keeping the HQ lets the HQ button move it later rather than spawn a second one.
        if (TowerToBePlacedScript.Type == TowerType.PlayerHQ)
        {
            HQ = TowerToBePlaced;
        }

        if (TDGameManager.instance.Tutorial && CurrentTypeToBuild == TowerType.GunTower)
        {
            EventManager.NextTutorialStep(2);
        }
        TowerToBePlaced = null;
        CurrentTypeToBuild = TowerType.None;

        if (buildTouch.BuildActive)
        {
            buildTouch.BuildActive = false;
        }
        EventManager.MapUpdated();
    }

    /// <summary>
    /// Gets the tower price per amount of towers
    /// </summary>
    /// <param name="amountOfTowers"></param>
    /// <returns></returns>
    public int GetTowerPrice(int amountOfTowers, TowerType type)
    {
        // Multiplies the price of the first entry of this type by the count: three walls at 10
        // cost 30, and zero walls cost 0. An unknown type logs an error and returns 9999.
        for (int i = 0; i < towerData.Count; i++)
        {
            if (towerData[i].Type == type)
            {
                return towerData[i].Price * amountOfTowers;
            }
        }
        Debug.LogError("Priceing of the tower went wrong");
        return 9999;
    }

    /// <summary>
    /// Gets the towerupgrade price.
    /// </summary>
    /// <returns>The tower upgrade price.</returns>
    /// <param name="CurrentLevel">Current level.</param>
    public int GetTowerUpgradePrice(int CurrentLevel, TowerType type)
    {
        // Base price times multiplier times level, rounded: price 50, multiplier 0.5 and level 3
        // give 75, while level 0 gives 0.
        for (int i = 0; i < towerData.Count; i++)
        {
            if (towerData[i].Type == type)
            {
                return Mathf.RoundToInt(towerData[i].Price * (towerData[i].UpgradePriceMultiplier * CurrentLevel));
            }
        }
        Debug.LogError("Priceing of the tower went wrong");
        return 9999;
    }

    /// <summary>
    /// Gets the tower upgrade stats.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="DamageUpgrade">Damage upgrade.</param>
    /// <param name="HealthUpgrade">Health upgrade.</param>
    public void GetTowerUpgradeStats(TowerType type, ref float DamageUpgrade, ref float HealthUpgrade)
    {
        // The multipliers are written through the refs, and with no matching type the caller's
        // values stay unchanged. The loop does not stop at a match, so a later duplicate type
        // overrides an earlier one.
        for (int i = 0; i < towerData.Count; i++)
        {
            if (towerData[i].Type == type)
            {
                DamageUpgrade = towerData[i].DamageMultiplier;
                HealthUpgrade = towerData[i].HealthMultiplier;
            }
        }
    }

    private void OnBuildTowerEvent(TowerType type)
    {
        // The event goes through the same path as a button click.
        CanBuildTower((int)type);
    }

    private void OnBuildFreeTower()
    {
        // The flag is set before the gun tower preview starts; OnBuildTower reads it and clears
        // it.
        FreeTower = true;
        OnPlaceTower(TowerType.GunTower);
    }
}
