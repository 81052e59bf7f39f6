/*
 * Drives the home page. After loading is removed, it starts the intro animations and logs a screen
 * event. When the player arrives online from the launch page without everything unlocked, it shows
 * an interstitial now or once one loads. The loaded-ad callback stays subscribed until it shows
 * the ad or this object is destroyed. Escape opens a quit confirmation.
 */
using UnityEngine;
using System.Collections;
using PygmyMonkey.ColorPalette;

public class HomePageManager : GamePageManager
{
	[Space]
	public Animator persionAnim;
	public HomePageUIController uiController;

	/// <summary>
	/// Static, so the value persists across scene loads; ShowAnim clears it on the first visit.
	/// </summary>
	public static bool firstIn = true;

	private bool m_isShowAds;

	protected override void Init()
	{
	}

	protected override void OnLoadingRemoved()
	{
		StartCoroutine(ShowAnim());
		PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_home");

		if (Loading.prevSceneName == "LaunchPage" && PluginManager.netAvailable && !UnlockManager.instance.GetUnlockAll())
		{
			if (PluginManager.Instance.CheckAdIsLoaded(AdType.Interstitial))
			{
				PluginManager.Instance.adsPlugin.ShowAd(AdType.Interstitial);
				m_isShowAds = true;
			}
			else
			{
				PluginManager.Instance.OnAdsLoadedHandler += OnAdsLoadedHandler;
				PluginManager.Instance.adsPlugin.PreloadAd(AdType.Interstitial);
			}
		}
	}

	void OnAdsLoadedHandler(AdType adType)
    {
        // Shows the ad only when no loading screen, purchase or more-games view is active;
        // otherwise it stays subscribed and waits for a later load event.
        if (adType == AdType.Interstitial && Loading.current == null && !PluginManager.Instance.isIap && !PluginManager.Instance.isMoreGameShow)
        {
			PluginManager.Instance.OnAdsLoadedHandler -= OnAdsLoadedHandler;
			PluginManager.Instance.adsPlugin.ShowAd(AdType.Interstitial);
			m_isShowAds = true;
        }
    }

	IEnumerator ShowAnim()
	{
		if (firstIn) { firstIn = false; }
		yield return new WaitForSeconds(0.1f);
		persionAnim.Play("home_motion");
		yield return new WaitForSeconds(2.5f);
		StartCoroutine(uiController.ShowAnim());
	}

	void Update() {
		// Checking ConfirmPopUpController.instance keeps repeated Escape presses from stacking
		// several quit popups.
		if (Loading.current == null && Input.GetKeyDown(KeyCode.Escape) && ConfirmPopUpController.instance == null) {
            ConfirmPopUpController popCtrl = ConfirmPopUpController.CreateAlert();
			popCtrl.Show("Are you sure you want to quit this game?", (bool result)=>{
                if (result) {
                    PluginManager.Instance.QuitGame();
				}
			});
		}
	}

	protected override void OnApplicationPause(bool flag)
    {
    }

    void OnResume()
    {
        base.OnApplicationPause(false);
    }

    protected override void OnDestroy()
    {
        if (PluginManager.IsInited())
        {
            PluginManager.Instance.OnAdsLoadedHandler -= OnAdsLoadedHandler;
        }
        base.OnDestroy();
    }
}
