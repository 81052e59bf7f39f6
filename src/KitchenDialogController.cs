/*
 * Plays the kitchen story dialogs. The characters slide in from x ±11.5, and each animation
 * callback advances m_dialogCompleteIndex in OnAnimationOverCallBack. The intro chains three lines
 * before hiding, and the result dialog hides after one. HideDialog slides the characters out,
 * fades the mask, deactivates the dialog and passes m_dialogIndex to onComplete.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KitchenDialogController : BaseDialogController {

	public Transform kylie;
	public Transform alex;

	/// <summary>
	/// Parks the characters at x ±11.5, the positions the Show methods slide in from and HideDialog
	/// returns to.
	/// </summary>
	void Start() {
		gameObject.SetActive(false);
		kylie.localPosition = new Vector3(-11.5f, kylie.localPosition.y, kylie.localPosition.z);
		alex.localPosition = new Vector3(11.5f, alex.localPosition.y, alex.localPosition.z);
	}

	/// <summary>
	/// m_dialogIndex is 1 for the intro and 2 for the result. Both Show methods reset the callback
	/// count.
	/// </summary>
	protected int m_dialogIndex;
	protected int m_dialogCompleteIndex;

	public override void ShowDialog1() {
		PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_story_dishwash");

		gameObject.SetActive(true);
		mask.transform.SetAsLastSibling();
		mask.gameObject.SetActive(true);
		mask.color = new Color(0, 0, 0, 0);
		mask.DOFade(0.7f, 0.5f);
		kylie.DOLocalMoveX(-3.55f, 1).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(()=> {
			StartCoroutine(DelayPlayAnim(kylie.GetComponentInChildren<Animator>(), "kylie_Housework1_HeyAlexIknowwe", 0.5f));
		});
		alex.DOLocalMoveX(4f, 0.8f).SetDelay(0.5f).SetEase(Ease.OutBack);
		m_dialogIndex = 1;
		m_dialogCompleteIndex = 0;
	}

	/// <summary>
	/// The winner slides in and speaks 0.5 seconds after arriving. The loser slides in already
	/// playing an unhappy animation.
	/// </summary>
	public override void ShowResultDialog(bool isPlayerWin) {
		gameObject.SetActive(true);
		mask.transform.SetAsLastSibling();
		mask.gameObject.SetActive(true);
		mask.color = new Color(0, 0, 0, 0);
		mask.DOFade(0.7f, 0.5f);
		if (isPlayerWin) {
			kylie.DOLocalMoveX(-3.55f, 1).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() => {
				StartCoroutine(DelayPlayAnim(kylie.GetComponentInChildren<Animator>(), "kylie_Housework1_Hahagoanddo", 0.5f));
			});
			alex.DOLocalMoveX(4f, 0.8f).SetDelay(0.5f).SetEase(Ease.OutBack);
			alex.GetComponentInChildren<Animator>().Play("alex_unhappy");
		}
		else {
			alex.DOLocalMoveX(4f, 0.8f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() => {
				StartCoroutine(DelayPlayAnim(alex.GetComponentInChildren<Animator>(), "alex_Housework_1_I", 0.5f));
			});

			kylie.DOLocalMoveX(-3.55f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack);
			kylie.GetComponentInChildren<Animator>().Play("Kylie_Unhappy");
		}

		m_dialogIndex = 2;
		m_dialogCompleteIndex = 0;
	}

	IEnumerator DelayPlayAnim(Animator animator, string animname, float delay) {
		yield return new WaitForSeconds(delay);
		animator.Play(animname);
	}

	/// <summary>
	/// In the intro, the first callback starts Alex's line, the second starts Kylie's, and the
	/// third hides the dialog.
	/// </summary>
	void OnAnimationOverCallBack() {
		m_dialogCompleteIndex++;
		if (m_dialogIndex == 1) {
			if (m_dialogCompleteIndex == 1) {
				alex.GetComponentInChildren<Animator>().Play("alex_Housework_1_Sounds");
			} else if (m_dialogCompleteIndex == 2) {
				kylie.GetComponentInChildren<Animator>().Play("kylie_Housework1_ReallyLetsbegin");
			}else if (m_dialogCompleteIndex == 3) {
				StartCoroutine(HideDialog());
			}
		}
		else if (m_dialogIndex == 2) {
			if (m_dialogCompleteIndex == 1) {
				StartCoroutine(HideDialog());
			}
		}
	}

	IEnumerator HideDialog() {
		// Both tweens share the 0.5 second delay and 1 second duration, so waiting on Kylie's also
		// covers this one.
		alex.DOLocalMoveX(11.5f, 1).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
		yield return kylie.DOLocalMoveX(-11.5f, 1).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
		yield return mask.DOFade(0, 0.25f).WaitForCompletion();

		gameObject.SetActive(false);
		mask.gameObject.SetActive(false);
		if (onComplete != null) {
			onComplete(m_dialogIndex);
		}
	}

}
