// Stand-in for the Google Mobile Ads plugin's ad size: the standard banner.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static AdSize Banner = new AdSize();

		private AdSize()
		{
		}
	}
}
