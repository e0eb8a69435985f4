/*
 * Keeps, per home-ad format, a map from app bundle to ad id, filled from JSON strings stored in
 * PlayerPrefs under each ProviderParams name. Init runs LoadAdsParams, which walks
 * home_ads_params, finds the matching map through GetParamDic and refills it in place with SetIds.
 * GetIDs returns the ids of a format whose bundle passes ServiceUtils.IsAppAllowed. GetAdInterval
 * reads a per-format interval from Firebase remote params and falls back to a local table.
 */
using PromoPlugin;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenveFen
{
    public static class HomeAdsSettings
    {
        public static System.Action<ProviderParams, string[]> OnHomeAdsIDsUpdated;

        public enum IntervalParams
        {
            HOME_INTERSTITIAL_INTERVAL,
            HOME_BANNER_INTERVAL,
            HOME_NATIVE_INTERVAL,
            HOME_REWARDED_INTERVAL
        }

        private const string home_ads_db_param = "HOME_ADS_DB";
        private const string home_ids_root_param = "HOME_ADS";

        /// <summary>
        /// Fallback interval used in the table and when a parameter has no table entry.
        /// </summary>
        private const int default_ad_interval = 7;

        /// <summary>
        /// Local defaults when the remote value is missing or not an integer: banner and rewarded
        /// 0, interstitial and native 7.
        /// </summary>
        private static Dictionary<IntervalParams, int> ad_interval = new Dictionary<IntervalParams, int>()
        {
            { IntervalParams.HOME_INTERSTITIAL_INTERVAL, default_ad_interval },
            { IntervalParams.HOME_BANNER_INTERVAL, 0 },
            { IntervalParams.HOME_NATIVE_INTERVAL, default_ad_interval },
            { IntervalParams.HOME_REWARDED_INTERVAL, 0 }
        };

        /// <summary>
        /// Formats loaded by LoadAdsParams, each with a dictionary in GetParamDic.
        /// </summary>
        public static ProviderParams[] home_ads_params =
        {
            ProviderParams.HOMEADS_BANNER_ID,
            ProviderParams.HOMEADS_NATIVE_ID,
            ProviderParams.HOMEADS_INTERSTITIAL_ID,
            ProviderParams.HOMEADS_REWARDED_ID
        };

        private static string default_home_ads_db = "https://homeads-db.example/";

        /// <summary>
        /// Bundle-to-id maps shared by all callers; SetIds replaces their contents in place, never
        /// the instances.
        /// </summary>
        private static Dictionary<string, string> home_ads_banners = new Dictionary<string, string>();
        private static Dictionary<string, string> home_ads_interstitials = new Dictionary<string, string>();
        private static Dictionary<string, string> home_ads_natives = new Dictionary<string, string>();
        private static Dictionary<string, string> home_ads_rewarded = new Dictionary<string, string>();

        public static void Init()
        {
            LoadSavedParams();
        }

        private static string[] FilterIds(Dictionary<string, string> ids)
        {
            List<string> filtered_ids = new List<string>();
            foreach (var id in ids)
            {
                // Entries with an empty bundle or id, or whose bundle IsAppAllowed rejects, are
                // dropped; only the ids are returned.
                if (!string.IsNullOrEmpty(id.Key) && !string.IsNullOrEmpty(id.Value) && ServiceUtils.IsAppAllowed(id.Key))
                {
                    filtered_ids.Add(id.Value);
                }
            }
            return filtered_ids.ToArray();
        }

        public static void LoadSavedParams()
        {
            LoadAdsParams();
        }

        private static void LogMessage(string message, bool error = false)
        {
            AdsManager.LogMessage("HomeAdsSettings: " + message, error);
        }

        public static int GetAdInterval(IntervalParams param)
        {
            // The remote key is the enum name, such as HOME_BANNER_INTERVAL.
            string inter = FirebaseManager.GetRemoteParam(param.ToString());
            int res;
            // A null, empty or non-numeric remote value falls back; example: "abc" for
            // HOME_BANNER_INTERVAL gives 0 from the table.
            if(!Int32.TryParse(inter, out res))
            {
                if(!ad_interval.TryGetValue(param, out res))
                {
                    res = default_ad_interval;
                }
            }
            return res;
        }

        public static string[] GetIDs(ProviderParams param)
        {
            // Stays null for a param outside the four home-ad formats, after GetParamDic logs an
            // error.
            string[] res = null;
            Dictionary<string, string> ids = GetParamDic(param);
            if (ids != null)
            {
                res = FilterIds(ids);
            }
            return res;
        }

        private static string GetLocalParam(string key)
        {
            // A missing key reads as an empty string, which SetIds treats as no data.
            return PlayerPrefs.GetString(key, string.Empty);
        }

        private static Dictionary<string, string> GetIdsFromString(string json)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // Expects a collection of objects each with "bundle" and "value" fields.
            var node = JSON.Parse(json);
            string message = "GetIdsFromString:"+"\n";
            foreach(var child in node.Childs)
            {
                string bundle = (string)child["bundle"];
                string id = (string)child["value"];
                if(!string.IsNullOrEmpty(bundle) && !string.IsNullOrEmpty(id))
                {
                    message += id + " \t" + bundle + " \n";
                    // The bundle is the key, so a bundle appearing twice makes Add throw an
                    // ArgumentException.
                    result.Add(bundle, id);
                }
            }
            LogMessage(message);
            return result;
        }

        private static Dictionary<string, string> GetParamDic(ProviderParams param)
        {
            Dictionary<string, string> res = null;
            switch(param)
            {
                case ProviderParams.HOMEADS_BANNER_ID:
                    {
                        res = home_ads_banners;
                        break;
                    }
                case ProviderParams.HOMEADS_INTERSTITIAL_ID:
                    {
                        res = home_ads_interstitials;
                        break;
                    }
                case ProviderParams.HOMEADS_NATIVE_ID:
                    {
                        res = home_ads_natives;
                        break;
                    }
                case ProviderParams.HOMEADS_REWARDED_ID:
                    {
                        res = home_ads_rewarded;
                        break;
                    }
                default:
                    {
                        LogMessage($"GetParamDic exception: No dictionary for {param}", true);
                        break;
                    }
            }
            return res;
        }

        private static bool SetIds(ProviderParams param, string json, ref Dictionary<string, string> dic)
        {
            // An empty string leaves the map unchanged and returns false.
            if (json.Length > 0)
            {
                var ids = GetIdsFromString(json);
                LogMessage($"Got IDs for {param} {ids.ConvertToString<string>()}");
                // The map is replaced only when the parsed result is non-empty and differs, so a
                // parse with no usable entries keeps the previous ids.
                if (ids.Count > 0 && !AreDictionariesEqueal(ids, dic))
                {
                    // Cleared and refilled rather than reassigned, so the static field that dic
                    // refers to sees the new entries.
                    dic.Clear();
                    foreach (var id in ids)
                    {
                        dic.Add(id.Key, id.Value);
                    }
                    return true;
                }
            }
            return false;
        }

        private static bool AreDictionariesEqueal(Dictionary<string, string> dic1, Dictionary<string, string> dic2)
        {
            bool ret = true;
            // Maps of different sizes count as different; two empty maps count as equal.
            if (dic1.Count == dic2.Count)
            {
                if (dic1.Count > 0)
                {
                    var enum1 = dic1.GetEnumerator();
                    var enum2 = dic2.GetEnumerator();
                    do
                    {
                        if ((enum1.Current.Key != enum2.Current.Key) || (enum1.Current.Value != enum2.Current.Value))
                        {
                            ret = false;
                            break;
                        }
                    }
                    while (enum1.MoveNext() && enum2.MoveNext());
                }
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        private static void SetLocalParam(string key, string value)
        {
            LogMessage($"Setting local param {key} = {value}");
            PlayerPrefs.SetString(key, value);
            // Writes to disk at once instead of waiting for the application to quit.
            PlayerPrefs.Save();
        }

        private static void LoadAdsParams()
        {
            // Runs in the order of home_ads_params; a param with no dictionary is skipped.
            for (int i = 0; i < home_ads_params.Length; i++)
            {
                var dic = GetParamDic(home_ads_params[i]);
                if (dic != null)
                {
                    LoadIds(home_ads_params[i], ref dic);
                }
            }
        }

        private static void LoadIds(ProviderParams param, ref Dictionary<string,string> dic)
        {
            // The PlayerPrefs key is the enum name, for example HOMEADS_BANNER_ID.
            string ids = GetLocalParam(param.ToString());
            // Whether the map changed is not used here.
            SetIds(param, ids, ref dic);
        }
    }
}
