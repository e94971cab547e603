/*
 * Serializable UnityEvent<bool> type that PoolBase raises with the newly set debug flag.
 */
using UnityEngine.Events;

namespace WelbeVel.Pool.Api
{
    [System.Serializable] public class OnDebugStateChangedEvent : UnityEvent<bool> {}
}
