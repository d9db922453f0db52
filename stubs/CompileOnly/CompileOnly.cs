// Compile-only stand-ins for outside types that the game's own files name but never use at run
// time: Google Mobile Ads, Google Play Games services, AppMetrica's config, and the namespaces
// Kutil, ArabicSupport and UnityEngine.Assertions that the game imports without using.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }
    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }
    public class CustomNativeEventArgs : EventArgs { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class GoogleApiClient { }
    public interface PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}

public class YandexAppMetricaConfig { }

namespace Kutil { internal static class Namespace { } }
namespace ArabicSupport { internal static class Namespace { } }
namespace UnityEngine.Assertions { internal static class Namespace { } }
