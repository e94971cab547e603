/*
 * Acts as a static publish-subscribe hub for the game. Other code attaches handlers to the public
 * static events and fires them through the matching static raise methods, so senders and receivers
 * never hold references to each other. Events are grouped by area: touch input, menus, enemies,
 * end-of-match summaries, grid building, camera, endless mode, tutorial, towers, abilities and
 * scene transfer. All state lives in the static event fields, which belong to the type rather than
 * to any instance, so a handler stays attached until its owner unsubscribes. Several raise methods
 * drop the call when their object argument is null, and MapUpdated also checks game-manager state
 * before raising.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Deriving from MonoBehaviour lets the class sit on a GameObject, but every member is static, so
/// subscribing and raising never need an instance or a scene reference.
/// </summary>
public class EventManager : MonoBehaviour
{
    [Serializable] public delegate void Event();
    // touch
    public static event SingleDelEvent<GameObject> OnObjectClicked;
    public static event SingleDelEvent<GameObject> OnTileClicked;
    public static event SingleDelEvent<GameObject> OnTowerClicked;
    /// <summary>
    /// Unlike the other click events this one carries an extra bool, which HQClicked fills with
    /// false when the caller omits it.
    /// </summary>
    public static event DubbleDelEvent<GameObject, bool> OnHQClicked;
    public static event SingleDelEvent<GameObject> OnEnemyClicked;
    public static event SingleDelEvent<GameObject> OnWallClicked;
    public static event SingleDelEvent<GameObject> OnPropClicked;
    public static event SingleEvent OnNullClicked;
    public static event SingleDelEvent<GameObject> OnFlagShipClicked;
    /// <summary>
    /// Handlers receive the two raw Touch structs and must work out the pinch distance or delta
    /// themselves.
    /// </summary>
    public static event DubbleDelEvent<Touch, Touch> OnMapPinch;
    public static event DubbleDelEvent<Vector3, Vector3> OnMapDrag;
    public static event SingleDelEvent<Vector3> OnMapTouch;
    public static event SingleDelEvent<Vector3> OnMapRelease;

    // Ui
    public static event SingleDelEvent<MenuType> OnOpenMenu;
    /// <summary>
    /// Each menu action comes in two forms: one keyed by MenuType and one keyed by a string name. A
    /// handler subscribed to only one form never sees calls made through the other.
    /// </summary>
    public static event SingleDelEvent<string> OnOpenMenuString;
    public static event SingleDelEvent<MenuType> OnCloseMenu;
    public static event SingleDelEvent<string> OnCloseMenuString;
    public static event SingleDelEvent<bool> OnIsGamePaused;
    public static event SingleDelEvent<bool> OnNextWaveButtonActive;
    public static event SingleEvent OnShowIAPScreen;
    public static event SingleDelEvent<bool> OnShowTileStatus;

    // Enemy

    public static event SingleDelEvent<EnemyBasis> OnEnemyDied;
    public static event SingleDelEvent<float> OnCurrencySpent;

    // Cutain
    public static event SingleEvent OnGameStarted;

    // Summory
    public static event TrippleDelEvent<int, float, int> OnGameWon;
    public static event TrippleDelEvent<int, float, int> OnGameDefeat;
    public static event TrippleDelEvent<int, float, int> OnEndlessEnded;
    public static event TrippleDelEvent<int, float, int> OnTutorialEnded;
    public static event TrippleDelEvent<int, float, int> OnTutorialLost;
    public static event TrippleDelEvent<int, float, int> OnDailyWon;
    public static event TrippleDelEvent<int, float, int> OnDailyDefeat;

    // Building
    public static event SingleEvent OnShowGrid;
    public static event SingleEvent OnHideGrid;
    public static event SingleEvent OnMapUpdated;
    public static event SingleEvent OnSpawnerInitialized;

    // Camera
    public static event SingleDelEvent<bool> OnChangeCameraView;
    public static event SingleDelEvent<bool> OnCameraFront;
    public static event SingleDelEvent<bool> OnChangeCameraRotation;

    // Endless Mode
    public static event SingleEvent OnEndlessMode;
    /// <summary>
    /// Same leading three values as the summary events plus a fourth int.
    /// </summary>
    public static event QuadroupleDelEvent<int, float, int, int> OnEndlessPause;

    // Tutorial
    public static event SingleDelEvent<int> OnNextTutorialStep;

    // towers
    public static event SingleDelEvent<TowerType> OnBuildTower;
    public static event SingleDelEvent<TowerBasis> OnNewTower;
    public static event SingleDelEvent<TowerBasis> OnDeleteTower;
    public static event SingleDelEvent<TowerBasis> OnWallDestroyed;
    public static event SingleEvent OnSpawnHQ;
    public static event SingleDelEvent<HQTower> OnHQSpawned;
    public static event SingleDelEvent<TowerBasis> OnSellTower;
    public static event SingleDelEvent<TowerBasis> OnUpgradeTower;
    public static event SingleEvent OnBuildFreeTower;
    public static event SingleEvent OnAbilityDocksTower;
    public static event SingleDelEvent<bool> OnStopPlacingTower;

    // Ability
    public static event SingleDelEvent<Ability> OnActivateAbility;
    /// <summary>
    /// The target list is a reference type and is handed to every handler as the same object. If
    /// one handler adds to or clears it, later handlers and the caller see that change.
    /// </summary>
    public static event QuadroupleDelEvent<Ability, Vector3, Vector3, List<GameObject>> OnAbilityUsed;
    public static event SingleDelEvent<Ability> OnGetAbilityRange;
    public static event SingleDelEvent<float> OnSetAbilityRange;
    public static event SingleDelEvent<bool> OnSupportsShipsAvalibe;

    // gamemanager
    public static event SingleDelEvent<TDGameManager> OnGameManagerLoaded;

    // TransferScreen
    public static event SingleEvent OnTransferScreenReady;
    public static event SingleDelEvent<bool> OnGameLevelsLoaded;
    public static event SingleEvent OnTransferScreenIsFinished;
    public static event SingleEvent OnTransferScreenRestart;
    public static event SingleEvent OnRestartLevel;
    public static event SingleEvent OnInGameCurrencyChanged;
    public static event SingleEvent OnIAPCurrencyChanged;
    
    /// <summary>
    /// Each raise method invokes its event directly, so at least one handler must be subscribed
    /// first; with none the event is null and the call throws NullReferenceException. The exceptions
    /// are TransferScreenReady, ShowIAPScreen, IAPCurrencyChanged, NullClicked, and GameWon and
    /// GameDefeat (the test level has no end screen), raised while nothing may listen: they invoke
    /// only when a handler is subscribed. Handlers run
    /// synchronously in subscription order, and an exception in one skips the rest and propagates
    /// to the caller.
    /// </summary>
    public static void ObjectClicked(GameObject obj)
    {
        // Unity overloads == for UnityEngine.Object, so a GameObject that has been destroyed also
        // compares equal to null here. A click on a destroyed object is silently dropped, and
        // handlers can rely on a live object.
        if (obj != null)
        {
            OnObjectClicked(obj);
        }
    }

    public static void TileClicked(GameObject obj)
    {
        if (obj != null)
        {
            OnTileClicked(obj);
        }
    }

    public static void TowerClicked(GameObject obj)
    {
        if (obj != null)
        {
            OnTowerClicked(obj);
        }
    }

    public static void HQClicked(GameObject obj, bool value = false)
    {
        if (obj != null)
        {
            OnHQClicked(obj, value);
        }
    }

    public static void EnemyClicked(GameObject obj)
    {
        if (obj != null)
        {
            OnEnemyClicked(obj);
        }
    }

    public static void WallClicked(GameObject obj)
    {
        if (obj != null)
        {
            OnWallClicked(obj);
        }
    }

    public static void PropClicked(GameObject obj)
    {
        if (obj != null)
        {
            OnPropClicked(obj);
        }
    }

    public static void NullClicked()
    {
        // The only click raise without an argument. With no listener the ?.Invoke makes it a
        // no-op.
        OnNullClicked?.Invoke();
    }

    public static void FlagShipClicked(GameObject obj)
    {
        if (obj != null)
        {
            OnFlagShipClicked(obj);
        }
    }

    public static void MapPinch(Touch value1, Touch Value2)
    {
        // Touch and Vector3 are structs and can never be null, so the map input raises have no
        // argument guard.
        OnMapPinch(value1, Value2);
    }

    public static void MapDrag(Vector3 value1, Vector3 Value2)
    {
        OnMapDrag(value1, Value2);
    }

    public static void MapTouch(Vector3 value)
    {
        OnMapTouch(value);
    }

    public static void MapRelease(Vector3 value)
    {
        OnMapRelease(value);
    }

    // Ui
    public static void OpenMenu(MenuType value)
    {
        OnOpenMenu(value);
    }
    public static void OpenMenuString(string value)
    {
        OnOpenMenuString(value);
    }
    public static void CloseMenu(MenuType value)
    {
        OnCloseMenu(value);
    }
    public static void CloseMenuString(string value)
    {
        OnCloseMenuString(value);
    }
    /// <summary>
    /// The bool is passed through as given, so the same event both announces pausing with true and
    /// resuming with false.
    /// </summary>
    public static void IsGamePaused(bool value)
    {
        OnIsGamePaused(value);
    }

    public static void NextWaveButtonActive(bool value)
    {
        OnNextWaveButtonActive(value);
    }

    public static void ShowIAPScreen()
    {
        OnShowIAPScreen?.Invoke();
    }

    public static void ShowTileStatus(bool value)
    {
        OnShowTileStatus(value);
    }

    public static void EnemyDied(EnemyBasis value)
    {
        // A null enemy is dropped without raising, so death handlers never need their own null
        // check.
        if (value != null)
        {
            OnEnemyDied(value);
        }
    }

    public static void CurrencySpent(float value)
    {
        OnCurrencySpent(value);
    }

    // Cutain
    public static void GameStarted()
    {
        OnGameStarted();
    }

    // Summory
    public static void GameWon(int value, float value2, int value3)
    {
        OnGameWon?.Invoke(value, value2, value3);
    }
    public static void GameDefeat(int value, float value2, int value3)
    {
        OnGameDefeat?.Invoke(value, value2, value3);
    }
    public static void EndlessEnded(int value, float value2, int value3)
    {
        // The three summary values are forwarded untouched, as in every summary raise.
        OnEndlessEnded(value, value2, value3);
    }

    public static void TutorialEnded(int value, float value2, int value3)
    {
        OnTutorialEnded(value, value2, value3);
    }

    public static void TutorialLost(int value, float value2, int value3)
    {
        OnTutorialLost(value, value2, value3);
    }

    public static void DailyWon(int value, float value2, int value3)
    {
        OnDailyWon(value, value2, value3);
    }
    public static void DailyDefeat(int value, float value2, int value3)
    {
        OnDailyDefeat(value, value2, value3);
    }

    // Building
    public static void ShowGrid()
    {
        OnShowGrid();
    }
    public static void HideGrid()
    {
        OnHideGrid();
    }

    public static void MapUpdated()
    {
        // The manager check comes first, so CurrentEnemies is never read through a null instance.
        // If the two tests were swapped, a call made before TDGameManager exists would throw.
        if (TDGameManager.instance != null)
        {
            // The event fires only while at least one enemy is present. For example, a map change
            // made with CurrentEnemies.Count equal to 0 raises nothing, and no handler is told
            // about it later.
            if  (TDGameManager.instance.CurrentEnemies.Count > 0)
            {
                OnMapUpdated();
            }
        }
    }

    public static void SpawnerInitialized()
    {
        OnSpawnerInitialized();
    }

    // Camera
    public static void ChangeCameraView(bool value = false)
    {
        // Both camera toggles default to false when called with no argument.
        OnChangeCameraView(value);
    }
    public static void CameraFront(bool value)
    {
        OnCameraFront(value);
    }
    public static void ChangeCameraRotation(bool value = false)
    {
        OnChangeCameraRotation(value);
    }

    // Endless Mode
    public static void EndlessMode()
    {
        // Carries no data, so handlers must read any endless-mode settings from elsewhere.
        OnEndlessMode();
    }

    public static void EndlessPause(int value, float value2, int value3, int value4)
    {
        OnEndlessPause(value, value2, value3, value4);
    }

    // Tutorial
    public static void NextTutorialStep(int value)
    {
        OnNextTutorialStep(value);
    }

    // towers
    public static void BuildTower(TowerType value)
    {
        OnBuildTower(value);
    }
    public static void NewTower(TowerBasis value)
    {
        // The tower-lifecycle raises share the same guard: a null TowerBasis is dropped instead of
        // being broadcast.
        if (value != null)
        {
            OnNewTower(value);
        }
    }
    public static void DeleteTower(TowerBasis value)
    {
        if (value != null)
        {
            OnDeleteTower(value);
        }
    }

    public static void WallDestroyed(TowerBasis value)
    {
        // Walls are reported through the TowerBasis type, so wall and tower handlers receive the
        // same base type.
        if (value != null)
        {
            OnWallDestroyed(value);
        }
    }

    public static void SpawnHQ()
    {
        OnSpawnHQ();
    }

    public static void HQSpawned(HQTower value)
    {
        // Typed as HQTower rather than TowerBasis, which lets handlers use HQ-specific members
        // without a cast.
        if (value != null)
        {
            OnHQSpawned(value);
        }
    }
    public static void SellTower(TowerBasis value)
    {
        if (value != null)
        {
            OnSellTower(value);
        }
    }

    public static void UpgradeTower(TowerBasis value)
    {
        if (value != null)
        {
            OnUpgradeTower(value);
        }
    }
    public static void BuildFreeTower()
    {
        OnBuildFreeTower();
    }

    public static void AbilityDocksTower()
    {
        OnAbilityDocksTower();
    }

    public static void StopPlacingTower(bool value)
    {
        OnStopPlacingTower(value);
    }
    // Ability
    public static void ActivateAbility(Ability value)
    {
        // No null guard here, so a null Ability reaches every handler as is.
        OnActivateAbility(value);
    }

    public static void AbilityUsed(Ability value, Vector3 start, Vector3 end, List<GameObject> targets)
    {
        // The target list is also passed without a check, so a null list reaches handlers
        // unchanged.
        OnAbilityUsed(value, start, end, targets);
    }

    /// <summary>
    /// Passes the Ability itself and returns nothing. A handler that works out the range reports it
    /// through SetAbilityRange.
    /// </summary>
    public static void GetAbilityRange(Ability value)
    {
        OnGetAbilityRange(value);
    }
    public static void SetAbilityRange(float value)
    {
        OnSetAbilityRange(value);
    }

    public static void SupportsShipsAvalibe(bool value)
    {
        OnSupportsShipsAvalibe(value);
    }

    public static void GameManagerLoaded(TDGameManager value)
    {
        // The manager is broadcast only when present, so listeners that cache it can store it
        // without a null check.
        if (value != null)
        {
            OnGameManagerLoaded(value);
        }
    }

    public static void TransferScreenReady()
    {
        // Null-safe, unlike the other transfer-screen raises below it.
        OnTransferScreenReady?.Invoke();
    }

    public static void GameLevelsLoaded(bool value = false)
    {
        // Defaults to false when called with no argument.
        OnGameLevelsLoaded(value);
    }

    public static void TransferScreenIsFinished()
    {
        OnTransferScreenIsFinished();
    }
    public static void TransferScreenRestart()
    {
        OnTransferScreenRestart();
    }

    public static void RestartLevel()
    {
        OnRestartLevel();
    }

    public static void InGameCurrencyChanged()
    {
        // In-game and IAP currency changes are separate events. A handler that shows both totals
        // has to subscribe to each, and only the IAP raise tolerates having no listener.
        OnInGameCurrencyChanged();
    }

    public static void IAPCurrencyChanged()
    {
        // Carries no amount, so listeners must read the new balance from wherever it is stored.
        OnIAPCurrencyChanged?.Invoke();
    }

}
