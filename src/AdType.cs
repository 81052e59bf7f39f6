/// <summary>
/// Ad placements known to the ads service. The banner is 0.
/// </summary>
public enum AdType
{
    // No ad.
    Empty = -1,

    Banner = 0,

    // Full-screen ads.
    Interstitial = 1,
    Video = 2,
    RewardVideo = 3,
    Dialog = 4,
    AdType_LevelComplete = 5,
}
