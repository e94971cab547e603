/*
 * Runs the in-game ability menu. It loads artillery, mine and support-ship counts from the account
 * and scales four buttons in and out with DOTween. Picking an ability in CanUseAbility or
 * CanUseShipAbility shows the FireRange marker and sets canMovefireRange. FixedUpdate then moves
 * the marker with a touch drag or the mouse, and calls UseAbility on a double tap or single click.
 * UseAbility raises EventManager.AbilityUsed with the enemies gathered by the child trigger
 * callbacks. The HQ ability has a game-time cooldown, and OnDisable writes the remaining counts
 * back to the account.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Analytics;
using System.Collections.Generic;
using DG.Tweening;
using Random = UnityEngine.Random;

public class AbilityUI : MonoBehaviour
{
    public bool AddAmmoForTest = false;

    /// <summary>
    /// Marker shown while the player aims. Its position is the end point passed to UseAbility, and
    /// OnAbilityRange sets its scale.
    /// </summary>
    public GameObject FireRange;
    public Button ArtilleryStrike;
    public Button Mines;
    public Button SupportShips;

    public Button ShipAbility;
    public Text artillertyAmountText;
    public Text minesAmountText;
    public Text supportShipsAmountText;

    public Text ShipAbilityText;

    public Image ShipAbilityImage;

    public GameObject ShipAbilityNotification;

    /// <summary>
    /// Start picks the entry whose Type matches Account.instance.HQShipType. If several match, the
    /// last one wins; if none match, currentHQAbility keeps its default and the cooldown stays at
    /// 60.
    /// </summary>
    public List<HQAbilityData> AbilityDataHQ = new List<HQAbilityData>();

    private int artillertyAmount = 0;
    private int minesAmount = 0;
    private int supportShipsAmount = 0;

    private float HQabilityCooldown = 60f;
    /// <summary>
    /// True while the player is aiming. It stops OnHQClicked from opening the menu and is the gate
    /// for firing in FixedUpdate.
    /// </summary>
    private bool canMovefireRange = false;
    private Ability selectedAbility;
    private HQAbility currentHQAbility;

    /// <summary>
    /// Game time after which the HQ ability can be used again. It starts at 0, so the ability is
    /// ready once GameTime passes 0.
    /// </summary>
    private float HQabilityUsableTime;

    private Vector3 lastFireRangePos;
    private Vector2 mapsize;
    private float mapScaleSize;
    private bool ButtonsActive = false;
    /// <summary>
    /// Rest position of the marker, set to the centre tile once the game manager has loaded. The
    /// marker snaps back here whenever it is inactive.
    /// </summary>
    private Vector3 fireRangeStartPos = Vector3.zero;

    /// <summary>
    /// Holds the tween of the last button only. All buttons start together with the same 0.3 s
    /// duration, so its playing state stands for the whole menu animation.
    /// </summary>
    private Tween lastTween;
    private Tween notificationTween;

    /// <summary>
    /// Set when the HQ ability is used and cleared by FixedUpdate once the cooldown has run out, so
    /// the ready notification plays once per use.
    /// </summary>
    private bool ShipAbilityNotFired;
    /// <summary>
    /// True from the moment AirStrike grants an extra artillery charge until that charge is fired.
    /// OnDisable subtracts the charge so an unfired free shot is not saved to the account.
    /// </summary>
    private bool AirStrikeNotFired;

    /// <summary>
    /// Enemies currently inside the marker's child trigger. The same list is handed to every
    /// AbilityUsed event.
    /// </summary>
    private List<GameObject> EnemiesInRange = new List<GameObject>();


    /// <summary>
    /// Set by OnSupportsShipsAvalibe and copied into the support ship button's interactable state
    /// on every FixedUpdate.
    /// </summary>
    private bool CanUseSupportShipsAbility = true;

    /// <summary>
    /// Filled in Start in a fixed order: artillery, mines, support ships, ship ability.
    /// </summary>
    private List<GameObject> Buttons = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        FireRange.SetActive(false);

        Abilitys data = Account.instance.AbilityData;


        artillertyAmount = data.ArtilleryAmount;
        minesAmount = data.MineAmount;
        supportShipsAmount = data.SupportShipAmount;
        lastFireRangePos = FireRange.transform.position;

        ShipAbilityNotification.SetActive(false);

        // Initialises each active AbilityBasis under this object before the menu is used.
        AbilityBasis[] Basis = GetComponentsInChildren<AbilityBasis>();

        foreach (var item in Basis)
        {
            item.InitalizeData();
        }

        // The list is filled only when it is empty, so entries already present are kept and not
        // added twice.
        if (Buttons.Count == 0)
        {
            Buttons.Add(ArtilleryStrike.gameObject);
            Buttons.Add(Mines.gameObject);
            Buttons.Add(SupportShips.gameObject);
            Buttons.Add(ShipAbility.gameObject);
        }

        for (int i = 0; i < Buttons.Count; i++)
        {
            // Buttons start at zero scale, which hides them until ShowAbilityButtons grows them.
            Buttons[i].transform.localScale = Vector3.zero;
        }

        int HQType = Account.instance.HQShipType;

        for (int i = 0; i < AbilityDataHQ.Count; i++)
        {
            if (HQType == (int)AbilityDataHQ[i].Type)
            {
                currentHQAbility = AbilityDataHQ[i].Ability;
                ShipAbilityImage.sprite = AbilityDataHQ[i].AbilityImage;
                HQabilityCooldown = AbilityDataHQ[i].CoolDownTime;
            }
        }


        artillertyAmountText.text = artillertyAmount.ToString();
        minesAmountText.text = minesAmount.ToString();
        supportShipsAmountText.text = supportShipsAmount.ToString();
    }

    private void OnGameManagerLoaded(TDGameManager value)
    {
        // The centre tile key is built from rounded half-sizes. For a 10 by 20 map, (10-1)/2 = 4.5
        // rounds to 4 and (20-1)/2 = 9.5 rounds to 10, giving "X:4 Y:10"; Mathf.RoundToInt rounds
        // halves to the even number.
        mapsize = TDGameManager.instance.mapSize;
        mapScaleSize = TDGameManager.instance.MapScaleSize;
        fireRangeStartPos = value.Tiles["X:" + Mathf.RoundToInt((mapsize.x - 1) / 2) + " Y:" + Mathf.RoundToInt((mapsize.y - 1) / 2)].transform.position;
    }

    public void OnEnable()
    {
        // OnDisable removes these same four handlers, so enabling the object again does not
        // subscribe twice.
        EventManager.OnSetAbilityRange += OnAbilityRange;
        EventManager.OnGameManagerLoaded += OnGameManagerLoaded;
        EventManager.OnSupportsShipsAvalibe += OnSupportsShipsAvalibe;

        EventManager.OnHQClicked += OnHQClicked;
    }



    public void OnDisable()
    {
        EventManager.OnSetAbilityRange -= OnAbilityRange;
        EventManager.OnGameManagerLoaded -= OnGameManagerLoaded;
        EventManager.OnSupportsShipsAvalibe -= OnSupportsShipsAvalibe;

        EventManager.OnHQClicked -= OnHQClicked;

        // Saves the counts to the account. If the AirStrike charge is still unfired, it is left
        // out: 3 owned, plus 1 granted, is saved as 3.
        Account.instance.AbilityData.ArtilleryAmount = AirStrikeNotFired ? artillertyAmount - 1 : artillertyAmount;
        Account.instance.AbilityData.MineAmount = minesAmount;
        Account.instance.AbilityData.SupportShipAmount = supportShipsAmount;
    }

    public void FixedUpdate()
    {
        // On touch, the marker follows the drag ray and a double tap fires.
        if (InputManager.UseTouch)
        {
            if (canMovefireRange && InputManager.CurrentClick == ClickType.DubbleClick)
            {
                // On touch the start point sits 10 units above the camera height over the last
                // accepted marker spot. The mouse path below uses 10 units under the marker
                // instead.
                UseAbility((int)selectedAbility, new Vector3(lastFireRangePos.x, Camera.main.transform.position.y + 10, lastFireRangePos.z),
                            FireRange.transform.position);
                canMovefireRange = false;

                if (TDGameManager.instance.Tutorial)
                {
                    EventManager.NextTutorialStep(24);
                }
            }

            if (canMovefireRange)
            {
                Vector3 mapPos = InputManager.RayDragPosition;

                // The clamp keeps x between -2 and mapsize.x * mapScaleSize - 1; for a width of 10
                // at scale 2 that is -2 to 19. The check below then accepts a spot only when both
                // x and z are above 0, otherwise the marker stays at the last accepted spot.
                Vector3 newPosition = new Vector3(Mathf.Clamp(mapPos.x, -2, mapsize.x * mapScaleSize - 1), FireRange.transform.position.y, Mathf.Clamp(mapPos.z, -2, mapsize.y * mapScaleSize - 1));

                if (newPosition.x > 0 && newPosition.z > 0)
                {
                    FireRange.transform.position = newPosition;
                    lastFireRangePos = FireRange.transform.position;
                }
                else
                {
                    FireRange.transform.position = lastFireRangePos;
                }
            }
        }
        else
        {
            // With a mouse, a single click fires at the marker. The marker follows
            // lastInputPostion, which is ignored when it is exactly zero.
            if (canMovefireRange && InputManager.CurrentClick == ClickType.SingleClick)
            {
                UseAbility((int)selectedAbility, new Vector3(FireRange.transform.position.x, FireRange.transform.position.y - 10, FireRange.transform.position.z), FireRange.transform.position);
                canMovefireRange = false;
            }

            Vector3 mousePos = InputManager.lastInputPostion;
            if (canMovefireRange && mousePos != Vector3.zero)
                FireRange.transform.position = new Vector3(mousePos.x, FireRange.transform.position.y, mousePos.z);
        }

        // While the marker is hidden it is moved back to the centre, so the next aim starts there.
        if (!FireRange.activeSelf)
        {
            if (FireRange.transform.position != fireRangeStartPos)
            {
                FireRange.transform.position = fireRangeStartPos;
                lastFireRangePos = fireRangeStartPos;
            }
        }
        
        if (CanUseSupportShipsAbility)
        {
            SupportShips.interactable = true;
        }
        else
        {
            SupportShips.interactable = false;
        }

        if (ButtonsActive)
        {
            // Shows the seconds left on the cooldown. If the ability is usable at 130 and game
            // time is 100.4, RoundToInt(29.6) gives "T:30". The 0 to 300 clamp shows 0 once the
            // ability is ready.
            ShipAbilityText.text = "T:" + (Mathf.Clamp(Mathf.RoundToInt((HQabilityUsableTime - TDGameManager.instance.GameTime)), 0, 300)).ToString();
            // The button's interactable state is only written when it changes, and only while the
            // menu is open.
            if (HQabilityUsableTime < TDGameManager.instance.GameTime)
            {
                if (!ShipAbility.interactable)
                {
                    ShipAbility.interactable = true;
                }
            }
            else
            {
                if (ShipAbility.interactable)
                {
                    ShipAbility.interactable = false;
                }
            }

        }

        // Once the cooldown after a use has run out, the ready notification is shown exactly once.
        if(ShipAbilityNotFired && HQabilityUsableTime < TDGameManager.instance.GameTime)
        {
            ShipAbilityNotFired = false;
            AbilityNotification();
        }

    }

    /// <summary>
    /// Toggles the menu and calls SpeedButton1, but only when the player is not aiming.
    /// </summary>
    private void OnHQClicked(GameObject value, bool OnlyClose = false)
    {
        if (!canMovefireRange)
        {
            ShowAbilityButtons();

            GameSpeed.instance.SpeedButton1();
        }

    }

    /// <summary>
    /// 1 is artillery, 2 is mines and 3 is support ships. Aiming starts only if that count is above
    /// 0. The count is not spent until UseAbility runs, and the menu closes in every case.
    /// </summary>
    public void CanUseAbility(int abilityNum)
    {
        switch (abilityNum)
        {
            case 1:
                if (artillertyAmount > 0)
                {
                    EventManager.GetAbilityRange(Ability.Artillery);
                    selectedAbility = Ability.Artillery;
                    canMovefireRange = true;
                    FireRange.SetActive(true);
                    EventManager.ChangeCameraView(true);
                }
                break;
            case 2:
                if (minesAmount > 0)
                {
                    EventManager.GetAbilityRange(Ability.Mines);
                    selectedAbility = Ability.Mines;
                    canMovefireRange = true;
                    FireRange.SetActive(true);
                    EventManager.ChangeCameraView(true);
                }
                break;
            case 3:
                if (supportShipsAmount > 0)
                {
                    EventManager.GetAbilityRange(Ability.SupportShips);
                    selectedAbility = Ability.SupportShips;
                    canMovefireRange = true;
                    FireRange.SetActive(true);
                    EventManager.ChangeCameraView(true);
                }
                break;
        }

        // Finishes any running menu tween. Without this, ShowAbilityButtons would skip the forced
        // close while the tween is still playing.
        lastTween.Complete();

        ShowAbilityButtons(false);
    }

    public void CanUseShipAbility()
    {
        InputManager.instance.ChangeCurrentAssignment(InputAssignment.None);

        // If the cooldown has not run out, nothing fires and the menu just closes.
        if (HQabilityUsableTime < TDGameManager.instance.GameTime)
        {

            switch (currentHQAbility)
            {
                case HQAbility.AirStrike:

                    // Grants one artillery charge and enters artillery aiming. Firing spends it
                    // through case 1 of UseAbility.
                    artillertyAmount += 1;
                    AirStrikeNotFired = true;
                    EventManager.GetAbilityRange(Ability.Artillery);
                    selectedAbility = Ability.Artillery;
                    canMovefireRange = true;
                    FireRange.SetActive(true);
                    EventManager.ChangeCameraView(true);
                    break;
                case HQAbility.Repair:

                    ObjectHealth targetHQRepair = TDGameManager.instance.TargetHQ.Health;
                    // Restores a fifth of max health, capped at the maximum. With MaxHealth 500
                    // and Health 420, 420 + 100 is clamped to 500.
                    float repairAmount = targetHQRepair.MaxHealth / 5;
                    targetHQRepair.Health = Mathf.Clamp(targetHQRepair.Health + repairAmount, 0, targetHQRepair.MaxHealth);
                    break;
                case HQAbility.Turret:
                    EventManager.BuildFreeTower();
                    EventManager.ChangeCameraView(true);
                    break;
            }

            ShipAbilityNotFired = true;
            // The cooldown restarts from the current game time, whichever HQ ability ran.
            HQabilityUsableTime = TDGameManager.instance.GameTime + HQabilityCooldown;
        }

        lastTween.Complete();
        ShowAbilityButtons(false);
    }


    /// <summary>
    /// abilityNum uses the same numbering as CanUseAbility. The count drops only if it is above 0,
    /// and the marker is hidden whether or not anything fired.
    /// </summary>
    public void UseAbility(int abilityNum, Vector3 startPos, Vector3 endPos)
    {
        selectedAbility = Ability.None;
        InputManager.instance.ChangeCurrentAssignment(InputAssignment.None);

        switch (abilityNum)
        {
            case 1:
                if (artillertyAmount > 0)
                {
                    EventManager.AbilityUsed(Ability.Artillery, startPos, endPos, EnemiesInRange);

                    artillertyAmount--;
                    // Any artillery shot spends the AirStrike charge, so the unfired flag is
                    // cleared here.
                    AirStrikeNotFired = false;
                    artillertyAmountText.text = artillertyAmount.ToString();

                    AnalyticsManager.CreateEvent("Abilities", "Used: " + Ability.Artillery.ToString());
                }

                break;
            case 2:
                if (minesAmount > 0)
                {

                    EventManager.AbilityUsed(Ability.Mines, startPos, endPos, EnemiesInRange);
                    minesAmount--;
                    minesAmountText.text = minesAmount.ToString();
                    AnalyticsManager.CreateEvent("Abilities", "Used: " + Ability.Mines.ToString());
                }
                break;
            case 3:
                if (supportShipsAmount > 0)
                {
                    EventManager.AbilityUsed(Ability.SupportShips, startPos, endPos, EnemiesInRange);
                    supportShipsAmount--;
                    supportShipsAmountText.text = supportShipsAmount.ToString();

                    AnalyticsManager.CreateEvent("Abilities", "Used: " + Ability.SupportShips.ToString());
                }
                break;
        }

        FireRange.SetActive(false);
    }

    /// <summary>
    /// Closes the menu if it is open or ForceClose is set, and opens it otherwise. The toggle is
    /// skipped while a menu tween is playing, but the tutorial step below still advances.
    /// </summary>
    public void ShowAbilityButtons(bool ForceClose = false)
    {
        if( lastTween == null || !lastTween.IsPlaying())
        {
            if (ButtonsActive || ForceClose)
            {
                for (int i = 0; i < Buttons.Count; i++)
                {
                    lastTween = Buttons[i].transform.DOScale(0.0f, 0.3f);
                }

                ButtonsActive = false;
            }
            else
            {
                for (int i = 0; i < Buttons.Count; i++)
                {
                    // Scale is reset to zero before growing, so opening always animates from
                    // nothing.
                    Buttons[i].transform.localScale = Vector3.zero;
                    lastTween = Buttons[i].transform.DOScale(1.0f, 0.3f);
                }

                ButtonsActive = true;
            }
        }//end of tween check


        if (TDGameManager.instance.Tutorial)
        {
            EventManager.NextTutorialStep(18);
        }
    }

    public void AbilityNotification()
    {
        ShipAbilityNotification.SetActive(true);

        // Places the notification over the HQ's screen position. It grows from zero for 1 s, then
        // shrinks for 1 s, and the ship ability button is scaled to zero unless the menu is open.
        Vector3 pos = Camera.main.WorldToScreenPoint(TDGameManager.instance.TargetHQ.transform.position);
        ShipAbilityNotification.transform.position = new Vector3(pos.x, pos.y, 0);
        ShipAbilityNotification.transform.localScale = Vector3.zero;
        if (!ButtonsActive)
        {
            ShipAbility.transform.localScale = Vector3.zero;
        }
        notificationTween = ShipAbilityNotification.transform.DOScale(1.0f, 1.0f);
        notificationTween.OnComplete( HideAbilityNotification);
    }

    /// <summary>
    /// Shrinks the notification to zero but leaves it active. The next AbilityNotification starts
    /// again from zero scale.
    /// </summary>
    public void HideAbilityNotification()
    {
        notificationTween = ShipAbilityNotification.transform.DOScale(0.0f, 1f);
    }

    /// <summary>
    /// Only objects tagged Enemy are tracked. Two entries add the object twice, and each exit
    /// removes one occurrence.
    /// </summary>
    public virtual void OnChildTriggerEnter(EnemyBasis other)
    {
        if (other.tag == "Enemy")
        {
            EnemiesInRange.Add(other.gameObject);
        }
    }

    public virtual void OnChildTriggerExit(EnemyBasis other)
    {
        if (other.tag == "Enemy")
        {
            EnemiesInRange.Remove(other.gameObject);
        }
    }

    private void OnAbilityRange(float value)
    {
        // The range value becomes a uniform scale on the marker.
        FireRange.transform.localScale = new Vector3(value, value, value);
    }


    private void OnSupportsShipsAvalibe(bool value)
    {
        CanUseSupportShipsAbility = value;
    }
}
