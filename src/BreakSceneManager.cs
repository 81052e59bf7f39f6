/*
 * Coordinates the break scene through a static instance that other controllers use. Once loading
 * is removed, it shows the banner and the first dialog. StartMake readies the materials, and
 * GameOver brings in the finish button.
 */
using PygmyMonkey.ColorPalette;
using UnityEngine;

public class BreakSceneManager : GamePageManager
{
	public static BreakSceneManager instance;

	[Space]
	public BreakGameViewController gameViewController;
	public BreakDialogController dialogController;
	public BreakUIController uiController;

	void Awake() {
        // Set in Awake so that Start methods and later callbacks on other components can already
        // reach the controllers through instance.
        instance = this;
	}

	protected override void Init()
    {
        gameViewController.Init();
    }

	protected override void OnLoadingRemoved()
    {
        ShowBannerAds();
		dialogController.ShowDialog1();
	}

	public void StartMake() {
        gameViewController.ReadyMaterial();
        PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_noncore_makesandwich");
    }

	public void GameOver() {
        uiController.ShowGameOverUI();
    }
}
