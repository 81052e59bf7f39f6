/*
 * Plays one of two short scripted character scenes over a dimmed overlay, then hands control back.
 * ShowDialog1 or ShowDialog2 fades the mask in, slides the characters in with DOTween and starts
 * the first animation. Each later OnAnimationOverCallBack call advances a shared step counter and
 * either plays the next line or starts HideDialog. HideDialog slides everyone out and then either
 * starts the making step or raises the stored map level to at least 4 and loads the map scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BreakDialogController : MonoBehaviour
{

    public Image mask;
    public Transform kylie;
    public Transform alex;

    /// <summary>
    /// Which scene is running: 1 for ShowDialog1, 2 for ShowDialog2. It is read when stepping and
    /// again when HideDialog finishes, so it must stay set until then.
    /// </summary>
    protected int m_dialogIndex = 0;
    /// <summary>
    /// Counts finished animation steps within the current scene; each Show method resets it to 0.
    /// </summary>
    protected int m_dialogCompleteIndex = 0;

    void Start()
    {
        // Stays hidden until a Show method reactivates it. Both characters are parked at ±11.5
        // local X, the same positions HideDialog sends them back to.
        this.gameObject.SetActive(false);
        kylie.localPosition = new Vector3(-11.5f, kylie.localPosition.y, kylie.localPosition.z);
        alex.localPosition = new Vector3(11.5f, alex.localPosition.y, alex.localPosition.z);
    }

    public void ShowDialog1()
    {
        PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_story_launch");
        this.gameObject.SetActive(true);
        // Moving the mask to the last sibling draws it over its siblings. It starts fully
        // transparent and fades to 70% black over half a second.
        mask.transform.SetAsLastSibling();
        mask.gameObject.SetActive(true);
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.5f);

        kylie.DOLocalMoveX(-3.55f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack);
        alex.DOLocalMoveX(4f, 0.8f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // Alex's first line starts about 1.8 s after ShowDialog1 (0.5 s delay + 0.8 s move +
            // 0.5 s wait).
            StartCoroutine(DelayPlayAnim(alex.GetComponentInChildren<Animator>(), "alex_Launch_Break_Hey", 0.5f));
        });

        m_dialogIndex = 1;
        m_dialogCompleteIndex = 0;
    }

    public void ShowDialog2()
    {
        PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_story_makesandwich");
        this.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.gameObject.SetActive(true);
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.5f);
        alex.GetComponentInChildren<Animator>().Play("alex_unhappy");
        alex.DOLocalMoveX(4f, 0.8f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            StartCoroutine(DelayPlayAnim(alex.GetComponentInChildren<Animator>(), "alex_Launch_Break_Hey_B", 0.5f));
        });

        m_dialogIndex = 2;
        m_dialogCompleteIndex = 0;
    }

    IEnumerator DelayPlayAnim(Animator animator, string animname, float delay)
    {
        yield return new WaitForSeconds(delay);
        animator.Play(animname);
    }

    void OnAnimationOverCallBack()
    {
        // In scene 1, the first callback plays Kylie's reply, the second her next line, and any
        // later one starts hiding. In scene 2, the first callback hides and later ones do nothing.
        m_dialogCompleteIndex++;
        if (m_dialogIndex == 1)
        {
            if (m_dialogCompleteIndex == 1)
            {
                kylie.GetComponentInChildren<Animator>().Play("kylie_LaunchBreak_Seriously");
            }
            else if (m_dialogCompleteIndex == 2)
            {
                kylie.GetComponentInChildren<Animator>().Play("kylie_LaunchBreak_OKIllmakeyou");
            }
            else
            {
                StartCoroutine(HideDialog());
            }
        }
        else if (m_dialogIndex == 2)
        {
            if (m_dialogCompleteIndex == 1)
            {
                StartCoroutine(HideDialog());
            }
        }
    }

    IEnumerator HideDialog()
    {
        // This tween is not awaited, so Alex and Kylie slide out together. The coroutine waits for
        // Kylie's 1.5 s (0.5 s delay + 1 s move) and then the 0.25 s mask fade.
        alex.DOLocalMoveX(11.5f, 1f).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
        yield return kylie.DOLocalMoveX(-11.5f, 1f).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
        yield return mask.DOFade(0, 0.25f).WaitForCompletion();

        this.gameObject.SetActive(false);
        mask.gameObject.SetActive(false);

        if (m_dialogIndex == 1)
        {
            BreakSceneManager.instance.StartMake();
        }
        else if (m_dialogIndex == 2)
        {
            // Raises the level only when it is below 4, and SetMapLevel itself never lowers it.
            if (UnlockManager.instance.GetUnlockMapLevel() < 4)
            {
                BasePageManager.sharedData["UnlockedMap"] = 4;
                UnlockManager.instance.SetMapLevel(4);
            }

            var loading = Instantiate(Resources.Load<Loading>("Loading"));
            loading.nextScene = "MapPage";
        }
    }
}
