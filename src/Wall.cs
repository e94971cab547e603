/*
 * Keeps a wall's model matched to its neighbours. Placing a wall calls SetWallType, which counts
 * which of the four orthogonal tiles hold any tower, picks a WallType and rotation from that
 * pattern, and swaps the child model only when the type changes. It then has adjacent walls run
 * the same check once, without passing the request further. The other overrides only forward to
 * TowerBasis.
 */
using UnityEngine;

/// <summary>
/// Pairs a WallType with the prefab to instantiate for it; Walls is searched by this Type.
/// </summary>
[System.Serializable]
public class WallPart
{
    public WallType Type;
    public GameObject Part;
}
public class Wall : TowerBasis
{
    /// <summary>
    /// Type of the model currently held in ExistingWall; a swap happens only when the newly chosen
    /// type differs.
    /// </summary>
    public WallType CurrentWall = WallType.Side;

    public WallPart[] Walls;

    public GameObject ExistingWall;

    /// <summary>
    /// Set only for the right-and-front corner, where it forces the rotation to (270, 180, -180)
    /// during the swap.
    /// </summary>
    bool rotateWall = false;

    /// <summary>
    /// Neighbour count and flags from the latest SetWallType; they are fields, so each call resets
    /// them at its start.
    /// </summary>
    private int tilesPopulated = 0;
    private bool frontPopulated = false;
    private bool backPopulated = false;
    private bool leftPopulated = false;
    private bool rightPopulated = false;
    private Tile frontTile;
    private Tile backTile;
    private Tile leftTile;
    private Tile rightTile;

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
    }

    public override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
    }

    /// <summary>
    /// GetTilesAfter is not passed on, so the base runs with its default of false. Base placement
    /// first records this tower on its tile, which lets neighbouring walls count it when they
    /// refresh.
    /// </summary>
    public override void Place(bool GetTilesAfter = false)
    {
        base.Place();
        SetWallType();
    }

    public void SetWallType(bool changeOtherWalls = true)
    {
        tilesPopulated = 0;
        rotateWall = false;
        frontPopulated = false;
        backPopulated = false;
        leftPopulated = false;
        rightPopulated = false;
        WallType type = WallType.None;
        // Default rotation; the cases below replace it for other orientations.
        Vector3 dir = new Vector3(270, 0, -180);

        TDGameManager Manager = TDGameManager.instance;
        // Front is Y+1, back Y-1, left X-1 and right X+1. Any tower, not only a wall, counts as a
        // neighbour.
        if (Manager.Tiles.ContainsKey("X:" + (Pos.x) + " Y:" + (Pos.y + 1)))
        {
            frontTile = Manager.Tiles["X:" + (Pos.x) + " Y:" + (Pos.y + 1)];
            if (frontTile.CurrentTower != null)
            {
                tilesPopulated++;
                frontPopulated = true;
            }
        }
        if (Manager.Tiles.ContainsKey("X:" + (Pos.x) + " Y:" + (Pos.y - 1)))
        {
            backTile = Manager.Tiles["X:" + (Pos.x) + " Y:" + (Pos.y - 1)];
            if (backTile.CurrentTower != null)
            {
                tilesPopulated++;
                backPopulated = true;
            }
        }
        if (Manager.Tiles.ContainsKey("X:" + (Pos.x - 1) + " Y:" + (Pos.y)))
        {
            leftTile = Manager.Tiles["X:" + (Pos.x - 1) + " Y:" + (Pos.y)];
            if (leftTile.CurrentTower != null)
            {
                tilesPopulated++;
                leftPopulated = true;
            }
        }
        if (Manager.Tiles.ContainsKey("X:" + (Pos.x + 1) + " Y:" + (Pos.y)))
        {
            rightTile = Manager.Tiles["X:" + (Pos.x + 1) + " Y:" + (Pos.y)];
            if (rightTile.CurrentTower != null)
            {
                tilesPopulated++;
                rightPopulated = true;
            }
        }


        switch (tilesPopulated)
        {
            //no neighbour found
            case 0:
                // An isolated wall keeps its model, and by returning here it also leaves its
                // neighbours untouched.
                return;
            case 1:
                // One neighbour: front or back picks its own connection piece, while left or right
                // both use Side at the default rotation.
                if (frontPopulated)
                {
                    type = WallType.FrontConnection;
                }
                else if (backPopulated)
                {
                    type = WallType.RearConnection;
                }
                else if (leftPopulated || rightPopulated)
                {
                    type = WallType.Side;
                }
                break;
            case 2:
                //corner or connection
                if (leftPopulated && backPopulated)
                {
                    type = WallType.Corner;
                }
                else if (leftPopulated && frontPopulated)
                {
                    type = WallType.Corner;
                    dir = new Vector3(270, 90, -180);
                }
                else if (rightPopulated && backPopulated)
                {
                    type = WallType.Corner;
                    dir = new Vector3(270, 270, -180);
                }
                else if (rightPopulated && frontPopulated)
                {
                    type = WallType.Corner;
                    rotateWall = true;
                }
                else if (leftPopulated && rightPopulated)
                {
                    type = WallType.Side;
                }
                else if (frontPopulated && backPopulated)
                {
                    type = WallType.Side;
                    dir = new Vector3(270, 90, -180);
                }
                break;
            case 3:
                // Three neighbours: the missing side picks the piece, e.g. a missing back gives
                // FrontConnection at the default rotation, and a missing left or right turns the
                // piece 90 degrees.
                if (frontPopulated && rightPopulated && leftPopulated)
                {
                    type = WallType.FrontConnection;
                }
                else if (backPopulated && rightPopulated && leftPopulated)
                {
                    type = WallType.RearConnection;
                }
                else if (rightPopulated && frontPopulated && backPopulated)
                {
                    type = WallType.FrontConnection;
                    dir = new Vector3(270, 90, 180);
                }
                else if (leftPopulated && frontPopulated && backPopulated)
                {
                    type = WallType.RearConnection;
                    dir = new Vector3(270, 90, 180);
                }
                break;
            case 4:
                // All four neighbours give the TurretBase piece.
                type = WallType.TurretBase;
                break;
        }

        if (type == WallType.None)
        {
            // The log lists the neighbour count and each direction flag.
            Debug.LogError("Ä: " + tilesPopulated + " F" + frontPopulated + " B" + backPopulated + " L" + leftPopulated + " R" + rightPopulated);
        }
        else if (CurrentWall != type)
        {
            // The new model takes the old one's position and becomes a child of this wall. Every
            // WallPart with a matching Type is instantiated, so a duplicate Type leaves more than
            // one model, with ExistingWall holding the last.
            Vector3 ExistingPos = ExistingWall.transform.position;
            Destroy(ExistingWall);
            for (int i = 0; i < Walls.Length; i++)
            {
                if (rotateWall)
                {
                    dir = new Vector3(270, 180, -180);
                }
                if (Walls[i].Type == type)
                {
                    ExistingWall = Instantiate(Walls[i].Part, ExistingPos, Quaternion.Euler(dir), this.transform);
                }
            }
            CurrentWall = type;
        }

        //change neighbours
        if (changeOtherWalls)
        {
            // Neighbours are refreshed with changeOtherWalls false so they do not call back here,
            // which would recurse without end. CurrentTower is typed as TowerBasis, so the Wall
            // component is fetched with GetComponent.
            if (frontTile != null && frontTile.CurrentTower != null && frontTile.CurrentTower.Type == TowerType.Wall)
            {
                frontTile.CurrentTower.gameObject.GetComponent<Wall>().SetWallType(false);
            }
            if (backTile != null && backTile.CurrentTower != null && backTile.CurrentTower.Type == TowerType.Wall)
            {
                backTile.CurrentTower.gameObject.GetComponent<Wall>().SetWallType(false);
            }
            if (leftTile != null && leftTile.CurrentTower != null && leftTile.CurrentTower.Type == TowerType.Wall)
            {
                leftTile.CurrentTower.gameObject.GetComponent<Wall>().SetWallType(false);
            }
            if (rightTile != null && rightTile.CurrentTower != null && rightTile.CurrentTower.Type == TowerType.Wall)
            {
                rightTile.CurrentTower.gameObject.GetComponent<Wall>().SetWallType(false);
            }
        }
    }

}
