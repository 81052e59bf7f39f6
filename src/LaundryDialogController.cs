/*
 * Plays the laundry story scenes with two characters. Start hides the dialog and places both
 * characters off-screen at ±11.5. ShowDialog1 (intro) and ShowResultDialog (win or lose) fade in a
 * mask, slide the characters in and start an animation. Each call to OnAnimationOverCallBack
 * advances the scene chosen by m_dialogIndex, using m_dialogCompleteIndex as a step counter. The
 * last step runs HideDialog, which slides the characters out, fades the mask, hides everything and
 * passes the dialog index to onComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UEngine;

public class LaundryDialogController : BaseDialogController {

    public Transform kylie;
    public Transform alex;


    /// <summary>
    /// Which scene is running: 1 for the intro, 2 for the result.
    /// </summary>
    protected int m_dialogIndex = 0;
    /// <summary>
    /// Count of finished animations in the current scene; each Show call resets it.
    /// </summary>
    protected int m_dialogCompleteIndex = 0;
	// Use this for initialization
	void Start () {
        gameObject.SetActive(false);
        kylie.localPosition = new Vector3(-11.5f,kylie.localPosition.y,kylie.localPosition.z);
        alex.localPosition = new Vector3(11.5f,alex.localPosition.y,alex.localPosition.z);
	}

    public override void ShowDialog1()
    {
        PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_story_laundry");
        gameObject.SetActive(true);
        


        // Moved to the last sibling so the darkening mask draws over the other UI.
        mask.transform.SetAsLastSibling();
        mask.gameObject.SetActive(true);
        mask.color =new Color(0,0,0,0);
        mask.DOFade(0.7f,0.5f);

		kylie.DOLocalMoveX(-3.55f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(()=>{
            // The line animation starts 0.5 s after the slide-in ends, 2 s after the call in
            // total.
            StartCoroutine(DelayPlayAnim(kylie.GetComponentInChildren<Animator>(),"kylie_Housework2_Whatdoyouwant",0.5f));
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
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.5f);
     
        if(isPlayerWin)
        {
            kylie.DOLocalMoveX(-3.55f,1f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(()=>{
                 StartCoroutine(DelayPlayAnim(kylie.GetComponentInChildren<Animator>(),"kylie_Housework2_YeahDothelaundry",0.5f));
            });
            alex.DOLocalMoveX(4f,0.8f).SetDelay(0.5f).SetEase(Ease.OutBack);
            // On a win, Alex sulks at once while sliding in, and only Kylie speaks after arriving.
            alex.GetComponentInChildren<Animator>().Play("alex_unhappy");
        }else
        {
              alex.DOLocalMoveX(4f,0.8f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(()=>{
                 StartCoroutine(DelayPlayAnim(alex.GetComponentInChildren<Animator>(),"alex_Housework_2_I'm",0.5f));
            });
            kylie.DOLocalMoveX(-3.55f,1f).SetDelay(0.5f).SetEase(Ease.OutBack);
            kylie.GetComponentInChildren<Animator>().Play("Kylie_Unhappy");
             
        }
        m_dialogIndex = 2;

        m_dialogCompleteIndex = 0;
    }

    IEnumerator DelayPlayAnim(Animator animator,string animname,float delay)
    {
        yield return new WaitForSeconds(delay);
       animator.Play(animname);
    }


    /// <summary>
    /// Intro: the first call plays Alex's hide animation, the second sends Alex off and starts
    /// Kylie's next line, and the third closes the dialog. Result: the first call closes it.
    /// </summary>
    void OnAnimationOverCallBack()
    {
        m_dialogCompleteIndex++;
        if(m_dialogIndex == 1)
        {

            if(m_dialogCompleteIndex==1)
            {
            alex.GetComponentInChildren<Animator>().Play("alex_Housework_2_Hide");
            }else if(m_dialogCompleteIndex==2)
            {
                alex.DOLocalMoveX(11.5f, 1f).SetDelay(0.1f).SetEase(Ease.InBack);
                kylie.GetComponentInChildren<Animator>().Play("kylie_Housework2_WaitBeginalready");
            }else if(m_dialogCompleteIndex == 3)
            {
                StartCoroutine(HideDialog());
            }
        }else if(m_dialogIndex == 2)
        {
            if(m_dialogCompleteIndex == 1)
            {
               StartCoroutine(HideDialog());
            }
        }

    }

    System.Collections.IEnumerator HideDialog()
    {
        // Not awaited: Alex's exit runs alongside Kylie's, and both use the same delay and
        // duration, so they finish together.
        alex.DOLocalMoveX(11.5f, 1f).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
        yield return kylie.DOLocalMoveX(-11.5f, 1f).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
        yield return mask.DOFade(0, 0.25f).WaitForCompletion();
        gameObject.SetActive(false);
        mask.gameObject.SetActive(false);
        if(onComplete!=null)
        {
        // The index tells the listener which scene just closed.
        onComplete(m_dialogIndex);
        }
    }
}
