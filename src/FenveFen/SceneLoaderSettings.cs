/*
 * Holds static, mutable ad-placement settings keyed by scene. These are the default position and
 * size for small banners and native ads, per-scene override dictionaries for each, and scene lists
 * that block or allow each kind of ad. Every field is public, so any code can read or change it at
 * run time.
 */
using static FenveFen.AdsInterop;
using System.Collections.Generic;
using UnityEngine;

namespace FenveFen
{
    public static class SceneLoaderSettings
    {
        public static bool transition_after_ad = false;

        
        public static AdPosition small_banner_default_pos = AdPosition.Bottom_Right;
        public static AdPosition native_default_pos = AdPosition.Bottom_Centered;
        public static AdSize small_banner_default_size = AdSize.Standard_banner_320x50;
        /// <summary>
        /// The native size is built directly as 320 by 80, while the banner size uses a named
        /// AdSize value.
        /// </summary>
        public static AdSize native_default_size = new AdSize(320, 80);


        /// <summary>
        /// All four override dictionaries start empty, so no scene has an override until entries
        /// are added.
        /// </summary>
        public static Dictionary<Scenes, AdPosition>
            small_banner_position_override = new Dictionary<Scenes, AdPosition>(),
            native_position_override = new Dictionary<Scenes, AdPosition>();
        public static Dictionary<Scenes, AdSize>
            small_banner_size_override = new Dictionary<Scenes, AdSize>(),
            native_size_override = new Dictionary<Scenes, AdSize>();

        /// <summary>
        /// The two not_allowed lists name scenes to exclude, and the other three name scenes to
        /// include. native_allowed and rate_me_after_end start empty, and home_ads_after_end holds
        /// a single scene.
        /// </summary>
        public static List<Scenes> 
            not_allowed_small_banner = new List<Scenes>
                (new Scenes[]
                { Scenes.OBTAVEL_Splash, Scenes.Push, Scenes.MainMenu, Scenes.Playground}),
            
            not_allowed_interstitial = new List<Scenes>
                (new Scenes[]
                { Scenes.InitScene, Scenes.OBTAVEL_Splash, Scenes.Push, Scenes.RateMeScene}),
            
            native_allowed = new List<Scenes>
                (new Scenes[]
                { }),

            rate_me_after_end = new List<Scenes>
                (new Scenes[]
                { }),
            home_ads_after_end = new List<Scenes>
                (new Scenes[]
                { Scenes.NewAdsDemo});

         
    }
}
