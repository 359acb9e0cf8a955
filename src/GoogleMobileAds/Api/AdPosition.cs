/*
 * Gives the two banner placements, top and bottom, that a banner view is created with.
 */
namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top = 0,
		Bottom = 1,
	}
}
