/*
 * Coordinates the bathroom cleaning page: it initialises the bathroom overview and the bathtub and
 * toilet mini-games, then shows or skips the intro dialog once loading is removed.
 * StartCleanBathub and StartCleanToilet fade to white, swap the overview for the chosen mini-game
 * and start it when the fade clears; ShowBathroom reverses this and destroys whichever mini-game
 * was active. The static instance set in Awake is how the mini-games reach this manager and its UI
 * controller. Finishing the intro dialog loads the PillowBattle scene.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CleanBathroomManager : GamePageManager
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened manager;
    /// CleanBathtubController reaches the UI and ShowBathroom through it.
    /// </summary>
    public static CleanBathroomManager instance;

    [Space]
    public BathroomViewController bathroomViewController;

    public CleanBathtubController cleanBathubController;

    public CleanToiletViewController cleanToiletController;

    public CleanBathroomUIController uicontroller;

    [HideInInspector]
    public bool bathubCleaned;

    [HideInInspector]
    public bool toiletCleaned;

    public Image mask;

    private void Awake()
    {
        instance = this;
    }

    protected override void Init()
    {
        bathroomViewController.Init();
        cleanBathubController.Init();
        cleanToiletController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ShowBannerAds();

        cleanBathubController.gameObject.SetActive(false);
        cleanToiletController.gameObject.SetActive(false);
        bathroomViewController.gameObject.SetActive(true);

        // OnDialogComplete loads PillowBattle after the intro, so on return from that scene the
        // dialog is skipped and the first step tip is shown instead.
        if (Loading.prevSceneName == "PillowBattle")
        {
            bathroomViewController.stepTips[0].SetActive(true);
        }
        else
        {
            // The dialog prefab is instantiated from Resources; its animators and AnimationAudios
            // go into the base class's pause lists, and the page's mask and callback are set
            // before ShowDialog1 runs.
            BaseDialogController dialogController = (Instantiate(Resources.Load("Housework4Dialog")) as GameObject).GetComponent<BaseDialogController>();
            appPauseStopAnimators = dialogController.GetComponentsInChildren<Animator>();
            appPauseStopAudio = dialogController.GetComponentsInChildren<AnimationAudios>();
            dialogController.mask = mask;
            dialogController.onComplete = OnDialogComplete;
            dialogController.ShowDialog1();
        }
    }

    void OnDialogComplete(int dialogIndex)
    {
        // Only the intro dialog (index 1) changes scene; any other index is ignored.
        if (dialogIndex == 1)
        {
            var loading = Instantiate<Loading>(Resources.Load<Loading>("Loading"));
            loading.nextScene = "PillowBattle";
        }
    }

    public void ShowBathroom()
    {
        // White at zero alpha, so the fade to 1 hides the swap: 0.5 s in, swap, 0.5 s out.
        mask.color = new Color(1f, 1f, 1f, 0f);
        mask.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.DOFade(1, 0.5f).OnComplete(() =>
        {
            bathroomViewController.gameObject.SetActive(true);
            // The mini-game still active is the one just finished, so it is destroyed and the
            // overview shows that fixture clean. The null checks matter because Unity compares a
            // destroyed object equal to null on later calls.
            if (cleanBathubController != null && cleanBathubController.gameObject.activeSelf)
            {
                Destroy(cleanBathubController.gameObject);
                bathroomViewController.ShowCleanBathub();
            }
            else if (cleanToiletController != null && cleanToiletController.gameObject.activeSelf)
            {
                Destroy(cleanToiletController.gameObject);
                bathroomViewController.ShowCleanToilet();
            }
            mask.DOFade(0, 0.5f).OnComplete(() =>
            {
                mask.gameObject.SetActive(false);
                bathroomViewController.ResetShow();
            });
        });
    }

    public void StartCleanBathub()
    {
        mask.color = new Color(1f, 1f, 1f, 0f);
        mask.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.DOFade(1, 0.5f).OnComplete(() =>
        {
            bathroomViewController.gameObject.SetActive(false);
            cleanBathubController.gameObject.SetActive(true);
            mask.DOFade(0, 0.5f).OnComplete(() =>
            {
                mask.gameObject.SetActive(false);
                // StartClean runs only after the mask has faded out, so the tools appear once the
                // scene is visible.
                cleanBathubController.StartClean();
                PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_cleaning_bathtub");
            });
        });
    }

    public void StartCleanToilet()
    {
        mask.color = new Color(1f, 1f, 1f, 0f);
        mask.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.DOFade(1, 0.5f).OnComplete(() =>
        {
            bathroomViewController.gameObject.SetActive(false);
            cleanToiletController.gameObject.SetActive(true);
            mask.DOFade(0, 0.5f).OnComplete(() =>
            {
                mask.gameObject.SetActive(false);
                cleanToiletController.StartClean();
                PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_cleaning_toilet");
            });
        });
    }

    /// <summary>
    /// Shows the same UI as GameOver and also logs the decoration screen event.
    /// </summary>
    public void StartBathroomDress()
    {
        uicontroller.ShowGameOverUI();
        PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_decoration_bathroom");
    }

    public void GameOver()
    {
        uicontroller.ShowGameOverUI();
    }

    /// <summary>
    /// After the base class handles the unlock, the decoration icons are unlocked too.
    /// </summary>
    protected override void OnUnlockAds()
    {
        base.OnUnlockAds();
        uicontroller.UnlockIcons();
    }
}
