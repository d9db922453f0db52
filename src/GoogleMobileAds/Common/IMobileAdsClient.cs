/*
 * Declares ad SDK setup: initialization with an app id, application volume and mute, and the iOS
 * pause-on-background switch.
 */
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(String appId);

        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);
    }
}
