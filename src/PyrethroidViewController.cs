/*
 * Runs a timed tapping game. Every second, while it is running and not paused, hidden slots in two
 * groups may appear, with each group's counter capped at three. Tapping a pest slot adds to the
 * score and tapping an insect slot costs a life. The round succeeds if time runs out with the
 * score at maxHitPests or more, and fails if time runs out short of it or lives reach zero.
 * Success hands over to the watering game after 2.5 s; failure asks whether to retry or leave for
 * the map.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PyrethroidViewController : MonoBehaviour {
    const int MAX_INSECT_COUNT = 3;
    const int MAX_PEST_COUNT = 3;
    
	[Header("Worms")]
	public Collider2D[] insects;
	public Collider2D[] pests;
	private int m_currentInsectsCount;
	private int m_currentPestsCount;
	private int m_life;
	private int m_hitPestCount;
	[Header("Life")]
	public int maxLife = 3;
	public int maxHitPests = 20;
	[Header("Game Timer")]
	public float time = 60;

	[Header("Effect")]
    public ParticleSystem hitParticlePrefab;
    public ParticleSystem completeParticle;

    private bool m_gameIsRunning;
	public bool gameIsRunning {
		get { return m_gameIsRunning; }
	}
	private bool m_isPause;
	private float m_totalTick;
	private float m_currentTick;



	/// <summary>
	/// Keeps only whole seconds modulo 60, so 59.98 gives "59", and anything at or below 0 gives
	/// "0".
	/// </summary>
	private string FormatTime(float time){
        if (time <= 0)
        {
            return "0";
        }
        int seconds = Mathf.FloorToInt(time % 3600 % 60);
        return seconds + string.Empty;
    }

	void Start () {
		// The timer counts frames at an assumed 60 frames per second, so 60 seconds gives 3600
		// ticks.
		m_totalTick = time*GlobalManager.FPS;

		GardenManager.instance.uiController.timeText.text = time+string.Empty;
		GardenManager.instance.uiController.alexText.text = maxHitPests+string.Empty;
	}

	void Update () {
		if(!m_isPause && m_gameIsRunning) {
			// Complete clears the running flag, so this branch runs once per round.
			if(m_currentTick <= 0) {
				GardenManager.instance.uiController.timeText.text = "0";
				if(m_hitPestCount >= maxHitPests){
                    Complete();	
				}else{
					Complete(false);
				}
				print("时间到");
			}else{
				// One tick is spent each frame; with 3599 ticks left the text shows 59.
				GardenManager.instance.uiController.timeText.text = FormatTime(m_currentTick/GlobalManager.FPS);
				m_currentTick--;
			}
		}
	}

	public void Init(){
		int len = insects.Length;
		for (int i = 0; i < len; i++)
		{
			insects[i].gameObject.SetActive(false);
			insects[i].transform.localScale = Vector3.zero;
		}

		len = pests.Length;
		for (int i = 0; i < len; i++)
		{
			pests[i].gameObject.SetActive(false);
			pests[i].transform.localScale = Vector3.zero;
		}
	}

	//游戏初试
	public void StartGame()
	{
		m_life = maxLife;
		m_gameIsRunning = true;
		m_isPause = false;
		m_currentTick = m_totalTick;
		// Spawning starts after 0.1 s and repeats every second; Pause cancels it by name, so
		// ResumeGame must start it again.
		InvokeRepeating("UpdateMorm", 0.1f, 1f);
	}
	public void Pause(){
		m_isPause = true;
		CancelInvoke("UpdateMorm");
	}
	public void ResumeGame()
	{
		m_isPause = false;
		InvokeRepeating("UpdateMorm", 0.1f, 1f);
	}
	/// <summary>
	/// Resets lives and score; when the countdown ends it calls StartGame again, because the round
	/// is no longer running.
	/// </summary>
	public void RestartGame(){
		GardenManager.instance.uiController.timeText.text = time+string.Empty;
		m_life = maxLife;
		m_hitPestCount = 0;
		GardenManager.instance.uiController.kylieText.text = "0";
		GardenManager.instance.uiController.ResetLife();
		GardenManager.instance.uiController.ShowCountDown();
	}

	public void UpdateMorm()
	{
		if(!m_gameIsRunning || m_isPause) {
			return;
		}
		int len = insects.Length;
		for (int i = 0; i < len; i++)
		{
			// Each slot gets its own 25% roll and only hidden slots are shown, so one pass can add
			// several worms until the cap is reached.
			if(m_currentInsectsCount < MAX_INSECT_COUNT && Random.value > 0.75f)
			{
				Collider2D worm = insects[i];
				if(!worm.gameObject.activeSelf)
				{
					StartCoroutine(ShowWorm(worm, Random.Range(0f, 0.5f), true));
					m_currentInsectsCount += 1;
				}
			}
		}

		len = pests.Length;
		for (int i = 0; i < len; i++)
		{
			if(m_currentPestsCount < MAX_PEST_COUNT && Random.value > 0.75f)
			{
				Collider2D worm = pests[i];
				if(!worm.gameObject.activeSelf)
				{
					m_currentPestsCount += 1;
					StartCoroutine(ShowWorm(worm, Random.Range(0f, 0.5f), false));
				}
			}
		}
	}

	IEnumerator ShowWorm(Collider2D worm, float delay, bool insectOrPest){
		worm.gameObject.SetActive(true);
		worm.transform.DOKill();
		worm.transform.localScale = Vector3.zero;
		// The worm grows in over 0.15 s after a random delay of up to 0.5 s, and only then is its
		// collider enabled.
		yield return worm.transform.DOScale(1, 0.15f).SetDelay(delay).WaitForCompletion();
		worm.GetComponentInChildren<Animator>().Play("Move");
		worm.enabled = true;
		// A zero-length scale tween delayed by 2.5 to 3 s is the timer that hides an untouched
		// worm; a hit kills this tween through DOKill in HideWorm.
		worm.transform.DOScale(1, 0).SetDelay(Random.Range(2.5f, 3.0f)).OnComplete(() => {
			worm.enabled = false;
			StartCoroutine(HideWorm(worm.gameObject, 0, insectOrPest));
		});
	}

	void OnDown(SpriteLayerInputManager.TouchEvent evt) {
		if(!m_gameIsRunning || m_isPause) {
			return;
		}
        // The name prefix picks the group: the first counts as a pest hit and the second as an
        // insect hit. Disabling the collider stops the same worm from being tapped twice.
        if(evt.pressObject.name.IndexOf("Chong1") == 0)
        {
            evt.pressObject.GetComponent<Collider2D>().enabled = false;
            Animator anim = evt.pressObject.GetComponentInChildren<Animator>();
            anim.Play("beida");
            StartCoroutine(HideWorm(evt.pressObject, 2, false, true));
            
        }else if(evt.pressObject.name.IndexOf("Chong2") == 0){
            evt.pressObject.GetComponent<Collider2D>().enabled = false;
            Animator anim = evt.pressObject.GetComponentInChildren<Animator>();
            anim.Play("beida");
            StartCoroutine(HideWorm(evt.pressObject, 2, true, true));
        }
	}

	IEnumerator HideWorm(GameObject worm, float delay, bool insectOrPest, bool isHit = false)
	{
		// This check keeps a worm that is already hidden from being counted or scored again.
		if(worm.activeSelf) {
			if(isHit){
				if(insectOrPest){
					m_life--;
					GardenManager.instance.uiController.ReduceLife(m_life);
					// Reaching zero lives fails the round at once, even with time left.
					if(m_life == 0) {
						Complete(false);
					}
				}else{
					m_hitPestCount ++;
					GardenManager.instance.uiController.kylieText.text = m_hitPestCount+string.Empty;
				}
			}
			worm.transform.DOKill();
			if(isHit && hitParticlePrefab != null) {
				AudioManager.Instance.PlaySoundEffect("UI/button_common");

				Sequence seq = DOTween.Sequence();
                seq.Append(worm.transform.DOScale(1.3f, 0.2f));
                seq.Append(worm.transform.DOScale(1f, 0.2f));
                seq.Play();

				ParticleSystem hitParticle = Instantiate(hitParticlePrefab);
				hitParticle.transform.parent = this.transform;
				hitParticle.transform.localScale = Vector3.one;
				hitParticle.transform.position = worm.transform.position;
				Destroy(hitParticle.gameObject, 0.6f);
			}
			yield return new WaitForSeconds(delay);
			yield return worm.transform.DOScale(Vector3.zero, 0.15f).WaitForCompletion();
			
			worm.gameObject.SetActive(false);
			// The counters drop only after the worm is fully hidden, which frees its group for new
			// spawns.
			if(insectOrPest){
				m_currentInsectsCount --;
			}else{
				m_currentPestsCount --;
			}
		}
	}

	// 游戏完成失败
	void Complete(bool isSuccess = true){
		print("Complte: issuccess:" + isSuccess);
		// Clearing the flag stops the timer in Update, and Pause cancels the repeating spawn call.
		m_gameIsRunning = false;
		Pause();		
		
		if(isSuccess)
        {
			AudioManager.Instance.PlaySoundEffect("InGame/mini_game_win");
			completeParticle.Play();
			this.Invoke("NextGame", 2.5f);
		}else{
			ConfirmPopUpController pop = ConfirmPopUpController.CreateAlert();
			pop.Show("You failed to redo the makeup, would you like to try again?", flag => {
				if(flag){
					RestartGame();
				}else{
					Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
					loading.nextScene = "MapPage";
				}
			});
		}
	}

	void NextGame(){
		GardenManager.instance.StartWaterThePlants();
	}
}
