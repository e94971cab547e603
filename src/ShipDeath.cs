/*
 * Sinks a ship and then returns a pooled ship to its pool. StartSinking randomly picks a side to
 * roll toward, ±180°, and whether the stern, the bow or neither dips. Each Update, SinkSides rolls
 * Ship's local Z toward that angle, changes its pitch and lowers it. Once the roll passes a random
 * threshold, rolling stops and the ship drops faster, in proportion to its size. CheckShipDepth
 * ends the sink below world y -20: it restores the ship's height and a level rotation, calls
 * ReturnToPool and resets the state, so the same component can sink again.
 */
using UnityEngine;

public class ShipDeath : MonoBehaviour
{
    [HideInInspector]
    public bool isSubmerged = false;

    /// <summary>
    /// Roll angle written into Ship's local Z each frame; it starts at 0 and is reset to 0 at the
    /// end.
    /// </summary>
    private float currentSideBank;

    public Transform Ship;

    public float SinkSpeed = 1;

    /// <summary>
    /// Degrees per second for the roll; overwritten by SinkShip.
    /// </summary>
    private float rotationSpeed = 5;

    /// <summary>
    /// Multiplier applied to each frame's pitch step in SinkSides.
    /// </summary>
    private float currentForwardBank = 10;
    private float desiredSideBank = -170;

    bool rotate = true;

    public MeshRenderer MeshRenderer;


    private bool startSink;

    /// <summary>
    /// Roll in degrees at which rolling stops and the faster drop begins.
    /// </summary>
    private float sinkWhenReachedRotation;

    /// <summary>
    /// Per-frame drops: shipYside for the main sink, shipYfrontandBack for the extra drop while bow
    /// or stern dips.
    /// </summary>
    private float shipYside;
    private float shipYfrontandBack;

    private EnemyBasis currentShip;

    /// <summary>
    /// SinkOnSide is 1 or 2. SinkForwardsOrBackwards is 0 for a level sink, 1 for stern and 2 for
    /// bow.
    /// </summary>
    private int SinkOnSide;
    private int SinkForwardsOrBackwards;


    private float sinkSide;

    /// <summary>
    /// Height when the sink began, restored before the ship goes back to the pool.
    /// </summary>
    private float startY;

    /// <summary>
    /// Largest half-extent of MeshRenderer's world bounds; for example, extents (2, 1, 6) give 6.
    /// </summary>
    private float shipSize;

    private void Start()
    {
        if (Ship != null)
        {
            shipSize = Mathf.Max(MeshRenderer.bounds.extents.x, MeshRenderer.bounds.extents.y, MeshRenderer.bounds.extents.z);
        }

        if (currentShip == null)
        {
            currentShip = GetComponent<EnemyBasis>();
        }
    }


    void Update()
    {
        if (startSink)
        {
            SinkSides();
            CheckShipDepth();
        }
    }

    protected void DoDeath()
    {
        StartSinking();
    }

    /// <summary>
    /// Function to start sinking
    /// </summary>
    public void StartSinking()
    {
        // Calls made while a sink is running do not pick new random values.
        if (!startSink)
        {

            SinkShip();
        }
    }

    /// <summary>
    /// Function to determine in how the ship will sink
    /// </summary>
    private void SinkShip()
    {
        // The int overloads exclude the upper bound: SinkOnSide is 1 or 2, and
        // SinkForwardsOrBackwards is 0, 1 or 2.
        SinkOnSide = Random.Range(1, 3);
        SinkForwardsOrBackwards = Random.Range(0, 3);
        switch (SinkOnSide)
        {
            case 1:
                desiredSideBank = -180; //max
                if (SinkForwardsOrBackwards != 0)
                {
                    // With a pitch, the roll stops between 80° and 109° at 5–10°/s. A level sink
                    // stops between 100° and 129° at 5–7°/s.
                    sinkWhenReachedRotation = Random.Range(80, 110);
                    rotationSpeed = Random.Range(5, 11);

                    if (SinkForwardsOrBackwards == 1)//sinks back
                    {
                        sinkSide = -0.2f;

                    }
                    else //sink forward
                    {
                        sinkSide = 0.2f;

                    }
                }
                else
                {
                    sinkWhenReachedRotation = Random.Range(100, 130);
                    rotationSpeed = Random.Range(5, 8);
                }
                startSink = true;

                break;
            case 2:
                desiredSideBank = 180; //max
                if (SinkForwardsOrBackwards != 0)
                {
                    sinkWhenReachedRotation = Random.Range(80, 110);
                    rotationSpeed = Random.Range(5, 11);

                    if (SinkForwardsOrBackwards == 1)//sinks back
                    {
                        sinkSide = -0.2f;

                    }
                    else if (SinkForwardsOrBackwards == 2) //sink forward
                    {
                        sinkSide = 0.2f;
                    }
                }
                else
                {
                    sinkWhenReachedRotation = Random.Range(100, 130);
                    rotationSpeed = Random.Range(5, 8);
                }
                startSink = true;

                break;
        }

        startY = Ship.position.y;
    }

