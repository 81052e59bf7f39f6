/*
 * Sets up and animates the home page UI. Start removes the shop button and spreads the web and
 * sound buttons 50 units apart. It records the final positions of the logo and the privacy button,
 * moves both off-screen, hides the play button and syncs the audio toggle. ShowAnim, started by
 * the home page manager, drops the logo in with a wobble and an endless bob, pops in the play
 * button and slides the bottom bar and privacy button into place.
 */
using System.Collections;
using DG.Tweening;
using PygmyMonkey;
using PygmyMonkey.ColorPalette;
using UnityEngine;
using UnityEngine.UI;

public class HomePageUIController : MonoBehaviour
{
	public RectTransform logo;
	public RectTransform btnPlay;
	public RectTransform btnAudio;
	public RectTransform bottomCenter;
	public RectTransform btnWeb;
	public RectTransform btnShop;
	public RectTransform btnSound;
	public RectTransform btnPrivacy;

    private Vector2 m_logoPos;
    private Vector2 m_btnPrivacyPos;

    void Start()
	{
		Destroy(btnShop.gameObject);
		btnWeb.transform.localPosition += new Vector3(50,0,0);
		btnSound.transform.localPosition  -= new Vector3(50,0,0);

        // Stored before the elements are moved away so ShowAnim can tween back to the editor-set
        // positions; Start must therefore run before ShowAnim.
        m_logoPos = logo.anchoredPosition;
        m_btnPrivacyPos = btnPrivacy.anchoredPosition;

        btnPrivacy.anchoredPosition = new Vector2(-180, btnPrivacy.anchoredPosition.y);
        logo.anchoredPosition = new Vector2(logo.anchoredPosition.x, 568);
		btnPlay.localScale = Vector3.zero;
		btnPlay.gameObject.SetActive(false);

		// Defaults to 1 (on) when nothing is saved. The listener is added after isOn is set, so
		// the initial sync neither plays a sound nor saves again.
		int audioFlag = PlayerPrefs.GetInt("audio", 1);
		btnAudio.GetComponent<Toggle>().isOn = audioFlag == 1;
        btnAudio.GetComponent<Toggle>().onValueChanged.AddListener(OnAudioChange);
    }

    public void OnOpenWebsite(string url)
    {
		AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);
		Application.OpenURL(url);
    }

    public void OnClickShop()
    {
        Transform iapPopUp = Instantiate(Resources.Load<Transform>("IapPopUp"));
        iapPopUp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        iapPopUp.localScale = Vector3.one;
        iapPopUp.localPosition = Vector3.zero;
    }

    void OnAudioChange(bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);
        btnAudio.GetComponent<Toggle>().isOn = flag;
		PlayerPrefs.SetInt("audio", flag ? 1 : 0);
		// Muting through AudioListener silences music and effects together.
		AudioListener.volume = flag ? 1 : 0;
        PlayerPrefs.Save();
    }

	public IEnumerator ShowAnim()
	{
        AudioManager.Instance.PlayMusic("InGame/Title", 1, false, true);
        logo.DOAnchorPosY(m_logoPos.y, 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
            Sequence log = DOTween.Sequence();
            // The wobble is built around the current scale; at 1.0 it goes to 1.07x0.93, then
            // 0.93x1.07, then back to 1.
            float logoScale = logo.transform.localScale.x;
            log.Append(logo.transform.DOScale(new Vector3(logoScale + 0.07f, logoScale - 0.07f, 1), 0.2f));
            log.Append(logo.transform.DOScale(new Vector3(logoScale - 0.07f, logoScale + 0.07f, 1), 0.2f));
            log.Append(logo.transform.DOScale(new Vector3(logoScale, logoScale, 1), 0.15f));
            log.Play();

            logo.DOAnchorPosY(m_logoPos.y + 10, 1.25f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		});

		yield return new WaitForSeconds(0.25f);
		btnPlay.gameObject.SetActive(true);
		btnPlay.DOScale(1, 0.75f).SetEase(Ease.OutBack).OnComplete(() => {
			btnPlay.GetComponent<HomePagePlayButtonController>().Tween();
		});

        bottomCenter.DOAnchorPosY(120, 0.6f).SetEase(Ease.OutCubic);
        btnPrivacy.DOAnchorPosX(m_btnPrivacyPos.x, 0.5f).SetEase(Ease.OutBack);
	}
}
