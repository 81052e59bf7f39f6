/*
 * Runs the garden scene as a singleton: after loading it shows ads and a scene lock, then a
 * dialog. The pest game runs first, and when it succeeds it is swapped for the watering game
 * behind a fading mask. The end of the watering game shows the finish button.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GardenManager : GamePageManager
{
	public static GardenManager instance;
	[Space]
	public PyrethroidViewController pyrethroidController;
	public WaterThePlantsViewController waterPlantController;
	public GardenUIController uiController;
	public GardenDialogController dialogController;
	public Image mask;

	void Awake()
	{
		instance = this;
	}
	
	protected override void Init() {
		pyrethroidController.Init();
	}

	protected override void OnLoadingRemoved()
	{
		ShowBannerAds();
		// The dialog runs from the lock's callback when the lock opens, and right away below when
		// it does not.
		bool open = ShowSceneLock("GardenScene", () => {
			this.dialogController.ShowDialog1();
		});

		if(!open){
			dialogController.ShowDialog1();
		}
	}

	public void StartPyrethroid()
	{
		pyrethroidController.gameObject.SetActive(true);
		GameTipAlertPopController pop = GameTipAlertPopController.CreateAlert();
		pop.Show("Woops, bugs are on our plants.Get rid of them!", () => {
			uiController.ShowStartUI();
			PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_minigame_killbug");
		});
	}

	public void StartWaterThePlants()
	{
		mask.gameObject.SetActive(true);
		mask.transform.SetAsLastSibling();
		mask.color = new Color(1,1,1,0);
		mask.DOFade(1, 0.5f).OnComplete(delegate () {
			uiController.RemoveBattleUI();
			// Once destroyed, the pest controller tests false in Unity, so the UI's pause handling
			// stops reacting to it.
			Destroy(pyrethroidController.gameObject);
			waterPlantController.gameObject.SetActive(true);
			waterPlantController.Init();
			mask.DOFade(0, 0.5f).OnComplete(()=>{
				mask.gameObject.SetActive(false);
				waterPlantController.StartGame();
				PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_noncore_waterplants");
			});
		});
	}

	public void GameOver()
	{
		uiController.ShowGameOverUI();
	}
}
