using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Front of the device and store services (ads, billing, analytics, native alerts, saving a
/// picture, more games, the store's rating page, permissions). The services report back through
/// this object, which turns their answers into the events and flags below. Made on first use and
/// kept across scene loads.
/// </summary>
public class PluginManager : MonoBehaviour
{
    private static PluginManager m_instance;

    public static PluginManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject manager = new GameObject("[PluginManager]");
                // AddComponent runs Awake immediately, which assigns m_instance.
                return manager.AddComponent<PluginManager>();
            }

            return m_instance;
        }
    }

    /// <summary>
    /// True once the instance exists, so callers can unsubscribe without creating it.
    /// </summary>
    public static bool IsInited()
    {
        return m_instance != null;
    }

    /// <summary>
    /// Whether the device can reach the network.
    /// </summary>
    public static bool netAvailable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public AnalyticsPlugin analyticsPlugin;
    public AdsPlugin adsPlugin;
    public IapPlugin iapPlugin;
    public NativeUIPlugin nativeUI;
    public SharePlugin sharePlugin;
    public MoreGamePlugin moreGame;
    public RatePlugin ratePlugin;
    public PermissionPlugin permissionPlugin;

    // Overlays of the device that cover the game; while one shows, no resume ad is shown.
    public bool newsblastIsShow;
    public bool isShowRate;
    public bool isIap;
    public bool isMoreGameShow;

    public event Action<AdType> OnAdsLoadedHandler;
    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<AdType> OnAdsFailedHandler;
    public event Action<string, int, bool> OnAdsRewardHandler;

    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string> OnPurchaseFailedEvent;
    public event Action<string> OnPurchaseCancelledEvent;
    public event Action<string> OnRestoreFailedEvent;
    public event Action<string> OnRestoreSuccessEvent;
    public event Action<string> OnRestoreCancelledEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnNoRestoreEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;
    public event Action OnProductsNotReadyEvent;

    /// <summary>
    /// Answer to RequestPermission (true: granted). Set by the caller before asking.
    /// </summary>
    public Action<bool> OnPermissionAction;

    void Awake()
    {
        // Duplicates destroy themselves. The first instance persists across scene loads.
        if (m_instance)
        {
            Destroy(gameObject);
            return;
        }

        m_instance = this;
        DontDestroyOnLoad(gameObject);

        analyticsPlugin = new AnalyticsPlugin();
        adsPlugin = new AdsPlugin(this);
        iapPlugin = new IapPlugin(this);
        nativeUI = new NativeUIPlugin();
        sharePlugin = new SharePlugin(this);
        moreGame = new MoreGamePlugin(this);
        ratePlugin = new RatePlugin();
        permissionPlugin = new PermissionPlugin(this);
    }

    public bool CheckAdIsLoaded(AdType adType)
    {
        return adsPlugin.IsReady(adType);
    }

    public void SetAdHidden(AdType adType, bool hidden)
    {
        adsPlugin.SetHidden(adType, hidden);
    }

    /// <summary>
    /// True while a full-screen ad covers the game.
    /// </summary>
    public bool CheckScreenAdIsShowed()
    {
        return adsPlugin.IsScreenAdShowing();
    }

    /// <summary>
    /// After everything is bought: hides the banner and shows no more ads.
    /// </summary>
    public void RemoveAllAds()
    {
        adsPlugin.RemoveAll();
    }

    /// <summary>
    /// Opens the store's rating page; the game is covered until it comes back (isShowRate).
    /// </summary>
    public void RateUs()
    {
        isShowRate = true;
        ratePlugin.RateUs();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Asks for the permission to save pictures; the answer comes through OnPermissionAction.
    /// </summary>
    public void RequestPermission()
    {
        permissionPlugin.RequestPermission();
    }

    void OnApplicationPause(bool paused)
    {
        // The rating page is left by coming back to the game. The flag is cleared a frame later so
        // the pages' own resume handling still sees it.
        if (!paused && isShowRate)
        {
            RunNextFrame(() => { isShowRate = false; });
        }
    }

    /// <summary>
    /// Sent by PhotoPopUp when the picture could not be saved (permission refused).
    /// </summary>
    void OnSaveImageFailed()
    {
        nativeUI.ShowAlert(string.Empty, "The photo could not be saved. Please allow access to your photos and try again.", "OK");
    }

    #region answers of the services

    /// <summary>
    /// Runs an answer of a service on the next frame, as a device answers after the call returns.
    /// </summary>
    internal void RunNextFrame(Action action)
    {
        StartCoroutine(NextFrame(action));
    }

    IEnumerator NextFrame(Action action)
    {
        yield return null;
        action();
    }

    internal void AdsLoaded(AdType adType)
    {
        if (OnAdsLoadedHandler != null) OnAdsLoadedHandler(adType);
    }

    internal void AdsShown(AdType adType)
    {
        if (OnAdsShowHandler != null) OnAdsShowHandler(adType);
    }

    internal void AdsRemoved(AdType adType)
    {
        if (OnAdsRemoveHandler != null) OnAdsRemoveHandler(adType);
    }

    internal void AdsFailed(AdType adType)
    {
        if (OnAdsFailedHandler != null) OnAdsFailedHandler(adType);
    }

    internal void AdsRewarded(string itemName, int amount, bool isSkipped)
    {
        if (OnAdsRewardHandler != null) OnAdsRewardHandler(itemName, amount, isSkipped);
    }

    internal void IapStarted()
    {
        isIap = true;
        if (OnStartIapEvent != null) OnStartIapEvent();
    }

    internal void IapEnded()
    {
        isIap = false;
        if (OnEndIapEvent != null) OnEndIapEvent();
    }

    internal void PurchaseSucceeded(string iapId)
    {
        if (OnPurchaseSuccessEvent != null) OnPurchaseSuccessEvent(iapId);
    }

    internal void PurchaseFailed(string iapId)
    {
        if (OnPurchaseFailedEvent != null) OnPurchaseFailedEvent(iapId);
    }

    internal void RestoreSucceeded(string iapId)
    {
        if (OnRestoreSuccessEvent != null) OnRestoreSuccessEvent(iapId);
    }

    internal void NoRestore()
    {
        if (OnNoRestoreEvent != null) OnNoRestoreEvent();
    }

    internal void PermissionAnswered(bool granted)
    {
        if (OnPermissionAction != null) OnPermissionAction(granted);
    }

    #endregion
}
