/*
 * Sends a launch screen event, preloads ads unless everything is unlocked, applies the saved audio
 * volume, then loads HomePage about 4.5 s later.
 */
using UnityEngine;
using System.Collections;

public class LaunchManager : MonoBehaviour {
	IEnumerator Start () {
		PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_studio");

		yield return new WaitForSeconds(0.1f);
		if(!UnlockManager.instance.GetUnlockAll()){
			PluginManager.Instance.adsPlugin.PreloadAllAds();
		}
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
		
		yield return new WaitForSeconds(4.4f);
		Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
		loading.nextScene = "HomePage";
	}
}
