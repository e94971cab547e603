/*
 * Switches a spin screen between a free daily wheel and a paid wheel, either with a two-stage flip
 * animation or, when Back is pressed, by snapping straight back to the free wheel.
 * OnChangeSpinType toggles CurrentMode, enables the matching wheel script, swaps the sign and
 * label, and slides the buy buttons in or out. RotateWheel arms a flip, which Update then drives
 * frame by frame through shared flags and the front and back tweens. While a flip runs, the change
 * and spin buttons are locked, and Update re-enables Spin only once the active wheel has spins
 * left. All tweens run on unscaled time.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.SpinTheWheel;
using WelbeVel.UI;

public class ChangeSpinType : MonoBehaviour
{
    [Header("Wheels")]
    public DailySpin FreeWheelScript;
    public GameObject FreeWheel;

    public PaidSpin IAPWheelScript;
    public GameObject IAPWheel;

    [Header("Buttons and Objects")]
    public UIButton BackBtn;
    public UIButton ChangeWheelBtn;
    public UIButton SpinBtn;
    public GameObject FreeSpinBtn;
    public List<GameObject> IAPBuyButtons = new List<GameObject>();
    public GameObject BuyIAPSpins;
    /// <summary>
    /// The sign shows which wheel is active, while IAPSpinBtnText names the mode that is not
    /// active.
    /// </summary>
    public Sprite DailySpinSign;
    public Sprite IAPSpinSign;
    public Image Sign;
    public Text IAPSpinBtnText;

    [Header("Tween Positions")]
    public Transform TweenStartPos;
    public Transform TweenEndPos;

    /// <summary>
    /// Holds the enum's default value until OnChangeSpinType or ResetWheelOnExit sets it.
    /// </summary>
    WheelMode CurrentMode;
    /// <summary>
    /// Flip state read by Update: FlipWheel marks a flip in progress, frontrotation asks for the
    /// front tween to be started, backrotation asks for the back tween, and nextRotation marks that
    /// the wheels have been swapped and only the back half remains.
    /// </summary>
    private bool FlipWheel = false;
    private bool frontrotation = false;
    private bool backrotation = false;
    private bool nextRotation = false;
    private Tween front, back;
    private GameObject frontWheel;
    private GameObject backWheel;

    /// <summary>
    /// While the first flag is set, Update keeps SpinBtn in step with the active wheel's spin
    /// count; the second says whether the flip allows spinning.
    /// </summary>
    private bool isSpinButtonInteracableUpdate = false;
    private bool isSpinButtonInteracable = true;

    /// <summary>
    /// Fallback labels, replaced by localized text in Awake.
    /// </summary>
    string premiumSpins = "PREMIUM SPINS";
    string dailySpins = "DAILY SPINS";

    public void Awake()
    {
        premiumSpins = I2.Loc.ScriptLocalization.Get("Daily Spins/Premium Spins");
        dailySpins = I2.Loc.ScriptLocalization.Get("Daily Spins/Daily Spins");
        
        IAPSpinBtnText.text = premiumSpins;
        IAPWheelScript.SpinCurve = FreeWheelScript.SpinCurve;

        BackBtn.onClick.AddListener(ResetWheelOnExit);
        // This listener only logs an analytics event.
        ChangeWheelBtn.onClick.AddListener(OnChangeWheelButtonClicked);
        Sign.sprite = DailySpinSign;
    }

    public void OnChangeSpinType(bool rotatewheel = true)
    {
        // RotateWheel runs before CurrentMode is toggled, so it takes the wheel being left as the
        // front wheel and the one being switched to as the back wheel.
        if (rotatewheel)
        {
            RotateWheel();
        }

        if (CurrentMode == WheelMode.IAP)
        {
            CurrentMode = WheelMode.Free;
            IAPWheelScript.enabled = false;
            FreeWheelScript.enabled = true;
            Sign.sprite = DailySpinSign;
            IAPSpinBtnText.text = premiumSpins;
            
            ShowExtraButtons(false);
            FreeWheelScript.ResetAllItemEffects();

            // Without a flip, the wheels and buy buttons are snapped to the free-wheel layout at
            // once instead of waiting on Update and the tweens.
            if (!rotatewheel)
            {
                IAPWheel.SetActive(false);
                FreeWheel.SetActive(true);
                FreeWheel.transform.eulerAngles = Vector3.zero;

                for (int i = 0; i < IAPBuyButtons.Count; i++)
                {
                    IAPBuyButtons[i].transform.position = new Vector3(TweenStartPos.position.x, IAPBuyButtons[i].transform.position.y, IAPBuyButtons[i].transform.position.z);
                }
            }
        }
        else
        {
            CurrentMode = WheelMode.IAP;
            FreeWheelScript.enabled = false;
            IAPWheelScript.enabled = true;
            Sign.sprite = IAPSpinSign;
            IAPSpinBtnText.text = dailySpins;
            ShowExtraButtons(true);
            IAPWheelScript.ResetAllItemEffects();
        }
    }

    public void RotateWheel()
    {
        // Finishing earlier tweens applies their end rotation before a new flip reuses these
        // fields.
        if (front != null) front.Complete();
        if (back != null) back.Complete();

        if (CurrentMode == WheelMode.Free)
        {
            frontWheel = FreeWheel;
            backWheel = IAPWheel;
        }
        else if (CurrentMode == WheelMode.IAP)
        {
            frontWheel = IAPWheel;
            backWheel = FreeWheel;
        }

        // The incoming wheel is turned edge-on at -90 degrees yaw so the back tween can swing it
        // round to 0.
        backWheel.transform.eulerAngles = new Vector3(0, -90f, backWheel.transform.rotation.z);
        // Arms the state machine in Update; the front tween is started on the next Update.
        FlipWheel = true;
        frontrotation = true;
        backrotation = false;
        nextRotation = false;
        // Both buttons stay locked until Update ends the flip; Update keeps the Spin button in step
        // with the new wheel from the next frame on.
        ChangeWheelBtn.Interactable = false;
        isSpinButtonInteracable = false;
        isSpinButtonInteracableUpdate = true;
    }

    public void ShowExtraButtons(bool ShowIAPButtons)
    {
        // Showing the paid buttons moves FreeSpinBtn to the start x, where hidden buy buttons
        // wait; hiding them moves it to 20 units past the end x. Both moves take 1.5 s of unscaled
        // time.
        if (ShowIAPButtons)
        {
            FreeSpinBtn.transform.DOMoveX(TweenStartPos.position.x, 1.5f).SetUpdate(true);
            StartCoroutine(MoveIAPButtons(ShowIAPButtons));
        }
        else
        {
            FreeSpinBtn.transform.DOMoveX(TweenEndPos.position.x + 20f, 1.5f).SetUpdate(true);
            StartCoroutine(MoveIAPButtons(ShowIAPButtons));
        }
    }

    IEnumerator MoveIAPButtons(bool show)
    {
        // Buttons move one at a time, 0.2 s of real time apart, each over 1 s. With three buttons,
        // showing starts buttons 0, 1 and 2 at 0, 0.2 and 0.4 s, and hiding starts 2, 1 and 0 at
        // the same offsets. The first button moves in the same frame, and an empty list does
        // nothing.
        if (show)
        {
            for (int i = 0; i < IAPBuyButtons.Count; i++)
            {
                if (i != 0)
                {
                    yield return new WaitForSecondsRealtime(0.2f);
                }
                IAPBuyButtons[i].transform.DOMoveX(TweenEndPos.position.x, 1f).SetUpdate(true);
            }
        }
        else
        {
            for (int i = IAPBuyButtons.Count - 1; i > -1; i--)
            {
                if (i != IAPBuyButtons.Count - 1)
                {
                    yield return new WaitForSecondsRealtime(0.2f);
                }
                IAPBuyButtons[i].transform.DOMoveX(TweenStartPos.position.x, 1f).SetUpdate(true);
            }
        }
    }


    public void Update()
    {
        // Example: after a flip ends, if the active wheel has 3 spins and Spin is disabled, it is
        // enabled and syncing stops. With 0 spins it stays disabled and syncing goes on each
        // frame, so it is enabled as soon as a spin becomes available.
        if (isSpinButtonInteracableUpdate)
        {
            if ((CurrentMode == WheelMode.Free && FreeWheelScript.SpinCount > 0) ||
            (CurrentMode == WheelMode.IAP && IAPWheelScript.SpinCount > 0))
            {
                if (isSpinButtonInteracable && !SpinBtn.Interactable)
                {
                    SpinBtn.Interactable = true;
                    isSpinButtonInteracableUpdate = false;
                }
                else if (!isSpinButtonInteracable && SpinBtn.Interactable)
                {
                    SpinBtn.Interactable = false;
                }
            }
            else
            {
                SpinBtn.Interactable = false;
            }
        }

        // A flip runs in four steps across frames: start the front tween to -90 degrees; when it
        // stops playing, hide the front wheel and show the back one; start the back tween to 0;
        // when that stops, end the flip and unlock the buttons. Each half lasts 0.75 s.
        if (FlipWheel)
        {
            if (frontrotation)
            {
                front = frontWheel.transform.DORotate(new Vector3(0, -90, frontWheel.transform.rotation.z), 0.75f).SetUpdate(true);
                frontrotation = false;
            }

            if (!backrotation && !nextRotation && !front.IsPlaying())
            {
                backrotation = true;
                nextRotation = true;
                frontWheel.SetActive(false);
                backWheel.SetActive(true);
            }

            if (backrotation)
            {
                back = backWheel.transform.DORotate(new Vector3(0, 0, backWheel.transform.rotation.z), 0.75f).SetUpdate(true);
                backrotation = false;
            }

            if (!frontrotation && !backrotation && nextRotation && back != null && !back.IsPlaying())
            {
                FlipWheel = false;
                ChangeWheelBtn.Interactable = true;
                isSpinButtonInteracable = true;
            }
        }

    }

    public void ResetWheelOnExit()
    {
        // A flip still running is stopped, and the buttons it locked are given back.
        if (FlipWheel)
        {
            FlipWheel = false;
            front.Kill();
            back.Kill();
            ChangeWheelBtn.Interactable = true;
            isSpinButtonInteracable = true;
        }
        // Forcing IAP makes OnChangeSpinType take the free branch, so leaving always ends on the
        // daily wheel, snapped with no flip, whichever mode was showing.
        CurrentMode = WheelMode.IAP;
        OnChangeSpinType(false);
    }

    public void OnChangeWheelButtonClicked()
    {
        // Events are sent only outside the editor. The label names the mode that is current when
        // this listener runs.
        if (!Application.isEditor)
        {
            if (CurrentMode == WheelMode.IAP)
            {
                AnalyticsManager.CreateEvent("SpinWheel Changed", " Premium spins");
            }
            else
            {
                AnalyticsManager.CreateEvent("SpinWheel Changed", " Daily Spins");
            }
        }
    }
}
