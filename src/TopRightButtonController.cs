/*
 * Drives a collapsible top-right menu: the list button slides the audio, rate, reset and home
 * buttons out from, or back onto, its own position and swaps its sprite. The first launch leaves
 * the menu open and records a PlayerPrefs key, and later launches start it collapsed.
 * OnClickButton routes button names to the menu toggle, the rate popup, the home or reset loaders
 * and the purchase popup. The audio toggle stores its state and sets the global volume. The shop
 * button is destroyed in Awake, so the shop branches are skipped.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class TopRightButtonController : MonoBehaviour {

    public static TopRightButtonController Instance;
    public Image btnList;
    public Image btnAudio;
    public Image btnRateus;
    public Image btnHome;
    public Image btnReset;

    public Image btnShop;

    public Sprite btnCloseSprite;
    public Sprite btnOpenSprite;
	bool m_clickEnable = true;
	/// <summary>
	/// Starts true to match the open layout on a first launch; SetButtonHide flips it when the key
	/// already exists.
	/// </summary>
	bool m_listOpened = true;

	/// <summary>
	/// The list button's own anchored position, where hidden buttons collapse to.
	/// </summary>
	Vector2 btnListPos;

    void Awake()
    {
        Instance = this;

        // Once destroyed, Unity's overloaded null check makes the later btnShop tests false.
        Destroy(btnShop.gameObject);
    }
	void Start () 
	{
		// Read in Start, before SetButtonHide moves other buttons onto it.
		btnListPos = btnList.rectTransform.anchoredPosition;
        int audio = PlayerPrefs.GetInt("audio", 1);
        // Set before the listener is added, so restoring the saved value does not call
        // OnAudioButtonChange.
        btnAudio.GetComponent<Toggle>().isOn = (audio == 1);
        btnAudio.GetComponent<Toggle>().onValueChanged.AddListener(OnAudioButtonChange);

		// Only the presence of the key matters, not its value.
		if (PlayerPrefs.HasKey("ShowTopRightButtons")) {
			SetButtonHide();
		}else{
			PlayerPrefs.SetInt("ShowTopRightButtons", 1);
			PlayerPrefs.Save();
		}
	}


	public void ShowButtons()
	{
		// Clicks are blocked for 0.35 s, a little longer than the 0.3 s slide, so a toggle cannot
		// start mid-animation.
		m_clickEnable = false;
		Invoke("SetEnableClick", 0.35f);
		// Buttons are reactivated first because HideButtons deactivates them when their slide
		// completes.
		btnAudio.gameObject.SetActive(true);
		btnRateus.gameObject.SetActive(true);
		btnHome.gameObject.SetActive(true);
		btnReset.gameObject.SetActive(true);
		btnAudio.rectTransform.DOAnchorPosY(-376.0f, 0.3f).SetEase(Ease.OutBack);
		btnRateus.rectTransform.DOAnchorPosY(-164.0f, 0.3f).SetEase(Ease.OutBack);
        btnReset.rectTransform.DOAnchorPosY(-270.0f, 0.3f).SetEase(Ease.OutBack);
        btnHome.rectTransform.DOAnchorPosX(-166.0f, 0.3f).SetEase(Ease.OutBack);

        if (btnShop)
        {
            btnShop.rectTransform.DOAnchorPosX(-277.0f, 0.3f).SetEase(Ease.OutBack);
        }
		btnList.sprite = btnCloseSprite;
		m_listOpened = true;
	}

	public void HideButtons()
	{
		m_clickEnable = false;
		Invoke("SetEnableClick", 0.35f);
		// Each button is deactivated only when its slide back completes.
		btnAudio.rectTransform.DOAnchorPos(btnListPos, 0.3f).SetEase(Ease.InBack).OnComplete(
			()=>{
				btnAudio.gameObject.SetActive(false);
			}
		);
		btnRateus.rectTransform.DOAnchorPos(btnListPos, 0.3f).SetEase(Ease.InBack).OnComplete(
			()=>{
				btnRateus.gameObject.SetActive(false);
			}
		);
		btnHome.rectTransform.DOAnchorPos(btnListPos, 0.3f).SetEase(Ease.InBack).OnComplete(
			()=>{
				btnHome.gameObject.SetActive(false);
			}
		);
		btnReset.rectTransform.DOAnchorPos(btnListPos, 0.3f).SetEase(Ease.InBack).OnComplete(
			()=>{
				btnReset.gameObject.SetActive(false);
			}
		);
		
        if (btnShop)
        {
            btnShop.rectTransform.DOAnchorPosX(-166.0f, 0.3f).SetEase(Ease.InBack);
        }
		btnList.sprite = btnOpenSprite;
		m_listOpened = false;
	}

	void SetButtonHide()
	{
		// Gives the same end state as HideButtons, but instantly, with no tweens or click lock.
		btnAudio.rectTransform.anchoredPosition = btnListPos;
		btnAudio.gameObject.SetActive(false);
		btnRateus.rectTransform.anchoredPosition = btnListPos;
		btnRateus.gameObject.SetActive(false);
		btnHome.rectTransform.anchoredPosition = btnListPos;
		btnHome.gameObject.SetActive(false);
		btnReset.rectTransform.anchoredPosition = btnListPos;
		btnReset.gameObject.SetActive(false);
        if (btnShop)
        {
            btnShop.rectTransform.anchoredPosition = new Vector2(-166.0f, btnShop.rectTransform.anchoredPosition.y);
        }
		btnList.sprite = btnOpenSprite;
		m_listOpened = false;
	}

	void SetEnableClick()
	{
		m_clickEnable = true;
	}

	public void OnClickButton(string btnName)
	{
		// Ignored while a menu slide is running or while the component is disabled.
		if (!m_clickEnable || !this.enabled)
		{
			return;
		}
		switch (btnName)
		{
			case "ButtonList":
			{
				if (m_listOpened)
				{
					AudioManager.Instance.PlaySoundEffect("UI/menu_close");
					HideButtons();
				}

				else
				{
					AudioManager.Instance.PlaySoundEffect("UI/menu_open");
					ShowButtons();
				}
			}
			break;

			case "ButtonRateus":
			{
				AudioManager.Instance.PlaySoundEffect("UI/button_common");
				RateUsPopUp popup = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
				popup.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
				popup.transform.localScale = Vector3.one;
				popup.transform.localPosition = Vector3.zero;
			}
			break;
            case "ButtonHome":
                {
                    AudioManager.Instance.PlaySoundEffect("UI/button_common");

                    Loading load = Instantiate(Resources.Load<Loading>("Loading"));
                    load.adType = AdType.Dialog;
                    load.nextScene = "HomePage";
                }
                break;
			case "ButtonReset":
                {
                    AudioManager.Instance.PlaySoundEffect("UI/button_common");

                    ResetGame();
                }
                break;
            case "ButtonMoreGame":
    			{
                }
                break;
            case "ButtonIAP":
                {
                    Transform go = Instantiate(Resources.Load<Transform>("IapPopUp"));
					go.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
					go.localScale = Vector3.one;
					go.localPosition = Vector3.zero;
                }
                break;
		}
	}

    void ResetGame()
    {
        ConfirmPopUpController c = ConfirmPopUpController.CreateAlert();
        // Only a confirmed answer resets map progress before loading the home page; the home
        // button loads it without resetting.
        c.Show("Are you sure you want to reset this game?", (flag)=>{
            if (flag)
            {
                UnlockManager.instance.ResetMapLevel();
                Loading load = Instantiate(Resources.Load<Loading>("Loading"));
                load.nextScene = "HomePage";
                load.adType = AdType.Dialog;
            }
        });
    }

    public void OnAudioButtonChange(bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Setting isOn to the value it already holds does not raise onValueChanged again.
        btnAudio.GetComponent<Toggle>().isOn = flag;
        PlayerPrefs.SetInt("audio", flag?1:0);
        // Volume is either 1 or 0, muting all audio globally; the audio key read in Start restores
        // the setting.
        AudioListener.volume = (flag?1:0);
        PlayerPrefs.Save();
    }
}
