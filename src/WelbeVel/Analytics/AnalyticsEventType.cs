/*
 * Kinds of analytics event; None is zero, so an unset field reads as None.
 */
namespace WelbeVel.Analytics
{
    public enum AnalyticsEventType
    {
        None,
        LevelUp,
        EarnCurrency,
        SpendCurrency,
        RewardVideo,
        TutorialBegin,
        TutorialComplete,
        DailySpin,
        NewGame,
        ContinueGame,
        PresentOffer,
        TutorialSkip
    }
}
