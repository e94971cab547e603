/*
 * Switches the main menu between the tabs described by the MenuObjects list. The entry matching
 * the active tab has its object shown, its selected image on and its text tinted; every other
 * entry is hidden and shown as unselected in white. Switching into Play turns on the camera's map
 * overview, and switching away from Play sends the camera back to its overview position. The
 * previous tab is remembered so TutorialSwitch can open the tutorial tab and later return. The
 * remaining methods pass scene loading and UI sounds on to LevelManager and AudioManager.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class MenuObjects
{
    public CurrentMenu  Menu;
    public GameObject   MenuObject;
    public Button       MenuButton;
    public Text         BtnText;
    public Image        Selected;
    public Image        UnSelected;
}

public class MenuManager : MonoBehaviour
{
    public Color32 BtnTextSelectedColor;
    [SerializeField]
    public List<MenuObjects> Menus = new List<MenuObjects>();

    public CurrentMenu ActiveMenu;

    public MenuMissionManager MissionManager;
    public Button CloseTutorial;

    public GameObject HouseAdsWindow;

    public MenuCamera MCamera;

    private CurrentMenu lastMenu;

    void Start()
    {
        // The level tutorial loads whenever the stored completion flag is 0.
        if (ZPlayerPrefs.GetInt("LevelTutorialCompleted") == 0)
        {
            LevelManager.instance.LoadTutorial();
        }

        // The flagship tab opens first.
        ChangeMenu((int)CurrentMenu.FlagShip);
        CloseTutorial.onClick.AddListener(TutorialSwitch);
    }

    public void ChangeMenu(int SelectedMenu)
    {
        lastMenu = ActiveMenu;

        // An int parameter lets UI buttons call this directly with the enum's numeric value.
        ActiveMenu = (CurrentMenu)SelectedMenu;

        if (ActiveMenu == CurrentMenu.Play)
        {
            MCamera.ActivateMap();
        }
        else
        {
            if (lastMenu == CurrentMenu.Play)
            {
               MCamera.OtherMenu();
            }
        }

        for (int i = 0; i < Menus.Count; i++)
        {
            if (Menus[i].Menu == ActiveMenu)
            {
                Menus[i].MenuObject.SetActive(true);
                Menus[i].Selected.enabled = true;
                Menus[i].UnSelected.enabled = false;

                // BtnText is optional; entries without it only swap their images.
                if (Menus[i].BtnText != null)
                {
                    Menus[i].BtnText.color = BtnTextSelectedColor;
                }
            }
            else
            {
                Menus[i].MenuObject.SetActive(false);
                Menus[i].Selected.enabled = false;
                Menus[i].UnSelected.enabled = true;

                if (Menus[i].BtnText != null)
                {
                    Menus[i].BtnText.color = Color.white;
                }
            }
        }
    }

    public void LoadStartMenu()
    {
        LevelManager.instance.LoadStartMenu();
    }

    public void LoadGame()
    {
        LevelManager.instance.LoadGameScene();
    }

    public void TutorialSwitch()
    {
        if (ActiveMenu != CurrentMenu.Tutorial)
        {
            ChangeMenu((int)CurrentMenu.Tutorial);
        }
        else
        {
            // Returns to whichever tab was active before the tutorial was opened.
            ChangeMenu((int)lastMenu);
        }
    }

    public void PlayUISound(int soundNum)
    {
        AudioManager.instance.PlayUISound((UISounds)soundNum);
    }
}
