/*
 * Shop page for buying, upgrading and equipping the flagship. Start copies the account's flagship
 * levels into flagShipData, which the button text and button states read, then shows the Airship
 * and wires the buttons. A ship counts as owned when its level is above 0, and
 * Account.instance.SelectedFlagShip holds the equipped ship as a number: Airship 1, Submarine 2,
 * Pirate Ship 3, used alike by CanBuy and SetFlagShip. Each selector sets
 * CurrentFlagShipToPurchase and the stat bars, then ChangeInfo shows the matching entry, caches
 * its cost and recomputes the button text and states. BuyOrUpgradeFlagShip raises the level and
 * deducts the cost, then refreshes flagShipData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuShopFlagShip : MonoBehaviour
{
    public SelectedFlagship CurrentFlagShipToPurchase;
    public List<FlagShipPurchaseObject> FlagShipData = new List<FlagShipPurchaseObject>();
    public List<MenuShopShowStats> FlagShipStats = new List<MenuShopShowStats>();

    public Text FlagShipName;
    public Text FlagShipInformationScreen;
    public Text FlagShipPrice;
    public Button PurchaseButton;
    public Button SelectButton;
    public Button PrevBtn;
    public Button NextBtn;

    private int costOfFlagShip;
    private FlagShipLevels flagShipData;
    private Text PurchaseButtonText;

    // Use this for initialization
    void Start()
    {
        // This must run first, since SetBuyButtonText and CanBuy read flagShipData.
        UpdateFlagShipData();
        // This labels the ship set in the inspector; AirShipSelected then relabels for the Airship
        // through ChangeInfo.
        SetBuyButtonText();
        AirShipSelected();
        // ChangeInfo runs CanBuy only when an entry matches, so this call sets the button states
        // even if none does.
        CanBuy();        
        PurchaseButton.onClick.AddListener(BuyOrUpgradeFlagShip);
        SelectButton.onClick.AddListener(SetFlagShip);
        PrevBtn.onClick.AddListener(PrevShip);
        NextBtn.onClick.AddListener(NextShip);
    }

    private void CanBuy()
    {
        bool shipOwned = false;
        bool shipInUse = false;

        //Is the ship owned and is it the one currently in use?
        switch (CurrentFlagShipToPurchase)
        {
            case SelectedFlagship.Submarine:
                shipOwned = flagShipData.SubmarineLevel > 0;
                // A ship can be in use only if it is owned, whatever number SelectedFlagShip
                // holds.
                shipInUse = shipOwned && Account.instance.SelectedFlagShip == 2;
                break;

            case SelectedFlagship.AirShip:
                shipOwned = flagShipData.AirshipLevel > 0;
                shipInUse = shipOwned && Account.instance.SelectedFlagShip == 1;
                break;

            case SelectedFlagship.PirateShip:
                shipOwned = flagShipData.PirateShipLevel > 0;
                shipInUse = shipOwned && Account.instance.SelectedFlagShip == 3;
                break;
        }

        if (!shipOwned)
        {
            // The two checks write interactable only when it must change; the result is that an
            // unowned ship can be bought exactly when currency covers the cost, so 300 against a
            // cost of 500 disables it.
            if (Account.instance.InGameCurrency < costOfFlagShip && PurchaseButton.interactable)
            {
                PurchaseButton.interactable = false;
            }
            else if(Account.instance.InGameCurrency >= costOfFlagShip && !PurchaseButton.interactable)
            {
                PurchaseButton.interactable = true;
            }

            // An unowned ship cannot be equipped.
            SelectButton.interactable = false;
        }
        else
        {
            // Owned ships can always be upgraded from the button, even when the balance is short;
            // BuyOrUpgradeFlagShip then makes no change.
            PurchaseButton.interactable = true;
            // Select stays off for the ship already equipped.
            SelectButton.interactable = !shipInUse;
        }
    }

    //Only changes info from one Flagship to another Flagship
    public void ChangeInfo()
    {
        for (int i = 0; i < FlagShipData.Count; i++)
        {
            if (FlagShipData[i].FlagShip == CurrentFlagShipToPurchase)
            {
                FlagShipData[i].Selected.enabled = true;
                FlagShipData[i].UnSelected.enabled = false;                
                FlagShipName.text = FlagShipData[i].FlagShipName;
                FlagShipInformationScreen.text = FlagShipData[i].FlagShipInformation;
                // The cached cost is what CanBuy compares with the balance and what
                // BuyOrUpgradeFlagShip charges.
                costOfFlagShip = FlagShipData[i].Cost;
                FlagShipPrice.text = costOfFlagShip.ToString();
                SetBuyButtonText();
                CanBuy();
            }

            else
            {
                FlagShipData[i].Selected.enabled = false;
                FlagShipData[i].UnSelected.enabled = true;
            }
        }
    }

    //Purchases or upgrades the selected Flagship.
    public void BuyOrUpgradeFlagShip()
    {
        // With too little currency nothing happens; no purchase screen is opened.
        if (Account.instance.InGameCurrency >= costOfFlagShip)
        {
            //Increase level for type bought
            switch (CurrentFlagShipToPurchase)
            {
                // Buying and upgrading are the same step: a level of 0 becomes 1 on purchase, and
                // each later press adds one more.
                case SelectedFlagship.Submarine:
                    Account.instance.flagshipLevels.SubmarineLevel++;
                    break;

                case SelectedFlagship.AirShip:
                    Account.instance.flagshipLevels.AirshipLevel++;
                    break;

                case SelectedFlagship.PirateShip:
                    Account.instance.flagshipLevels.PirateShipLevel++;
                    break;
            }

            //Take flagship cost from amount
            Account.instance.InGameCurrency -= costOfFlagShip;
            Account.instance.SaveData();

            EventManager.InGameCurrencyChanged();
            // Re-reads the account's levels into flagShipData after the change.
            UpdateFlagShipData();
        }
    }

    //Makes the shown Flagship the one in use
    public void SetFlagShip()
    {
        // These numbers must match the ones CanBuy compares against.
        switch (CurrentFlagShipToPurchase)
        {
            case SelectedFlagship.Submarine:
                Account.instance.SelectedFlagShip = 2;
                break;

            case SelectedFlagship.AirShip:
                Account.instance.SelectedFlagShip = 1;
                break;

            case SelectedFlagship.PirateShip:
                Account.instance.SelectedFlagShip = 3;
                break;
        }

        // The shown ship is now the one in use, so Select is turned off as CanBuy would do.
        SelectButton.interactable = false;
    }


    //Switches info out for Submarine
    public void SubmarineSelected()
    {
        // Stat bars are damage, range, health: Submarine 3, 2, 4; Airship 4, 3, 2; Pirate Ship 3,
        // 3, 3.
        CurrentFlagShipToPurchase = SelectedFlagship.Submarine;
        ChangeStatsBar(3, 2, 4);
        ChangeInfo();
    }

    //Switches info out for Airship
    public void AirShipSelected()
    {
        CurrentFlagShipToPurchase = SelectedFlagship.AirShip;
        ChangeStatsBar(4, 3, 2);
        ChangeInfo();
    }


    //Switches info out for Pirate Ship
    public void PirateShipSelected()
    {
        CurrentFlagShipToPurchase = SelectedFlagship.PirateShip;
        ChangeStatsBar(3, 3, 3);
        ChangeInfo();
    }

    private void UpdateFlagShipData()
    {
        flagShipData = Account.instance.flagshipLevels;
    }

    /// <summary>
    /// Each stat widget gets the value for its Stat; widgets for other stats are left unchanged.
    /// </summary>
    private void ChangeStatsBar(int damage, int range, int health)
    {
        for (int i = 0; i < FlagShipStats.Count; i++)
        {
            if (FlagShipStats[i].Stat == StatToShow.Damage)
            {
                FlagShipStats[i].ShowBars(damage, 0);
            }

            if (FlagShipStats[i].Stat == StatToShow.Range)
            {
                FlagShipStats[i].ShowBars(range, 0);
            }

            if (FlagShipStats[i].Stat == StatToShow.Health)
            {
                FlagShipStats[i].ShowBars(health, 0);
            }
        }
    }

    private void SetBuyButtonText()
    {
        // The purchase button's child Text is looked up once and reused on later calls.
        if (PurchaseButtonText == null)
        {
            PurchaseButtonText = PurchaseButton.GetComponentInChildren<Text>();
        }

        // Each ship shows "Upgrade" once its level is above 0 and "Buy" before that.
        switch (CurrentFlagShipToPurchase)
        {
            case SelectedFlagship.Submarine:
                if(flagShipData.SubmarineLevel > 0)
                {
                    PurchaseButtonText.text = "Upgrade";
                }

                else
                {
                    PurchaseButtonText.text = "Buy";
                }
                break;

            case SelectedFlagship.AirShip:
                if (flagShipData.AirshipLevel > 0)
                {
                    PurchaseButtonText.text = "Upgrade";
                }

                else
                {
                    PurchaseButtonText.text = "Buy";
                }
                break;

            case SelectedFlagship.PirateShip:
                if (flagShipData.PirateShipLevel > 0)
                {
                    PurchaseButtonText.text = "Upgrade";
                }

                else
                {
                    PurchaseButtonText.text = "Buy";
                }
                break;
        }
    }

    public void PrevShip() { ShowShip(false); }

    public void NextShip() { ShowShip(true); }

    /// <summary>
    /// Next cycles Airship, Submarine, Pirate Ship and back to Airship; previous goes the other
    /// way.
    /// </summary>
    public void ShowShip(bool next)
    {
        switch (CurrentFlagShipToPurchase)
        {
            case SelectedFlagship.Submarine:
                if (next) PirateShipSelected();
                else AirShipSelected();
                break;

            case SelectedFlagship.AirShip:
                if (next) SubmarineSelected();
                else PirateShipSelected();                
                break;

            case SelectedFlagship.PirateShip:
                if (next) AirShipSelected();
                else SubmarineSelected();                
                break;
        }
    }
}
