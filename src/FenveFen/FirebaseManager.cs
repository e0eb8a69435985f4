/*
 * Serves remote configuration values by key: GetRemoteParam yields the string for a key and logs
 * it through DebugLog, and GetRemoteParamBool parses that string as a bool, using the caller's
 * default when parsing fails. Logging goes to the Unity console only while debug_mode is set.
 */
using UnityEngine;
using System;

namespace FenveFen
{
    public static class FirebaseManager
    {
        public static event Action OnRemoteConfigUpdated;
        const string db_connect_interval_param = "FIREBASE_DB_CONNECT_INTERVAL";
        const int DEFAULT_CONNECT_LIMIT = 120;

        /// <summary>
        /// Gates DebugLog; while it is false, nothing is printed.
        /// </summary>
        static bool debug_mode = false;

        public static void Init()
        { 
        }

        /// <summary>
        /// Возвращает значение параметра удалённой конфигурации (сейчас всегда пустую строку)
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetRemoteParam(string key)
        {
            string res = string.Empty;
            DebugLog("Got value for " + key + ": \"" + res + "\"");
            return res;
        }

        /// <summary>
        /// Метод упрощен до возврата стандартного поведения
        /// </summary>
        /// <param name="key"></param>
        /// <param name="default_val"></param>
        /// <returns></returns>
        public static bool GetRemoteParamBool(string key, bool default_val)
        {
            string str_param = GetRemoteParam(key);
            
            bool res;
            // bool.TryParse accepts only true or false, ignoring case, so any other text gives
            // default_val; for example GetRemoteParamBool(key, true) returns true unless the value
            // reads false.
            if (!bool.TryParse(str_param, out res))
                res = default_val;

            return res;
        }

        public static void FetchData()
        {
        }

        private static void DebugLog(string s)
        {
            if (debug_mode)
                Debug.Log("FirebaseManager: " + s);
        }

    }
}
