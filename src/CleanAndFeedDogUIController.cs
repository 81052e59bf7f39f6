/*
 * Animates the dog page's UI with DOTween: sliding the progress bar in and out, tweening its
 * value, and showing the finish button and collar icon bar at game over. Finishing stops the
 * breathing loop, hides the bars and plays effects. It then spawns a `Loading` object pointed at
 * "MapPage" with a 3 s delay and raises the unlocked map level to at least 5.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CleanAndFeedDogUIController : MonoBehaviour {

	public ProgressBar progressBar;

	public Button buttonFinish;

	public RectTransform decorListBar;
	public RectTransform iconBarContent;
	public RectTransform collarIconBar;

	public ParticleSystem completeParticle;

	void Start () {
		
	}

	/// <summary>
	/// The bar slides to y 230 and is reset to 0, so every start begins empty.
	/// </summary>
	public void ShowProgressBarUI () {

		( progressBar.transform as RectTransform ).DOAnchorPosY(230f, 0.3f).SetEase(Ease.OutBack);

		progressBar.progress = 0f;
	}

	/// <summary>
	/// Slides the bar out to y 500. A delay is applied only when it is positive.
	/// </summary>
	public void HideProgressBarUI ( float delay = 0f ) {

		if (delay > 0f) {
			( progressBar.transform as RectTransform ).DOAnchorPosY(500f, 0.3f).SetDelay(delay).SetEase(Ease.InBack);
		}else{
			( progressBar.transform as RectTransform ).DOAnchorPosY(500f, 0.3f).SetEase(Ease.InBack);
		}
	}

	public void SetProgress ( float value ) {

		if (progressBar) {
			
			// Only the upper end is clamped, so 1.2 becomes 1 while negative values pass through.
			// For example, with progress at 0.4 and a call of 1.2, the bar tweens from 0.4 to 1
			// over 0.15 s.
			if (value > 1f) {
				value = 1f;
			}

			DOTween.To(
				x => progressBar.progress = x,
				progressBar.progress,
				value,
				0.15f
			);
		}
	}

	public void ShowGameOverUI ( ) {
		AudioManager.Instance.PlaySoundEffect ("UI/menu_open");

		(buttonFinish.transform as RectTransform).DOAnchorPosX (-60, 0.5f).SetEase (Ease.OutCubic);

		ShowIconBar(collarIconBar);
	}

	public void OnClickFinish () {
		AudioManager.Instance.StopMusicByPath ("InGame/dog_breath");
		AudioManager.Instance.PlaySoundEffect ("UI/menu_close");
		HideIconBar ();
		buttonFinish.transform.DOLocalMoveX (60, 0.5f).SetEase (Ease.InBack);
		// Disabling the button keeps a second click from running the finish steps again.
		buttonFinish.enabled = false;

		if (completeParticle) {
			completeParticle.Play ();
		}

		AudioManager.Instance.PlaySoundEffect ("UI/congratulations");

		Loading loading = Instantiate( Resources.Load<Loading>("Loading") );

		loading.nextScene = "MapPage";

		loading.delay = 3f;

		// The level is only ever raised, never lowered. The shared data and `UnlockManager` are
		// both set to 5.
		if (UnlockManager.instance.GetUnlockMapLevel () < 5) {
			GamePageManager.sharedData ["UnlockedMap"] = 5;
			UnlockManager.instance.SetMapLevel (5);
        	}
    	}

	/// <summary>
	/// Kills any running slide so this one restarts cleanly, and sizes the content to the new bar's
	/// height. After the list moves to x 70, the old bar is cleared and the new bar is parented,
	/// placed one bar-height above and dropped to y 0.
	/// </summary>
	void ShowIconBar (RectTransform iconBar) {
		AudioManager.Instance.PlaySoundEffect ("UI/menu_open");
		if (!decorListBar.gameObject.activeSelf) {
			decorListBar.gameObject.SetActive(true);
		}

        	iconBarContent.sizeDelta = new Vector2(iconBarContent.sizeDelta.x, iconBar.sizeDelta.y);
        	iconBarContent.anchoredPosition = Vector2.zero;

        	decorListBar.transform.DOKill(false);

		decorListBar.transform.DOLocalMoveX (70, 0.25f).OnComplete(()=>{
			Clearbar ();
			iconBar.gameObject.SetActive (true);
			iconBar.SetParent (iconBarContent);
			iconBar.anchoredPosition = new Vector2(0, iconBar.sizeDelta.y);

			iconBar.DOKill(false);
			iconBar.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutQuart);
		});
        }

	void HideIconBar () {
		decorListBar.transform.DOKill(false);
		decorListBar.transform.DOLocalMoveX (-100, 0.4f).SetEase (Ease.InCubic);
    	}

	/// <summary>
	/// Takes out only the first child, which means the content holds one bar at a time. The bar is
	/// parked hidden at (2000, 2000) under this controller.
	/// </summary>
	void Clearbar () {
		if (iconBarContent.childCount > 0) {
			RectTransform child = iconBarContent.GetChild (0) as RectTransform;
			child.SetParent (transform);
			child.anchoredPosition = new Vector2(2000, 2000);
			child.gameObject.SetActive (false);
		}
	}

	public void UnlockIcons () {
		// Passing true includes inactive icons, so a parked, hidden bar is unlocked too.
		foreach (var icon in collarIconBar.GetComponentsInChildren<ToolIconButton>(true)) {
			icon.Unlock ();
		}
	}
}
