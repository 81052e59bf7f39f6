/*
 * Page manager for the dog spa scene. `Awake` publishes it as the static `instance`, and `Init`
 * sets up the view. Once loading is removed, it shows banner ads and starts cleaning: the view
 * game, the progress bar and an analytics screen event. `StartDogDressup` switches to the
 * game-over UI, and unlocking ads also unlocks the collar icons.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CleanAndFeedDogManager : GamePageManager {

	public static CleanAndFeedDogManager instance;

	[Space]
	public CleanAndFeedDogController viewController;
	
	public CleanAndFeedDogUIController uiController;

	void Awake () {

		// Holds whichever instance ran `Awake` last.
		instance = this;
	}

	protected override void Init () {
		
		viewController.Init ();
	}

	protected override void OnLoadingRemoved () {
		
		ShowBannerAds ();

		StartCleanDog ();
	}

	public void StartCleanDog () {

		viewController.StartGame ();

		uiController.ShowProgressBarUI ();

		PluginManager.Instance.analyticsPlugin.SendScreenEvent ("dailycare1.0_core_spa_dog");

	}

	public void StartDogDressup () {

		AudioManager.Instance.PlaySoundEffect ("InGame/Max_broke_collar");

		uiController.ShowGameOverUI ();

		PluginManager.Instance.analyticsPlugin.SendScreenEvent ("dailycare1.0_core_dressup_dog");
	}

	protected override void OnUnlockAds () {
		base.OnUnlockAds ();

		uiController.UnlockIcons ();
	}

}
