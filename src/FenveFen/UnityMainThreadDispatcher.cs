using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenveFen
{
    // This class can be used for executing any function on main unity thread.
    // It can be helpful when you do some work in Threads or Coroutines and want to execute some unity specific staff
    /// Usage
    /// UnityMainThreadDispatcher.Instance().Enqueue( () => transform.localScale = Vector3.one );
    public class UnityMainThreadDispatcher : MonoBehaviour
    {
        /// <summary>
        /// Static, so every instance drains the same queue; all access goes through a lock on it.
        /// </summary>
        private static readonly Queue<Action> _executionQueue = new Queue<Action>();

        private static UnityMainThreadDispatcher instance = null;

        public void Update()
        {
            // Drains everything queued so far within this frame. Other threads calling Enqueue
            // block until the drain ends; actions enqueued by a running action on this thread run
            // in the same loop.
            lock (_executionQueue)
            {
                while (_executionQueue.Count > 0)
                {
                    _executionQueue.Dequeue().Invoke();
                }
            }
        }

        /// <summary>
        /// Locks the queue and adds the IEnumerator to the queue
        /// </summary>
        /// <param name="action">IEnumerator function that will be executed from the main thread.</param>
        public void Enqueue(IEnumerator action)
        {
            lock (_executionQueue)
            {
                _executionQueue.Enqueue(() => {
                    // StartCoroutine needs the main thread, so the call itself is deferred into
                    // the queue.
                    StartCoroutine(action);
                });
            }
        }

        /// <summary>
        /// Locks the queue and adds the Action to the queue
        /// </summary>
        /// <param name="action">function that will be executed from the main thread.</param>
        public void Enqueue(Action action)
        {
            // The action runs synchronously inside StartCoroutine, up to the wrapper's first
            // yield, during Update.
            Enqueue(ActionWrapper(action));
        }

        IEnumerator ActionWrapper(Action a)
        {
            a();
            yield return null;
        }

        public static bool Exists()
        {
            return instance != null;
        }

        public static UnityMainThreadDispatcher Instance
        {
            get
            {
                // Touch Instance first from the main thread; creating a GameObject is a Unity API
                // call.
                if (!Exists())
                {
                    GameObject go = new GameObject("UnityMainThreadDispatcher");
                    SetInstance(go.AddComponent<UnityMainThreadDispatcher>());
                }
                return instance;
            }
        }

        private static void SetInstance(UnityMainThreadDispatcher _instance)
        {
            instance = _instance;
            DontDestroyOnLoad(instance.gameObject);
        }

        void Awake()
        {
            // A second dispatcher does not replace the first, but its Update still drains the
            // shared queue.
            if (instance == null)
            {
                SetInstance(this);
            }
        }

        void OnDestroy()
        {
            // Clearing lets the next Instance access create a fresh dispatcher; a duplicate being
            // destroyed leaves the live instance in place.
            if (instance == this)
                instance = null;
        }
    }
}
