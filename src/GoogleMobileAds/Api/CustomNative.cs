/*
 * Event argument types that carry either an ad load failure's message or a loaded custom native
 * template ad to handlers.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }

        public AdFailedToLoadEventArgs() { }
    }
    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeTemplateAd nativeAd { get; set; }

        public CustomNativeEventArgs() { }
    }
}
