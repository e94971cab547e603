/*
 * Runs an artillery tower that fires at a ground point the player picks. While IsMovingFireRange
 * is set, Update moves the FireRange marker after the pointer. It tints RangeSprite green inside
 * the allowed squared distance and red outside, putting the marker back at the last valid spot,
 * and a click ends placement through SetRangePosition. AimAtTarget turns RotationPoint toward the
 * marker. While enemies are in range, FireTimer fires a volley and keeps canFire false until its
 * cooldown ends. MoveFireRange starts placement and claims input, and SetRangePosition hands input
 * back.
 */
using System.Collections;
using UnityEngine;

public class ArtilleryTower : TowerBasis {

    public bool IsMovingFireRange;
    public SpriteRenderer RangeSprite;
    public GameObject FireRange;
    private float CurrentDistanceFireRange;
    /// <summary>
    /// Compared with the squared distance from tower to marker, so the default 3 allows about 1.73
    /// units; an offset of (1, 0, 1) gives 2 and counts as in range.
    /// </summary>
    public float maxSqrRange = 3;
    /// <summary>
    /// Set only once the marker is inside range and cleared by SetRangePosition; until then the
    /// marker does not follow input.
    /// </summary>
    private bool canMovefireRange;
    /// <summary>
    /// Filled by the map drag event on touch devices and only tested against zero, as a sign that a
    /// drag has happened; the marker itself follows InputManager.RayDragPosition.
    /// </summary>
    private Vector3 DragPosition = Vector3.zero;

