/*
 * Turns a FeedBackInfo request into a timed stream of pooled icons that fly from a start point to
 * a gold or cash UI anchor. The static spawnFeedback goes through the instance stored in Awake, so
 * a FeedBackManager must have woken before any call with a real type. A coroutine pops icons from
 * the ComponentPool at the info's interval and gives each its target, speed and share of the
 * amount through FeedBackObject.init. After the last icon it credits whatever the per-icon split
 * left over. When LimitFeedback caps the icon count, each icon carries Amount / LimitAmount,
 * rounded down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Pool.Impl;

[RequireComponent(typeof(ComponentPool))]
public class FeedBackManager : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake; spawnFeedback dereferences it for Gold and Cash, so it needs a
    /// manager to have woken first.
    /// </summary>
    private static FeedBackManager _instance;
    /// <summary>
    /// Used by the static create helpers; it comes from the ComponentPool that RequireComponent
    /// guarantees on this object.
    /// </summary>
    private static ComponentPool _pool;
    
    [SerializeField] private Transform parent;
    [SerializeField] private GameObject feedbackObject;

    [SerializeField] private Sprite goldSprite;
    [SerializeField] private Sprite cashSprite;
    
    [SerializeField] private RectTransform goldPosition;
    [SerializeField] private RectTransform cashPosition;

    private void Awake()
    {
        _instance = this;
        _pool = GetComponent<ComponentPool>();
        // Hands the prefab's FeedBackObject to the pool before any spawn, so later Pop results can
        // be cast back to FeedBackObject.
        _pool.Instantiation(feedbackObject.GetComponent<FeedBackObject>(), 3, true);
    }


    public static void spawnFeedback(FeedBackInfo info)
    {
        // None returns before touching _instance, so it works even with no manager awake; types
        // other than Gold and Cash start nothing.
        if(info.Type == FeedBackInfo.FeedBackType.None)
            return;
        
        switch (info.Type)
        {
            case FeedBackInfo.FeedBackType.None:
                break;
            case FeedBackInfo.FeedBackType.Gold:
                // The coroutine runs on the instance, so it stops if that GameObject is disabled
                // or destroyed.
                _instance.StartCoroutine(_instance.spawnCurrencyFeedbackTimed(info, _instance.goldPosition, _instance.goldSprite));
                break;
            case FeedBackInfo.FeedBackType.Cash:
                _instance.StartCoroutine(_instance.spawnCurrencyFeedbackTimed(info, _instance.cashPosition, _instance.cashSprite));
                break;
            default:
                break;
        }
    }

    IEnumerator spawnCurrencyFeedbackTimed(FeedBackInfo info, RectTransform endPosition, Sprite feedbackSprite)
    {
        // The target is read once, so every icon aims at where the anchor was when the coroutine
        // started.
        Vector3 destPosition = calculateUIPosition(endPosition);
        int amount = calculateSpawnAmount(info);
        ulong amountPer = calculateAmountPerFeedbackObject(info);

        // Example: Amount 95 and LimitAmount 20 with the limit on give 20 icons worth 4 each; with
        // the limit off, 95 icons worth 1 each.
        for(int i = 0; i < amount; i++)
        {
            Vector3 start = randomizePosition(info.StartPosition, info.Spread);
            GameObject feedbackobject = createCurrencyFeedbackObject(start, parent, feedbackSprite, info);
            
            // After SetParent, local z is forced to 0 so the icon sits in its parent's plane,
            // while x and y stay as placed.
            feedbackobject.GetComponent<RectTransform>().localPosition = new Vector3(feedbackobject.GetComponent<RectTransform>().localPosition.x,  feedbackobject.GetComponent<RectTransform>().localPosition.y , 0);
            
            // Must follow creation: init reads the icon's current position to build its curve, and
            // OnDeploy has already fired inside addCallbacks.
            feedbackobject.GetComponent<FeedBackObject>().init(destPosition, info.Type, info.Speed, amountPer, info.CurveOffsetX, info.CurveOffsetY);
            // The wait follows each icon, so the first leaves at once and the remainder is
            // credited one interval after the last spawn, not when icons arrive.
            yield return new WaitForSeconds(info.TimeBetweenDeploy);
        }

        addLostCurrency(info);
    }

    private static int calculateSpawnAmount(FeedBackInfo info)
    {
        // Amount is cast to int for the check, so an Amount equal to LimitAmount still spawns one
        // icon per unit.
        if(info.LimitFeedback && (int)info.Amount > info.LimitAmount)
        {
            return info.LimitAmount;
        }
        return (int)info.Amount;
    }

    private static ulong calculateAmountPerFeedbackObject(FeedBackInfo info)
    {
        if (info.LimitFeedback && (int)info.Amount > info.LimitAmount)
        {
            // Float division then floor, so 95 / 20 gives 4; addLostCurrency pays the rest.
            return (ulong)(Mathf.Floor((float)info.Amount / info.LimitAmount));
        }
        return 1;
    }

    private static void addLostCurrency(FeedBackInfo info)
    {
        // Same condition as the two calculators, so the remainder is paid only when the split
        // happened.
        if(info.LimitFeedback && (int)info.Amount > info.LimitAmount)
        {
            // Restores what the floor dropped: 20 icons of 4 credit 80, and 95 % 20 adds the other
            // 15.
            FeedBackInfo.Credit(info.Type, (int)(info.Amount % (ulong)info.LimitAmount));
        }
    }
    
    private static Vector3 calculateUIPosition(RectTransform rTransform)
    {
        // World position of the anchor, which is the space FeedBackObject measures its distance in
        // each frame.
        return rTransform.position;
    }

    private static Vector3 randomizePosition(Vector3 position, float offset, bool doZ = false)
    {
        // With Spread 0 both ranges collapse and the icon starts exactly at StartPosition.
        float nX = UnityEngine.Random.Range(position.x - offset, position.x + offset);
        float nY = UnityEngine.Random.Range(position.y - offset, position.y + offset);
        // Z is flattened to 0 unless doZ is set, and the call here leaves it unset.
        float nZ = doZ == false ? 0 : UnityEngine.Random.Range(position.z - offset, position.z + offset);
        return new Vector3(nX, nY, nZ);
    }
    

    private static GameObject createBoosterFeedbackObject(Vector3 _position, Transform _parent, Sprite _sprite, FeedBackInfo _feedbackInfo)
    {
        GameObject obj = (_pool.Pop(_position, Quaternion.identity, handleAutomatic:true) as FeedBackObject).gameObject;
        obj.transform.SetParent(_parent);
        obj.GetComponent<Image>().sprite = _sprite;
        obj.transform.localScale = new Vector3(2,2,1);
        
        obj.GetComponent<FeedBackObject>().addCallbacks(_feedbackInfo.OnDeploy, _feedbackInfo.OnTravel, _feedbackInfo.OnArrive);
        return obj;
    }
    
    private static GameObject createCurrencyFeedbackObject(Vector3 _position, Transform _parent, Sprite _sprite, FeedBackInfo _feedbackInfo)
    {
        // The cast to FeedBackObject relies on the pool having been given that type in Awake.
        GameObject obj = (_pool.Pop(_position, Quaternion.identity, handleAutomatic:true) as FeedBackObject).gameObject;
        obj.transform.SetParent(_parent);
        obj.GetComponent<Image>().sprite = _sprite;
        // Scale is reset on each pop because pooled objects are reused.
        obj.transform.localScale = Vector3.one;
        
        // Besides registering handlers, addCallbacks fires OnDeploy at once, before init starts
        // movement.
        obj.GetComponent<FeedBackObject>().addCallbacks(_feedbackInfo.OnDeploy, _feedbackInfo.OnTravel, _feedbackInfo.OnArrive);
        return obj;
    }
}
