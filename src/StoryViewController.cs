/*
 * Plays an intro comic: four sprites slide in one after another from alternating sides, then a
 * Loading object is created to move to MapPage. Init must fill the sprites from BasePageManager's
 * cache. Start must have stored the resting positions before ShowAnim runs, because the slides
 * target them. A skip button stays hidden until the ShowSkipButton coroutine fades it in, and it
 * jumps straight to the same scene change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class StoryViewController : MonoBehaviour
{
    public SpriteRenderer comic1;
    public SpriteRenderer comic2;
    public SpriteRenderer comic3;
    public SpriteRenderer comic4;

    public Button btnSkip;

    Vector3 m_comic1Pos;
    Vector3 m_comic2Pos;
    Vector3 m_comic3Pos;
    Vector3 m_comic4Pos;
    // Use this for initialization
    void Start()
    {
        // The resting positions are saved before the panels are pushed out to x of -9.5 or 9.5,
        // left and right in turn.
        m_comic1Pos = comic1.transform.localPosition;
        m_comic2Pos = comic2.transform.localPosition;
        m_comic3Pos = comic3.transform.localPosition;
        m_comic4Pos = comic4.transform.localPosition;

        comic1.transform.localPosition = new Vector3(-9.5f, comic1.transform.localPosition.y, 0);
        comic2.transform.localPosition = new Vector3(9.5f, comic2.transform.localPosition.y, 0);
        comic3.transform.localPosition = new Vector3(-9.5f, comic3.transform.localPosition.y, 0);
        comic4.transform.localPosition = new Vector3(9.5f, comic4.transform.localPosition.y, 0);

        btnSkip.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        btnSkip.gameObject.SetActive(false);

        btnSkip.onClick.AddListener(OnSkipHandler);
    }

    public void Init()
    {
        comic1.sprite = BasePageManager.cacheSprite["Story/1.png"];
        comic2.sprite = BasePageManager.cacheSprite["Story/2.png"];
        comic3.sprite = BasePageManager.cacheSprite["Story/3.png"];
        comic4.sprite = BasePageManager.cacheSprite["Story/4.png"];
    }

    public void ShowAnim()
    {
		PluginManager.Instance.analyticsPlugin.SendScreenEvent ("dailycare1.0_core_story_comic");
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0.25f);
        // Each slide takes 2 s, and the slides start at 0, 3, 6 and 9 s; each sound's last
        // argument is 0.25 s past its slide's start.
        comic1.transform.DOLocalMoveX(m_comic1Pos.x,2);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1, 3.25f);
        comic2.transform.DOLocalMoveX(m_comic2Pos.x,2).SetDelay(3);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 6.25f);
        comic3.transform.DOLocalMoveX(m_comic3Pos.x, 2).SetDelay(6);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1, 9.25f);
        comic4.transform.DOLocalMoveX(m_comic4Pos.x, 2).SetDelay(9).OnComplete(() =>
        {
            // The last slide ends at 11 s, so the scene change is requested at 12 s.
            Invoke("OnAnimOver", 1);
        });
    }

    public IEnumerator ShowSkipButton(float delay)
    {
        yield return new WaitForSeconds(delay);

        btnSkip.GetComponent<Image>().DOFade(1,0.5f);
        btnSkip.gameObject.SetActive(true);
    }

    void OnAnimOver()
    {
        // A loader is created only when none is current, so a skip followed by the natural end
        // does not start a second one.
        if (Loading.current==null)
        {
            Loading loading= Instantiate(Resources.Load<Loading>("Loading"));

            loading.nextScene = "MapPage";
        }
    }

    void OnSkipHandler()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);

        // Disabling the Button component stops further skip clicks.
        btnSkip.enabled = false;

        AudioManager.Instance.StopAllCoroutines();

        OnAnimOver();
    }
}
