/*
 * Serializable parameterless UnityEvent type that PoolBase raises once instantiation finishes.
 */
using UnityEngine.Events;

namespace WelbeVel.Pool.Api
{
    [System.Serializable] public class OnInstantiatedEvent : UnityEvent {};
}
