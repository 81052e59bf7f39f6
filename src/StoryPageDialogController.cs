/*
 * Plays the story intro: the character slides in from x 11.5 to 2.55 and plays its animation, and
 * OnAnimationOverCallBack slides it back out, fades the mask and hands control to the view
 * controller's ShowAnim.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class StoryPageDialogController : MonoBehaviour
{
    public Image mask;
    public Transform kylie;
    private void Start()
    {
        // Parks the character off to the right before the dialog is first hidden.
        kylie.transform.localPosition = new Vector3(11.5f, kylie.transform.localPosition.y, kylie.transform.localPosition.z);
        gameObject.SetActive(false);
    }

    public void ShowDialog1()
    {
        gameObject.SetActive(true);
        kylie.transform.DOLocalMoveX(2.55f, 1.0f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(()=> 
        {
            StartCoroutine(DelayPlayAnim(kylie.GetComponentInChildren<Animator>(),"kylie_LoadingStory_Momanddad",0.5f));
            // Started on the view controller rather than here, so the skip-button coroutine keeps
            // running after this dialog object is deactivated.
            StoryPageManager.Instance.viewController.StartCoroutine(StoryPageManager.Instance.viewController.ShowSkipButton(2.0f));
        });
    }
    private IEnumerator DelayPlayAnim(Animator animtor,string animName, float delay)
    {
        yield return new WaitForSeconds(delay);
        animtor.Play(animName);
    }
    void OnAnimationOverCallBack()
    {
        StartCoroutine(HideDialog());
    }
    private IEnumerator HideDialog()
    {
        yield return kylie.transform.DOLocalMoveX(11.5f, 1.0f).SetEase(Ease.InBack).SetDelay(0.5f).WaitForCompletion();
        yield return mask.DOFade(0, 0.25f).WaitForCompletion();
        gameObject.SetActive(false);
        mask.gameObject.SetActive(false);
        StoryPageManager.Instance.viewController.ShowAnim();
    }
}
