/*
 * Rate-us popup that fades a dark mask to 70% and bounces its container in on start. The rate
 * button forwards to the plugin, and close plays the reverse animation and then destroys the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RateUsPopUp : MonoBehaviour {
    public Image mask;
    public Transform container;

	// Use this for initialization
	void Start () {
		mask.color = new Color(0.0f,0.0f,0.0f,0.0f);
        container.localScale = Vector3.zero;
        mask.DOFade(0.7f, 0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1.0f, 0.3f);
        container.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);
	}
	
    public void OnClickRateUs() 
    {
        // enabled goes false once closing starts, so rate and close clicks are ignored during the
        // exit animation.
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            PluginManager.Instance.RateUs();
        }
    }

    public void OnClickClose()
    {
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
            AudioManager.Instance.PlaySoundEffect("UI/button_common");

            this.enabled = false;
            container.DOScale(0.0f, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0.0f, 0.3f).SetDelay(0.3f).OnComplete(
                 ()=>{
                    Destroy(gameObject);
                });
        }
    }
}