    /// <summary>
    /// Function that makes the ship sink
    /// </summary>
    private void SinkSides()
    {
        // A zero size skips the frame; CheckShipDepth then sets it to 100 for later frames.
        if (Ship == null || shipSize == 0)
        {
            return;
        }

        float sinkFrontBack = 0;

        float xAngle = Ship.localEulerAngles.z;

        // Converts 0..360 to -180..180; for example, 270 becomes -90.
        xAngle = xAngle <= 180 ? xAngle : xAngle - 360;


        if (rotate)
        {
            if (SinkOnSide == 1 && desiredSideBank != currentSideBank)
            {
                // MoveTowards advances by rotationSpeed degrees per second without overshooting;
                // at 7°/s, a 100° roll takes about 14 s.
                currentSideBank = Mathf.MoveTowards(currentSideBank, desiredSideBank, Time.deltaTime * rotationSpeed);
            }


            if (SinkOnSide == 2 && desiredSideBank != currentSideBank)
            {
                currentSideBank = Mathf.MoveTowards(currentSideBank, desiredSideBank, Time.deltaTime * rotationSpeed);
            }
        }

        if (rotate && SinkForwardsOrBackwards != 0)
        {
            // Multiplied by currentForwardBank, this changes pitch by sinkSide*rotationSpeed
            // degrees per second, for example 0.2*8 = 1.6°/s. At SinkSpeed 1 the extra drop is 0.2
            // units/s.
            sinkFrontBack = (sinkSide * rotationSpeed / 10) * Time.deltaTime;
            shipYfrontandBack = (Time.deltaTime * SinkSpeed) / 5;

        }

        // Side 1 must roll past -threshold and side 2 past +threshold.
        if ((SinkOnSide == 1 && xAngle < -sinkWhenReachedRotation && xAngle < 0) || (SinkOnSide == 2 && xAngle > sinkWhenReachedRotation))
        {
            rotate = false;

            // Past the threshold the drop grows with size: a size of 6 at SinkSpeed 1 falls 0.3
            // units/s, compared with 0.05 before.
            shipYside = Time.deltaTime * SinkSpeed * (shipSize / 20);

            if (SinkForwardsOrBackwards == 1) //sinks back
            {

                sinkSide = -0.3f;

            }
            else if (SinkForwardsOrBackwards == 2) //sink forward
            {

                sinkSide = 0.3f;

            }


        }
        else
        {
            shipYside = (Time.deltaTime * SinkSpeed) / 20;
        }


        Ship.position = new Vector3(Ship.position.x, (Ship.position.y - shipYside) - shipYfrontandBack, Ship.position.z);

        // Z is set outright from currentSideBank, X is changed by a step each frame, and Y is
        // kept.
        Ship.localEulerAngles = new Vector3(Ship.transform.localEulerAngles.x - sinkFrontBack * currentForwardBank, Ship.transform.localEulerAngles.y, currentSideBank);
    }


    private void CheckShipDepth()
    {
        if (shipSize == 0)
        {
            shipSize = 100;
        }

        if (Ship == null || shipSize == 0)
        {
            return;
        }

        if (Ship.position.y < -20)
        {
            startSink = false;
            // Without an EnemyBasis the ship stays where it sank, but the sink state is still
            // reset.
            if (currentShip != null)
            {
                // The pooled ship comes back afloat and level.
                Ship.position = new Vector3(Ship.position.x, startY, Ship.position.z);
                Ship.localEulerAngles = new Vector3(0, Ship.localEulerAngles.y, 0);
                currentShip.ReturnToPool();
            }
            currentSideBank = 0;
            shipYside = 0;
            shipYfrontandBack = 0;
            rotate = true;
            isSubmerged = false;
        }
    }
}
