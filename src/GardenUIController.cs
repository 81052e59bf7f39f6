/*
 * Drives the garden HUD with DOTween: the life icons, timer panel and progress bar slide in and
 * out, and a countdown prefab comes before each start or resume of the pest game. An application
 * pause pauses that game and shows a popup. The popup's button spawns a fresh countdown, whose end
 * resumes the running game or starts a new one. The finish button plays effects and shows the
 * second dialog three seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class GardenUIController : MonoBehaviour {
	public ProgressBar progressBar;
	public Button buttonFinish;
	public ParticleSystem completeParticle;
	public RectTransform gameTime;
	public RectTransform headIcons;
	public Text alexText;
	public Text kylieText;
	public Text timeText;

	private Transform m_countDown;
	private Transform m_pausePop;

	void Start () {
		
	}

	public void ShowProgressBarUI()
	{
		(progressBar.transform as RectTransform).DOAnchorPosY(230, 0.3f).SetEase(Ease.OutBack);
		progressBar.progress = 0;
	}

	public void HideProgressBarUI(float delay = 0)
	{
		if(delay > 0){
			(progressBar.transform as RectTransform).DOAnchorPosY(500, 0.3f).SetDelay(delay).SetEase(Ease.InBack);	
		}else{
			(progressBar.transform as RectTransform).DOAnchorPosY(500, 0.3f).SetEase(Ease.InBack);	
		}
	}

	/// <summary>
	/// Clamps only from above, so 3 of 9 flowers gives 0.333 and anything over 1 becomes 1, then
	/// tweens the bar from its current value over 0.15 s; a missing bar skips the call.
	/// </summary>
	public void SetProgress(float value)
	{
		if(progressBar) {
			if(value > 1) {
				value = 1;
			}

			DOTween.To(x => progressBar.progress = x, progressBar.progress, value, 0.15f);
		}
	}

	public void ShowStartUI()
	{
		// Each life icon pops up from zero scale, staggered by 0.1 s after a 0.5 s delay, so the
		// third icon starts at 0.7 s.
		RectTransform lifes = headIcons.FindChild("Lifes") as RectTransform;
		for(int i = 0; i < lifes.childCount; ++i) {
			Transform t = lifes.GetChild(i);
			t.localScale = Vector3.zero;
			t.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f + i * 0.1f);
		}
		
		headIcons.DOAnchorPosY(240, 0.5f).SetEase(Ease.OutBack);
		gameTime.DOAnchorPosX(20, 0.75f).SetEase(Ease.OutBack);

		ShowCountDown();
	}

	public void RemoveBattleUI()
	{
		Destroy(headIcons.gameObject);
		Destroy(gameTime.gameObject);
	}

	/// <summary>
	/// The index is the number of lives left after a hit, so with three lives the first hit shrinks
	/// icon 2.
	/// </summary>
	public void ReduceLife(int life)
	{
		Transform lifes = headIcons.FindChild("Lifes");
		lifes.DOKill();
		lifes.GetChild(life).DOScale(0, 0.3f);
	}

	public void ResetLife()
	{
		RectTransform lifes = headIcons.FindChild("Lifes") as RectTransform;
		for(int i = 0; i < lifes.childCount; ++i) {
			Transform t = lifes.GetChild(i);
			t.localScale = Vector3.zero;
			t.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f + i * 0.1f);
		}
	}

	public void ShowCountDown(){
		m_countDown = Instantiate(Resources.Load<Transform>("CountDown"));
		m_countDown.SetParent(this.transform);
		m_countDown.localScale = Vector3.one;
		m_countDown.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Checks gameIsRunning to tell a resume after a pause apart from a fresh start or a restart.
	/// </summary>
	void OnAnimationOverCallBack () {
		Destroy(m_countDown.gameObject);
		m_countDown = null;
		if(GardenManager.instance.pyrethroidController.gameIsRunning){
			GardenManager.instance.pyrethroidController.ResumeGame();
		}else{
			GardenManager.instance.pyrethroidController.StartGame();
		}
	}

	void OnApplicationPause (bool flag) {
		// Shows at most one pause popup, and only while the pest game exists and is active.
		if(GardenManager.instance.pyrethroidController && GardenManager.instance.pyrethroidController.isActiveAndEnabled && flag && m_pausePop == null) {
			GardenManager.instance.pyrethroidController.Pause();

			// A countdown still playing is dropped and replaced by the popup; otherwise a popup
			// appears only while the game runs, so after game over only the pause applies.
			if(m_countDown) {
				Destroy(m_countDown.gameObject);
				m_countDown = null;
				m_pausePop = Instantiate(Resources.Load<Transform>("PausePopUp"));
				m_pausePop.SetParent(this.transform);
				m_pausePop.localScale = Vector3.one;
				m_pausePop.localPosition = Vector3.zero;
				m_pausePop.GetComponentInChildren<Button>().onClick.AddListener(OnClickResume);
			}else if(GardenManager.instance.pyrethroidController.gameIsRunning){
				m_pausePop = Instantiate(Resources.Load<Transform>("PausePopUp"));
				m_pausePop.SetParent(this.transform);
				m_pausePop.localScale = Vector3.one;
				m_pausePop.localPosition = Vector3.zero;
				m_pausePop.GetComponentInChildren<Button>().onClick.AddListener(OnClickResume);
			}
		}
	}

	/// <summary>
	/// Resuming goes through a new countdown rather than straight back to play.
	/// </summary>
	void OnClickResume(){
		AudioManager.Instance.PlaySoundEffect("UI/button_common");

		Destroy(m_pausePop.gameObject);
		m_pausePop = null;

		ShowCountDown();
	}

	public void ShowGameOverUI()
	{
		(buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.5f).SetEase(Ease.OutCubic);
		AudioManager.Instance.PlaySoundEffect("UI/menu_open");
	}

	public void OnClickFinish()
	{
		AudioManager.Instance.PlaySoundEffect("UI/menu_close");
		buttonFinish.transform.DOLocalMoveX(60, 0.5f).SetEase(Ease.InBack);
		buttonFinish.enabled = false;

		if(completeParticle){
			completeParticle.Play();
		}
		AudioManager.Instance.PlaySoundEffect("UI/congratulations");
		Invoke("Over", 3);
	}

	void Over(){
		GardenManager.instance.dialogController.ShowDialog2();
	}

	void OnCameraStart () {
		StartCoroutine(ShowPause());
	}

	/// <summary>
	/// Waits two frames, runs the pause path, then places the popup just below the last child of
	/// this object.
	/// </summary>
	IEnumerator ShowPause () {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		OnApplicationPause(true);
		if(m_pausePop) {
			m_pausePop.transform.SetSiblingIndex(this.transform.childCount-2);
		}
	}
}
