/// <summary>
/// Ad placements known to the ads service. Some placements have two names (the older plugin's and
/// the newer one's); the two names of a placement share one value. The banner is 0.
/// </summary>
public enum AdType
{
    // No ad.
    Empty = -1,
    AdType_None = -1,

    Banner = 0,
    AdType_Banner = 0,

    // Full-screen ads.
    Interstitial = 1,
    INTESTIAL = 1,
    Video = 2,
    RewardVideo = 3,
    Dialog = 4,
    AdType_LevelComplete = 5,
}
