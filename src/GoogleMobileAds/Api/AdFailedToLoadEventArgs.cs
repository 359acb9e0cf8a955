using System;

namespace GoogleMobileAds.Api
{
    /// The event arguments used by OnAdFailedToLoad event.
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// Additional information about the request failure.
        public string Message { get; set; }
    }
}
