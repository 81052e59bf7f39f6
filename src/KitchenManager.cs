/*
 * Coordinates the kitchen scene as a singleton assigned in Awake, through which tools and
 * controllers reach the UI and each other. Init prepares the cleaning controller, StartClean runs
 * once loading is removed, and StartCleanDish cross-fades through a mask to swap cleaning for the
 * dish game.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class KitchenManager : GamePageManager 
{
	public static KitchenManager instance;

    [Space]
    public KitchenUIController uiController;
    public KitchenGameCleanController gameCleanViewController;
    public KitchenCleanDishController cleanDishController;
    public Image mask;

    void Awake()
    {
        instance = this;
    }

    protected override void Init()
    {
        gameCleanViewController.gameObject.SetActive(true);
        gameCleanViewController.InitKitchen();
    }

    protected override void OnLoadingRemoved()
    {
        ShowBannerAds();
        StartClean();
    }

    // 开始厨房清洁
    public void StartClean()
    {
        gameCleanViewController.gameObject.SetActive(true);
        gameCleanViewController.StartClean();
        PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_cleaning_kitchen");
    }

    // 开始洗碗碟游戏
    public void StartCleanDish()
    {
        mask.gameObject.SetActive(true);
        // Last sibling draws the mask over the other children of its parent.
        mask.transform.SetAsLastSibling();
        mask.color = new Color(1, 1, 1, 0);
        mask.DOFade(1, 0.5f).OnComplete(()=>{
            // The cleaning view is destroyed while the mask is opaque, hiding the swap.
            Destroy(gameCleanViewController.gameObject);
            cleanDishController.gameObject.SetActive(true);
            cleanDishController.Init();
            mask.DOFade(0, 0.5f).OnComplete(()=>{
                mask.gameObject.SetActive(false);
                cleanDishController.StartGame();
                PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_dishwash");
            });
        });
    }

    public void GameOver()
    {
        uiController.ShowGameOverUI();
    }
}
