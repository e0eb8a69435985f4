/*
 * Runs callbacks after a delay through coroutines on one persistent GameObject, which is created
 * on first access to Instance or taken from the first Awake. The unscaled variant ignores
 * Time.timeScale, and the scaled variant uses WaitForSeconds. Each call returns the Coroutine, so
 * the caller can cancel it with StopDelayedCall.
 */
using System.Collections;
using UnityEngine;

namespace FenveFen
{
    public class DelayedCallHandler : MonoBehaviour
    {
        private static bool debug_mode = false;

        private static DelayedCallHandler instance;

        public static DelayedCallHandler Instance
        {
            get
            {
                // AddComponent runs Awake at once, which already registers the new component, so
                // SetInstance here assigns the same value again.
                if (instance == null)
                {
                    var o = new GameObject("DelayedCallHandler");
                    SetInstance(o.AddComponent<DelayedCallHandler>());
                };
                return DelayedCallHandler.instance;
            }
        }

        private static void SetInstance(DelayedCallHandler _instance)
        {
            instance = _instance;
            // DontDestroyOnLoad keeps the handler and its running coroutines alive across scene
            // loads.
            DontDestroyOnLoad(instance.gameObject);
        }

        private void Awake()
        {
            if (instance == null)
            {
                SetInstance(this);
            }
            else
            {
                // A later instance only logs this error and does not replace the registered one.
                Debug.LogError("DelayedCallHandler: not allowed multiple instances");
            }
        }

        public static void LogMessage(string message, bool error = false)
        {
            if(error)
            {
                Debug.LogError("@ DelayedCallHandler @ "+ message);
            }
            else
            {
                if(debug_mode)
                    Debug.Log("@ DelayedCallHandler @ "+ message);
            }
        }

        public Coroutine DelayedCall(System.Action callback, float t)
        {
            LogMessage("Starting delayed call in " + t + " seconds");
            return StartCoroutine(WaitAndExecute(callback, t));
        }

        IEnumerator WaitAndExecute(System.Action callback, float t)
        {
            // Turns the wait into an absolute unscaled deadline: with t=2 at unscaledTime 10, the
            // callback runs on the first frame at or after 12.
            t += Time.unscaledTime;
            while (Time.unscaledTime < t)
            {
                yield return null;
            }
            LogMessage("Delayed call started");
            callback();
        }

        public Coroutine DelayedCallScaled(System.Action callback, float t)
        {
            LogMessage("Starting delayed call in " + t + " seconds");
            return StartCoroutine(WaitAndExecuteScaled(callback, t));
        }

        IEnumerator WaitAndExecuteScaled(System.Action callback, float t)
        {
            // WaitForSeconds follows scaled time, so while timeScale is 0 the callback never
            // fires.
            yield return new WaitForSeconds(t);
            LogMessage("Delayed call started");
            callback();
        }

        public void StopDelayedCall(Coroutine call){
            // Null is ignored, so an unset handle can be passed safely.
            if(call != null){
                StopCoroutine(call);
            }
        }
    }
}
