/*
 * Abstract pool base that owns the pool's UnityEvents, a debug flag that gates console logging,
 * and a fallback for a missing prefab, leaving storage, Pop, Push and Clean to subclasses.
 * Subclasses raise events through the protected Instantiated, Cleaned, Popped, Pushed and
 * DebugStateChanged hooks, each of which skips an unassigned event. Destroying the component runs
 * Clean.
 */
using UnityEngine;
using WelbeVel.Pool.Api;

namespace WelbeVel.Pool.Impl
{
    public abstract class PoolBase : MonoBehaviour, IPool
    {
        // Events
        public OnInstantiatedEvent OnInstantiatedEvent;
        public OnCleanedEvent OnCleanedEvent;
        public OnPoppedEvent OnPoppedEvent;
        public OnPushedEvent OnPushedEvent;
        public OnDebugStateChangedEvent OnDebugStateChangedEvent;

        // State handling
        protected bool _isDebugging;

        /**
         * Accessors for components, that hold states, child elements, etc
        **/

        public abstract int Count { get; }
        public abstract int AliveCount { get; }

        /**
         * Methodes (How to deal) / Contractions
        **/
        
        public void SetDebug(bool debugState)
        {
            // Setup debug flag
            _isDebugging = debugState;

            // Call event
            DebugStateChanged(_isDebugging);
        }

        public abstract void Instantiation(IPoolableItem prefab, int capacity, bool resizable);
        public abstract void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool debugState);
        public abstract void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool usePoolAsParent, bool debugState);

        public abstract IPoolableItem Pop();
        public abstract IPoolableItem Pop(bool handleAutomatic);
        /// <summary>
        /// The position overloads return null unless overridden, so a subclass that keeps these
        /// defaults gives position callers no item.
        /// </summary>
        public virtual  IPoolableItem Pop(Vector3 position) { return null; }
        public virtual  IPoolableItem Pop(Vector3 position, bool handleAutomatic) { return null; }
        public virtual  IPoolableItem Pop(Vector3 position, Quaternion rotation) { return null; }
        public virtual  IPoolableItem Pop(Vector3 position, Quaternion rotation, bool handleAutomatic) { return null; }

        public abstract void Push(IPoolableItem item);

        /**
         * Internal logic, not for developer usage
        **/

        protected void DebugLog(string message)
        {
            // The color and b tags are Unity console rich text; nothing is logged while debugging
            // is off.
            if (_isDebugging) { Debug.Log("<color=green>" + this + "</color> - <b>" + message + "</b>"); }
        }

        /// <summary>
        /// Makes a new, unparented, active GameObject carrying a PoolableItem; ComponentPool uses
        /// it both when no prefab is set and when an empty fixed-size pool cannot grow.
        /// </summary>
        protected IPoolableItem HandleNullPrefab()
        {
            return new GameObject().AddComponent<PoolableItem>();
        }

        protected abstract IPoolableItem ReturnNewItem();
        protected abstract void Clean();

        /// <summary>
        /// Clears the queued items when the component is destroyed; a subclass that overrides
        /// OnDestroy must call base to keep this.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Clean();
        }

        /**
         * Event calling
        **/

        protected virtual void Instantiated() { if (OnInstantiatedEvent != null) { OnInstantiatedEvent.Invoke(); } }
        protected virtual void Cleaned() { if (OnCleanedEvent != null) { OnCleanedEvent.Invoke(); } }
        protected virtual void Popped(IPoolableItem poolableItem) { if (OnPoppedEvent != null) { OnPoppedEvent.Invoke(poolableItem); } }
        protected virtual void Pushed(IPoolableItem poolableItem) { if (OnPushedEvent != null) { OnPushedEvent.Invoke(poolableItem); } }
        protected virtual void DebugStateChanged(bool state) { if (OnDebugStateChangedEvent != null) { OnDebugStateChangedEvent.Invoke(state); } }
    }
}
