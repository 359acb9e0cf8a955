// Stand-in for the Google Mobile Ads plugin's ad size: the standard 320x50 banner.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static AdSize Banner = new AdSize(320, 50);

		internal int width;
		internal int height;

		private AdSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}
}
