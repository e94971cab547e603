// Stand-in for UnityEngine.Analytics (the engine's analytics service) and UnityEngine.Rendering:
// analytics calls are printed; rendering settings are held.
using UnityEngine;

namespace UnityEngine.Analytics
{
    public enum Gender { Male, Female, Unknown }
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency) { Debug.Log("Analytics: transaction " + productId + " " + amount + " " + currency); return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserGender(Gender gender) { Debug.Log("Analytics: gender " + gender); return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserBirthYear(int year) { Debug.Log("Analytics: birth year " + year); return AnalyticsResult.Ok; }
    }
}

namespace UnityEngine.Rendering
{
    // The scripts name this namespace in their usings.
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour { }
}
