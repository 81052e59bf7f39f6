/// <summary>
/// Settings of the more-games panel (the cross-promotion service).
/// </summary>
public class MGMManager
{
    /// <summary>
    /// Orientation the more-games panel is shown in.
    /// </summary>
    public enum MGM_ORIENTATION
    {
        MGM_ORIENTATION_PORTRAIT,
        MGM_ORIENTATION_LANDSCAPE,
    }
}
