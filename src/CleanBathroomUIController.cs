/*
 * Drives the page's overlay UI: a progress bar that slides in and out and animates toward new
 * values, a finish button, and a decoration list bar that holds one icon bar at a time.
 * ShowGameOverUI slides in the finish button and opens the carpet icon bar. OnClickFinish closes
 * them, plays completion effects, requests the map page with a delay and raises the stored map
 * unlock level to at least 6. Icon bars are reparented into iconBarContent when shown, and
 * Clearbar parks the previous one off-screen under this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class CleanBathroomUIController : MonoBehaviour
{
    public ProgressBar progressBar;

    public Button buttonFinish;

    public RectTransform decorListBar;

    public RectTransform iconBarContent;

    public RectTransform carpetIconBar;

    public ParticleSystem completeParticle;

    private string m_currentType;

    // Use this for initialization
    void Start()
    {

    }

    public void ShowProgressBarUI()
    {
        (progressBar.transform as RectTransform).DOAnchorPosY(230, 0.3f).SetEase(Ease.OutBack);
        progressBar.progress = 0f;
    }

    public void HideProgressBarUI(float delay = 0f)
    {
        // A delay of 0 or less starts the 0.3 s slide-out at once.
        if (delay > 0)
        {
            (progressBar.transform as RectTransform).DOAnchorPosY(500, 0.3f).SetDelay(delay).SetEase(Ease.InBack);
        }
        else
        {
            (progressBar.transform as RectTransform).DOAnchorPosY(500, 0.3f).SetEase(Ease.InBack);
        }
    }

    public void SetProgress(float value)
    {
        if (progressBar)
        {
            // Values above 1 are clamped to 1; values below 0 pass through. Each call starts a new
            // 0.15 s tween from the bar's current progress to the target.
            if (value > 1f)
            {
                value = 1f;
            }
            DOTween.To((float x) =>
            {
                progressBar.progress = x;
            }, progressBar.progress, value, 0.15f);
        }
    }

    public void ShowGameOverUI()
    {
        (buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.5f).SetEase(Ease.OutCubic);
        ShowIconBar(carpetIconBar);
        AudioManager.Instance.PlaySoundEffect("UI/menu_open");
    }

    public void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");
        HideIconBar();
        buttonFinish.transform.DOLocalMoveX(60, 0.5f).SetEase(Ease.InBack);

        // Disabling the Button component stops further clicks while the exit animation runs.
        buttonFinish.enabled = false;
        if (completeParticle)
        {
            completeParticle.Play();
        }
        AudioManager.Instance.PlaySoundEffect("UI/congratulations");

        // Loading is created with MapPage as the next scene and its delay field set to 3.
        Loading loading = Instantiate<Loading>(Resources.Load<Loading>("Loading"));
        loading.nextScene = "MapPage";
        loading.delay = 3;

        // Only raises the level: a stored level of 6 or more is left alone, and the shared data
        // entry is written only in the same case.
        if (UnlockManager.instance.GetUnlockMapLevel() < 6)
        {
            BasePageManager.sharedData["UnlockedMap"] = 6;
            UnlockManager.instance.SetMapLevel(6);
        }
    }

    void ShowIconBar(RectTransform iconBar)
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_open");
        if (!decorListBar.gameObject.activeSelf)
        {
            decorListBar.gameObject.SetActive(true);
        }

        //Reset
        iconBarContent.sizeDelta = new Vector2(iconBarContent.sizeDelta.x, iconBar.sizeDelta.y);
        iconBarContent.anchoredPosition = Vector3.zero;

        // DOKill cancels a running slide; the list bar moves to local X 70, then the old bar is
        // cleared and the new one is reparented and dropped in from one bar height above its
        // resting place.
        decorListBar.transform.DOKill();
        decorListBar.transform.DOLocalMoveX(70, 0.25f).OnComplete(() =>
        {
            Clearbar();
            iconBar.gameObject.SetActive(true);
            iconBar.SetParent(iconBarContent);
            iconBar.anchoredPosition = new Vector2(0, iconBar.sizeDelta.y);
            iconBar.transform.DOKill();
            iconBar.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutQuart);
        });
    }

    void HideIconBar()
    {
        decorListBar.transform.DOKill();
        decorListBar.transform.DOLocalMoveX(-100, 0.4f).SetEase(Ease.InCubic);
    }

    void Clearbar()
    {
        // Only the first child is moved out, which covers the single bar the content holds at a
        // time.
        if (iconBarContent.childCount > 0)
        {
            RectTransform rt = iconBarContent.GetChild(0) as RectTransform;
            rt.SetParent(transform);
            rt.anchoredPosition = new Vector2(2000, 2000);
            rt.gameObject.SetActive(false);
        }
    }

    public void UnlockIcons()
    {
        // Passing true includes inactive children, so the carpet icons unlock even while the bar
        // is hidden.
        ToolIconButton[] icons = carpetIconBar.GetComponentsInChildren<ToolIconButton>(true);

        foreach (var icon in icons)
        {
            icon.Unlock();
        }
    }
}
