/*
 * Declares three gender values; Unknown is first, so it is the default zero value.
 */
using UnityEngine.SocialPlatforms;

namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
