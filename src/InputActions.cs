/*
 * Routes a clicked object by its Unity tag. It stores the object in the matching static
 * Last…Clicked field and, for every tag except Tile, raises the matching EventManager event. HQ
 * clicks are raised with false as the second argument. Untagged objects and unknown tags are
 * ignored.
 */
using UnityEngine;

public class InputActions : MonoBehaviour
{
    public static GameObject LastTileClicked;
    public static GameObject LastTowerClicked;
    public static GameObject LastHQClicked;
    public static GameObject LastEnemyClicked;
    public static GameObject LastWallClicked;
    public static GameObject LastPropClicked;

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void CheckSelectedObjectType(GameObject value)
    {
        // value must not be null, because reading its tag would throw.
        switch (value.tag)
        {
            case "Tile":
                LastTileClicked = value;
                break;
            case "Tower":
                // The event fires before the field is updated, so handlers still see the previous
                // tower in LastTowerClicked.
                EventManager.TowerClicked(value);
                LastTowerClicked = value;
                break;
            case "HQ":
                EventManager.HQClicked(value, false);
                LastHQClicked = value;
                break;
            case "Enemy":
                EventManager.EnemyClicked(value);
                LastEnemyClicked = value;
                break;
            case "Wall":
                EventManager.WallClicked(value);
                LastWallClicked = value;
                break;
            case "Prop":
                EventManager.PropClicked(value);
                LastPropClicked = value;
                break;
            default:

                break;
        }
    }
}
