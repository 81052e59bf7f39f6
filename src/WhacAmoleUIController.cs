/*
 * Drives the whack-a-mole HUD and the countdown and pause popups, each loaded from Resources and
 * parented under this object. m_countDown and m_pausePop hold the one live instance of each.
 * OnAnimationOverCallBack removes the countdown and then resumes a running round or starts a new
 * one, so the same countdown serves the first start, a restart and resuming after a pause.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class WhacAmoleUIController : MonoBehaviour 
{
    public Image mask;
    public RectTransform gameTime;
	public RectTransform headIcons;
    public Text alexText;
    public Text kylieText;
    public Text timeText;
    
    private Transform m_countDown;
    private Transform m_pausePop;
    
    public void ShowCountDown()
    {
        m_countDown = Instantiate(Resources.Load<Transform>("CountDown"));
        m_countDown.SetParent(transform);
        m_countDown.localScale = Vector3.one;
        m_countDown.localPosition = Vector3.zero;
    }
    void OnAnimationOverCallBack()
    {
        Destroy(m_countDown.gameObject);
        m_countDown = null;
        if (WhacAMoleGameManager.instance.isRunningGame)
        {
            WhacAMoleGameManager.instance.ResumeGame();
        }
        else
        {
            WhacAMoleGameManager.instance.RunGame();
        }
    }
    public void ShowStartUI()
    {
        RectTransform lifes = headIcons.FindChild("Lifes") as RectTransform;
        for(int i = 0; i < lifes.childCount;i++)
        {
            Transform child = lifes.GetChild(i);
            child.localScale = Vector3.zero;
            // Icons pop in one after another: child 0 at 0.5 s, child 1 at 0.6 s, child 2 at 0.7
            // s.
            child.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f + i*0.1f);
        }
        headIcons.DOAnchorPosY(240, 0.5f).SetEase(Ease.OutBack);
        gameTime.DOAnchorPosX(20, 0.75f).SetEase(Ease.OutBack);
        ShowCountDown();
    }
    public void ReduceLife(int life)
    {
        Transform lifes = headIcons.FindChild("Lifes");
        lifes.DOKill();
        // The index equals the lives left, so the icon removed is the last one still showing.
        lifes.GetChild(life).DOScale(0, 0.3f);
    }
    public void ResetLife()
    {
        RectTransform lifes = headIcons.FindChild("Lifes") as RectTransform;
        for (int i = 0; i < lifes.childCount; i++)
        {
            Transform child = lifes.GetChild(i);
            child.localScale = Vector3.zero;
            child.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f + i * 0.1f);
        }
    }
    public void ShowComplete()
    {
    }
    public void SetPause()
    {
        OnApplicationPause(true);
    }
    public void Reset()
    {
    }

    /// <summary>
    /// The null check keeps a second popup from opening. A pending countdown is removed and
    /// replaced by the popup even before the first round runs. Without a countdown, the popup
    /// appears only during a running round, though the game is paused either way.
    /// </summary>
    void OnApplicationPause(bool flag)
    {
        if (flag && m_pausePop == null)
        {
            WhacAMoleGameManager.instance.PauseGame();
            if (m_countDown)
            {
                Destroy(m_countDown.gameObject);
                m_countDown = null;
                m_pausePop = Instantiate(Resources.Load<Transform>("PausePopUp"));
                m_pausePop.SetParent(transform);
                m_pausePop.localScale = Vector3.one;
                m_pausePop.localPosition = Vector3.zero;
                m_pausePop.GetComponentInChildren<Button>().onClick.AddListener(OnClickResume);
            }
            else
            {
                if (WhacAMoleGameManager.instance.isRunningGame)
                {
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
    /// Resuming goes through a fresh countdown, whose end calls ResumeGame.
    /// </summary>
    void OnClickResume()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Destroy(m_pausePop.gameObject);
        m_pausePop = null;
        ShowCountDown();
    }
    void OnCameraStart()
    {
        StartCoroutine(ShowPause());
    }

    /// <summary>
    /// Pauses after two end-of-frame waits, then places the popup at childCount - 2, just below the
    /// last child.
    /// </summary>
    IEnumerator ShowPause()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        OnApplicationPause(true);
        
        if (m_pausePop)
        {
            m_pausePop.transform.SetSiblingIndex(transform.childCount - 2);
        }
    }
}
