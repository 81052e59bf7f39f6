/*
 * Manages the laundry game scene and exposes itself through a static instance. When loading
 * finishes, it shows banner ads and starts the washing stage. StartDryTheWashing fades a white
 * mask in, replaces the washing view with the drying view under full cover, then fades out and
 * starts drying. GameOver, called by the drying stage, shows the game-over UI.
 */
using UnityEngine;
using DG.Tweening;
using UEngine;
using UnityEngine.UI;

public class LaundryManager : GamePageManager
{
    /// <summary>
    /// Assigned in Awake, so it is usable only after this object has awakened, and a later instance
    /// overwrites it.
    /// </summary>
    public static LaundryManager instance;
    [Space]
    public WashClothesViewController washViewController;
    public DryTheWashingViewController dryWashingController;
    public LaundryUIController uiController;

    public Image mask;
    void Awake()
    {
        instance = this;
    }

    protected override void Init()
    {
    }

    protected override void OnLoadingRemoved()
    {
        ShowBannerAds();
        StartWashCloth();
    }

    public void StartWashCloth()
    {
        washViewController.gameObject.SetActive(true);
        washViewController.StartGame();
         AudioManager.Instance.PlaySoundEffect("InGame/Sort_colorful_clothe");
         PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_laundry");
    }

    public void StartDryTheWashing()
    {
        mask.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        // Starts as fully transparent white so the fade-in covers the screen in white.
        mask.color = new Color(1,1,1,0);
        mask.DOFade(1, 0.5f).OnComplete(()=>{

            // The washing view is destroyed only while the mask fully covers the screen, so the
            // swap is hidden.
            GameObject.Destroy(washViewController.gameObject);
            dryWashingController.gameObject.SetActive(true);
            dryWashingController.Init();
            mask.DOFade(0, 0.5f).OnComplete(()=>{
                mask.gameObject.SetActive(false);
                // Drying starts after the mask clears, so the basin's jump is visible.
                dryWashingController.StartGame();
                PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_noncore_hangclothesout");
            });
        });
        
    }

    public void GameOver()
    {
        uiController.ShowGameOverUI();
    }
}
