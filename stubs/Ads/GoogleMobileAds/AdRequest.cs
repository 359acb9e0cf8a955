// Stand-in for the Google Mobile Ads plugin's ad request: the extras a builder collects.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		internal Dictionary<string, string> extras;

		private AdRequest(Dictionary<string, string> extras)
		{
			this.extras = new Dictionary<string, string>(extras);
		}

		public class Builder
		{
			private Dictionary<string, string> extras = new Dictionary<string, string>();

			public Builder AddExtra(string key, string value)
			{
				extras[key] = value;
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(extras);
			}
		}
	}
}
