// A stand-in for the Google Mobile Ads plug-in: the ad request and its builder.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public bool? TagForChildDirectedTreatment { get; private set; }
		public Dictionary<string, string> Extras { get; private set; }

		AdRequest(Builder builder)
		{
			TagForChildDirectedTreatment = builder.tag_for_child_directed_treatment;
			Extras = new Dictionary<string, string>(builder.extras);
		}

		public class Builder
		{
			internal bool? tag_for_child_directed_treatment;
			internal Dictionary<string, string> extras = new Dictionary<string, string>();

			public Builder TagForChildDirectedTreatment(bool tag)
			{
				tag_for_child_directed_treatment = tag;
				return this;
			}

			public Builder AddExtra(string key, string value)
			{
				extras[key] = value;
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(this);
			}
		}
	}
}
