/*
 * Runs scene changes as one persistent object: it fades a full-screen CanvasGroup to opaque, lets
 * an ad run while the screen is covered, loads the target scene, then fades back and restores
 * banners. SwitchToScene fixes the target and sets in_transition, and the fade-out callback
 * reaches LoadScene. LoadScene calls ScreenObscured, which raises OnScreenObscured, releases audio
 * streams and asks for an interstitial, and then starts WaitForTransitionComplete. That coroutine
 * waits until CanContinueTransition allows it, which can depend on InterstitialClosed arriving
 * through a ManagerGoogle event, then loads the scene, runs the completion callback and raises
 * OnSceneLoaded. CompleteTransition ends a run by refreshing the small and native banners and
 * clearing in_transition, and SimulateTransition reuses the same fades and ad step without loading
 * a scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static FenveFen.AdsInterop;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenveFen
{
    public class SceneLoader : MonoBehaviour
    {
        /// <summary>
        /// Default means "use the transition_method field"; Awake turns a Default field value into
        /// Tween, so resolving Default in SwitchToScene gives Tween or None.
        /// </summary>
        public enum TransitionMethod
        {
            Default,
            Tween,
            None
        }

        /// <summary>
        /// Receives the scene that was active before the load and the scene that was requested.
        /// </summary>
        public delegate void OnSceneLoadedDelegate(Scenes from, Scenes to);

        /// <summary>
        /// Raised at the end of WaitForTransitionComplete, after the completion callback; with
        /// Tween transitions that is when the fade-in starts, not when it ends.
        /// </summary>
        public static event OnSceneLoadedDelegate OnSceneLoaded;
        /// <summary>
        /// Invoked from ScreenObscured once the fade-out has covered the screen and before the new
        /// scene loads.
        /// </summary>
        public static Action OnScreenObscured;
        /// <summary>
        /// Receives AsyncOperation.progress once per frame, and only when async_load is set.
        /// </summary>
        public static Action<float> OnLoadProgressChange;

        /// <summary>
        /// Set by the first Awake; later copies destroy their own object.
        /// </summary>
        public static SceneLoader Instance;
        /// <summary>
        /// Scene that WaitForTransitionComplete loads; SwitchToScene overwrites it at the start of
        /// each transition.
        /// </summary>
        private Scenes _target_scene;

        /// <summary>
        /// Chooses LoadSceneAsync with per-frame progress reports instead of the single LoadScene
        /// call.
        /// </summary>
        [HideInInspector]
        public bool async_load;
        public bool splash_transition = true;
        public List<Scenes> splash_scenes = new List<Scenes>();
        public Scenes first_scene = Scenes.Playground;
        public Scenes push_scene = Scenes.Push;
        /// <summary>
        /// Minimum seconds each splash scene stays, counted from the start of its transition.
        /// </summary>
        public float splash_duration = 2f;
        /// <summary>
        /// Seconds for each fade direction, so a Tween switch takes about twice this plus loading
        /// and any ad time.
        /// </summary>
        public float transition_duration = 1f;
        public TransitionMethod transition_method = TransitionMethod.Tween;

        /// <summary>
        /// Reset by SwitchToScene and set by InterstitialClosed; it gates WaitForTransitionComplete
        /// when SceneLoaderSettings requires the ad to finish first.
        /// </summary>
        private bool interstitial_closed;
        /// <summary>
        /// True from SwitchToScene until CompleteTransition; while it is set, SwitchToScene ignores
        /// new requests.
        /// </summary>
        private bool in_transition;
        public GameObject fadeScreen;
        private CanvasGroup fade_group;
        /// <summary>
        /// Pending second half of SimulateTransition, run at most once by
        /// CompleteSimulatingTransinion.
        /// </summary>
        private TweenCallback complete_simulate_transition;
        
        /// <summary>
        /// One-shot overrides for the next RefreshBanner and RefreshNative; null or Undefined means
        /// use SceneLoaderSettings, and each refresh resets them.
        /// </summary>
        private bool? override_banner_visible;
        private bool? override_native_visible;
        private AdPosition override_banner_pos = AdPosition.Undefined;
        private AdPosition override_native_pos = AdPosition.Undefined;
        private AdSize override_banner_size = null;
        private AdSize override_native_size = null;
        /// <summary>
        /// Latest DOTween fade, kept so ResumeAnim can restart it after a pause.
        /// </summary>
        private Tween fade_anim;

        void Awake()
        {
            // Only the first instance registers and persists; a later copy destroys its object.
            if (!Instance)
            {
                Instance = this;
                // Resolving Default here gives SwitchToScene's switch, which handles only Tween
                // and None, a concrete method.
                if (transition_method == TransitionMethod.Default) {
                    transition_method = TransitionMethod.Tween;
                }
                // Persisting the object keeps the fade screen and its coroutines alive across
                // Single-mode loads.
                DontDestroyOnLoad(gameObject);
                
                fade_group = fadeScreen.GetComponent<CanvasGroup>();

                SetTargetScene(Scenes.Playground);

                // Every fade drives this CanvasGroup's alpha, so one is added when the fade screen
                // lacks it.
                if (fade_group == null) {
                    fade_group = fadeScreen.AddComponent<CanvasGroup>();
                }
                // The fade screen stays inactive between transitions; SceneTransition activates it
                // for the fade-out and deactivates it after the fade-in.
                fadeScreen.gameObject.SetActive(false);

                if (transition_method == TransitionMethod.Default) {
                    transition_method = TransitionMethod.Tween;
                }
                if (fadeScreen != null && fadeScreen.GetComponent<FadeContentEnabler>() == null) {
                    fadeScreen.AddComponent<FadeContentEnabler>();
                }
            }
            else
            {
                Destroy(gameObject);
            }
        }

        void OnEnable()
        {
            // ManagerGoogle's events are static, so subscribing here and removing in OnDisable
            // keeps them from calling a disabled loader.
            Subscribe();
        }

        void OnDisable()
        {
            Unsubscribe();
        }


        void Start()
        {
            // Only the registered instance runs the splash sequence and logs the start event.
            if (Instance != this)
                return;
            splash_transition = true;
            if (splash_transition){
                StartCoroutine(SplashSequence());
            }

            AnalyticsManager.LogEvent(AnalyticsEvents.StartApplication,string.Empty);
        }

        /// <summary>
        /// Runs from LoadScene while the screen is fully covered; ShowBigBanner either requests an
        /// interstitial, whose close event later calls InterstitialClosed, or calls
        /// InterstitialClosed at once where interstitials are not allowed.
        /// </summary>
        void ScreenObscured()
        {
            var current_scene = GetCurrentScene();

            if (OnScreenObscured != null) {
                OnScreenObscured();
            }

            AudioController.ReleaseStreams();

            if (ShowRateUs(current_scene)) {
                InterstitialClosed();
            }
            else {
                ShowBigBanner(current_scene);
            }
        }

        void InterstitialShown()
        {
        }

        /// <summary>
        /// Marks the ad step done, which lets WaitForTransitionComplete proceed, and runs any
        /// pending second half of SimulateTransition.
        /// </summary>
        void InterstitialClosed()
        {
            this.interstitial_closed = true;
            CompleteSimulatingTransinion();
        }

        /// <summary>
        /// Last step of a transition: shows or hides banners for the now active scene, then lets
        /// SwitchToScene accept new calls.
        /// </summary>
        private void CompleteTransition()
        {
            var current_scene = GetCurrentScene();
            RefreshBanner(current_scene);
            RefreshNative(current_scene);

            in_transition = false;
        }

        void OnApplicationQuit()
        {
            // Writes PlayerPrefs to disk on exit so values set during the session are kept.
            PlayerPrefs.Save();
        }
        public bool IsSceneLoaded(string scene_name)
        {
            // Checks every scene held by SceneManager, so it also finds additively loaded scenes
            // that are not active.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (scene.name == scene_name && scene.isLoaded)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsSceneActive(string scene_name)
        {
            return SceneManager.GetActiveScene().name.Equals(scene_name);
        }

        public string GetStringCurrentScene()
        {
            return SceneManager.GetActiveScene().name;
        }

        public Scenes GetCurrentScene()
        {
            // Scene names and Scenes members are treated as the same strings here and in
            // WaitForTransitionComplete, which loads by to.ToString().
            return Utils.ToEnum<Scenes>(GetStringCurrentScene());
        }

        public Scenes GetTargetScene()
        {
            return _target_scene;
        }
        public void SetTargetScene(Scenes scene)
        {
            _target_scene = scene;
        }

        private void Subscribe()
        {
            ManagerGoogle.OnInterstitialClosed += InterstitialClosed;
            ManagerGoogle.OnInterstitialShown += InterstitialShown;
        }

        private void Unsubscribe()
        {
            ManagerGoogle.OnInterstitialClosed -= InterstitialClosed;
            ManagerGoogle.OnInterstitialShown -= InterstitialShown;
        }

        #region RateUs from Scene Transition

        private bool ShowRateUs(Scenes current_scene)
        {
            return false;
        }

        private bool ExtraRateMeConditions()
        {
            return true;
        }

        private bool CanShowRateUs(Scenes current_scene)
        {
            return false;
        }
        #endregion

        private bool CanContinueTransition()
        {
            // With transition_after_ad false the load goes on at once; otherwise it waits for
            // InterstitialClosed in this transition.
            return !SceneLoaderSettings.transition_after_ad || interstitial_closed;
        }

        public bool IsLoadingLevel () {
            return in_transition;
        }
        /// <summary>
        /// Loads the target scene. uses given Transition method or default transition method if not specified.
        /// </summary>
        /// <param name="target_scene">Target scene.</param>
        /// <param name="override_duration">if greater than zero, overrides transition duration with this value.</param>
        public void SwitchToScene(Scenes target_scene, TransitionMethod method = TransitionMethod.Default, float override_duration = -1f, LoadSceneMode load_mode = LoadSceneMode.Single)
        {
            // A call made while a transition is running is dropped, not queued; the splash loop
            // waits for its transition to end before the next call.
            if (IsLoadingLevel()) return;

            // Target, in_transition and interstitial_closed are set before any fade starts because
            // later steps read them; resetting interstitial_closed keeps a close from an earlier
            // ad from letting this load skip its wait.
            SetTargetScene(target_scene);
            in_transition = true;
            interstitial_closed = false;
            HideBannerAds();
            if (method == TransitionMethod.Default) {
                method = transition_method;
            }
            // Any override of zero or more replaces transition_duration: with the default -1 and
            // transition_duration 1 the duration is 1, and an override of 0 gives a fade that ends
            // in one frame.
            float duration = (override_duration >= 0f ? override_duration : transition_duration);
            switch (method)
            {
                // None skips both fades and hands CompleteTransition straight to LoadScene, so the
                // ad step and banner refresh still run.
                case TransitionMethod.None:
                    LoadScene(load_mode, CompleteTransition);
                    break;
                case TransitionMethod.Tween:
                    TweenLoadScene(fade_group, duration, load_mode);
                    break;
            }
        }

        IEnumerator SplashSequence()
        {
            for (int i = 0; i < splash_scenes.Count; i++)
            {
                // Each splash scene gets splash_duration seconds counted from the start of its
                // transition, including the fade time, and at least until the transition has ended.
                SwitchToScene(splash_scenes[i]);
                // With splash_duration 2 and 1-second fades, this wait ends about 2 seconds in,
                // and the loop below then yields each frame until the fade-in and
                // CompleteTransition finish, because SwitchToScene would drop a call made during a
                // transition.
                yield return new WaitForSeconds(splash_duration);
                while (IsLoadingLevel())
                    yield return null;
            }

            // first_scene follows the splash list; with an empty list it is requested at once.
            SwitchToScene(first_scene);
        }

        private void HideBannerAds()
        {
            ManagerGoogle.Instance.HideSmallBanner(instant: true);
            ManagerGoogle.Instance.HideNativeBanner(instant: true);
        }

        private void ShowBigBanner(Scenes current_scene)
        {
            // Scenes listed in not_allowed_interstitial get no ad, and calling InterstitialClosed
            // directly is what lets the waiting load continue.
            if (!SceneLoaderSettings.not_allowed_interstitial.Contains(GetCurrentScene()))
            {
                // The load then continues only once ManagerGoogle raises OnInterstitialClosed.
                ManagerGoogle.Instance.ShowFullscreenBanner(show_if_fail: false, add_to_queue: false);
            }
            else
            {
                InterstitialClosed();
            }
        }

        private bool RefreshBanner(Scenes target_scene) {

            // Off mobile platforms nothing is shown or hidden, the result is false, and the
            // overrides are still cleared below.
            bool visibility = false;

            if (Utils.IsMobilePlatform()) {

                // Override null and a scene missing from not_allowed_small_banner gives true;
                // override false hides the banner in any scene.
                visibility = (override_banner_visible == true || 
                    override_banner_visible == null && !SceneLoaderSettings.not_allowed_small_banner.Contains(target_scene));

                if (visibility) {

                    // Position falls back from the one-shot override to the per-scene entry to the
                    // default, and size follows the same order.
                    AdPosition pos;
                    if (override_banner_pos != AdPosition.Undefined) {
                        pos = override_banner_pos;
                    }else if (!SceneLoaderSettings.small_banner_position_override.TryGetValue(target_scene, out pos)) {
                        pos = SceneLoaderSettings.small_banner_default_pos;
                    }

                    AdSize size;
                    if (override_banner_size != null) {
                        size = override_banner_size;
                    }else if (!SceneLoaderSettings.small_banner_size_override.TryGetValue(target_scene, out size)) {
                        size = SceneLoaderSettings.small_banner_default_size;
                    }
                    ManagerGoogle.Instance.RefreshSmallBanner(pos, size);
                    ManagerGoogle.Instance.ShowSmallBanner();
                }else {
                    ManagerGoogle.Instance.HideSmallBanner(instant : true);
                }
            }

            // reset setting settings
            OverrideBannerSettings();
            return visibility;
        }

        private bool RefreshNative(Scenes target_scene) {
            
            bool visibility = false;

            if (Utils.IsMobilePlatform()) {

                // Unlike the small banner's deny list, the native banner shows only in scenes
                // listed in native_allowed unless an override says otherwise.
                visibility = (override_native_visible == true || 
                    override_native_visible == null && SceneLoaderSettings.native_allowed.Contains(target_scene));

                if (visibility) {

                    AdPosition pos;
                    if (override_native_pos != AdPosition.Undefined) {
                        pos = override_native_pos;
                    }else if (!SceneLoaderSettings.native_position_override.TryGetValue(target_scene, out pos)) {
                        pos = SceneLoaderSettings.native_default_pos;
                    }

                    AdSize size;
                    if (override_native_size != null) {
                        size = override_native_size;
                    }else if (!SceneLoaderSettings.native_size_override.TryGetValue(target_scene, out size)) {
                        size = SceneLoaderSettings.native_default_size;
                    }
                    ManagerGoogle.Instance.RefreshNativeBanner(pos, size);
                    ManagerGoogle.Instance.ShowNativeBanner();
                }else {
                    ManagerGoogle.Instance.HideNativeBanner(instant : true);
                }
            }

            // reset setting settings
            OverrideNativeSettings();
            return visibility;
        }

        /// <summary>
        /// Applies only to the next RefreshBanner, so call it before the transition ends; calling
        /// it with no arguments clears the overrides.
        /// </summary>
        public void OverrideBannerSettings(bool? visible = null, AdPosition pos = AdPosition.Undefined, AdSize size = null){
            override_banner_visible = visible;
            override_banner_pos = pos;
            override_banner_size = size;
        }

        public void OverrideNativeSettings(bool? visible = null, AdPosition pos = AdPosition.Undefined, AdSize size = null) {
            override_native_visible = visible;
            override_native_pos = pos;
            override_native_size = size;
        }

        /// <summary>
        /// Uses unscaledDeltaTime, so the fade keeps running while Time.timeScale is 0; if alpha
        /// already equals target the loop is skipped and OnComplete runs at once.
        /// </summary>
        IEnumerator Fade(CanvasGroup fader, float target, float fadeTime, TweenCallback OnComplete)
        {
            var sign = 0f;
            if (fader.alpha > target) {  // the need to switch
                sign = -1f; // from 1 to 0
            }
            if (fader.alpha < target) {
                sign = 1f;  // or 0 to 1
            }
            while (fader.alpha != target) {
                // fadeTime 1 at 60 frames per second adds about 0.017 per frame and reaches 1 in
                // about 60 frames; Clamp01 lets targets 0 and 1 be met exactly, which ends the
                // loop.
                float delta_alpha = (Time.unscaledDeltaTime / fadeTime) * sign;
                fader.alpha = Mathf.Clamp01(fader.alpha + delta_alpha);
                yield return null;
            }
            OnComplete();
        }
        
        /// <summary>
        /// Simulates the transition - hide current scene, change it to target and show it. to make the transition between same scenes for example.
        /// </summary>
        /// <param name="on_screen_obscured">Call when screen fully hidden and about to show another.</param>
        /// <param name="show_interstitial">If set to <c>true</c> show interstitial when screen fully hidden.</param>
        /// <param name="override_duration">if greater than zero, overrides transition duration with this value.</param>
        public void SimulateTransition(TweenCallback on_screen_obscured, bool show_interstitial = true, float override_duration = -1f) {
            // SimulateTransition does not set in_transition, yet its closing CompleteTransition
            // clears it.
            float duration = override_duration >= 0f ? override_duration : transition_duration;
            HideBannerAds();
            // Stored so the interstitial close event can run it later through
            // CompleteSimulatingTransinion: the caller's callback, then the fade-in and banner
            // refresh.
            complete_simulate_transition = () => {
                on_screen_obscured();
                SceneTransition(true, CompleteTransition, fade_group, duration);
            };
            SceneTransition(false, () => {
                if (show_interstitial){
                    ManagerGoogle.Instance.ShowFullscreenBanner(show_if_fail:false, add_to_queue:false);
                } else {
                    // Without an interstitial the stored step runs right after the fade-out.
                    CompleteSimulatingTransinion();
                }
            }, fade_group, duration);
        }
        
        private void CompleteSimulatingTransinion() {
            if (complete_simulate_transition != null) {
                // Running and then clearing makes each stored step run at most once;
                // InterstitialClosed calls from ordinary loads find it null.
                complete_simulate_transition();
                complete_simulate_transition = null;
            }
        }

        private void TweenLoadScene(CanvasGroup fade_image, float duration, LoadSceneMode load_mode) {
            // Fade to opaque, then load, then fade back in, with both fades using the same
            // duration.
            SceneTransition(false, () => {
                TweenCompleteTransition(fade_image, duration, load_mode);
            }, fade_image, duration);
        }

        private void TweenCompleteTransition(CanvasGroup fade_image, float duration, LoadSceneMode load_mode) {
            LoadScene(load_mode, () => {
                // The fade-in starts from LoadScene's callback, after the new scene is loaded.
                SceneTransition(true, CompleteTransition, fade_image, duration);
            });
        }

        /// <summary>
        /// use_tween defaults to false, so the calls in this class use the Fade coroutine.
        /// </summary>
        public void SceneTransition(bool open, TweenCallback callback, CanvasGroup fade_image, float fadeTime, bool use_tween = false)
        {
            if (open)
            {
                //Title - > Hide Title -> Load Next Scene -> Show Next Scene
                TweenCallback callNext = () => {
                    fade_image.gameObject.SetActive(false);
                    if (callback != null)
                        callback();
                };
                AnimateFadeScreen(callNext, fade_image, 0, fadeTime, use_tween);
            }
            else
            {
                // Activating the screen first makes the fade to 1 visible; the open path
                // deactivates it only after alpha reaches 0.
                fade_image.gameObject.SetActive(true);
                AnimateFadeScreen(callback, fade_image, 1, fadeTime, use_tween);
            }
        }

        void ResumeAnim() {
            if (fade_anim != null && fade_anim.IsActive()) {
                fade_anim.Play();
            }
        }

        private void AnimateFadeScreen(TweenCallback callback, CanvasGroup fade_image, float targetVal, float fadeTime, bool use_tween)
        {
            if (use_tween) {
                // SetUpdate(true) runs the tween on unscaled time, and the OnPause handler
                // restarts it, so a pause does not leave the screen covered.
                fade_anim = fade_image.DOFade(targetVal, fadeTime).OnComplete(callback).SetUpdate(isIndependentUpdate:true).OnPause(() => {
                    ResumeAnim();
                });
            } else {
                StartCoroutine(Fade(fade_image, targetVal, fadeTime, callback));
            }
        }

        private void LoadScene(LoadSceneMode load_mode, TweenCallback load_complete_callback = null)
        {
            // The ad request in ScreenObscured is made before WaitForTransitionComplete first
            // checks CanContinueTransition.
            ScreenObscured();

            StartCoroutine(WaitForTransitionComplete(load_complete_callback, load_mode));
        }

        IEnumerator WaitForTransitionComplete(TweenCallback callback, LoadSceneMode load_mode)
        {
            while (!CanContinueTransition()) {
                yield return null;
            }

            Scenes from, to;
            // Read before loading, so from names the outgoing scene.
            from = GetCurrentScene();
            to = GetTargetScene();
            String next = to.ToString();

            if (async_load)
            {
                AsyncOperation ao = SceneManager.LoadSceneAsync(next, load_mode);
                while (!ao.isDone)
                {
                    if (OnLoadProgressChange != null) {
                        OnLoadProgressChange(ao.progress);
                    }
                    yield return null;
                }
            }
            else
            {
                SceneManager.LoadScene(next, load_mode);
            }

            // Waits until the scene is loaded; with Additive mode it is loaded without becoming
            // active.
            while (!IsSceneLoaded(next))
            {
                yield return null;
            }

            AnalyticsManager.LogEvent(AnalyticsEvents.LogScreen, next);

            // Runs before OnSceneLoaded: it is CompleteTransition for None and the fade-in for
            // Tween.
            if (callback != null) {
                callback();
            }
            
            if (OnSceneLoaded != null)
            {
                // One try wraps the whole invocation list, so a throwing subscriber logs an error,
                // skips the subscribers after it, and does not stop the coroutine.
                try {
                    OnSceneLoaded(from, to);
                }catch(Exception e) {
                    Debug.LogError("Exception occured while executing OnSceneLoaded(): " + e.Message);
                }
            }
        }
    }
}
