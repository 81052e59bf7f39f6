/*
 * A purchase dialog that offers an all-items unlock by buying or restoring it through
 * PluginManager's IAP plugin, or for free by watching a video ad when a video id has been set. IAP
 * events are subscribed in Start and unsubscribed in OnDestroy, so results arrive only while the
 * dialog exists; any purchase or restore success goes through UnlockedAll and closes it. On the ad
 * path, a Loading overlay's OnLoadStart hooks the ad handlers and shows the ad. Those handlers set
 * m_isUnlocked and remove the overlay, and the overlay's OnRemoved then picks OnUnlocked, which
 * runs the callback, or Close, which drops it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IapPopUp : MonoBehaviour
{

	public Button btnClose;
	public Button btnBuy;
	public Button btnRestore;
	public Image mask;
	public Transform container;

	/// <summary>
	/// When this is null or empty, the free button just closes the dialog.
	/// </summary>
	private string m_videoId;

	/// <summary>
	/// Run only from OnUnlocked after the fade-out; Close clears it, so a dismissed or purchased
	/// dialog never runs it.
	/// </summary>
	private Action callBack;

	/// <summary>
	/// The overlay shown while an ad plays. Each ad handler removes it and nulls the field, so a
	/// later handler finds nothing left to remove.
	/// </summary>
	private Loading m_adLoading;
	/// <summary>
	/// Set by the reward and ad-removed handlers and read when the overlay is removed, to choose
	/// between unlocking and closing.
	/// </summary>
	private bool m_isUnlocked = false;

	/// <summary>
	/// The ad type chosen at click time; OnAdsFailedHandler ignores failures reported for any other
	/// type.
	/// </summary>
	private AdType m_adType=AdType.Empty;

	void Start ()
	{  
		AddIapListener ();
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open",1,0.2f);
		// Only the close button is shrunk here; OnPopIn grows it back.
		if (btnClose) {
			btnClose.transform.localScale = Vector3.zero;
		}
		// Without an Animator the dialog animates itself in and then calls OnPopIn; with one, the
		// animation is expected to call OnPopIn.
		if (GetComponent<Animator>() == null) {
			mask.color = new Color (0, 0, 0, 0);
			container.localScale = Vector3.zero;

			mask.DOFade (0.5f, 0.3f);
			// The panel pops in over 0.4 s after a 0.2 s delay, so OnPopIn runs about 0.6 s after
			// Start.
			container.DOScale (1.0f, 0.4f).SetDelay (0.2f).SetEase (Ease.OutBack).OnComplete (OnPopIn);
		} else {
		}
	}

	/// <summary>
	/// Giving an id enables the free video path; without one, OnClickGetFree simply closes.
	/// </summary>
	public void SetVideoUnlockCallback(string id,Action callBack){
		this.callBack = callBack;
		m_videoId = id;
	}

	/// <summary>
	/// Each button that is assigned is activated and tweened to scale 1, and any Animator is
	/// removed 0.5 s later.
	/// </summary>
	public void OnPopIn ()
	{
		if (btnClose) {
			btnClose.gameObject.SetActive (true);
			btnClose.transform.DOScale (1.0f, 0.4f).SetEase (Ease.OutBack);
		}
		if (btnBuy) {
			btnBuy.gameObject.SetActive (true);
			btnBuy.transform.DOScale (1.0f, 0.4f).SetEase (Ease.OutBack);
		}
		if (btnRestore) {
			btnRestore.gameObject.SetActive (true);
			btnRestore.transform.DOScale (1.0f, 0.4f).SetEase (Ease.OutBack);
		}
		if (GetComponent<Animator> ()) {
			Destroy (GetComponent<Animator> (), 0.5f);
		}
	}

	public void OnClickGetFull ()
	{
		// Close and OnUnlocked set enabled to false, so clicks during the fade-out are ignored.
		if (this.enabled) {
			AudioManager.Instance.PlaySoundEffect("UI/button_common",1);

			if (UnlockManager.instance.GetUnlockAll ()) {
				// 已经解锁全部道具，不再购买)
				PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "You've already purchased all items.", "OK");
			} else {
				// The outcome is reported through the events subscribed in AddIapListener, not
				// through a return value.
				PluginManager.Instance.iapPlugin.PurchaseById ("net.dorlavik.siblings.allnoads", SkuType.OTHER);
			}
		}
	}

	public void OnClickRestore ()
	{
		if (this.enabled) {
			AudioManager.Instance.PlaySoundEffect("UI/button_common",1);

			if (UnlockManager.instance.GetUnlockAll ()) {
				// 已经解锁全部道具，不再恢复)
				PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "You've already purchased all items.", "OK");
			} else {
				PluginManager.Instance.iapPlugin.RestorePurchaseById ("net.dorlavik.siblings.allnoads");
			}
		}
	}

	public void OnClickGetFree ()
	{
		if (this.enabled) {
			AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);

			if (!string.IsNullOrEmpty(m_videoId)) {
				AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop", 1);

				if (PluginManager.netAvailable) {
					m_adType = AdType.Empty;

					// A reward video is preferred over a plain video. If neither is loaded, both
					// are preloaded and the player is told to try again.
					if (PluginManager.Instance.CheckAdIsLoaded (AdType.RewardVideo)) {
						m_adType = AdType.RewardVideo;
					} else if (PluginManager.Instance.CheckAdIsLoaded (AdType.Video)) {
						m_adType = AdType.Video;
					}

					if (m_adType != AdType.Empty) {
						// The loader gets no ad type and no next scene; the ad is shown from its
						// OnLoadStart event instead.
						m_adLoading = Instantiate<Loading> (Resources.Load<Loading> ("Loading"));
						m_adLoading.adType = AdType.Empty;
						m_adLoading.nextScene = null;

						// Handlers are hooked only when loading starts: reward for RewardVideo,
						// removed for Video, and failed for both.
						m_adLoading.OnLoadStart += (Loading loading) => {
							if (m_adType == AdType.RewardVideo) {
								PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
							}

							if (m_adType == AdType.Video) {
								PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemovedHandler;
							}
							PluginManager.Instance.OnAdsFailedHandler += OnAdsFailedHandler;
							PluginManager.Instance.adsPlugin.ShowAd (m_adType);
						};

						// m_isUnlocked is true only if a reward or removed event arrived; a
						// failure leaves it false, so the dialog closes without running the
						// callback.
						m_adLoading.OnRemoved += (Loading loading) => {
							if (m_isUnlocked) {
								OnUnlocked ();
							} else {
								Close ();
							}
						};
					} else {
						PluginManager.Instance.adsPlugin.PreloadAd (AdType.RewardVideo);
						PluginManager.Instance.adsPlugin.PreloadAd (AdType.Video);
						PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "The video is not ready, try again later.", "OK");
					}
				} else {
					PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "Network is NOT available.", "OK");
				}
			} else {
				Close ();
			}
		}
	}


	/// <summary>
	/// Handles the ads reward event.
	/// </summary>
	/// <param name="itemName">Item name.</param>
	/// <param name="amount">Amount.</param>
	/// <param name="isSkipped">If set to <c>true</c> is skipped.</param>
	private void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
	{
		// itemName, amount and isSkipped are not read; any reward event marks the dialog unlocked.
		if (m_adLoading) {
			m_adLoading.Remove ();
			m_adLoading = null;
		}

		m_isUnlocked = true;

		// All three ad handlers are unhooked so that later ads do not reach this dialog.
		PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
		PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
		PluginManager.Instance.OnAdsFailedHandler -= OnAdsFailedHandler;
	}

	private void OnAdsRemovedHandler(AdType adType)
	{
		if (m_adLoading) {
			m_adLoading.Remove();
			m_adLoading = null;
		}
		m_isUnlocked = true;
		PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
		PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
		PluginManager.Instance.OnAdsFailedHandler -= OnAdsFailedHandler;
	}

	private void OnAdsFailedHandler(AdType adType)
	{
		// Only a failure of the ad type this dialog requested unhooks the handlers and removes the
		// overlay. m_isUnlocked stays unchanged.
		if (adType == m_adType) {
			PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
			PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
			PluginManager.Instance.OnAdsFailedHandler -= OnAdsFailedHandler;

			if (m_adLoading) {
				m_adLoading.Remove ();
				m_adLoading = null;
			}
		}
	}

	/// <summary>
	/// The panel shrinks over 0.5 s while the mask fades from 0.4 s to 0.7 s; at the end the object
	/// is destroyed and then the callback runs once.
	/// </summary>
	void OnUnlocked ()
	{
		this.enabled = false;
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1);

		container.DOScale (0, 0.5f).SetEase (Ease.InBack);

		mask.DOFade (0, 0.3f).SetDelay (0.4f).OnComplete (() => {
			Destroy (gameObject);
			if (callBack!=null) {
				callBack();
			}
			callBack=null;
		});
	}

	public void OnClickClose ()
	{
		if (this.enabled) {
			AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);

			Close ();
		}
	}

	/// <summary>
	/// Same timing as OnUnlocked, but callBack is dropped first, so closing never grants the video
	/// unlock.
	/// </summary>
	void Close ()
	{
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1);
		callBack=null;
		this.enabled = false;
		container.DOScale (0, 0.5f).SetEase (Ease.InBack);

		mask.DOFade (0, 0.3f).SetDelay (0.4f).OnComplete (() => {
			Destroy (gameObject);
		});
	}

	/// <summary>
	/// Called from Start and paired with RemoveIapListener in OnDestroy.
	/// </summary>
	void AddIapListener()
	{
		PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
		PluginManager.Instance.OnPurchaseFailedEvent += OnPurchaseFailed;
		PluginManager.Instance.OnRestoreFailedEvent += OnRestoreFailed;
		PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
		PluginManager.Instance.OnRestoreSuccessEvent += OnRestoreSuccess;
		PluginManager.Instance.OnRestoreCancelledEvent += OnRestoreCancelled;
		PluginManager.Instance.OnPurchaseCancelledEvent += OnPurchaseCancelled;
		PluginManager.Instance.OnNoRestoreEvent += OnNoRestore;

		PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
		PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
		PluginManager.Instance.OnProductsNotReadyEvent += OnProductsNotReady;
	}

	void OnDestroy ()
	{
		RemoveIapListener ();
	}

	void RemoveIapListener()
	{
		// Unsubscribing is skipped when PluginManager reports that it is not initialized.
		if (PluginManager.IsInited ()) {
			PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
			PluginManager.Instance.OnPurchaseFailedEvent -= OnPurchaseFailed;
			PluginManager.Instance.OnRestoreFailedEvent -= OnRestoreFailed;
			PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
			PluginManager.Instance.OnRestoreSuccessEvent -= OnRestoreSuccess;
			PluginManager.Instance.OnRestoreCancelledEvent -= OnRestoreCancelled;
			PluginManager.Instance.OnPurchaseCancelledEvent -= OnPurchaseCancelled;
			PluginManager.Instance.OnNoRestoreEvent -= OnNoRestore;

			PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
			PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
			PluginManager.Instance.OnProductsNotReadyEvent -= OnProductsNotReady;
		}
	}

	void OnPurchaseSuccess (string iapId)
	{
		UnlockedAll ();
		PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "Thank you for your purchase.", "OK");
	}

	void OnPurchaseFailed (string iapId)
	{
		PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "Purchase failed.", "OK");
	}

	void OnPurchaseCancelled (string iapId)
	{
		PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "Your purchase was canceled. No purchase was made and your account was not charged.", "OK");
	}

	void OnRestoreFailed (string iapId)
	{
		PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "We have detected a problem restoring your purchases. No purchases were restored. Please check your device settings and storage and try again later..", "OK");
	}

	void OnRestoreQuerySuccess (string[] iapIds)
	{
		// Any non-empty list of restored ids counts as the full unlock; a null or empty list only
		// shows an alert.
		if (iapIds != null && iapIds.Length > 0) {
			UnlockedAll ();
			PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "Restore successfully.", "OK");
		} else {
			PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "No purchase record has been found.", "OK");
		}
	}

	void OnRestoreSuccess (string iapId)
	{
		UnlockedAll ();
		PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "Restore successfully.", "OK");
	}

	/// <summary>
	/// A cancelled restore shows no alert.
	/// </summary>
	void OnRestoreCancelled (string iapId)
	{
	}

	void OnNoRestore ()
	{
		PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "We could not find any previous purchases. No purchases were restored.Please check your device settings and storage and try again later..", "OK");
	}

	void OnProductRequestBegin ()
	{
		BlockLayer.Show ();
	}

	void OnProductRequestEnd ()
	{
		// The blocker is removed 2 s after the request ends, not immediately.
		BlockLayer.Remove (2.0f);
	}

	void OnProductsNotReady ()
	{
		PluginManager.Instance.nativeUI.ShowAlert (string.Empty, "Purchase not ready.", "OK");
	}

	void UnlockedAll ()
	{
		// Saving, ad removal and the unlock event happen only the first time; the dialog closes in
		// every case.
		if (!UnlockManager.instance.GetUnlockAll ()) {
			UnlockManager.instance.SaveAllUnlock ();
			PluginManager.Instance.RemoveAllAds ();

			Messenger.DispatchEvent (GlobalManager.EVENT_UNLOCK_ALL);
		}
		Close ();
	}
}
