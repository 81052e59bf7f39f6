/*
 * Places the hidden figure (hero) at a random spot among hiddPositons and judges taps on the
 * hiding places. UpdateHero moves the hero to a new spot at zero scale, so it is invisible, and
 * allows taps. OnDown counts a tap on the hero's current parent as a hit, and three wrong taps
 * reveal the hero without scoring. ShowHero slides the hero out, plays an animation, reports hits
 * through AddHitCount, and schedules UpdateHero one second later with Invoke. Pause and ResetGame
 * cancel pending invokes and tweens.
 */
using UnityEngine;
using DG.Tweening;

public class HiddenViewController : MonoBehaviour
{
    public SpriteRenderer chuanglian;
    public SpriteRenderer guizi;
    public SpriteRenderer sofa1;
    public SpriteRenderer sofa2;
	
    public Transform[] hiddPositons;
    public Transform hero;
    public ParticleSystem hitParticlePrefab;
    public GameObject posTip;
    private bool m_canClick;
    private Vector3 m_heroPos;
    /// <summary>
    /// The hero's authored scale, captured in Start and restored whenever the hero is revealed.
    /// </summary>
    private Vector3 m_heroScale;
    /// <summary>
    /// Wrong taps since the last reveal. It is reset on a hit and when it reaches three.
    /// </summary>
    private int m_missCount;

    void Start() {
    	m_heroPos = hero.position;
    	m_heroScale = hero.localScale;
    	// Recorded before shrinking, so the hero starts hidden but can return to its real size.
    	hero.localScale = Vector3.zero;
    }
    
    public void Init() {
        chuanglian.sprite = BasePageManager.cacheSprite["Livingroom/chuanglian.png"];
        guizi.sprite = BasePageManager.cacheSprite["Livingroom/guizi.png"];
        sofa1.sprite = BasePageManager.cacheSprite["Livingroom/sofa_001.png"];
        sofa2.sprite = BasePageManager.cacheSprite["Livingroom/sofa_002.png"];
    }
    
    public void StartGame() {
	    m_missCount = 0;
        m_canClick = false;
		UpdateHero();
        if(posTip){
            posTip.SetActive(true);
        }
	}

	/// <summary>
	/// Resuming picks a fresh hiding spot instead of continuing a reveal that was interrupted.
	/// </summary>
	public void Resume() {
	    m_canClick = false;
        UpdateHero();
	}
	
	public void Pause() {
        m_canClick = false;
		// CancelInvoke with no name drops every pending invoke, including UpdateHero.
		// DOKill(false) stops the tween without completing it, so its OnComplete (and any hit
		// count) never runs.
		CancelInvoke();
        hero.DOKill(false);
	}
	
	public void ResetGame() {
        m_missCount = 0;
        m_canClick = false;
        CancelInvoke();
        hero.DOKill(false);
        UpdateHero();
    }
    
	private void OnDown(SpriteLayerInputManager.TouchEvent evt)
	{
        // Taps are ignored during a reveal and while paused, because ShowHero and Pause clear this
        // flag.
        if(!m_canClick) return;
		AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
        if(posTip){
            Destroy(posTip);
        }
        ParticleSystem particle = Instantiate(hitParticlePrefab);
        particle.transform.parent = transform;
        particle.transform.localScale = Vector3.one;
        // The particle is placed at the pointer's world position, flattened to z = 0.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pos.z = 0;
        particle.transform.position = pos;
        particle.Play();
        Destroy(particle.gameObject, 1.5f);
        hero.GetComponentInChildren<Animator>().Play("alex_standard");
		if(hero.parent == evt.pressObject.transform) {
		    m_missCount = 0;
		    hero.localScale = m_heroScale;
		    ShowHero(true);
		}
		else {
	        m_missCount ++;
	        // For example, three taps on empty spots reset the count and reveal the hero smirking,
	        // with no point scored.
	        if(m_missCount == 3) {
	        	m_missCount = 0;
				hero.localScale = m_heroScale;
	            ShowHero(false);
	        }
		}
	}
	
	/// <summary>
	/// Blocks taps and cancels the pending UpdateHero, so only this reveal schedules the next hide.
	/// The slide direction comes from the parent's name: Pos1 moves right 0.75, Pos2 left 0.75, and
	/// Pos3 and Pos4 up 0.5. Any other name runs no tween and schedules no UpdateHero.
	/// </summary>
	private void ShowHero(bool isHitted) {
		m_canClick = false;
		hero.DOKill(false);
		CancelInvoke("UpdateHero");
		hero.localScale = m_heroScale;
        switch (hero.parent.name) {
            case "Pos1":
                hero.DOLocalMoveX(0.75f, 0.2f, false).OnComplete(() => {
				    if(isHitted) {
				        hero.GetComponentInChildren<Animator>().Play("alex_hide_depressed");
					    // The hit is counted only after the slide completes.
					    HiddenGameManager.instance.AddHitCount();
					}
				    else {
				        hero.GetComponentInChildren<Animator>().Play("alex_hide_smirked");
					}
					Invoke("UpdateHero", 1f);
				});
                break;
            case "Pos2":
                hero.DOLocalMoveX(-0.75f, 0.2f, false).OnComplete(() => {
				    if(isHitted) {
				        hero.GetComponentInChildren<Animator>().Play("alex_hide_depressed");
					    HiddenGameManager.instance.AddHitCount();
					}
				    else {
				        hero.GetComponentInChildren<Animator>().Play("alex_hide_smirked");
					}
					Invoke("UpdateHero", 1f);
				});
                break;
            case "Pos3":
                hero.DOLocalMoveY(0.5f, 0.2f, false).OnComplete(() => {
				    if(isHitted) {
				        hero.GetComponentInChildren<Animator>().Play("alex_hide_depressed");
					    HiddenGameManager.instance.AddHitCount();
					}
					else {
						hero.GetComponentInChildren<Animator>().Play("alex_hide_smirked");
					}
					Invoke("UpdateHero", 1f);
				});
                break;
            case "Pos4":
                hero.DOLocalMoveY(0.5f, 0.2f, false).OnComplete(() => {
				    if(isHitted) {
				        hero.GetComponentInChildren<Animator>().Play("alex_hide_depressed");
					    HiddenGameManager.instance.AddHitCount();
					}
					else {
						hero.GetComponentInChildren<Animator>().Play("alex_hide_smirked");
					}
					Invoke("UpdateHero", 1f);
				});
                break;
        }
	}
	
	/// <summary>
	/// Shuffles the spots, then picks a random index; Random.Range with ints excludes the upper
	/// bound, so any spot can be chosen. Taps are enabled while the hero is still at zero scale.
	/// </summary>
	public void UpdateHero() {
	    m_canClick = true;
	    hiddPositons = MathUtil.RandomSort(hiddPositons);
	    Transform pos = hiddPositons[Random.Range(0, hiddPositons.Length)];
		hero.DOKill(false);
		hero.parent = pos;
		hero.localPosition = Vector3.zero;
		hero.localScale = Vector3.zero;
	}
}
