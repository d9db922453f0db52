/*
 * Lists seven screen positions where an ad can be placed.
 */
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}
