// Plain stand-in for the device's ads service: no ad is ready; preloads, shows and positions are recorded and reported. Only a test's SetAdReady / SetRewardReady makes an ad ready; showing it then reports shown, closed and, for a rewarded video, the reward through PluginManager's events.
using System.Collections.Generic;
using UnityEngine;

public class AdsPlugin
{
    private PluginManager m_manager;
    private HashSet<AdType> m_ready = new HashSet<AdType>();
    private bool m_removed;
    private bool m_screenAdShowing;

    /// <summary>
    /// Calls made on the service, in order: "preload all", "preload Interstitial",
    /// "show Banner", "position 0,161", "hide Banner", "unhide Banner", "remove all".
    /// </summary>
    public readonly List<string> calls = new List<string>();

    /// <summary>
    /// What a watched rewarded video gives.
    /// </summary>
    public string rewardItemName = "reward";
    public int rewardAmount = 1;

    public AdsPlugin(PluginManager manager)
    {
        m_manager = manager;
    }

    /// <summary>
    /// Test call: makes an ad of this type ready (or not). A newly ready ad is announced as loaded
    /// (PluginManager.OnAdsLoadedHandler).
    /// </summary>
    public void SetAdReady(AdType adType, bool ready)
    {
        if (ready)
        {
            bool added = m_ready.Add(adType);
            EngineHost.Report("ad: ready " + adType.ToString());
            if (added)
            {
                m_manager.AdsLoaded(adType);
            }
        }
        else
        {
            m_ready.Remove(adType);
        }
    }

    /// <summary>
    /// Test call: makes a rewarded video ready (or not).
    /// </summary>
    public void SetRewardReady(bool ready)
    {
        SetAdReady(AdType.RewardVideo, ready);
    }

    public bool IsReady(AdType adType)
    {
        return !m_removed && m_ready.Contains(adType);
    }

    public bool IsScreenAdShowing()
    {
        return m_screenAdShowing;
    }

    public void PreloadAllAds()
    {
        Record("preload all");
    }

    public void PreloadAd(AdType adType)
    {
        Record("preload " + adType.ToString());
    }

    public void SetPosition(int x, int y)
    {
        Record("position " + x + "," + y);
    }

    /// <summary>
    /// An ad that is not ready fails. A banner stays shown; a full-screen ad is used up: it shows,
    /// and on the next frame (a rewarded video gives its reward and) it closes.
    /// </summary>
    public void ShowAd(AdType adType)
    {
        string name = adType.ToString();
        Record("show " + name);

        if (!IsReady(adType))
        {
            EngineHost.Report("ad: " + name + " not ready");
            m_manager.AdsFailed(adType);
            return;
        }

        if (adType == AdType.Banner)
        {
            EngineHost.Report("ad: shown " + name);
            m_manager.AdsShown(adType);
            return;
        }

        m_ready.Remove(adType);
        m_screenAdShowing = true;
        EngineHost.Report("ad: shown " + name);
        m_manager.AdsShown(adType);

        m_manager.RunNextFrame(() => {
            if (adType == AdType.RewardVideo)
            {
                EngineHost.Report("ad: reward " + name);
                m_manager.AdsRewarded(rewardItemName, rewardAmount, false);
            }

            m_screenAdShowing = false;
            EngineHost.Report("ad: closed " + name);
            m_manager.AdsRemoved(adType);
        });
    }

    public void SetHidden(AdType adType, bool hidden)
    {
        Record((hidden ? "hide " : "unhide ") + adType.ToString());
    }

    /// <summary>
    /// Everything bought: the banner goes and no ad is ready or shown any more.
    /// </summary>
    public void RemoveAll()
    {
        Record("remove all");
        m_removed = true;
        m_ready.Clear();
    }

    void Record(string call)
    {
        calls.Add(call);
        EngineHost.Report("ad: " + call);
    }
}
