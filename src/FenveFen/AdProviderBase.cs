/*
 * Holds the shared state and the request-and-reload cycle that a concrete ad network provider
 * builds on, for banner, interstitial, rewarded and native ads. Init stores the consent flags and
 * hands the settings to ProcessParams, which reads each format's id and starts a forced load for
 * every id it finds. Each LoadX method checks the loading flag, ads_enabled and the id before
 * calling the matching RequestX hook. The XReadyChanged callbacks record the result, clear the
 * loading flag and notify listeners; when an ad becomes unavailable they reload it at once or
 * after request_interval. Log text and event names reach AdsManager through the OnMessageLogged
 * and OnEventOccured events.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace FenveFen
{
    public class AdProviderBase : IAdProvider
    {
        #region Protected fields
        /// <summary>
        /// Gates the banner, interstitial and native loaders: while false they send no request.
        /// Init overwrites it.
        /// </summary>
        protected bool ads_enabled = true;
        /// <summary>
        /// Availability per format, written only by the matching ReadyChanged method;
        /// IsBannerAdAvailable and IsNativeAdAvailable return two of these.
        /// </summary>
        protected bool banner_ready;
        protected bool interstitial_ready;
        protected bool rewarded_ready;
        protected bool native_ready;
        protected bool tagged_for_children = true;
        protected bool is_designed_for_families = false;

        /// <summary>
        /// While true, the matching LoadX skips the request unless forced; the ReadyChanged methods
        /// reset these to false.
        /// </summary>
        protected bool native_loading;
        protected bool rewarded_loading;
        protected bool banner_loading;
        protected bool interstitial_loading;

        /// <summary>
        /// native_visible is read by RefreshNativeAd to decide whether to show the native ad again
        /// after reloading it.
        /// </summary>
        protected bool banner_visible = false;
        protected bool native_visible = false;

        /// <summary>
        /// Ad unit ids filled by ProcessParams from the settings dictionary; an empty or null id
        /// makes the loader log an error instead of requesting.
        /// </summary>
        protected string banner_id = string.Empty;
        protected string interstitial_id = string.Empty;
        protected string native_id = string.Empty;
        protected string rewarded_id = string.Empty;
        
        /// <summary>
        /// Time.time values compared in CanRequestAd; at 0, the first check passes as soon as
        /// Time.time reaches request_interval.
        /// </summary>
        protected float last_banner_request = 0;
        protected float last_interstitial_request = 0;
        protected float last_native_request = 0;
        protected float last_rewarded_request = 0;

        /// <summary>
        /// Minimum gap in seconds between requests of one format, and also the delay passed to
        /// DelayedCall when a reload is postponed.
        /// </summary>
        protected float request_interval = 10f;
        #endregion

        /// <summary>
        /// Each carries the network type and the new ready state, raised from the matching
        /// ReadyChanged method.
        /// </summary>
        public virtual event Action<AdNetwork, bool> OnBannerEvent;
        public virtual event Action<AdNetwork, bool> OnNativeEvent;
        public virtual event Action<AdNetwork, bool> OnInterstitialEvent;
        public virtual event Action<AdNetwork, bool> OnRewardedEvent;

        /// <summary>
        /// Receives names built by LogEvent; OnMessageLogged receives text prefixed with the
        /// runtime type name plus an error flag.
        /// </summary>
        public virtual event Action<string> OnEventOccured;
        public virtual event Action<string, bool> OnMessageLogged;

        /// <summary>
        /// Parameterless notifications raised by the InterstitialShown, RewardedClosed and similar
        /// protected methods, and by the two ReadyChanged methods for banner and native.
        /// </summary>
        public virtual event Action OnInterstitialShown;
        public virtual event Action OnInterstitialClosed;
        public virtual event Action OnBannerReadyChanged;
        public virtual event Action OnNativeReadyChanged;
        public virtual event Action OnRewardedShown;
        public virtual event Action OnRewardedClosed;
        public virtual event Action OnRewardedCompleted;

        /// <summary>
        /// Gives the name of the value returned by GetNetworkType.
        /// </summary>
        public virtual string ToString()
        {
            return GetNetworkType().ToString();
        }

        #region Protected functions

        ///<summary>
        ///<para>
        ///  Check last event time to compare with ad request interval
        /// </para>
        /// </summary>
        protected virtual bool CanRequestAd(float last_time)
        {
            // Example: with request_interval 10 and last_time 3, Time.time 12 gives 9, so false;
            // at Time.time 13 the gap is 10 and it returns true.
            return Time.time - last_time >= request_interval;
        }

        /// <summary>
        /// <para>
        /// Pass a log message to AdsManager
        /// </para>
        /// </summary>
        ///<param name="message"> A log message </param>
        protected virtual void LogMessage(string message, bool error = false)
        {
            if (OnMessageLogged != null)
            {
                // GetType() is the runtime class, so messages from a derived provider carry that
                // provider's type name, namespace included.
                OnMessageLogged.Invoke(this.GetType().ToString() + " " + message, error);
            }
        }

        /// <summary>
        /// <para>
        /// Inform AdsManager that Event has occured
        /// </para>
        /// </summary>
        ///<param name="message"> An event message </param>
        protected virtual void LogEvent(string message)
        {
            // Spaces are replaced after joining, so a message "ad shown" becomes
            // "<network>_ad_shown" with underscores throughout.
            string event_name = (GetNetworkType().ToString() + "_" + message).Replace(' ', '_');
            if (OnEventOccured != null)
            {
                OnEventOccured.Invoke(event_name);
            }
        }
        #endregion
        #region Public functions

        #region IAdProvider functions
        public virtual void DisableAds()
        {
            ads_enabled = false;
            throw new System.NotImplementedException();
        }

        public virtual void EnableAds()
        {
            ads_enabled = true;
            throw new System.NotImplementedException();
        }

        ///<summary>
        ///<para>
        ///  Returns AdNetwork
        ///  containing ads network type
        ///</para>
        ///</summary>
        public virtual AdNetwork GetNetworkType()
        {
            throw new System.NotImplementedException();
        }

        ///<summary>
        ///<para>
        ///  Returns ProviderParams
        ///  holding the banner id
        ///</para>
        ///</summary>
        protected virtual ProviderParams GetBannerParam()
        {
            throw new System.NotImplementedException();
        }

        ///<summary>
        ///<para>
        ///  Returns ProviderParams
        ///  holding the interstitial id
        ///</para>
        ///</summary>
        protected virtual ProviderParams GetInterstitialParam()
        {
            throw new System.NotImplementedException();
        }

        ///<summary>
        ///<para>
        ///  Returns ProviderParams
        ///  holding the native ad id
        ///</para>
        ///</summary>
        protected virtual ProviderParams GetNativeParam()
        {
            throw new System.NotImplementedException();
        }

        ///<summary>
        ///<para>
        ///  Returns ProviderParams
        ///  holding the rewarded ad id
        ///</para>
        ///</summary>
        protected virtual ProviderParams GetRewardedParam()
        {
            throw new System.NotImplementedException();
        }

        public virtual ProviderParams[] GetNecessaryParams()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Takes effect on the next CanRequestAd check and the next postponed reload; it does not
        /// change a DelayedCall already scheduled.
        /// </summary>
        public virtual void SetRequestInterval(float interval)
        {
            request_interval = interval;
        }

        ///<summary>
        ///<para>
        ///  Initialises AdProvider
        ///  ads_enabled - show ads or not
        ///</para>
        ///</summary>
        public virtual void Init(bool ads_enabled, bool children_tagged, bool for_families, object settings)
        {
            // Flags are stored before ProcessParams runs because the loaders it triggers read
            // ads_enabled.
            tagged_for_children = children_tagged;
            is_designed_for_families = for_families;
            this.ads_enabled = ads_enabled;
            LogMessage($"Initialising with ads_enabled={this.ads_enabled}, tagged_for_children={tagged_for_children}, is_designed_for_families={is_designed_for_families}");
            ProcessParams(settings);
        }

        protected virtual void ProcessParams(object settings)
        {
            // Any settings object that is not a Dictionary<ProviderParams, string> yields null
            // here, and no ids are read and no loads start.
            var dic = settings as Dictionary<ProviderParams, string>;
            LogMessage("Processing params: " + dic.ConvertToString<ProviderParams>());
            if (dic != null)
            {
                // TryGetValue writes straight into the field, so a key missing from the dictionary
                // leaves that id null. Each id found starts a forced load, in the order banner,
                // interstitial, rewarded, native.
                if (dic.TryGetValue(GetBannerParam(), out banner_id))
                {
                    LogMessage("banner initialised");
                    LoadBanner(true);
                }
                if (dic.TryGetValue(GetInterstitialParam(), out interstitial_id))
                {
                    LogMessage("interstitial initialised");
                    LoadInterstitial(true);
                }
                if (dic.TryGetValue(GetRewardedParam(), out rewarded_id))
                {
                    LogMessage("rewarded initialised");
                    LoadRewardedVideoAd(true);
                }
                if (dic.TryGetValue(GetNativeParam(), out native_id))
                {
                    LogMessage("native_ad initialised");
                    LoadNativeAd(true);
                }
            }
        }

        /// <summary>
        /// <para>
        /// Returns banner id
        /// </para>
        /// </summary>
        protected virtual string GetBannerID()
        {
            return banner_id;
        }

        /// <summary>
        /// <para>
        /// Returns interstitial id
        /// </para>
        /// </summary>
        protected virtual string GetInterstitialID()
        {
            return interstitial_id;
        }

        /// <summary>
        /// <para>
        /// Returns native id
        /// </para>
        /// </summary>
        protected virtual string GetNativeID()
        {
            return native_id;
        }

        /// <summary>
        /// <para>
        /// Returns rewarded id
        /// </para>
        /// </summary>
        protected virtual string GetRewardedID()
        {
            return rewarded_id;
        }

        ///<summary>
        ///<para>
        ///  Request banner
        ///</para>
        ///</summary>
        protected virtual void RequestBanner(string id, bool forse)
        {
            throw new System.NotImplementedException();
        }

        ///<summary>
        ///<para>
        ///  Perform banner loading
        ///</para>
        ///</summary>
        protected virtual void LoadBanner(bool forse = false)
        {
            LogMessage($"LoadBanner, forse = {forse}, banner_loading = {banner_loading}");
            // A forced call requests even while a request is pending, as ProcessParams does on
            // startup.
            if (!banner_loading || forse)
            {
                string id = GetBannerID();
                if (ads_enabled)
                {                    
                   if (!string.IsNullOrEmpty(id))
                   {
                        RequestBanner(id, forse);
                   }
                   else
                   {
                        LogMessage("BannerRequestError empty id", true);
                   }
                }
            }
            // Runs whether or not a request was made, so every load attempt also hides the banner.
            HideBanner();
        }

        ///<summary>
        ///<para>
        ///  Check whether banner is available
        ///</para>
        ///</summary>
        public virtual bool IsBannerAdAvailable()
        {
            return banner_ready;
        }

        ///<summary>
        ///<para>
        ///  Request banner refreshing
        ///</para>
        ///</summary>
        public virtual void RefreshBannerAd(AdsInterop.AdPosition ad_pos, AdsInterop.AdSize ad_size)
        {
            throw new System.NotImplementedException();
        }

        ///<summary>
        ///<para>
        ///  Show banner
        ///</para>
        ///</summary>
        public virtual void ShowBannerAd(bool show)
        {
            if (show)
            {
                ShowBanner();
            }
            else
            {
                HideBanner();
            }
        }

        ///<summary>
        ///<para>
        ///  Implement Banner visualisation processing
        ///</para>
        ///</summary>
        protected virtual void ShowBanner()
        {
            throw new System.NotImplementedException();
        }

        ///<summary>
        ///<para>
        ///  Implement Banner visualisation processing
        ///</para>
        ///</summary>
        protected virtual void HideBanner()
        {
            throw new System.NotImplementedException();
        }

        protected virtual void BannerReadyChanged(bool ready, bool force_load = false)
        {
            // The previous state is kept to tell a banner that just expired or was used up from a
            // failed load.
            var last_ready = banner_ready;
            banner_ready = ready;
            // Clearing the flag first lets the unforced LoadBanner call below go through.
            banner_loading = false;
            if (OnBannerReadyChanged != null)
            {
                OnBannerReadyChanged.Invoke();
            }
            if (OnBannerEvent != null)
            {
                OnBannerEvent.Invoke(GetNetworkType(), ready);
            }
            if (!ready)
            {
                // Reload at once if forced, if the banner had been ready, or if request_interval
                // has passed since last_banner_request; otherwise wait one interval. Example:
                // interval 10, last request at 5, failure at 8: a load is scheduled for 10 seconds
                // later.
                if (force_load || last_ready || CanRequestAd(last_banner_request))
                {
                    LoadBanner();
                }
                else
                {
                    DelayedCallHandler.Instance.DelayedCall(()=>LoadBanner(), request_interval);
                }
            }
        }

        protected virtual void RequestInterstitial(string id, bool forse)
        {
            throw new System.NotImplementedException();
        }

        protected virtual void LoadInterstitial(bool forse = false)
        {
            // Same guard as LoadBanner but without hiding anything afterwards.
            if (!interstitial_loading || forse)
            {
                string id = GetInterstitialID();
                if (ads_enabled)
                {
                    if (!string.IsNullOrEmpty(id))
                    {
                        RequestInterstitial(id, forse);
                    }
                    else
                    {
                        LogMessage("InterstitialRequestError empty id", true);
                    }
                }
            }
        }

        public virtual bool ShowInterstitialAd()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Same pattern as BannerReadyChanged without a force option and without a parameterless
        /// ready-changed event.
        /// </summary>
        protected virtual void InterstitialReadyChanged(bool ready)
        {
            var last_ready = interstitial_ready;
            interstitial_ready = ready;
            interstitial_loading = false;
            if (OnInterstitialEvent != null)
            {
                OnInterstitialEvent.Invoke(GetNetworkType(), ready);
            }
            if (!ready)
            {
                // A shown or expired interstitial (last_ready true) is replaced immediately;
                // repeated failures are throttled by request_interval.
                if (last_ready || CanRequestAd(last_interstitial_request))
                {
                    LoadInterstitial();
                }
                else
                {
                    DelayedCallHandler.Instance.DelayedCall(() => LoadInterstitial(), request_interval);
                }
            }
        }

        protected virtual void InterstitialShown()
        {
            if (OnInterstitialShown != null)
            {
                OnInterstitialShown.Invoke();
            }
        }

        protected virtual void InterstitialClosed()
        {
            if (OnInterstitialClosed != null)
            {
                OnInterstitialClosed.Invoke();
            }
        }

        protected virtual void RequestRewardedAd(string id, bool forse)
        {
            throw new System.NotImplementedException();
        }

        protected virtual void LoadRewardedVideoAd(bool forse = false)
        {
            // Checks the loading flag and the id but not ads_enabled before requesting.
            if (!rewarded_loading || forse)
            {
                string id = GetRewardedID();
                if (!string.IsNullOrEmpty(id))
                {
                    RequestRewardedAd(id, forse);
                }
                else
                {
                    LogMessage("RewardedRequestError empty id", true);
                }
            }
        }

        public virtual bool ShowRewardedAd()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Follows the interstitial pattern: clear the flag, raise OnRewardedEvent, then reload now
        /// or after request_interval when not ready.
        /// </summary>
        protected virtual void RewardedReadyChanged(bool ready)
        {
            var last_ready = rewarded_ready;
            rewarded_ready = ready;
            rewarded_loading = false;
            if (OnRewardedEvent != null)
            {
                OnRewardedEvent.Invoke(GetNetworkType(), ready);
            }
            if (!ready)
            {
                if (last_ready || CanRequestAd(last_rewarded_request))
                {
                    LoadRewardedVideoAd();
                }
                else
                {
                    DelayedCallHandler.Instance.DelayedCall(() => LoadRewardedVideoAd(), request_interval);
                }
            }
        }

        protected virtual void RewardedShown()
        {
            if (OnRewardedShown != null)
            {
                OnRewardedShown.Invoke();
            }
        }

        protected virtual void RewardedClosed()
        {
            if (OnRewardedClosed != null)
            {
                OnRewardedClosed.Invoke();
            }
        }

        protected virtual void RewardedCompleted()
        {
            if (OnRewardedCompleted != null)
            {
                OnRewardedCompleted.Invoke();
            }
        }

        ///<summary>
        ///<para>
        ///  Check whether native ad is available to use
        ///</para>
        ///</summary>
        public virtual bool IsNativeAdAvailable()
        {
            return native_ready;
        }

        protected virtual void RequestNativeAd(string id, bool forse)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Called by LoadNativeAd when the native id is null or empty, which is why the message
        /// names an empty id; it can be overridden to react differently.
        /// </summary>
        protected virtual void OnNativeRequestError(string id)
        {
            LogMessage("NativeRequestError empty id", true);
        }

        protected virtual void LoadNativeAd(bool forse = false)
        {
            // Same guard as LoadBanner; the error path goes through OnNativeRequestError.
            if (!native_loading || forse)
            {
                string id = GetNativeID();
                if (ads_enabled)
                {
                   if (!string.IsNullOrEmpty(id))
                   {
                        RequestNativeAd(id, forse);
                    }
                    else
                    {
                        OnNativeRequestError(id);
                    }
                }
            }
            // Like LoadBanner, every call ends by hiding the native ad.
            HideNativeAd();
        }

        public virtual void ShowNativeAd(bool show)
        {
            if (show)
            {
                ShowNativeAd();
            }
            else
            {
                HideNativeAd();
            }
        }

        ///<summary>
        ///<para>
        ///  Refresh native ad
        ///</para>
        ///</summary>
        public virtual void RefreshNativeAd(AdsInterop.AdPosition ad_pos, AdsInterop.AdSize ad_size)
        {
            // Read before the call because NativeReadyChanged reaches LoadNativeAd, which hides
            // the ad.
            var was_visible = native_visible;
            // force_load true makes NativeReadyChanged reload immediately, skipping the interval
            // check.
            NativeReadyChanged(false, true);
            // LoadNativeAd hid the ad; a native ad that was shown is shown again.
            if(was_visible)
            {
                ShowNativeAd();
            }
        }

        protected virtual void ShowNativeAd()
        {
            throw new System.NotImplementedException();
        }

        protected virtual void HideNativeAd()
        {
            throw new System.NotImplementedException();
        }

        protected virtual void NativeReadyChanged(bool ready, bool force_load = false)
        {
            // Raises OnNativeEvent before OnNativeReadyChanged, the reverse of the banner order.
            var last_ready = native_ready;
            native_ready = ready;
            native_loading = false;
            if (OnNativeEvent != null)
            {
                OnNativeEvent.Invoke(GetNetworkType(), ready);
            }
            if (OnNativeReadyChanged != null)
            {
                OnNativeReadyChanged.Invoke();
            }
            if (!ready)
            {
                // Same choice as the banner: force_load, a previously ready ad, or an elapsed
                // interval reloads now; otherwise LoadNativeAd runs after request_interval.
                if (force_load || last_ready || CanRequestAd(last_native_request))
                {
                    LoadNativeAd();
                }
                else
                {
                    DelayedCallHandler.Instance.DelayedCall(() => LoadNativeAd(), request_interval);
                }
            }
        }
        #endregion
        #endregion
    }
}
