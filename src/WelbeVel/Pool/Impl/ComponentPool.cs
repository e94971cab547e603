/*
 * Queue-based pool of IPoolableItem components. Instantiation fills the queue with disabled copies
 * of a prefab. Pop dequeues an item, enables it and can set it up to return on its own, while Push
 * resets, disables and requeues it. A resizable pool grows by one item whenever Pop finds the
 * queue empty; a fixed pool hands out a bare item from outside the queue instead. Instantiation
 * must run before Push, since the queue is created there.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Pool.Api;

namespace WelbeVel.Pool.Impl
{
    public class ComponentPool : PoolBase
    {
        public const int DefaultCapacity = 2;
        public const bool DefaultDebugState = true;
        public const bool DefaultUsePoolAsParent = true;

        // Queue Pool
        private Queue<IPoolableItem> _queue;

        // Capacity handling
        private int _capacity;
        private bool _resizable;
        private bool _usePoolAsParent;
        private IPoolableItem _prefab;

        /**
         * Accessors for components, that hold states, child elements, etc
        **/

        public override int Count { get { return _queue != null ? _queue.Count : 0; } }

        /// <summary>
        /// Like Count, this sees only the items waiting in the queue and counts those whose IsAlive
        /// is set; popped items are not tracked.
        /// </summary>
        public override int AliveCount
        {
            get
            {
                var count = 0;

                if (_queue != null)
                {
                    foreach (IPoolableItem item in _queue)
                    {
                        if (item.IsAlive) { count++; }
                    }
                }

                return count;
            }
        }

        /**
         * Methodes (How to deal) / Contractions
        **/

        public override void Instantiation(IPoolableItem prefab, int capacity, bool resizable)
        {
            Instantiation(prefab, capacity, resizable, DefaultUsePoolAsParent, DefaultDebugState);
        }

        public override void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool debugState)
        {
            Instantiation(prefab, capacity, resizable, DefaultUsePoolAsParent, debugState);
        }

        public override void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool usePoolAsParent, bool debugState)
        {
            // Cleans current content if filled
            if (_queue != null) { Clean(); }

            // Setup data
            _prefab = prefab;
            // Calling Instantiation again first destroys the items queued by the earlier setup,
            // then starts a fresh queue; items still popped from before are left alone.
            _queue = new Queue<IPoolableItem>();
            _resizable = resizable;
            _capacity = capacity;
            _usePoolAsParent = usePoolAsParent;

            // Setup debug state
            SetDebug(debugState);

            // Notify about that the prefab is null
            if (prefab == null) { DebugLog("Prefab can't be null, will be handled by instantiated a empty gameobject with a PoolableItem script on it"); }

            // Check if capacity is 0
            if (_capacity <= 0)
            {
                // Example: a capacity of 0 or -3 becomes 2; positive values are kept as given.
                _capacity = DefaultCapacity;
                DebugLog("Capacity is lower or equal then 0, so it's set to the default value of " + DefaultCapacity);
            }

            // Fillup pool with new items
            for (var i = 0; i < _capacity; i++) { Push(ReturnNewItem()); }

            // The prefill has already raised OnPushedEvent once per item; OnInstantiatedEvent
            // fires after it, when Count equals the capacity.
            Instantiated();
        }

        public override IPoolableItem Pop()
        {
            return Pop(false);
        }

        public override IPoolableItem Pop(bool handleAutomatic)
        {
            var item = default(IPoolableItem);

            // Growth happens only when the queue is empty: with capacity 2 and resizable set, a
            // third Pop before any Push creates an item, and capacity becomes 3.
            if (_resizable && Count <= 0)
            {
                Push(ReturnNewItem());
                _capacity++;
            }

            if (Count > 0)
            {
                item = _queue.Dequeue();

                // With handleAutomatic, the item keeps this pool and returns itself through Push
                // when its Ready is called.
                if (handleAutomatic) { item.SetAutomaticState(true, this); }

                item.Enable();
                Popped(item);
            }

            // When nothing could be dequeued, the caller gets a fresh unparented item that is not
            // in the queue and did not change the capacity.
            return item != null ? item : HandleNullPrefab();
        }

        public override IPoolableItem Pop(Vector3 position)
        {
            return Pop(position, false);
        }

        public override IPoolableItem Pop(Vector3 position, bool handleAutomatic)
        {
            var item = Pop(handleAutomatic);

            item.Transform.position = position;

            return item;
        }

        public override IPoolableItem Pop(Vector3 position, Quaternion rotation)
        {
            return Pop(position, rotation, false);
        }

        public override IPoolableItem Pop(Vector3 position, Quaternion rotation, bool handleAutomatic)
        {
            var item = Pop(handleAutomatic);

            item.Transform.position = position;
            item.Transform.rotation = rotation;

            return item;
        }

        public override void Push(IPoolableItem item)
        {
            // There is no duplicate check, so an item pushed twice sits in the queue twice and can
            // be handed out twice. ResetState clears its pool reference, which ends any automatic
            // return.
            item.ResetState();
            item.Disable();
            _queue.Enqueue(item);
            Pushed(item);
        }

        /**
         * Internal logic, not for developer usage
        **/

        protected override IPoolableItem ReturnNewItem()
        {
            // The prefab's GameObject is cloned and its IPoolableItem is looked up on the clone's
            // root, so the component must sit on that root object.
            var item = _prefab == null ? HandleNullPrefab() : Instantiate(_prefab.GameObject).GetComponent<IPoolableItem>();

            // Check if this store is used as parent
            if (_usePoolAsParent) { item.Transform.SetParent(transform); }

            return item;
        }

        /// <summary>
        /// Destroys only queued items. Popped ones stay alive. A pool never instantiated has
        /// nothing to clean.
        /// </summary>
        protected override void Clean()
        {
            if (_queue == null) { return; }

            // Delete all the pool items
            foreach (IPoolableItem item in _queue)
            {
                Destroy(item.GameObject);
            }

            // Clean the queue itself
            _queue.Clear();

            Cleaned();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
