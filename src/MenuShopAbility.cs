/*
 * Shop page that sells stacks of consumable abilities for in-game currency. Start wires each
 * entry's button, by its ability, to a selector, shows Artillery first, and wires the purchase and
 * previous/next buttons. Each selector sets CurrentAbilityToPurchase and fixed stat bars, then
 * ChangeInfo highlights the matching entry and copies its name, text and cost into the shared
 * labels, caching the cost that BuyAbility charges. BuyAbility raises the owned count and deducts
 * the cost when the player can pay, otherwise it opens the purchase screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class MenuShopAbility : MonoBehaviour
{
    public Ability CurrentAbilityToPurchase = Ability.Artillery;
    public List<AbilityPurchaseObject> AbilitysData = new List<AbilityPurchaseObject>();
    public List<MenuShopShowStats> AbilityStats = new List<MenuShopShowStats>();

    public Text AbilityName;
    public Text AbilityInformationScreen;
    public Text AbilityPrice;
    public Text AbilityAmountOwned;
	public Button PurchaseButton;
    public Button PrevBtn;
    public Button NextBtn;


    public Color32 AbilitySelectedColor;

    private int costOfAbility;
    private int AmountOwned;

    // Use this for initialization
    void Start()
    {
        for(int i = 0; i < AbilitysData.Count; i++)
        {
            // Entries whose ability is none of these three get no click listener.
            switch (AbilitysData[i].ability)
            {
                case Ability.Artillery:
                    AbilitysData[i].AbilityButton.onClick.AddListener(ArtillerySelected);
                    break;

                case Ability.Mines:
                    AbilitysData[i].AbilityButton.onClick.AddListener(MinesSelected);
                    break;

                case Ability.SupportShips:
                    AbilitysData[i].AbilityButton.onClick.AddListener(SupportShipsSelected);
                    break;
            }
        }

        ArtillerySelected();

        PurchaseButton.onClick.AddListener(BuyAbility);
        PrevBtn.onClick.AddListener(PrevAbility);
        NextBtn.onClick.AddListener(NextAbility);

        // ChangeInfo refreshes the owned count only when an entry matches, so this call sets the
        // label even if none does.
        AbilityTypeOwned();
    }

    public void Update()
    {
        
    }

     //Purchases Selected Ability.
    public void BuyAbility()
    {
        // costOfAbility is the cost cached by the last ChangeInfo; a balance equal to the cost is
        // enough, so 100 buys at a cost of 100 and leaves 0.
        if (Account.instance.InGameCurrency >= costOfAbility)
        {
            //Increase amount for type bought
            switch (CurrentAbilityToPurchase)
            {
                case Ability.Artillery:
                    Account.instance.AbilityData.ArtilleryAmount++;
                    break;

                case Ability.Mines:
                    Account.instance.AbilityData.MineAmount++;
                    break;

                case Ability.SupportShips:
                    Account.instance.AbilityData.SupportShipAmount++;
                    break;
            }
            //Take ability cost from amount
            Account.instance.InGameCurrency -= costOfAbility;            
            // Saving comes after both the count increase and the deduction, so the stored data
            // includes both.
            Account.instance.SaveData();

            EventManager.InGameCurrencyChanged();
            // Refreshes the owned label with the new count, for example 2 becoming 3.
            AbilityTypeOwned();

            WelbeVel.Analytics.AnalyticsManager.CreateEvent("Abilities", "Bought: " + CurrentAbilityToPurchase.ToString());
        }
        else
        {
            // Without enough currency nothing is bought and the in-app purchase screen is
            // requested instead.
            EventManager.ShowIAPScreen();
        }
    }

    //Only changes info from one Ability Type to Another Ability type
    public void ChangeInfo()
    {
        for(int i = 0; i < AbilitysData.Count; i++)
        {
            // If several entries share the current ability, the last one's text and cost win.
            if (AbilitysData[i].ability == CurrentAbilityToPurchase)
            {
                AbilitysData[i].Selected.enabled = true;
                AbilitysData[i].UnSelected.enabled = false;
                AbilitysData[i].AbilityImage.color = AbilitySelectedColor;
                AbilityName.text = AbilitysData[i].AbilityName;
                AbilityInformationScreen.text = AbilitysData[i].AbilityInformation;
                costOfAbility = AbilitysData[i].Cost;
                AbilityPrice.text = costOfAbility.ToString();
                AbilityTypeOwned();
            }

            else
            {
                // Every other entry is reset to the unselected image and white tint, so only one
                // looks selected.
                AbilitysData[i].Selected.enabled = false;
                AbilitysData[i].UnSelected.enabled = true;
                AbilitysData[i].AbilityImage.color = Color.white;
            }
        }
    }

    //Switches info out for Artillery Strike    
    public void ArtillerySelected()
    {
        // Artillery shows 3 damage bars and 2 range bars; Mines show 5 and 1, Support Ships 1 and
        // 5.
        CurrentAbilityToPurchase = Ability.Artillery;
        ChangeStatsBar(3, 2);
        ChangeInfo();
    }

    //Switches info out for Mines
    public void MinesSelected()
    {
        CurrentAbilityToPurchase = Ability.Mines;
        ChangeStatsBar(5, 1);
        ChangeInfo();
    }


    //Switches info out for Support Ships
    public void SupportShipsSelected()
    {
        CurrentAbilityToPurchase = Ability.SupportShips;
        ChangeStatsBar(1, 5);
        ChangeInfo();
    }



    /// <summary>
    /// Feeds each stat widget the value matching its Stat; widgets for any other stat are left
    /// unchanged.
    /// </summary>
    private void ChangeStatsBar(int damage, int range)
    {
        for (int i = 0; i < AbilityStats.Count; i++)
        {
            if (AbilityStats[i].Stat == StatToShow.Damage)
            {
                AbilityStats[i].ShowBars(damage, 0);
            }

            if (AbilityStats[i].Stat == StatToShow.Range)
            {
                AbilityStats[i].ShowBars(range, 0);
            }
        }
    }

    /// <summary>
    /// AmountOwned keeps its previous value when the current ability is none of the three cases.
    /// </summary>
    private void AbilityTypeOwned()
    {
        //Find how many of type currently owned
        switch (CurrentAbilityToPurchase)
        {
            case Ability.Artillery:
                AmountOwned = Account.instance.AbilityData.ArtilleryAmount;
                break;

            case Ability.Mines:
                AmountOwned = Account.instance.AbilityData.MineAmount;
                break;

            case Ability.SupportShips:
                AmountOwned = Account.instance.AbilityData.SupportShipAmount;
                break;
        }

        AbilityAmountOwned.text = AmountOwned.ToString();
    }

    public void PrevAbility()  { ShowAbility(false); }

    public void NextAbility() { ShowAbility(true); }

    public void ShowAbility(bool next)
    {
        // Next cycles Artillery, Mines, Support Ships and back to Artillery; previous goes the
        // other way.
        switch (CurrentAbilityToPurchase)
        {
            case Ability.Artillery:
                if (next) MinesSelected();
                else SupportShipsSelected();
                break;
            
            case Ability.Mines:
                if (next) SupportShipsSelected();
                else ArtillerySelected();
                break;

            case Ability.SupportShips:
                if (next) ArtillerySelected();
                else MinesSelected();
                break;
            
        }
    }
}
