// Plain stand-in for the store's rating page: records and reports each time it is opened.
using UnityEngine;

public class RatePlugin
{
    /// <summary>
    /// How many times the rating page was opened.
    /// </summary>
    public int rateCount;

    public void RateUs()
    {
        rateCount++;
        EngineHost.Report("store: rate us");
    }
}
