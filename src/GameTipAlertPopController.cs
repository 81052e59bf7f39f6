/*
 * A single-button tip popup built from the GameTipAlertPop resource under the Canvas-tagged
 * object. Show sets the tip text and pops the panel in. The close button plays a sound, disables
 * the component against repeat clicks and shrinks the panel. The callbacks added by Show run with
 * no arguments when the shrink completes, and then the popup destroys itself.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GameTipAlertPopController : MonoBehaviour
{

    public static GameTipAlertPopController instance;

    public Image mask;
    public RectTransform container;
    public Text word;

    public event System.Action OnCallBack;

    void Awake()
    {
        // Each newly created popup becomes the static instance, and OnDestroy clears it whichever
        // popup is destroyed.
        instance = this;

        Color color=mask.color;
        color.a = 0;
        mask.color = color;

        container.localScale = Vector3.zero;
    }

    public void Show(string tip, System.Action callBack)
    {
        word.text = tip;
        mask.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1);
        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);

        // Callbacks accumulate, so calling Show twice runs both callbacks on close.
        OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);
            Close();
        }
    }

    void Close()
    {
        this.enabled = false;
        mask.DOFade(0, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1);
        container.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (OnCallBack != null)
            {
                OnCallBack();

            }
            Destroy(gameObject);
        });
    }

    public static GameTipAlertPopController CreateAlert()
    {
        RectTransform tip = Resources.Load<RectTransform>("GameTipAlertPop");

        if (tip)
        {
            RectTransform instantiateTip = Instantiate<RectTransform>(tip);

            instantiateTip.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            instantiateTip.localScale = Vector3.one;
            instantiateTip.localPosition = Vector3.zero;

            return instantiateTip.GetComponent<GameTipAlertPopController>();
        }
        return null;
    }
    void OnDestroy()
    {
        instance = null;
    }
}
