using System;

/// <summary>
/// UI buttons pass these by number to PlayUISound.
/// </summary>
[Serializable]
public enum UISounds
{
    Click,
    Back,
    Confirm,
    Error
}
