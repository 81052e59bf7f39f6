/*
 * Plays an animated two-character dialog over a darkened mask and reports through onComplete which
 * dialog finished. ShowDialog1 (intro) and ShowResultDialog (win or lose) slide both characters in
 * from off-screen, set the dialog index and reset the completion counter. Each call to
 * OnAnimationOverCallBack advances the counter and either plays the next clip or starts
 * HideDialog, which slides the characters out, fades the mask and invokes the callback. mask and
 * onComplete come from BaseDialogController and must be assigned before either Show method is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class CleanBathroomDialogController : BaseDialogController
{
    public Transform kylie;

    public Transform alex;

    /// <summary>
    /// 1 while the intro from ShowDialog1 runs, 2 for the result from ShowResultDialog; it picks
    /// the branch in OnAnimationOverCallBack and is the value passed to onComplete.
    /// </summary>
    protected int m_dialogIndex;

    /// <summary>
    /// Number of animation-over callbacks since the current dialog started; both Show methods reset
    /// it to 0 so the clip sequence starts again from the beginning.
    /// </summary>
    protected int m_dialogCompleteIndex = 0;

    // Use this for initialization
    private void Start()
    {
        // Both characters are parked at local X of -11.5 and 11.5, off-screen, so the Show
        // methods' tweens slide them in; HideDialog sends them back to the same positions.
        kylie.localPosition = new Vector3(-11.5f, kylie.localPosition.y, kylie.localPosition.z);
        alex.localPosition = new Vector3(11.5f, alex.localPosition.y, alex.localPosition.z);
    }

    public override void ShowDialog1()
    {
        PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_story_bathroom");
        gameObject.SetActive(true);
        // Last sibling draws the mask above its siblings; alpha starts at 0 and reaches 0.7 over
        // 0.5 s, the same 0.5 s delay the slide-in tweens use.
        mask.transform.SetAsLastSibling();
        mask.gameObject.SetActive(true);
        mask.color = new Color(0, 0, 0, 0f);
        mask.DOFade(0.7f, 0.5f);
        // The left character's clip starts 0.5 s after its slide ends, so with the 0.5 s delay and
        // 1 s move it begins about 2 s after this call.
        kylie.DOLocalMoveX(-3.55f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            StartCoroutine(DelayPlayAnim(kylie.GetComponentInChildren<Animator>(), "kylie_Housework4_ewwsmelly", 0.5f));
        });
        alex.DOLocalMoveX(4f, 0.8f).SetDelay(0.5f).SetEase(Ease.OutBack);

        m_dialogIndex = 1;
        m_dialogCompleteIndex = 0;
    }

    public override void ShowResultDialog(bool isPlayerWin)
    {
        gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.gameObject.SetActive(true);
        mask.color = new Color(0, 0, 0, 0f);
        mask.DOFade(0.7f, 0.5f);

        m_dialogIndex = 2;
        m_dialogCompleteIndex = 0;

        // The losing character starts in an unhappy pose and the winning one plays its line once
        // its slide finishes; this dialog closes after a single callback.
        if (isPlayerWin)
        {
            alex.GetComponentInChildren<Animator>().Play("alex_unhappy");
            alex.DOLocalMoveX(4f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() =>
           {
               alex.GetComponentInChildren<Animator>().Play("alex_Housework_4_Oh");
           });
            kylie.DOLocalMoveX(-3.55f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            kylie.GetComponentInChildren<Animator>().Play("Kylie_Unhappy");
            kylie.DOLocalMoveX(-3.55f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() =>
           {
               kylie.GetComponentInChildren<Animator>().Play("kylie_Housework4_Youknowwhat");
           });
            alex.DOLocalMoveX(4f, 0.8f).SetDelay(0.5f).SetEase(Ease.OutBack);
        }
    }

    IEnumerator DelayPlayAnim(Animator animator, string animname, float delay)
    {
        yield return new WaitForSeconds(delay);
        animator.Play(animname);
    }

    void OnAnimationOverCallBack()
    {
        m_dialogCompleteIndex++;

        // Intro sequence: callback 1 plays the right character's reply, 2 the left character's
        // challenge line, 3 hides the dialog; later callbacks do nothing.
        if (m_dialogIndex == 1)
        {
            if (m_dialogCompleteIndex == 1)
            {
                alex.GetComponentInChildren<Animator>().Play("alex_Housework_4_Thats");
            }
            else if (m_dialogCompleteIndex == 2)
            {
                kylie.GetComponentInChildren<Animator>().Play("kylie_Housework4_Acceptyourchallenge");
            }
            else if (m_dialogCompleteIndex == 3)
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
        // Both characters slide out together; the coroutine waits only on the left one's tween
        // (0.5 s delay plus 1 s), then on the 0.25 s mask fade, before deactivating and reporting.
        alex.DOLocalMoveX(11.5f, 1f).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
        yield return kylie.DOLocalMoveX(-11.5f, 1f).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
        yield return mask.DOFade(0, 0.25f).WaitForCompletion();
        gameObject.SetActive(false);
        mask.gameObject.SetActive(false);

        // Listeners get the dialog index, so they can tell the intro (1) from the result (2).
        if (onComplete != null)
        {
            onComplete(m_dialogIndex);
        }
    }
}
