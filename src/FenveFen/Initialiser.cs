/*
 * Bootstrap component whose Awake optionally keeps the screen from sleeping, then initialises
 * remote config, game settings, audio streams, languages and DOTween, in that order.
 */
using UnityEngine;
using DG.Tweening;

namespace FenveFen
{
    public class Initialiser : MonoBehaviour
    {
        public bool dont_sleep;

        void Awake()
        {
            if (dont_sleep)
                Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Firebase -------------------------
            FirebaseManager.Init();

            GameSettings.UpdateSettings();
            AudioController.InitStreams(gameObject);

            Languages.Init();

            // Recycling off, safe mode on, verbose logging; room for 200 tweens and 10 sequences
            // is reserved up front.
            DOTween.Init(false, true, LogBehaviour.Verbose).SetCapacity(200, 10);
        }

        /// <summary>
        /// Сбрасывает сохраненки (для тестов)
        /// </summary>
        [ContextMenu("ClearPlayerPrefs")]
        void ClearPlayerPrefs()
        {
            // Run from the component's Inspector context menu; removes every PlayerPrefs key of
            // the application.
            PlayerPrefs.DeleteAll();
            Debug.Log("Warning: player prefs cleared");
        }

    }
}
