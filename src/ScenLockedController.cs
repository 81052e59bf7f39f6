/*
 * Lock overlay for a map scene. On start it registers itself as the static Instance, fades in a
 * mask, pops in the lock button and loops a pulsing scale. Clicking the lock opens a video alert.
 * Its unlock callback saves the scene as unlocked and removes the overlay, which invokes removed,
 * destroys itself and clears Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
public class ScenLockedController : MonoBehaviour
{
	public static ScenLockedController Instance;
	public Image mask;
	public Transform lockBtn;

    [HideInInspector]
	public string unlockId;

	Tween m_yoyoTween;

	public System.Action removed;
	// Use this for initialization
	IEnumerator Start()
	{
		Instance = this;
		mask.color = new Color(0, 0, 0, 0);
		lockBtn.localScale = Vector3.zero;
		yield return mask.DOFade(0.7f, 0.25f).WaitForCompletion();

		yield return lockBtn.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();

		m_yoyoTween = lockBtn.transform.DOScale(Vector3.one * 1.1f, 1.0f).SetLoops(-1, LoopType.Yoyo);
	}

	void ShowVideoAlert()
	{
		const string AndroidVideoAlert = "AndroidVideoAlert";
		var go = Instantiate(Resources.Load<Transform>(AndroidVideoAlert));
		go.SetParent(this.transform.parent);
		go.localScale = Vector3.one;
		go.localPosition = Vector3.zero;

		go.GetComponent<IapPopUp>().SetVideoUnlockCallback(unlockId, OnUnlock);
	}

	private void OnUnlock()
	{
		{
			UnlockManager.instance.SaveMapSceneUnlocked(unlockId);
			Remove();
		}
	}

	public void OnClickLock()
	{
		// m_yoyoTween is set only after both intro tweens finish and is cleared by Remove, so
		// clicks during either animation are ignored.
		if (this.enabled && m_yoyoTween != null)
		{
			AudioManager.Instance.PlaySoundEffect("UI/button_common");
			ShowVideoAlert();
		}
	}

	public void Remove()
	{
		this.enabled = false;
		m_yoyoTween.Kill();
		m_yoyoTween = null;
		lockBtn.DOScale(0.0f, 0.4f).SetEase(Ease.InBack);
		mask.DOFade(0, 0.25f).SetDelay(0.3f).OnComplete(
			() =>
			{
				if (removed != null)
				{
					removed();
				}
				Destroy(gameObject);
				Instance = null;
			}
		);
	}
}
