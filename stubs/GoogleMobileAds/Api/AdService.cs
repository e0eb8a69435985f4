// Stand-in for the Google Mobile Ads plug-in: how the stand-in ad service fills a request and when it answers.
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Fills every request whose ad unit id is well-formed (ca-app-pub-digits/digits) and fails the
	/// others. Its answers (loaded, failed, opening, rewarded, closed) come on the main thread one
	/// frame after the call, never inside it.
	/// </summary>
	static class AdService
	{
		static readonly Regex ad_unit_id_format = new Regex(@"^ca-app-pub-\d+/\d+$");

		static AdServiceAnswers answers;

		/// <summary>
		/// Null when the service fills the ad unit, else the reason it does not.
		/// </summary>
		public static string GetLoadError(string ad_unit_id)
		{
			if (ad_unit_id != null && ad_unit_id_format.IsMatch(ad_unit_id))
				return null;
			return "Invalid ad unit id \"" + ad_unit_id + "\": no ad to fill it";
		}

		public static void AnswerNextFrame(Action answer)
		{
			if (answers == null)
			{
				var go = new GameObject("GoogleMobileAds");
				UnityEngine.Object.DontDestroyOnLoad(go);
				answers = go.AddComponent<AdServiceAnswers>();
			}
			answers.StartCoroutine(AfterOneFrame(answer));
		}

		static IEnumerator AfterOneFrame(Action answer)
		{
			yield return null;
			answer();
		}
	}

	/// <summary>
	/// The persistent object whose coroutines carry the service's answers.
	/// </summary>
	class AdServiceAnswers : MonoBehaviour
	{
	}
}
