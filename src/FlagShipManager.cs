/*
 * Spawns the player's chosen flagship once the game manager reports it is loaded, then lets the
 * player steer the ship with a fire-range marker (MovePos). OnGameManagerLoaded maps the account
 * selection to a ship kind and level, instantiates the prefab at the spawn point and scales its
 * stats by level. OnFlagShipClicked arms a move. Update then moves the marker from input each
 * frame and sends the ship to it on a confirming click. The marker sprite shows only while a move
 * is armed and the ship is alive. Both events are subscribed in OnEnable, so the component must be
 * enabled before the game manager fires.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Manages the flagship.
/// </summary>
public class FlagShipManager : MonoBehaviour
{
    [Header("Test Mode Options")]
    public bool TestMode;
    public SelectedFlagship FlagShipToSpawn;

    [Header("Manager Settings")]
    public SelectedFlagship CurrentFlagShip;
    public int FlagShipLevel = 1;
    public FlagShipBasis FlagShipScript;
    public GameObject MovePos;

    private ObjectHealth flagShipHealth;
    private Transform spawnPos;
    private Transform firstMovePos;
    private FlagShipData shipData;
    private SpriteRenderer firePosSprite;
    private Vector3 lastFireRangePos;
    private Vector2 mapsize;
    private float mapScaleSize;
    private bool moveFlagShip;
    private bool canMovefireRange;

    /// <summary>
    /// Reads everything from TDGameManager.instance rather than from the argument.
    /// </summary>
    public void OnGameManagerLoaded(TDGameManager value)
    {
        // With no spawn point nothing is spawned, so flagShipHealth stays null and Update does
        // nothing.
        if (TDGameManager.instance.FlagShipSpawnPos == null)
        {
            Debug.LogError("No spawn pos for flagship");
            MovePos.SetActive(false);
            return;
        }

        switch (Account.instance.SelectedFlagShip)
        {
            // Selection 0 means no flagship. Disabling the component runs OnDisable, which
            // unsubscribes both events and stops Update. A selection outside 0–3 matches no case
            // and keeps the inspector values of CurrentFlagShip and FlagShipLevel.
            case 0:
                MovePos.SetActive(false);
                this.enabled = false;
                return;
            case 1:
                CurrentFlagShip = SelectedFlagship.AirShip;
                FlagShipLevel = Account.instance.flagshipLevels.AirshipLevel;
                break;
            case 2:
                CurrentFlagShip = SelectedFlagship.Submarine;
                FlagShipLevel = Account.instance.flagshipLevels.SubmarineLevel;
                break;
            case 3:
                CurrentFlagShip = SelectedFlagship.PirateShip;
                FlagShipLevel = Account.instance.flagshipLevels.PirateShipLevel;
                break;
        }

        spawnPos = TDGameManager.instance.FlagShipSpawnPos;
        firstMovePos = TDGameManager.instance.FlagShipFirstMovePos;
        mapsize = TDGameManager.instance.mapSize;
        mapScaleSize = TDGameManager.instance.MapScaleSize;
        firePosSprite = MovePos.GetComponentInChildren<SpriteRenderer>();
        // The marker starts out accepted at its own position, and Update snaps it back here until
        // the player moves it.
        lastFireRangePos = MovePos.transform.position;

        shipData = Database.instance.GetFlagShipData(CurrentFlagShip);
        // Prefab index is the selection minus one: selection 1 loads index 0 and selection 3 loads
        // index 2.
        GameObject ship = Database.instance.GetFlagShip(Account.instance.SelectedFlagShip - 1);
        GameObject go = Instantiate(ship, spawnPos.position, Quaternion.identity);
        FlagShipScript = go.GetComponent<FlagShipBasis>();
        flagShipHealth = go.GetComponent<ObjectHealth>();

        //Set pos to move to
        FlagShipScript.FirstMovePos = firstMovePos;

        //Set the correct multipliers
        if (FlagShipLevel > 1)
        {
            // Stats compound once per level above 1. For example, level 3 with a DamageMultiplier
            // of 1.2 gives Damage × 1.2 × 1.2 = 1.44 times the base. Level 1 or lower leaves the
            // prefab values.
            for (int i = 0; i < FlagShipLevel - 1; i++)
            {
                FlagShipScript.Damage *= shipData.DamageMultiplier;
                FlagShipScript.MaxHealth *= shipData.HealthMultiplier;
                FlagShipScript.AttackSpeed *= shipData.AttackSpeedMultiplier;
                FlagShipScript.MovementSpeed *= shipData.MovementSpeedMultiplier;
            }
        }
    }

    public virtual void OnEnable()
    {
        EventManager.OnFlagShipClicked += OnFlagShipClicked;
        EventManager.OnGameManagerLoaded += OnGameManagerLoaded;
    }

    public virtual void OnDisable()
    {
        EventManager.OnFlagShipClicked -= OnFlagShipClicked;
        EventManager.OnGameManagerLoaded -= OnGameManagerLoaded;
    }

    public virtual void Update()
    {
        // Stays idle until a ship has been spawned and its health component found.
        if (flagShipHealth != null)
        {
            if (flagShipHealth.Health > 0)
            {
                if (moveFlagShip)
                {
                    if (InputManager.UseTouch)
                    {
                        //Re-click to send flagship to pos
                        if (canMovefireRange && InputManager.CurrentClick == ClickType.DubbleClick)
                        {
                            FlagShipScript.MoveToPostion(lastFireRangePos);
                            canMovefireRange = false;
                        }

                        //Move fire pos to mouse pos LOCATION
                        if (canMovefireRange)
                        {
                            // Returns Vector3.zero when there is no fresh single or long click,
                            // and the positivity check below then rejects it.
                            Vector3 clampedVector3 = InputManager.instance.GetPlaceInputLocationTouch();
                            // Clamps x and z to [−2, mapsize·mapScaleSize − 1]. With mapsize.x 20
                            // and a scale of 2, x lies in [−2, 39].
                            Vector3 pos = new Vector3
                            (
                                Mathf.Clamp(clampedVector3.x, -2, mapsize.x * mapScaleSize - 1),
                                MovePos.transform.position.y,
                                Mathf.Clamp(clampedVector3.z, -2, mapsize.y * mapScaleSize - 1)
                            );

                            // Only strictly positive x and z are accepted. A touch at x = −5
                            // clamps to −2 and is rejected, so the marker returns to the last
                            // accepted position.
                            if (pos.x > 0 && pos.z > 0)
                            {
                                MovePos.transform.position = pos;
                                lastFireRangePos = MovePos.transform.position;
                            }
                            else
                            {
                                MovePos.transform.position = lastFireRangePos;
                            }
                        }
                    }
                    else
                    {
                        //Re-click to send to pos
                        if (canMovefireRange && InputManager.CurrentClick == ClickType.SingleClick)
                        {
                            // The mouse path sends the ship to the marker's current position; it
                            // does not clamp the position or update lastFireRangePos.
                            FlagShipScript.MoveToPostion(MovePos.transform.position);
                            canMovefireRange = false;
                        }

                        //Switch pos
                        Vector3 hit_position = InputManager.lastInputPostion;
                        // A zero point is taken as "no hit", since a raycast that hits nothing
                        // yields Vector3.zero.
                        if (canMovefireRange && hit_position != Vector3.zero)
                        {
                            MovePos.transform.position = new Vector3(hit_position.x, MovePos.transform.position.y, hit_position.z);
                        }
                    }
                }
                else
                {
                    MovePos.transform.position = lastFireRangePos;
                }
            }

            //Enable / Disable firepos sprite
            if (canMovefireRange && !firePosSprite.enabled && flagShipHealth.Health > 0)
            {
                firePosSprite.enabled = true;
            }
            else if ((!canMovefireRange && firePosSprite.enabled) || (flagShipHealth.Health <= 0 && firePosSprite.enabled))
            {
                firePosSprite.enabled = false;
            }
        }
    }

    /// <summary>
    /// Clicks on a dead ship are ignored. A click before the ship spawns would dereference a null
    /// flagShipHealth.
    /// </summary>
    private void OnFlagShipClicked(GameObject value)
    {
        if (flagShipHealth.Health > 0)
        {
            moveFlagShip = true;
            canMovefireRange = true;
        }
    }
}
