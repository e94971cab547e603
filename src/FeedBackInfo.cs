/*
 * Collects the settings of one burst of currency icons: each set… method stores one value and
 * returns the same object, so a burst is built in one chained expression, and the public fields
 * are then read as they stand. Credit is the static step that changes the shared Account: it adds
 * to one of its two balances and raises the matching EventManager event.
 */
using System;
using UnityEngine;

/// <summary>
/// Settings of one burst of currency icons, set with the chained set… calls.
/// </summary>
public class FeedBackInfo
{
    public enum FeedBackType
    {
        None,
        Gold,
        Cash
    }

    public FeedBackType Type;
    public Vector3 StartPosition;
    public int Speed;
    public ulong Amount;
    public bool CurveLeft;
    public int CurveOffsetX;
    public int CurveOffsetY;
    public float Spread;
    public bool LimitFeedback;
    public int LimitAmount;
    public float TimeBetweenDeploy;
    public Action OnDeploy;
    public Action<GameObject> OnTravel;
    public Action<FeedBackObject> OnArrive;

    public FeedBackInfo setType(FeedBackType type) { Type = type; return this; }
    public FeedBackInfo setStartPosition(Vector3 position) { StartPosition = position; return this; }
    public FeedBackInfo setSpeed(int speed) { Speed = speed; return this; }
    public FeedBackInfo setAmount(ulong amount) { Amount = amount; return this; }
    /// <summary>
    /// No setter clears CurveLeft; it stays false unless this is called.
    /// </summary>
    public FeedBackInfo setCurveLeft() { CurveLeft = true; return this; }
    public FeedBackInfo setCurveOffsetX(int offset) { CurveOffsetX = offset; return this; }
    public FeedBackInfo setCurveOffsetY(int offset) { CurveOffsetY = offset; return this; }
    public FeedBackInfo setSpread(float spread) { Spread = spread; return this; }
    public FeedBackInfo setLimitFeedback(bool limit) { LimitFeedback = limit; return this; }
    public FeedBackInfo setLimitAmount(int amount) { LimitAmount = amount; return this; }
    public FeedBackInfo setTimeBetweenDeploy(float time) { TimeBetweenDeploy = time; return this; }

    /// <summary>
    /// Adds amount to the account: Cash to InGameCurrency, Gold to IAPGameCurrency; None adds nothing.
    /// </summary>
    public static void Credit(FeedBackType type, int amount)
    {
        // For None both branches are skipped, so neither balance changes and no event is raised.
        if (type == FeedBackType.Cash)
        {
            Account.instance.InGameCurrency += amount;
            // The event is raised after the balance is updated, so listeners read the new value.
            EventManager.InGameCurrencyChanged();
        }
        else if (type == FeedBackType.Gold)
        {
            Account.instance.IAPGameCurrency += amount;
            EventManager.IAPCurrencyChanged();
        }
    }
}
