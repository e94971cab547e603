/// <summary>
/// Enumerations for input modes, flagship choice, click kinds, trigger owners and camera positions.
/// They hold no behaviour.
/// </summary>
public enum InputAssignment
{
    None,
    MovingCamera,
    BuildingTowers,
    UpgradingTowers,
    TowerSpecial,
    Reset,
    Ability
}

public enum SelectedFlagship { None, Submarine, AirShip, PirateShip }

public enum ClickType { None, SingleClick, DubbleClick, LongClick, LeftRightClick }

public enum ChildIsTriggerOf { HQ, SupportShipsAbility , FlagShip, Ability}

public enum CameraPos{ ActionMiddle, ActionLeft, ActionRight, BuildView }