    /// <summary>
    /// Last in-range marker position, where an out-of-range marker is put back; zero means none has
    /// been recorded yet.
    /// </summary>
    private Vector3 LastFireTarget = Vector3.zero;
    [Header("Upgrades")]
    public GameObject Upgrade1;
    public GameObject Upgrade2;
    public override void Start()
    {
        base.Start();
        RangeSprite.enabled = false;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        if (InputManager.UseTouch)
        {
            EventManager.OnMapDrag += OnMapDrag;
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        if (InputManager.UseTouch)
        {
            EventManager.OnMapDrag -= OnMapDrag;
        }
    }

    public override void Update()
    {
        base.Update();
        if (!BuildMode)
        {
            if (IsMovingFireRange && !RangeSprite.enabled)
            {
                RangeSprite.enabled = true;
            }
            else if (!IsMovingFireRange && RangeSprite.enabled)
            {
                RangeSprite.enabled = false;
            }
        }

        if (!BuildMode)
        {
            AimAtTarget();
        }

        if (InputManager.UseTouch)
        {
            Vector3 CurrentRayDrag = InputManager.RayDragPosition;
            if (IsMovingFireRange && canMovefireRange && DragPosition != Vector3.zero)
            {
                FireRange.transform.position = new Vector3(CurrentRayDrag.x, FireRange.transform.position.y, CurrentRayDrag.z);
            }
        }
        else
        {
            Vector3 mouse = InputManager.lastInputPostion;
            if (IsMovingFireRange && canMovefireRange && mouse != Vector3.zero)
            {
                FireRange.transform.position = new Vector3(mouse.x, FireRange.transform.position.y, mouse.z);
            }
        }

        if (IsMovingFireRange)
        {
            CurrentDistanceFireRange = Vector3.SqrMagnitude(transform.position - FireRange.transform.position);
            if (CurrentDistanceFireRange <= maxSqrRange)
            {
                canMovefireRange = true;
                if (RangeSprite.color != Color.green)
                {
                    RangeSprite.color = Color.green;
                }
                LastFireTarget = FireRange.transform.position;
            }
            else
            {
                if (RangeSprite.color != Color.red)
                {
                    RangeSprite.color = Color.red;
                }
                // canMovefireRange stays true here, so the marker follows the pointer again next
                // frame and is put back each frame while it stays outside range.
                if (LastFireTarget != Vector3.zero)
                {
                    FireRange.transform.position = LastFireTarget;
                }
            }

            if (InputManager.UseTouch)
            {
                // Touch needs a double tap to confirm and mouse a single click, in both cases only
                // once the marker has been in range.
                if (canMovefireRange && InputManager.CurrentClick == ClickType.DubbleClick)
                {
                    SetRangePosition();
                }
            }
            else
            {
                if (canMovefireRange && InputManager.CurrentClick == ClickType.SingleClick)
                {
                    SetRangePosition();
                }
            }
        }
        // canFire is cleared right after the start, and FireTimer sets it true again only after
        // its cooldown, so volleys started here do not overlap.
        if (!BuildMode && EnemiesInRange.Count > 0 && canFire)
        {
            StartCoroutine(FireTimer(AttackSpeed));
            canFire = false;
        }
        // Starts a volley regardless of BuildMode, enemies or canFire, and that volley also sets
        // canFire true when it ends.
        if (Input.GetKeyDown(KeyCode.R))
        {
            StartCoroutine(FireTimer(AttackSpeed));
        }
    }

    /// <summary>
    /// Fires TowerLevel shots at the first enemy in range, one second apart, then waits time before
    /// allowing the next volley. Example: TowerLevel 3 and time 2 give shots at 0, 1 and 2 seconds
    /// and canFire true again at 5 seconds. The loop stops early once no enemy is left in range.
    /// </summary>
    private IEnumerator FireTimer(float time)
    {
        for (int i = 0; i < TowerLevel; i++)
        {
            if (EnemiesInRange.Count == 0)
            {
                break;
            }
            SpawnPool.instance.FireProjectileAsArtillery(FirePosition.transform.position, EnemiesInRange[0].transform.position, projectile, Damage);
            SpawnPool.instance.FireFX(FirePosition.position, ProjectileType.FireFX, FireFX);
            AudioManager.instance.PlayOneShot(FireSound, SoundType.FX);
            yield return new WaitForSeconds(1);
        }
        yield return new WaitForSeconds(time);
        canFire = true;
    }

    /// <summary>
    /// With more than rocketindex + 1 enemies it takes index rocketindex - 1 clamped to the list,
    /// so 2 with five enemies gives index 1; otherwise it takes index rocketindex.
    /// </summary>
    private Vector3 GetArtilleryTarget(int rocketindex)
    {
        if (EnemiesInRange.Count > rocketindex + 1)
        {
            int loopedIndex = Mathf.Clamp(rocketindex - 1, 0, EnemiesInRange.Count - 1);
            return EnemiesInRange[loopedIndex].transform.position;
        }
        else
        {
            return EnemiesInRange[rocketindex].transform.position;
        }
    }

    /// <summary>
    /// Clearing CurrentClick keeps a click value left from earlier from being read as the
    /// confirming click on the next Update.
    /// </summary>
    public void MoveFireRange()
    {
        InputManager.UpdatedInputPostion = true;
        InputManager.instance.ChangeCurrentAssignment(InputAssignment.TowerSpecial);
        IsMovingFireRange = true;
        InputManager.CurrentClick = ClickType.None;
    }

    private void SetRangePosition()
    {
        IsMovingFireRange = false;
        canMovefireRange = false;
        RangeSprite.color = Color.white;
        InputManager.UpdatedInputPostion = false;
        InputManager.instance.ChangeCurrentAssignment(InputAssignment.None);
    }

    public override void AimAtTarget()
    {
        Vector3 target;
        float angle; 

        // A marker still at local zero counts as no target, and the turret is left as it is.
        if (FireRange.transform.localPosition != Vector3.zero)
        {
            target = FireRange.transform.position;
            angle = Quaternion.LookRotation(target - RotationPoint.position).eulerAngles.y;
        }
        else
        {
            return;
        }
        // Turns only around y, by at most 300 degrees per second, taking the shorter way round.
        RotationPoint.localEulerAngles = new Vector3(RotationPoint.localEulerAngles.x, Mathf.MoveTowardsAngle(RotationPoint.localEulerAngles.y, angle, 300 * Time.deltaTime), RotationPoint.localEulerAngles.z);
    }
    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
    }
    public override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
    }

    private void OnMapDrag(Vector3 value, Vector3 value2)
    {
        DragPosition = value2;
    }

    public override void UpgradeTower(float DamageMultiplier,float HealthMultiplier)
    {
        base.UpgradeTower(DamageMultiplier, HealthMultiplier);
        // TowerLevel is read after the base upgrade, so level 2 enables Upgrade1 and level 3
        // enables Upgrade2; other levels change neither.
        if (TowerLevel == 2)
        {
            Upgrade1.SetActive(true);
        }
        else if (TowerLevel == 3)
        {
            Upgrade2.SetActive(true);
        }
    }
}
