/*
 * Moves one pooled UI icon along a bent path toward a world-space target and, on reaching it,
 * passes its amount to FeedBackInfo.Credit. init arms movement and picks a random control point,
 * then Update steps the icon with moveCurve until it is within 0.1 units in x and y. On arrival it
 * fires the arrive handlers, credits, detaches handlers and calls Ready. Handlers come in through
 * addCallbacks and are also kept in the _Save fields, so removeCallbacks can strip exactly what
 * was added before the object is reused.
 */
using System;
using UnityEngine;
using WelbeVel.Pool.Impl;

/// <summary>
/// Pooled icon that curves toward a target each frame and credits cash or gold on arrival.
/// </summary>
public class FeedBackObject : PoolableItem
{
    private Vector3 _endPosition;
    private Vector3 _curvePosition;
    /// <summary>
    /// Intermediate point each frame: the icon's position nudged toward the control point.
    /// </summary>
    private Vector3 _curveMovePosition;
    private Vector3 _tempStartPosition;
    /// <summary>
    /// Gate for Update; init sets it and arrival clears it, so an idle pooled icon does nothing per
    /// frame.
    /// </summary>
    private bool _move;
    private FeedBackInfo.FeedBackType _currencyType;
    private int _speed;
    private ulong _amount;
    private RectTransform rectTransform;

    private Action OnDeploy;
    private Action<GameObject> OnTravel;
    private Action<FeedBackObject> OnArrive;
    /// <summary>
    /// Copies of every handler added, used only to subtract them again in removeCallbacks.
    /// </summary>
    private Action _SaveOnDeploy;
    private Action<GameObject> _SaveOnTravel;
    private Action<FeedBackObject> _SaveOnArrive;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        if (_move)
        {
            // The curve weight of 100 slows the pull toward the control point; at speed 800 that
            // step is 8 units per second.
            moveCurve(_speed, 100);
            
            Debug.DrawLine(transform.position, _endPosition, Color.green);

            // Vector2.Distance ignores z, so only x and y need to match.
            if(Vector2.Distance(rectTransform.position, _endPosition) < 0.1f)
            {
                if (OnArrive != null)
                {
                    OnArrive.Invoke(this);
                }
                addCurrency();
                _move = false;
                // Handlers are cleared before Ready so a later reuse of this icon does not fire
                // this claim's handlers.
                removeCallbacks();
                Ready();
            }

            // On the arrival frame removeCallbacks has already taken out every handler
            // addCallbacks added, so this does not fire then.
            if (OnTravel != null)
            {
                OnTravel.Invoke(gameObject);
            }
        }
    }
    
    public void init(Vector3 posToMoveTo, FeedBackInfo.FeedBackType currencyData, int speed, ulong amount, int curveOffsetX, int curveOffsetY) {
        _move = true;
        _endPosition = posToMoveTo;
        _currencyType = currencyData;
        _speed = speed;
        _amount = amount;
        _tempStartPosition = transform.position;
        // Uses the position at call time, so the icon must be placed before init.
        _curvePosition = calculateCurvePosition(rectTransform.position, posToMoveTo, curveOffsetX, curveOffsetY);
    }

    public void addCallbacks(Action deploy, Action<GameObject> travel, Action<FeedBackObject> arrive)
    {
        if(deploy != null)
        {
            OnDeploy += deploy;
            _SaveOnDeploy += deploy;
        }
        
        if(travel != null)
        {
            OnTravel += travel;
            _SaveOnTravel += travel;
        }

        if(arrive != null)
        {
            OnArrive += arrive;
            _SaveOnArrive += arrive;
        }

        // OnDeploy fires on every addCallbacks call, even when only travel or arrive handlers were
        // given.
        if(OnDeploy != null)
        {
            OnDeploy();
        }
    }

    private void removeCallbacks()
    {
        // Both fields grew with the same handlers in the same order, so subtracting the saved
        // multicast leaves the live delegates null.
        OnDeploy -= _SaveOnDeploy;
        OnTravel -= _SaveOnTravel;
        OnArrive -= _SaveOnArrive;

        _SaveOnDeploy = null;
        _SaveOnTravel = null;
        _SaveOnArrive = null;
    }
    
    private void addCurrency()
    {
        // The per-icon amount narrows from ulong to int here.
        FeedBackInfo.Credit(_currencyType, (int)_amount);
    }
    
    private Vector3 calculateCurvePosition(Vector3 start, Vector3 end, float xOffset, float yOffset, float randomOffset = 0.5f)
    {
        // Example: start y 100, end y 500 and yOffset 3 give a control y near 300 − 3 = 297
        // (±0.5), and xOffset 5 gives x near start.x + 5.
        if(start.y < end.y)
        {
            float mY = start.y + (end.y - start.y) / 2;
            float nY = UnityEngine.Random.Range(mY - randomOffset, mY + randomOffset) - yOffset;
            float nX = UnityEngine.Random.Range(xOffset - randomOffset, xOffset + randomOffset) + start.x;

            return new Vector3(nX, nY, 0);
        }
        else if(start.y >= end.y)
        {
            float mY = end.y + (start.y - end.y) / 2;
            float nY = UnityEngine.Random.Range(mY - randomOffset, mY + randomOffset) + yOffset;
            // This branch takes its x shift from getRandomLeftCurve, 2 ± randomOffset, rather than
            // from xOffset.
            float nX = getRandomLeftCurve(randomOffset) + start.x;

            return new Vector3(nX, nY, 0);
        }
        else
            return Vector3.zero;
    }
    
    private void moveCurve(float speed, int curveWeight)
    {
        _curveMovePosition = Vector3.MoveTowards(rectTransform.position, _curvePosition, speed/curveWeight * Time.deltaTime);
        // The control point itself slides toward the target at full speed, so the bend flattens as
        // the icon closes in.
        _curvePosition = Vector3.MoveTowards(_curvePosition, _endPosition, _speed * Time.deltaTime);
        // Final step from the nudged point toward the moving control point, so the icon trails it
        // along a curve.
        rectTransform.position = Vector3.MoveTowards(_curveMovePosition, _curvePosition, _speed * Time.deltaTime);
    }
    
    private float getRandomLeftCurve(float randomOffset)
    {
        return UnityEngine.Random.Range(2 - randomOffset, 2 + randomOffset);
    }

    private float getRandomRightCurve(float randomOffset)
    {
        return -getRandomLeftCurve(randomOffset);
    }
}
