/*
 * Plays two scripted conversations between two characters over a darkening mask. A ShowDialog
 * method slides both characters in and starts the first clip; after that each call to
 * OnAnimationOverCallBack advances a counter that picks the next clip, alternating speakers, until
 * the count passes the script's end and HideDialog slides everything out. What follows the hide
 * depends on the dialog: the first starts the garden's next task, the second opens the loading
 * screen for the map scene and marks the level complete.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GardenDialogController : MonoBehaviour {

    public Image mask;
    public Transform kylie;
    public Transform alex;

    /// <summary>
    /// m_dialogIndex selects the script (1 or 2); m_dialogCompleteIndex counts finished clips and
    /// is reset to 0 whenever a dialog starts.
    /// </summary>
    protected int m_dialogIndex;
    protected int m_dialogCompleteIndex;

    /// <summary>
    /// The object starts hidden with both characters parked off screen at x -11.5 and 11.5, the
    /// same positions HideDialog returns them to.
    /// </summary>
    void Start() {
        gameObject.SetActive(false);
        kylie.localPosition = new Vector3(-11.5f, kylie.localPosition.y, kylie.localPosition.z);
        alex.localPosition = new Vector3(11.5f, alex.localPosition.y, alex.localPosition.z);
    }

    public void ShowDialog1() {
        PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_core_story_garden");
        gameObject.SetActive(true);
        // Making the mask the last sibling draws it over the other children; it fades from clear
        // to 0.7 black in 0.5 s, matching the delay before both characters slide in.
        mask.transform.SetAsLastSibling();
        mask.gameObject.SetActive(true);
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.5f);
        kylie.DOLocalMoveX(-3.55f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() => {
            StartCoroutine(DelayPlayAnim(kylie.GetComponentInChildren<Animator>(), "kylie_Housework5_AlexImabit", 0.5f));
        });
        alex.DOLocalMoveX(4f, 0.8f).SetDelay(0.5f).SetEase(Ease.OutBack);
        m_dialogIndex = 1;
        m_dialogCompleteIndex = 0;
    }

    public void ShowDialog2() {
        gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.gameObject.SetActive(true);
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.5f);
        kylie.DOLocalMoveX(-3.55f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() => {
            StartCoroutine(DelayPlayAnim(kylie.GetComponentInChildren<Animator>(), "kylie_FinalAnimation_Huhtoughday", 0.5f));
        });
        alex.DOLocalMoveX(4f, 0.8f).SetDelay(0.5f).SetEase(Ease.OutBack);
        m_dialogIndex = 2;
        m_dialogCompleteIndex = 0;
    }

    IEnumerator DelayPlayAnim(Animator animator, string animname, float delay) {
        yield return new WaitForSeconds(delay);
        animator.Play(animname);
    }

    /// <summary>
    /// For dialog 1 the fourth call sets the count to 4 and plays kylie's next clip, and the sixth
    /// call hides; dialog 2 has four clips and any call past the fourth hides.
    /// </summary>
    void OnAnimationOverCallBack() {
        m_dialogCompleteIndex++;
        if (m_dialogIndex == 1) {
            if (m_dialogCompleteIndex == 1) {
                alex.GetComponentInChildren<Animator>().Play("alex_Housework_5_Me");
            } else if (m_dialogCompleteIndex == 2) {
                kylie.GetComponentInChildren<Animator>().Play("kylie_Housework5_Howaboutone");
            } else if (m_dialogCompleteIndex == 3) {
                alex.GetComponentInChildren<Animator>().Play("alex_Housework_5_Just");
            } else if (m_dialogCompleteIndex == 4) {
                kylie.GetComponentInChildren<Animator>().Play("kylie_Housework5_ComeonAlright");
            } else if (m_dialogCompleteIndex == 5) {
                alex.GetComponentInChildren<Animator>().Play("alex_Housework_5_Yeah");
            } else if (m_dialogCompleteIndex == 6) {
                StartCoroutine(HideDialog());
            }
        } else if (m_dialogIndex == 2) {
            if (m_dialogCompleteIndex == 1) {
                alex.GetComponentInChildren<Animator>().Play("alex_Final_Animation_Im_hungry");
            } else if (m_dialogCompleteIndex == 2) {
                kylie.GetComponentInChildren<Animator>().Play("kylie_FinalAnimation_Letmemakeyou");
            } else if (m_dialogCompleteIndex == 3) {
                alex.GetComponentInChildren<Animator>().Play("alex_Final_Animation_Nah");
            } else if (m_dialogCompleteIndex == 4) {
                kylie.GetComponentInChildren<Animator>().Play("kylie_FinalAnimation_Asyouwish");
            } else {
                StartCoroutine(HideDialog());
            }
        }
    }

    IEnumerator HideDialog() {
        // Only kylie's tween is awaited; both share the 0.5 s delay and 1 s duration, so they
        // finish together.
        alex.DOLocalMoveX(11.5f, 1f).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
        yield return kylie.DOLocalMoveX(-11.5f, 1f).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
        yield return mask.DOFade(0, 0.25f).WaitForCompletion();
        // Unity stops a MonoBehaviour's coroutines when its GameObject is deactivated; no yield
        // follows here, so the remaining steps still run in this same resume.
        gameObject.SetActive(false);
        mask.gameObject.SetActive(false);
        if (m_dialogIndex == 1) {
            GardenManager.instance.StartPyrethroid();
        } else if (m_dialogIndex == 2) {
            // The loading prefab comes from Resources; the LevelComplete flag is left in shared
            // data for the next scene.
            Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
            loading.nextScene = "MapPage";
            BasePageManager.sharedData["LevelComplete"] = true;
        }
    }
}
