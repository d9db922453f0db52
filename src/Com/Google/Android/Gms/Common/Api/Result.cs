/*
 * Declares a result contract whose single member returns a Status.
 */
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
        
    }
}
