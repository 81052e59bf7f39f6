/*
 * A yes/no popup: CreateAlert builds it from the BackMapAlertPop resource under the Canvas-tagged
 * object, and Show fades in the mask and pops in the panel. Either button records the answer and
 * starts a scale-out. The callbacks added through Show get that answer only when the close tween
 * completes; they are then cleared and the popup destroys itself. Clicks after the first are
 * ignored because Close disables the component.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BackMapAlertPopController : MonoBehaviour
{

    public static BackMapAlertPopController instance;

    public Image mask;
    public RectTransform container;

    public event System.Action<bool> OnCallBack;

    /// <summary>
    /// Holds the chosen answer between the click and the end of the close tween, where it is passed
    /// to the callbacks.
    /// </summary>
    bool m_result;
    void Awake()
    {
        // The mask and panel start invisible so that Show can tween them in.
        Color color=mask.color;
        color.a = 0;
        mask.color = color;

        container.localScale = Vector3.zero;
    }

    public void Show(System.Action<bool> callBack)
    {
        mask.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open",1);
        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);

        OnCallBack += callBack;
    }

    public void OnClickYES()
    {
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);

            m_result = true;
            Close();
        }
    }

    public void OnClickNO()
    {
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);

            m_result = false;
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
                OnCallBack(m_result);

            }
            OnCallBack = null;
            Destroy(gameObject);
        });
    }
    public static BackMapAlertPopController CreateAlert()
    {
        RectTransform tip = Resources.Load<RectTransform>("BackMapAlertPop");

        if (tip)
        {
            RectTransform instantiateTip = Instantiate<RectTransform>(tip);

            instantiateTip.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            instantiateTip.localScale = Vector3.one;
            instantiateTip.localPosition = Vector3.zero;

            return instantiateTip.GetComponent<BackMapAlertPopController>();
        }

        return null;
    }
    void OnDestroy()
    {
        instance = null;
    }
}
