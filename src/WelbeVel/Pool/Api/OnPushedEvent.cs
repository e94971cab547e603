/*
 * Serializable UnityEvent type carrying the item just returned to a pool.
 */
using UnityEngine.Events;

namespace WelbeVel.Pool.Api
{
    [System.Serializable] public class OnPushedEvent : UnityEvent<IPoolableItem> {}
}
