/*
 * Runs a two-character story overlay: a dimming mask fades in, the two characters slide in from
 * offscreen, and a scripted sequence of animation clips plays before everything slides back out.
 * Each show method sets m_dialogIndex to pick a script and resets the step counter.
 * OnAnimationOverCallBack then advances that counter once per call and chooses the next clip or
 * starts HideDialog. HideDialog reverses the entrance and reports the finished dialog index
 * through onComplete.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class CleanAndFeedDialogController : BaseDialogController
{
    public Transform kylie;
    public Transform alex;

    /// <summary>
    /// Picks the script OnAnimationOverCallBack follows: 1 after ShowDialog1, 2 after
    /// ShowResultDialog; the same value is passed to onComplete.
    /// </summary>
    protected int m_dialogIndex;
    /// <summary>
    /// Counts OnAnimationOverCallBack calls since the current dialog began; both show methods reset
    /// it to 0.
    /// </summary>
    protected int m_dialogCompleteIndex;

    private void Start()
    {
        gameObject.SetActive(false);

        // Parks the characters offscreen at x = ±11.5, the same x that HideDialog returns them to,
        // so each show can slide them in to -3.55 and 4.
        this.kylie.localPosition = new Vector3(-11.5f, this.kylie.localPosition.y, this.kylie.localPosition.z);
        this.alex.localPosition = new Vector3(11.5f, this.alex.localPosition.y, this.alex.localPosition.z);

    }

    public override void ShowDialog1()
    {
        PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_story_dog");
        gameObject.SetActive(true);
        // Moved to last sibling so the mask draws over the other children of its parent before it
        // fades in.
        mask.transform.SetAsLastSibling();
        mask.gameObject.SetActive(true);
        // Starting from alpha 0 makes a reused mask fade in from clear instead of jumping to its
        // previous value.
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.5f);
        this.kylie.DOLocalMoveX(-3.55f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack);
        this.alex.DOLocalMoveX(4f, 0.8f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() => {
            // Alex's first clip starts 0.5 s after his slide ends: 0.5 delay + 0.8 move + 0.5 wait
            // = 1.8 s after the call.
            this.StartCoroutine(DelayPlayAnim(this.alex.GetComponentInChildren<Animator>(), "alex_Housework_3_Now", 0.5f));
        });

        m_dialogIndex = 1;
        m_dialogCompleteIndex = 0;
    }

    public override void ShowResultDialog(bool isPlayerWin)
    {
        gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.gameObject.SetActive(true);
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.5f);

        m_dialogIndex = 2;
        m_dialogCompleteIndex = 0;

        // On a loss no characters appear; the overlay closes at once and onComplete receives 2
        // without waiting for any animation.
        if (isPlayerWin)
        {
            this.kylie.DOLocalMoveX(-3.55f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                this.kylie.GetComponentInChildren<Animator>().Play("kylie_Housework3_lstillwanna");
            });
            this.alex.DOLocalMoveX(4f, 0.8f).SetDelay(0.5f).SetEase(Ease.OutBack);
            // Alex's clip starts immediately while he is still sliding, whereas Kylie's waits for
            // her tween to finish.
            this.alex.GetComponentInChildren<Animator>().Play("alex_unhappy");
        }
        else
        {
            gameObject.SetActive(false);
            mask.gameObject.SetActive(false);

            if (onComplete != null)
            {
                onComplete(m_dialogIndex);
            }
        }
    }

    IEnumerator DelayPlayAnim(Animator animator, string animname, float delay)
    {
        yield return new WaitForSeconds(delay);
        animator.Play(animname);
    }

    private void OnAnimationOverCallBack()
    {
        // Example for dialog 1: the first call plays Kylie's clip, the second Alex's, the third
        // hides; any later call matches no branch. Dialog 2 hides on its first call.
        m_dialogCompleteIndex++;

        if (m_dialogIndex == 1)
        {
            if (m_dialogCompleteIndex == 1)
            {
                this.kylie.GetComponentInChildren<Animator>().Play("kylie_Housework3_Ikindawanna");
            }
            else if (m_dialogCompleteIndex == 2)
            {
                this.alex.GetComponentInChildren<Animator>().Play("alex_Housework_3_I_dont");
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
        // Alex's tween runs alongside Kylie's; the coroutine waits only on Kylie's, and both take
        // 0.5 + 1 s, so they finish together.
        this.alex.DOLocalMoveX(11.5f, 1f).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
        yield return this.kylie.DOLocalMoveX(-11.5f, 1f).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
        yield return mask.DOFade(0f, 0.25f).WaitForCompletion();
        gameObject.SetActive(false);
        mask.gameObject.SetActive(false);

        // The index tells the listener which dialog just finished.
        if (onComplete != null)
        {
            onComplete(m_dialogIndex);
        }
    }
}
