/*
 * Shared enumerations for game state, menus, missions, tiles, towers, projectiles, sounds and
 * tutorials. All but MenuType are marked Serializable. Unity stores enum fields by their
 * underlying integer. Inserting or reordering members therefore shifts the meaning of values
 * already saved in scenes and prefabs.
 */
using System;

[Serializable]
public enum Ability
{
    /// <summary>
    /// None comes first, so it has value 0, which is the default of an unset field. The same holds
    /// for every other enum here that starts with None.
    /// </summary>
    None,
    Artillery,
    Mines,
    SupportShips,
    ShipAbility
}

[Serializable]
public enum ChallengesTypes
{
    /// <summary>
    /// This enum has no None member, so an unset field defaults to KillChallenge.
    /// </summary>
    KillChallenge,
    MissionChallenge,
    PlayNumberOfMissionsChallenge,
    UpgradeChallangeMenu,
    UpgradeChallengeInGame
}

[Serializable]
public enum CurrentMenu
{
    Map,
    Shop,
    FlagShip,
    TowerUpgrades,
    Tutorial,
    Options,
    DailySpin,
    Play
}

[Serializable]
public enum DailyMissionStatus
{
    /// <summary>
    /// An unset status field defaults to Open.
    /// </summary>
    Open,
    Closed,
    ClosedAd,
    Selected
}

[Serializable]
public enum EndScreenBackground
{
    neutral,
    victory,
    defeat
}

[Serializable]
public enum EnemyType
{
    Light,
    Normal,
    Heavy
}

[Serializable]
public enum FX
{
    SmallExplotion,
    BigExplotion
}

[Serializable]
public enum GameEndStatus
{
    Win,
    Lose,
    EndlessPause,
    EndlessEnd,
    TutorialEnd,
    TutorialLose,
    DailyWin,
    DailyDefeat,
}

[Serializable]
public enum GameStatus
{
    None,
    BuildingFase,
    GameFase,
    GameFinishedFase
}

[Serializable]
public enum HQAbility
{
    None,
    AirStrike,
    Repair,
    Turret
}

[Serializable]
public enum HQShip
{
    Hiryu,
    Enterprise,
    Lexington
}

[Serializable]
public enum LoadType
{
    None,
    StartMenu,
    MainMenu,
    Levels,
    ReloadCurrentLevel,
    NextLevel,
    Endless,
    Tutorial

}

public enum MenuType
{
    None,
    Start,
    MainMenu,
    Load,
    Options,
    Credits,
    InGameMenu,
    TowerBuildMenu,
    TowerUpgradeMenu
}

[Serializable]
public enum MissonInfoScreenState
{
    Closed,
    Open
}

[Serializable]
public enum ObjectType
{
    None,
    Tower,
    Enemy,
    HQ,
    DocksSoldier,
    AbilityUnit,
    FlagShip,
}

[Serializable]
public enum ProjectileType
{
    None,
    Artillery,
    Melee,
    Bullets,
    Rocket,
    MortarFireBall,
    RocketFX,
    MisFX,
    FireFX
}

[Serializable]
public enum RowDirection
{
    None,
    Up,
    Down,
    Left,
    Right
}

[Serializable]
public enum SoundType
{
    Music,
    FX,
    UI,
    Voice
}

[Serializable]
public enum SpecialLocation
{
    Endless,
    DailyMissions,
    /// <summary>
    /// Mystery is an alias with the same value 0 as Endless. The two compare equal and cannot be
    /// told apart at run time.
    /// </summary>
    Mystery = Endless
}

[Serializable]
public enum StatToShow
{
    Damage,
    Range,
    Health,
    Armor,
    FireRate
}

[Serializable]
public enum TileStatus
{
    Free,
    Used,
    Border,
    HQ,
    SpawnPos,
    NotUsable
}

[Serializable]
public enum TileType
{
    Water, Decorative, Tower, Wall, EnemySpawn, PlayerHQ, Border, NotUsable
}

[Serializable]
public enum TowerType
{
    None,
    Wall,
    Docks,
    GunTower,
    RocketTower,
    ArtilleryTower,
    PlayerHQ
}

[Serializable]
public enum TutContinue
{
    RequiresActionToContinue,
    ContinueButton,
    ContinueByButtonUI,
    CodeInUpdate
}

[Serializable]
public enum TutorialType
{
    None,
    InfoBox,
    Narrator
}
