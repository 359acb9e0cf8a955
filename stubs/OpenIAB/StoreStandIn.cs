// Stand-in-only test hooks for the OpenIAB store (no such class exists in the plugin): only tests
// call these. Nothing else marks a SKU paid.
using System.Collections.Generic;

namespace OnePF
{
	public static class StoreStandIn
	{
		internal static HashSet<string> paid = new HashSet<string>();
		// Purchased and not yet consumed.
		internal static List<string> owned = new List<string>();

		// From now on, purchasing this store SKU succeeds.
		public static void MarkPaid(string sku)
		{
			paid.Add(sku);
		}
	}
}
