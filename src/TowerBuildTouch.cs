/*
 * Drives the screen-space buttons that follow either a tower being placed or a placed tower
 * selected for upgrade. Update polls TowerBuildMenu for new placement or upgrade selections and
 * closes the upgrade buttons when the last input hit nothing, a tile or an untagged object. OnGUI
 * keeps this object over the relevant tower's screen position and shows or hides the build buttons
 * from BuildActive. The confirm, cancel, row, rotate, upgrade, sell and artillery buttons send
 * their actions back to TowerBuildMenu or EventManager. Button visibility is tracked in the
 * last-state fields, so pausing can hide everything and resuming can restore it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerBuildTouch : MonoBehaviour
{
    #region Public Values

    public TowerBuildMenu TowerBuildScript;

    /// <summary>
    /// Set by the free-tower event and by resuming from pause; while true, OnGUI shows the build
    /// buttons and follows the tower being placed.
    /// </summary>
    public bool BuildActive;
    /// <summary>
    /// While true, OnGUI follows the tower selected for upgrade; Update clears it when the player
    /// taps away.
    /// </summary>
    public bool UpgradeActive;
    /// <summary>
    /// Decides whether RowBtn appears along with the other build buttons.
    /// </summary>
    public bool ShowRowBuildOption;
    /// <summary>
    /// Set by Buildrow; makes PlaceTower confirm or cancel a whole row and makes OnGUI follow the
    /// last tower in the row.
    /// </summary>
    public bool BuildRowActive;

    /// <summary>
    /// Compared each frame with TowerBuildMenu's selection to detect a change; clearing it lets the
    /// same tower count as a new selection.
    /// </summary>
    public GameObject LastTowerToBeUpgraded;
    public TowerBasis TowerToBeUpgraded;

    public GameObject LastTowerToBeBuild;
    public TowerBasis TowerToBeBuild;

    [Header("Placement")]
    public Button ConfirmBtn;
    public Button RemoveBtn;
    public Button RowBtn;
    public Button RotateBtn;

    [Header("Upgrades")]
    public Button Upgrade;
    public Button Sell;

    [Header("Special")]
    public Button FireRange;
    #endregion
    #region Private Values

    private TDGameManager gameManager;

    /// <summary>
    /// These start as true, so the SetBuildButtonsState(false) call in Awake differs from the
    /// stored state and really hides the buttons.
    /// </summary>
    private bool lastBuildBtnsState = true;
    private bool lastUpgradeBtnsState = true;
    /// <summary>
    /// Button states saved when the game pauses and reapplied on resume.
    /// </summary>
    private bool PausedBuildBtnsState = true;
    private bool PausedUpgradeBtnsState = true;

    #endregion

    #region Start/Awake

    void Awake()
    {
        TowerBuildScript = FindObjectOfType<TowerBuildMenu>();

        // Deactivate all buttons on start
        SetBuildButtonsState(false);
        SetUpgradeButtonsState(false);

        Upgrade.onClick.AddListener(UpdateButtonPrice);
    }
    #endregion
    #region Update Methods

    void Update()
    {
        // Check if a new tower is selcted for upgrade
        if (LastTowerToBeUpgraded == null || LastTowerToBeUpgraded != TowerBuildScript.TowerToBeUpgraded)
        {
            if (TowerBuildScript.TowerToBeUpgraded != null)
            {
                TowerToBeUpgraded = TowerBuildScript.TowerToBeUpgraded.GetComponent<TowerBasis>();
                LastTowerToBeUpgraded = TowerToBeUpgraded.gameObject;

                SetUpgradeButtonsState(true);
                UpdateUpgradePrice(true);

                // gameManager is set only by OnGameManagerLoaded. While in the tutorial, each new
                // upgrade selection advances tutorial step 5.
                if(gameManager.Tutorial)
                {
                    EventManager.NextTutorialStep(5);
                }
            }
        }

        // Check if a new tower is selected to build
        if (LastTowerToBeBuild == null || LastTowerToBeBuild != TowerBuildScript.TowerToBePlaced)
        {
            if (TowerBuildScript.TowerToBePlaced != null)
            {
                // A new placement hides the upgrade buttons so the two button sets don't show
                // together.
                SetUpgradeButtonsState(false);

                TowerToBeBuild = TowerBuildScript.TowerToBePlaced.GetComponent<TowerBasis>();
                LastTowerToBeBuild = TowerToBeBuild.gameObject;
            }
        }

        // close upgrade menu if clicked on an empty tile, on the ground transform, on the HQ or on nothing (no selection)
        if (UpgradeActive && (InputManager.LastSelectedObject == null || InputManager.LastSelectedObject.tag == "Tile" || InputManager.LastSelectedObject.tag == "Untagged"))
        {
            // Clearing both references lets a later tap on the same tower be picked up as a new
            // selection.
            LastTowerToBeUpgraded = null;
            TowerBuildScript.TowerToBeUpgraded = null;
            UpgradeActive = false;

            SetUpgradeButtonsState(false);
            SetBuildButtonsState(false);
        }
    }
    #endregion
    #region OnEnable/OnDisable Methods

    private void OnEnable()
    {
        EventManager.OnGameManagerLoaded += OnGameManagerLoaded;
        EventManager.OnIsGamePaused += OnIsGamePaused;
        EventManager.OnBuildFreeTower += OnBuildFreeTower;
        EventManager.OnAbilityDocksTower+= OnAbilityDocksTower;
        EventManager.OnStopPlacingTower += PlaceTower;
    }

    private void OnDisable()
    {
        EventManager.OnGameManagerLoaded -= OnGameManagerLoaded;
        EventManager.OnIsGamePaused -= OnIsGamePaused;
        EventManager.OnBuildFreeTower -= OnBuildFreeTower;
        EventManager.OnAbilityDocksTower -= OnAbilityDocksTower;
        EventManager.OnStopPlacingTower -= PlaceTower;
    }
    #endregion
    #region Gui Methods

    void OnGUI()
    {
        Vector2 position;

        if (BuildActive)
        {
            SetBuildButtonsState(true);

            // During a row build, the buttons follow the newest tower in TowerRow.
            if (BuildRowActive && TowerBuildScript.TowerRow.Count > 0)
            {
                position = Camera.main.WorldToScreenPoint(TowerBuildScript.TowerRow[TowerBuildScript.TowerRow.Count - 1].transform.position);
            }
            else
            {
                position = Camera.main.WorldToScreenPoint(TowerBuildScript.TowerToBePlaced.transform.position);
            }

            // position is a Vector2, so the camera distance is dropped and z becomes 0.
            transform.position = position;
        }
        else if (UpgradeActive)
        {
            position = Camera.main.WorldToScreenPoint(TowerBuildScript.TowerToBeUpgraded.transform.position);
            transform.position = position;
        }
        else
        {
            SetBuildButtonsState(false);
        }
    }
    #endregion

    #region Tower Button Methods

    public void PlaceTower(bool Confirm)
    {


        // Single tower: a confirmed build goes ahead when canBuild holds and the tower is the HQ,
        // the tile holds a wall, or the tile is free. Anything else cancels and resets the input
        // assignment.
        if (BuildRowActive == false && TowerToBeBuild != null)
        {
            if (TowerToBeBuild.canBuild && TowerToBeBuild.Type == TowerType.PlayerHQ && Confirm != false || TowerToBeBuild.canBuild && TowerToBeBuild.CurrentTile.CurrentTower != null && TowerToBeBuild.CurrentTile.CurrentTower.Type == TowerType.Wall && Confirm != false || TowerToBeBuild.canBuild && TowerToBeBuild.CurrentTile.Status == TileStatus.Free && Confirm != false)
            {
                TowerBuildScript.OnBuildTower(false);
            }
            else
            {
                TowerBuildScript.CancelTowerBuild();
                InputManager.instance.ChangeCurrentAssignment(InputAssignment.None);
            }
        }
        else if (TowerToBeBuild != null)
        {
            // Row build: only TowerToBeBuild's tile is checked for Free before the whole row is
            // built, and the row flag is cleared either way.
            if (TowerToBeBuild.CurrentTile.Status == TileStatus.Free && Confirm != false)
            {
                TowerBuildScript.OnBuildRow();
            }
            else
            {
                TowerBuildScript.CancelTowerRowBuild();
            }

            BuildRowActive = false;
        }
        
        // The build buttons hide after every confirm or cancel, including when no tower is set.
        SetBuildButtonsState(false);
    }

    public void Buildrow()
    {
        BuildRowActive = true;
        TowerBuildScript.PlaceRowActive = true;
    }

    public void RotateObject()
    {
        TowerToBeBuild.RotateTower();
    }

    #endregion

    #region Upgrade Buttons

    // Upgrade / Sell Option - Option 1 = Upgrade, Option 2 = Sell
    public void UpgradeOptions(int option)
    {
        if (option == 1)
        {
            // if clicked the upgrade button
            EventManager.UpgradeTower(TowerBuildScript.TowerToBeUpgraded.GetComponent<TowerBasis>());

            // TowerLevel is read after the upgrade event is raised. At level 3 or higher the
            // Upgrade button is hidden and the upgrade mode ends; below that the buttons stay up
            // for another upgrade.
            if (TowerToBeUpgraded.TowerLevel < 3)
            {
                UpgradeActive = true;
                Upgrade.gameObject.SetActive(true);
                SetUpgradeButtonsState(true);
            }
            else
            {
                UpgradeActive = false;
                Upgrade.gameObject.SetActive(false);
                SetUpgradeButtonsState(true);
            }
        }
        else if (option == 2)
        {
            // if clicked the sell button
            EventManager.SellTower(TowerBuildScript.TowerToBeUpgraded.GetComponent<TowerBasis>());
            SetUpgradeButtonsState(false);
            UpgradeActive = false;
        }
    }
    #endregion
    #region Button States

    public void SetBuildButtonsState(bool setActive)
    {
        // Only a change in the requested state touches the confirm, remove and rotate buttons, so
        // OnGUI can call this every frame; the row button is set on every call.
        if(lastBuildBtnsState != setActive)
        {
            lastBuildBtnsState = setActive;

            ConfirmBtn.gameObject.SetActive(setActive);
            RemoveBtn.gameObject.SetActive(setActive);
            RotateBtn.gameObject.SetActive(setActive);

            if (TowerToBeBuild != null)
            {
                // When the build buttons appear, the Upgrade button's label shows the placement
                // price.
                if (setActive) UpdateUpgradePrice(false);
            }
        }

        if (ShowRowBuildOption)
            RowBtn.gameObject.SetActive(setActive);
        else
            RowBtn.gameObject.SetActive(false);
    }

    public void SetUpgradeButtonsState(bool setActive)
    {
        // Unlike the build buttons, this applies on every call and refreshes the price each time.
        lastUpgradeBtnsState = setActive;

        if (TowerToBeUpgraded != null)
        {
            if (TowerToBeUpgraded.Type == TowerType.ArtilleryTower)
                FireRange.gameObject.SetActive(setActive);
            else
                FireRange.gameObject.SetActive(false);

            // Towers at level 3 or higher have no upgrade; below that, the price is refreshed
            // before the button is shown.
            if (TowerToBeUpgraded.TowerLevel < 3)
            {
                UpdateUpgradePrice(true);
                Upgrade.gameObject.SetActive(setActive);
            }
            else if (TowerToBeUpgraded.TowerLevel >= 3)
            {
                Upgrade.gameObject.SetActive(false);
            }

            Sell.gameObject.SetActive(setActive);
        }
        else
        {
            // With no tower selected, Upgrade and Sell just follow setActive and FireRange stays
            // hidden.
            Upgrade.gameObject.SetActive(setActive);
            Sell.gameObject.SetActive(setActive);
            FireRange.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Button Prise Indicator 

    public void UpdateButtonPrice()
    {
        UpdateUpgradePrice(true);
    }

    public void UpdateUpgradePrice(bool isUpgrade)
    {
        // Returns early when no tower is selected for an upgrade price.
        if (isUpgrade && TowerToBeUpgraded == null)
            return;

        TowerBasis tempTower;
        int price = 0;

        if (isUpgrade)
        {
            tempTower = TowerToBeUpgraded.GetComponent<TowerBasis>();
        }
        else
        {
            tempTower = TowerToBeBuild.GetComponent<TowerBasis>();
        }

        if (isUpgrade)
        {
            // The price depends on the current level and type. Upgrade is clickable only when gold
            // covers it; for example, 100 gold against a price of 120 disables it.
            price = TowerBuildScript.GetTowerUpgradePrice(tempTower.TowerLevel, tempTower.Type);

            if (TDGameManager.instance.GoldCurrency >= price)
            {
                Upgrade.interactable = true;
            }
            else
            {
                Upgrade.interactable = false;
            }
        }
        else
        {
            // The placement price uses level 1 for the tower's type and leaves the button's
            // interactability unchanged.
            price = TowerBuildScript.GetTowerPrice(1, tempTower.Type);
        }

        // Passing true includes inactive children, so the label updates even while Upgrade is
        // hidden.
        Upgrade.GetComponentInChildren<Text>(true).text = price.ToString();
    }

    #endregion

    private void ShowGrid(bool show)
    {
        if (show)
        {
            EventManager.ShowGrid();
        }
        else
        {
            EventManager.HideGrid();
        }
    }

    public void ArtilleryFireRange()
    {
        // Closes the upgrade UI before the artillery tower starts moving its fire range.
        UpgradeActive = false;
        SetUpgradeButtonsState(false);
        TowerToBeUpgraded.GetComponent<ArtilleryTower>().MoveFireRange();
        GameSpeed.instance.SpeedButton1();
    }

    private void OnGameManagerLoaded(TDGameManager value)
    {
        gameManager = value;
    }

    private void OnIsGamePaused(bool value)
    {
        if(value)
        {
            // Saves the states that were last applied before hiding everything, so resuming
            // restores exactly what was shown.
            PausedBuildBtnsState = lastBuildBtnsState;
            PausedUpgradeBtnsState = lastUpgradeBtnsState;

            BuildActive = false;
            UpgradeActive = false;

            SetBuildButtonsState(false);
            SetUpgradeButtonsState(false);
        }
        else
        {
            // The Active flags are restored too, so OnGUI and Update resume following the same
            // tower.
            BuildActive = PausedBuildBtnsState;
            UpgradeActive = PausedUpgradeBtnsState;

            SetBuildButtonsState(PausedBuildBtnsState);
            SetUpgradeButtonsState(PausedUpgradeBtnsState);
        }
    }

    private void OnBuildFreeTower()
    {
        BuildActive = true;
    }

    private void OnAbilityDocksTower()
    {
        // Docking clears every selection reference and hides all buttons, so nothing stays
        // selected until the player picks again.
        TowerBuildScript.TowerToBeUpgraded = null;
        LastTowerToBeBuild = null;
        LastTowerToBeUpgraded = null;
        BuildActive = false;
        UpgradeActive = false;

        SetBuildButtonsState(false);
        SetUpgradeButtonsState(false);
    }

    public void PlayUISound(int soundNum)
    {
        AudioManager.instance.PlayUISound((UISounds)soundNum);
    }
}
