/*
 * Drives the kitchen UI: slides the progress bar in and out by anchored Y, tweens its value, and
 * shows the finish button that unlocks map level 2 and loads MapPage.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class KitchenUIController : MonoBehaviour {

    public ProgressBar progressBar;
    public Button buttonFinish;

    public ParticleSystem completeParticle;

    string m_currentType;

	// Use this for initialization
	void Start () {
	
	}
	
    public void ShowProgressBarUI()
    {
        var rectTransform = progressBar.transform as RectTransform;
        rectTransform.DOAnchorPosY(230, 0.3f, false).SetEase(Ease.OutBack);
        // Showing the bar resets its value to 0 immediately, without a tween.
        progressBar.progress = 0;
    }

    public void HideProgressBarUI(float delay = 0)
    {
        var rectTransform = progressBar.transform as RectTransform;
        if(delay > 0)
            rectTransform.DOAnchorPosY(500, 0.3f, false).SetDelay(delay).SetEase(Ease.InBack);
        else
            rectTransform.DOAnchorPosY(500, 0.3f, false).SetEase(Ease.InBack);
    }

    public void SetProgress(float value)
    {
        if(progressBar == null)
        {
            return ;
        }

        // Values above 1 are clamped; values below 0 pass through. Each call tweens from the bar's
        // current value over 0.15 s, for example from 0.4 to 0.7.
        if(value > 1)
        {
            value = 1;
        }

        DOTween.To(x => progressBar.progress = x, 
            progressBar.progress, value, 0.15f);
    }

    public void ShowGameOverUI()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_open");

        var rectTransform = buttonFinish.transform as RectTransform;
        rectTransform.DOAnchorPosX(-60, 0.5f, false).SetEase(Ease.OutCubic);
    }

    public void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");

        buttonFinish.transform.DOLocalMoveX(60, 0.5f, false).SetEase(Ease.InBack);
        // Disabling the Button component stops it from taking a second finish click.
        buttonFinish.enabled = false;

        if(completeParticle)
            completeParticle.Play();

        AudioManager.Instance.PlaySoundEffect("UI/congratulations");

         // Raises the stored map level to 2 only when it is lower, and records it in shared data.
         if(UnlockManager.instance.GetUnlockMapLevel() < 2)
        {
            BasePageManager.sharedData["UnlockedMap"] = 2;
            UnlockManager.instance.SetMapLevel(2);
        }
        
        // Loads the Loading prefab from Resources and sets it to open MapPage with a delay of 3.
        var loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "MapPage";
        loading.delay = 3;
    }
}
