/*
 * Contract for a pooled item: object, transform, alive flag, pool link and state calls.
 */
using UnityEngine;

namespace WelbeVel.Pool.Api
{
    public interface IPoolableItem
    {
        GameObject GameObject { get; }
        Transform Transform { get; }
        bool IsAlive { get; }

        void SetAutomaticState(bool state, IPool pool);
        void ResetState();
        void Enable();
        void Disable();
    }
}
