namespace WelbeVel.SpinTheWheel
{
    /// <summary>
    /// The premium wheel: its spins come only from a purchase, never from the day.
    /// </summary>
    public class PaidSpin : DailySpin
    {
        protected override void LoadSpin()
        {
            _spinCount = ZPlayerPrefs.GetInt(SaveKey + "Count");
        }
    }
}
