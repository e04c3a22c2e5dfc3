/// <summary>
/// Defines the possible modes for the player when in edit mode.
/// </summary>
public enum EditModeState
{ 
    /// <summary>
    /// None is zero, meaning edit mode is not in any of these states.
    /// </summary>
    None = 0,

    Buy,

    Selected,

    Info,

    Building,

    ConfirmSpeedBuilding,

    ConfirmSell,

    SpeedRepair,

    ConfirmSpeedRepair,

    BuildingVip,

    ConfirmSpeedFeverMode
}
