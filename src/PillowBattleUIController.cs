/*
 * Drives the on-screen parts of the pillow fight: the slide-in head and timer panels, the
 * countdown prefab and the pause popup. A countdown ends in OnAnimationOverCallBack, which resumes
 * a running round or starts a new one through PillowBattleManager. Pausing, whether from the app,
 * a button or after the camera starts, removes any countdown and shows a popup whose resume button
 * starts a fresh countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class PillowBattleUIController : MonoBehaviour {

	public Image mask;

	Transform m_countDown;
	Transform m_pausePop;


	public RectTransform gameTime;

	public RectTransform headIcons;

	public Text alexText;
	public Text kylieText;

	public Text timeText;



	public void ShowCountDown () {
		m_countDown = Instantiate(Resources.Load<Transform>("CountDown"));
		m_countDown.SetParent(transform);
		m_countDown.localScale = Vector3.one;
		m_countDown.localPosition = Vector3.zero;
	}

	/// <summary>
	/// The same countdown serves both cases: it resumes after a pause, and otherwise it starts the
	/// round.
	/// </summary>
	void OnAnimationOverCallBack () {
		Destroy(m_countDown.gameObject);
		m_countDown = null;

		if(PillowBattleManager.instance.isRunningGame)
			PillowBattleManager.instance.ResumeGame();
		else 
			PillowBattleManager.instance.RunGame ();
	}

	public void ShowStartUI () {
		RectTransform lifes = headIcons.FindChild("Lifes")as RectTransform;
		lifes.gameObject.SetActive(false);
		
		headIcons.DOAnchorPosY(240, 0.5f).SetEase(Ease.OutBack);
		
		gameTime.DOAnchorPosX(20,0.75f).SetEase(Ease.OutBack);	
		
		
		ShowCountDown();
	}

	public void ShowComplete () {
	}

	public void SetPause () {
		OnApplicationPause(true);
	}

	public void Reset () {
		
	}

	/// <summary>
	/// Acts only when pausing with no popup already open. The game is paused in every such case,
	/// but a popup appears only if a countdown was showing or a round is running.
	/// </summary>
	void OnApplicationPause (bool flag) {
		if(flag && m_pausePop == null) {

			PillowBattleManager.instance.PauseGame();

			if(m_countDown) {
				
				Destroy(m_countDown.gameObject);
				m_countDown = null;

				m_pausePop = Instantiate(Resources.Load<Transform>("PausePopUp"));
				m_pausePop.SetParent(transform);
				m_pausePop.localScale = Vector3.one;
				m_pausePop.localPosition = Vector3.zero;
				
				
				m_pausePop.GetComponentInChildren<Button>().onClick.AddListener(OnClickResume);
			}else if(PillowBattleManager.instance.isRunningGame) {
						
						m_pausePop = Instantiate(Resources.Load<Transform>("PausePopUp"));
						m_pausePop.SetParent(transform);
						m_pausePop.localScale = Vector3.one;
						m_pausePop.localPosition = Vector3.zero;
						
						
						m_pausePop.GetComponentInChildren<Button>().onClick.AddListener(OnClickResume);
			}
		}
	}

	/// <summary>
	/// Resuming always goes through a new countdown, so the round restarts only when it ends.
	/// </summary>
	void OnClickResume () {
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		Destroy(m_pausePop.gameObject);
		m_pausePop = null;
		
		ShowCountDown();
	}

	void OnCameraStart () {
		StartCoroutine(ShowPause());
	}
	
	/// <summary>
	/// Waits two end-of-frames before pausing, then puts the popup second from last among the
	/// siblings.
	/// </summary>
	IEnumerator ShowPause () {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		OnApplicationPause(true);

		if(m_pausePop) {
			m_pausePop.transform.SetSiblingIndex(transform.childCount-2);
		}
	}



}
