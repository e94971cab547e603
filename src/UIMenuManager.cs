/*
 * Keeps one persistent instance that shows a single menu at a time in response to EventManager
 * events. Awake copies the inspector list into MenuData, keyed by the MenuType name. The enum open
 * and close events convert to that name and forward to the string handlers. Opening a menu hides
 * the previously active one, while a close event or a null click hides the current one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its GameObject instead of
    /// rebuilding the dictionary.
    /// </summary>
    public static UIMenuManager instance;
    private Menu ActiveMenu = null;

    [Serializable]
    public class Menu
    {
        public MenuType Type;
        public GameObject MenuSceneObject;
    }

    /// <summary>
    /// Keys are MenuType names, so MenuType.TowerBuildMenu is stored under "TowerBuildMenu"; string
    /// events must use the same spelling.
    /// </summary>
    public Dictionary<string, Menu> MenuData = new Dictionary<string, Menu>();
    public List<Menu> MenuDataInspector = new List<Menu>();

    private void Awake()
    {
        //Mengatur Singkleton
        if (!instance)
        {
            instance = this;
            UpdateMenuData();
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this.gameObject);
    }

    private void Update()
    {

    }

    //Hanya di tunggalkan ketika compiling di visual studio code
    private void UpdateMenuData()
    {
        //Memasukkan data dari inspector ke dictionary
        for (int i = 0; i < MenuDataInspector.Count; i = i + 1)
        {
            // Entries whose Type is None or whose scene object is unassigned are left out, and the
            // same Menu object is not added twice.
            if (MenuDataInspector[i].Type != MenuType.None && MenuDataInspector[i].MenuSceneObject != null && MenuData.ContainsValue(MenuDataInspector[i]) == false)
            {
                MenuData.Add(MenuDataInspector[i].Type.ToString(), MenuDataInspector[i]);
            }
        }

        for (int i = 0; i < MenuDataInspector.Count; i = i + 1)
        {
            // Second pass refreshes the scene object for entries already in the dictionary; those
            // the first pass skipped are skipped here too.
            if (MenuData.ContainsKey(MenuDataInspector[i].Type.ToString()) && MenuData[MenuDataInspector[i].Type.ToString()].MenuSceneObject != MenuDataInspector[i].MenuSceneObject)
            {
                MenuData[MenuDataInspector[i].Type.ToString()].MenuSceneObject = MenuDataInspector[i].MenuSceneObject;
            }
        }
    }

    private void OnEnable()
    {
        EventManager.OnOpenMenu += OnOpenMenu;
        EventManager.OnOpenMenuString += OnOpenMenuString;
        EventManager.OnCloseMenu += OnCloseMenu;
        EventManager.OnCloseMenuString += OnCloseMenuString;
        EventManager.OnNullClicked += OnNullClicked;
    }

    //Untuk melepas event
    private void OnDisable()
    {
        EventManager.OnOpenMenu -= OnOpenMenu;
        EventManager.OnOpenMenuString -= OnOpenMenuString;
        EventManager.OnCloseMenu -= OnCloseMenu;
        EventManager.OnCloseMenuString -= OnCloseMenuString;
        EventManager.OnNullClicked -= OnNullClicked;
    }

    private void OnOpenMenu(MenuType value)
    {
        OnOpenMenuString(value.ToString());
    }

    private void OnCloseMenu(MenuType value)
    {
        OnCloseMenuString(value.ToString());
    }

    private void OnOpenMenuString(string value)
    {
        // The name must already be a key; an unregistered name makes the indexer throw
        // KeyNotFoundException before anything is hidden.
        Menu menu = MenuData[value];
        if (ActiveMenu != null)
        {
            ActiveMenu.MenuSceneObject.SetActive(false);
        }

        //Mengaktifkan menu

        menu.MenuSceneObject.SetActive(true);

        ActiveMenu = menu;

        // Build and upgrade menus are moved to InputManager.lastInputPostion each time they open;
        // other menus keep their own position.
        if (MenuData[value].Type == MenuType.TowerBuildMenu || MenuData[value].Type == MenuType.TowerUpgradeMenu)
        {
            MenuData[value].MenuSceneObject.transform.position = InputManager.lastInputPostion;
        }
    }

    private void OnCloseMenuString(string value)
    {
        // The name passed in is not used: whichever menu is currently active gets hidden.
        ActiveMenu.MenuSceneObject.SetActive(false);
        ActiveMenu = null;
    }

    private void OnNullClicked()
    {
        // With no menu open this handler does nothing; otherwise it hides the active menu and
        // forgets it.
        if (ActiveMenu != null)
        {
            ActiveMenu.MenuSceneObject.SetActive(false);
            ActiveMenu = null;
        }
    }
}
