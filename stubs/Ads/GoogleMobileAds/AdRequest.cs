// Stand-in for the Google Mobile Ads plugin's ad request: a builder that takes the extras, which the
// stand-in client does not use.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public Builder AddExtra(string key, string value)
			{
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}
