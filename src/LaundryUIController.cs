/*
 * Drives the laundry level's screen UI with DOTween. The progress bar slides in and fills by
 * tweening. At game over the finish button slides in, and clicking it plays effects, queues a
 * delayed load of the "MapPage" scene and raises the unlocked map level to 3. ShowProgressBarUI
 * resets progress to 0, so calling it after SetProgress wipes the shown value.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LaundryUIController : MonoBehaviour
{
	public ProgressBar progressBar;
	public Button buttonFinish;
	public ParticleSystem completeParticle;

	void Start()
	{

	}

	public void ShowProgressBarUI()
	{
		(progressBar.transform as RectTransform).DOAnchorPosY(230,0.3f).SetEase(Ease.OutBack);
		// Progress snaps to 0 at once while the bar is still sliding to y = 230 over 0.3 s.
		progressBar.progress = 0;
	}

	public void HideProgressBarUI(float delay = 0)
	{
		if(delay>0)
			(progressBar.transform as RectTransform).DOAnchorPosY(500,0.3f).SetDelay(delay).SetEase(Ease.InBack);
		else
			(progressBar.transform as RectTransform).DOAnchorPosY(500,0.3f).SetEase(Ease.InBack);
	
	}

	public void SetProgress(float value)
	{
		if(progressBar)
		{
			// Only the upper bound is clamped: 1.4 becomes 1, while -0.2 passes through unchanged.
			if(value>1)
				value = 1;
			// Each call tweens from the bar's current progress over 0.15 s, so a call made
			// mid-tween starts from the partly filled value.
			DOTween.To(delegate(float x){progressBar.progress = x;},
			    progressBar.progress,
			    value,0.15f);
		}
	}

	public void ShowGameOverUI()
	{
		AudioManager.Instance.PlaySoundEffect ("UI/menu_open");
		(buttonFinish.transform as RectTransform).DOAnchorPosX (-60, 0.5f).SetEase(Ease.OutCubic);
	}

	public void OnClickFinish()
	{
		AudioManager.Instance.PlaySoundEffect ("UI/menu_close");

		buttonFinish.transform.DOLocalMoveX(60, 0.5f).SetEase(Ease.InBack);

		// Disabling the Button stops further clicks, so the scene load and unlock below run once
		// per click that gets through.
		buttonFinish.enabled = false;

		if(completeParticle)
			completeParticle.Play();

		AudioManager.Instance.PlaySoundEffect("UI/congratulations");

		//返回地图界面
		Loading loading  = Object.Instantiate(Resources.Load<Loading>("Loading"));
		loading.nextScene = "MapPage";
		loading.delay = 3;

		// The map level is only ever raised, never lowered; sharedData also carries the new value
		// to the next page.
		if(UnlockManager.instance.GetUnlockMapLevel()<3)
		{
			BasePageManager.sharedData["UnlockedMap"] = 3;
			UnlockManager.instance.SetMapLevel(3);
		}
	}
}
