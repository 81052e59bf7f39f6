/*
 * A yes/no confirmation dialog with a message, built from the ConfirmPopUp resource under the root
 * object named Canvas. CreateAlert builds it, and Show sets the text and plays the pop-in. A
 * button click records the answer, disables the component so that later clicks are ignored, and
 * shrinks the panel. The callbacks get the answer when the shrink completes; they are then cleared
 * and the dialog destroys itself.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class ConfirmPopUpController : MonoBehaviour
{

    public static ConfirmPopUpController instance;

    public Image mask;
    public RectTransform container;

    public Text txtInfo;

    bool m_result;

    public event Action<bool> OnCallBack;

    void Awake()
    {
        // The newest dialog replaces the static reference; OnDestroy clears it only if no newer one
        // took over.
        instance = this;

        Color color = mask.color;
        color.a = 0;
        mask.color = color;

        container.localScale = Vector3.zero;
    }

    public void Show(string info,System.Action<bool> callBack)
    {
        // A null or empty info keeps whatever text the prefab already shows.
        if (!string.IsNullOrEmpty(info))
        {
            txtInfo.text = info;
        }
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1);

        // Reset to zero so that the OutBack pop always starts from nothing, 0.2 s after the mask
        // begins its 0.25 s fade.
        container.localScale = Vector3.zero;

        OnCallBack += callBack;

        mask.DOFade(0.5f, 0.25f);
        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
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
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1);
        this.enabled = false;
        mask.DOFade(0, 0.25f);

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

    public static ConfirmPopUpController CreateAlert()
    {
        RectTransform tip = Resources.Load<RectTransform>("ConfirmPopUp");

        if (tip )
        {
            RectTransform instantiateTip = Instantiate<RectTransform>(tip);

            // The leading slash makes Find match only a root object named Canvas. Local scale and
            // position are reset afterwards because SetParent keeps the world transform.
            instantiateTip.SetParent(GameObject.Find("/Canvas").transform);
            instantiateTip.localScale = Vector3.one;
            instantiateTip.localPosition = Vector3.zero;

            return instantiateTip.GetComponent<ConfirmPopUpController>();
        }

        return null;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
