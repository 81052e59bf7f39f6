/*
 * Drives the hide-and-seek HUD and the countdown and pause popups. ShowCountDown creates a
 * "CountDown" prefab, and OnAnimationOverCallBack destroys it and either starts or resumes the
 * round, depending on the manager's isRunningGame. OnApplicationPause(true) is reached from Unity,
 * SetPause or ShowPause; it pauses the manager and shows a "PausePopUp". The popup's button goes
 * back through a fresh countdown. m_countDown and m_pausePop hold the live instances, and null
 * means none is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class HiddenUIController : MonoBehaviour
{
    public Image mask;
    public RectTransform gameTime;
    public RectTransform headIcons;
    public Text alexText;
    public Text kylieText;
    public Text timeText;
    private Transform m_countDown;
    private Transform m_pausePop;
    
    /// <summary>
    /// Used for the first start, after a restart and after resuming. The prefab is centred under
    /// this transform at unit scale.
    /// </summary>
    public void ShowCountDown() {
        m_countDown = Instantiate(Resources.Load<Transform>("CountDown"));
        m_countDown.SetParent(transform);
        m_countDown.localScale = Vector3.one;
        m_countDown.localPosition = Vector3.zero;
    }
    
    private void OnAnimationOverCallBack() {
        Destroy(m_countDown.gameObject);
        m_countDown = null;
        // A running round means the countdown followed a pause, so the round resumes; otherwise it
        // is a first start or a restart.
        if(HiddenGameManager.instance.isRunningGame) {
            HiddenGameManager.instance.ResumeGame();
        }
        else {
            HiddenGameManager.instance.RunGame();
        }
    }
    
    public void ShowStartUI() {
        RectTransform lifes = headIcons.FindChild("Lifes") as RectTransform;
        lifes.gameObject.SetActive(false);
        headIcons.DOAnchorPosY(240f, 0.5f, false).SetEase(Ease.OutBack);
        gameTime.DOAnchorPosX(20f, 0.75f, false).SetEase(Ease.OutBack);
        ShowCountDown();
    }
    
    public void ShowComplete() {
        
    }
    
    public void SetPause() {
        OnApplicationPause(true);
    }
    
    public void Reset() {
        
    }
    
    /// <summary>
    /// Only a pause with no popup already open acts, so repeated pauses never stack popups. A
    /// running countdown is discarded, and resuming shows a new one. With neither a countdown nor a
    /// running round, the manager is paused but no popup appears.
    /// </summary>
    void OnApplicationPause(bool flag) {
        if(flag) {
            if(m_pausePop == null) {
                HiddenGameManager.instance.PauseGame();
                if(m_countDown) {
                    Destroy(m_countDown.gameObject);
                    m_countDown = null;
                    m_pausePop = Instantiate(Resources.Load<Transform>("PausePopUp"));
                    m_pausePop.SetParent(transform);
                    m_pausePop.localScale = Vector3.one;
                    m_pausePop.localPosition = Vector3.zero;
                    m_pausePop.GetComponentInChildren<Button>().onClick.AddListener(OnClickResume);
                }
                else if(HiddenGameManager.instance.isRunningGame) {
                    m_pausePop = Instantiate(Resources.Load<Transform>("PausePopUp"));
                    m_pausePop.SetParent(transform);
                    m_pausePop.localScale = Vector3.one;
                    m_pausePop.localPosition = Vector3.zero;
                    m_pausePop.GetComponentInChildren<Button>().onClick.AddListener(OnClickResume);
                }
            }
        }
    }

    /// <summary>
    /// Resuming goes through a countdown, so ResumeGame runs only when that countdown ends.
    /// </summary>
    void OnClickResume() {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
        Destroy(m_pausePop.gameObject);
        m_pausePop = null;
        ShowCountDown();
    }
    
    void OnCameraStart() {
        StartCoroutine(ShowPause());
    }
    
    /// <summary>
    /// Pauses two end-of-frames later, then moves the popup to one below the last child.
    /// </summary>
    IEnumerator ShowPause() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        OnApplicationPause(true);
        if(m_pausePop) {
            m_pausePop.transform.SetSiblingIndex(transform.childCount - 2);
        }
    }
}
