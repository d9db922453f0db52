/*
 * Declares a delegate type for handlers that receive an updated config object and return nothing.
 */
using System.Runtime.CompilerServices;
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

public delegate void ConfigUpdateHandler(YandexAppMetricaConfig config);
