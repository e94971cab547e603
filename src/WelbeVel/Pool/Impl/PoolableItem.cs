/*
 * Pooled object that tracks its own enabled flag and, when popped in automatic mode, remembers its
 * pool so that calling Ready sends it back there. Enable and Disable switch the GameObject on and
 * off; Ready clears the enabled flag, pushes the item back if automatic, then raises OnReady.
 */
using System;
using UnityEngine;
using WelbeVel.Pool.Api;

namespace WelbeVel.Pool.Impl
{
    public class PoolableItem : MonoBehaviour, IPoolableItem
    {
        // State handling
        protected IPool _pool;
        protected bool _isAutomatic;
        protected bool _isEnabled;
        protected bool _isAlive;

        // Ready callback
        public event Action OnReady;

        /**
         * Accessors for components, that hold states, child elements, etc
        **/

        public GameObject GameObject { get { return gameObject; } }
        public Transform Transform { get { return transform; } }
        public bool IsAlive { get { return _isAlive; } }
        public IPool Pool { get { return _pool; } }
        public bool IsAutomatic { get { return _isAutomatic; } }
        public bool IsEnabled { get { return _isEnabled; } }

        /**
         * Methodes (How to deal) / Contractions
        **/

        public virtual void SetAutomaticState(bool state, IPool pool)
        {
            _isAutomatic = state;
            _pool = pool;
        }

        /// <summary>
        /// ComponentPool.Push calls this, so an automatic return lasts for one pop: the next Ready
        /// finds no pool unless the item was popped with handleAutomatic again.
        /// </summary>
        public virtual void ResetState()
        {
            _pool = null;
        }

        public virtual void Enable()
        {
            gameObject.SetActive(true);
            _isEnabled = true;
        }

        public virtual void Disable()
        {
            gameObject.SetActive(false);
        }

        public virtual void Ready()
        {
            _isEnabled = false;

            if (_isAutomatic && _pool != null) { _pool.Push(this); }
            if (OnReady != null) { OnReady(); }
        }
    }
}
