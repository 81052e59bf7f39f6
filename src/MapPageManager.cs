/*
 * After the loading screen, shows the map with its menus and unlock effect and sends analytics.
 * After a completed level, it shows a rate-us popup once.
 */
using UnityEngine;
using System.Collections;

public class MapPageManager : GamePageManager
{
    public MapViewController viewController;

	protected override void Init() {}
	
	protected override void OnLoadingRemoved()
	{
		ShowBannerAds();
		viewController.ShowMenus();
        viewController.UnlockMapEffect();
        
        // The "LevelComplete" flag is used up here. The saved "ShowRateUs" key keeps the popup
        // from showing in any later session.
        if (sharedData.ContainsKey("LevelComplete") && !PlayerPrefs.HasKey("ShowRateUs")) {
            sharedData.Remove("LevelComplete");
			StartCoroutine(ShowRateUs());
        }

		PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_map");
	}
	
    /// <summary>
    /// Waits two frames, attaches the popup under the object tagged "Canvas", then saves the key.
    /// </summary>
    IEnumerator ShowRateUs() {
        yield return new WaitForEndOfFrame();
	    yield return new WaitForEndOfFrame();
	    RateUsPopUp rateUs = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
		rateUs.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		rateUs.transform.localScale = Vector3.one;
		rateUs.transform.localPosition = Vector3.zero;
		
        PlayerPrefs.SetInt("ShowRateUs", 1);
        PlayerPrefs.Save();
    }
}
