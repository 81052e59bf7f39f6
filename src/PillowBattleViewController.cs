/*
 * Runs the whack-a-mole pillow fight on screen. The opponent hides at a random hidden point, pops
 * out, and throws a pillow after a short delay unless the player taps him first. Scheduling uses
 * Invoke by method name and DOTween callbacks, so Pause and OnTouchDownHero both call CancelInvoke
 * and DOKill to stop pending steps. Hits go to PillowBattleManager, and each exchange loops back
 * into UpdateHero until the manager calls GameOver.
 */
using UnityEngine;
using DG.Tweening;

public class PillowBattleViewController : MonoBehaviour {

	/// <summary>
	/// Delay in seconds between the opponent being placed and appearing.
	/// </summary>
	public float heroShowTime = 2.0f;	
	//time to shows hero
	
	public SpriteRenderer chuanglian;

	public SpriteRenderer guizi;

	public SpriteRenderer sofa1;

	public SpriteRenderer sofa2;

	/// <summary>
	/// ShowHero chooses a pop-out move by parent name, so these are expected to be named "Pos1" to
	/// "Pos4".
	/// </summary>
	public Transform[] hiddPositons;

	public Transform hero;

	public Transform pillow;

	public Transform heroPillowContainer;

	public Transform playerPillow;


    
	public ParticleSystem samllFeatherParticle;
	public ParticleSystem bigFeatherParticle;


	private Collider2D m_heroCollider;

	private Vector3 m_heroPos;

	/// <summary>
	/// Caches the opponent's starting position for Pause and ResetGame, and hides him by scaling
	/// him to zero.
	/// </summary>
	void Start () {
		hero.GetComponent<SpriteTouch>().onDown.AddListener (OnTouchDownHero);
		m_heroCollider = hero.GetComponent<Collider2D>();
		m_heroPos = hero.position;

		playerPillow.gameObject.SetActive(false);
		hero.localScale = Vector3.zero;
	}


	public void Init () {

		chuanglian.sprite = BasePageManager.cacheSprite["Livingroom/chuanglian.png"];
		guizi.sprite = BasePageManager.cacheSprite["Livingroom/guizi.png"];
		sofa1.sprite = BasePageManager.cacheSprite["Livingroom/sofa_001.png"];
		sofa2.sprite = BasePageManager.cacheSprite["Livingroom/sofa_002.png"];

		InitPillow ();	
	}

	/// <summary>
	/// Reattaches the opponent's pillow to its holder at three times scale, hidden; OnTouchDownHero
	/// treats a different parent as a sign the pillow was thrown.
	/// </summary>
	void InitPillow () {
		pillow.parent = heroPillowContainer;
		pillow.localScale = Vector3.one * 3;
		pillow.localPosition = Vector3.zero;
		pillow.localRotation = Quaternion.identity;
		pillow.gameObject.SetActive(false);
	}

	public void StartGame () {
		UpdateHero ();
	}
	/// <summary>
	/// Stops all tweens and pending invokes and puts the opponent back at his start position with
	/// his collider off, so no hit can land while paused.
	/// </summary>
	public void Pause () {
		hero.DOKill();
		hero.parent = transform;
		hero.position = m_heroPos;

		m_heroCollider.enabled = false;


		CancelInvoke();


		pillow.DOKill();
		pillow.gameObject.SetActive(false);
		transform.localPosition = Vector3.zero;

		playerPillow.DOKill();
		playerPillow.gameObject.SetActive(false);
	}
	public void GameOver () {
		Pause ();

		hero.localScale = Vector3.zero;
	}



	/// <summary>
	/// Disabling the collider and cancelling invokes stops a second tap and the opponent's pending
	/// throw. The player's pillow flies 3.5 to 4 units above him in 0.25 s, then drops 2.5 units
	/// over 0.7 s. The hit is scored, and the next pop-out comes 0.6 s later.
	/// </summary>
	void OnTouchDownHero () {
		AudioManager.Instance.PlaySoundEffect("UI/button_common");

		Animator heroAnimator = hero.GetComponentInChildren<Animator>();
		heroAnimator.enabled = false;
		m_heroCollider.enabled = false;

		CancelInvoke();


		pillow.DOKill();

		if(pillow.parent != heroPillowContainer) {
			InitPillow ();
			pillow.gameObject.SetActive(true);		    
		}
		
		playerPillow.gameObject.SetActive(true);
		
		playerPillow.localPosition = new Vector3(0,0,-10);
		
		playerPillow.localScale = Vector3.one * 3;
		
		playerPillow.localRotation = Quaternion.identity;
		playerPillow.DOMove(hero.position+new Vector3(0,Random.Range(3.5f,4.0f),-1.1f),0.25f).SetEase(Ease.InExpo);
		playerPillow.DOLocalRotate(new Vector3(0,0,Random.Range(-90f,90f)),0.25f);
		playerPillow.DOScale(0.5f,0.25f).SetEase(Ease.InExpo).OnComplete(()=>{
			
			ParticleSystem killPariticle = Instantiate(samllFeatherParticle);
			killPariticle.transform.parent = transform;
			killPariticle.transform.position = samllFeatherParticle.transform.position;
			killPariticle.Play ();
			Destroy(killPariticle.gameObject,1);

			playerPillow.DOLocalMoveY(playerPillow.localPosition.y - 2.5f,0.7f).OnComplete(()=>{
				playerPillow.transform.localScale = Vector3.zero;
			});	    

			PillowBattleManager.instance.AddKylieHitCount ();

			heroAnimator.enabled = true;
			heroAnimator.Play("alex_Pillow_downed");


			AudioManager.Instance.PlaySoundEffect("InGame/AlexHit_no");
			AudioManager.Instance.PlaySoundEffect("InGame/pillow_on_alex");

			Invoke("UpdateHero",0.6f);
		});				
	}


	
	/// <summary>
	/// Unlike UpdateHero it does not reshuffle the hiding points before the random pick.
	/// </summary>
	public void Resume () {
		
		InitPillow();
		
		Transform pos = hiddPositons[Random.Range(0,hiddPositons.Length)];
		hero.parent = pos;
		hero.localPosition = Vector3.zero;
		hero.localScale = Vector3.zero;
		
		m_heroCollider.enabled = false;


		Invoke("ShowHero",heroShowTime);
		
	}

	public void UpdateHero () {

		InitPillow();
		
		hiddPositons = MathUtil.RandomSort(hiddPositons);
		
		Transform pos = hiddPositons[Random.Range(0,hiddPositons.Length)];
		hero.parent = pos;
		hero.localPosition = Vector3.zero;
		hero.localScale = Vector3.zero;

		m_heroCollider.enabled = false;

		
		Invoke("ShowHero",heroShowTime);
	}



	/// <summary>
	/// Each named hiding point slides the opponent out in 0.2 s, then turns on his collider and the
	/// attack animation. The throw follows 0.45 s later, so that is how long a tap has to score. A
	/// parent with any other name only gets the scale change.
	/// </summary>
	void ShowHero () {

		hero.localScale = Vector3.one * 0.25f;

		float throwPillowTime = 0.45f;

		//calc which direction
		switch (hero.parent.name)
		{
		case "Pos1":
			pillow.gameObject.SetActive(true);
			
			hero.DOLocalMoveX(0.5f, 0.2f).OnComplete(()=>{
				
				m_heroCollider.enabled = true;
				
				hero.GetComponentInChildren<Animator>().enabled = true;
				hero.GetComponentInChildren<Animator>().Play("alex_Pillow_attack");
				
				Invoke("HeroThrowPillow", throwPillowTime);
				
			});
			break;
		case "Pos2":
			
			pillow.gameObject.SetActive(true);
			
			hero.DOLocalMoveX(-0.75f, 0.2f).OnComplete(()=>{
				
				m_heroCollider.enabled = true;
				
				hero.GetComponentInChildren<Animator>().enabled = true;
				hero.GetComponentInChildren<Animator>().Play("alex_Pillow_attack");
				
				Invoke("HeroThrowPillow", throwPillowTime);
				
			});
			break;
		case "Pos3":
			
			pillow.gameObject.SetActive(true);
			hero.DOLocalMoveY(0.5f, 0.2f).OnComplete(()=>{
				m_heroCollider.enabled = true;
				
				hero.GetComponentInChildren<Animator>().enabled = true;
				hero.GetComponentInChildren<Animator>().Play("alex_Pillow_attack");
				
				Invoke("HeroThrowPillow", throwPillowTime);
			});
			break;

		case "Pos4":
					
					pillow.gameObject.SetActive(true);
			hero.DOLocalMoveY(0.5f, 0.2f).OnComplete(()=>{
						m_heroCollider.enabled = true;
						
						
						hero.GetComponentInChildren<Animator>().enabled = true;
						hero.GetComponentInChildren<Animator>().Play("alex_Pillow_attack");
						
						Invoke("HeroThrowPillow", throwPillowTime);
					});
					break;
		}
	
	}


	/// <summary>
	/// The collider goes off as the pillow leaves, so a tap can no longer score. The pillow flies
	/// to local (0, 0, -10) in 0.25 s, counts a hit on the player, shakes the view, and falls for 1
	/// s before the next pop-out.
	/// </summary>
	void HeroThrowPillow () {
		m_heroCollider.enabled = false;
		
		pillow.parent = transform;
		
		pillow.DOScale(3.0f, 0.25f).SetEase(Ease.InExpo);
		pillow.DOLocalRotate(new Vector3(0,0,Random.Range(-90f,90f)),0.25f);
		pillow.DOLocalMove(new Vector3(0,0,-10),0.25f).SetEase(Ease.InExpo).OnComplete(()=>{
			
			bigFeatherParticle.Play ();
			
			
			Shake ();
			
			pillow.DOLocalMoveY(-10,1).OnComplete(()=>{
				UpdateHero();
			});
			
			
			PillowBattleManager.instance.AddAlexHitCount ();
			
			AudioManager.Instance.PlaySoundEffect("InGame/Kylie_hit_Woops");
			AudioManager.Instance.PlaySoundEffect("InGame/pillow_on_kylie");
			
			
		});
	}

	public void ResetGame () {
		InitPillow ();
		hero.position = m_heroPos;
	}

	/// <summary>
	/// Shakes for 0.2 s with strength 0.4, vibrato 10 and randomness 90, then snaps back to the
	/// origin so repeated shakes do not drift.
	/// </summary>
	void Shake () {
		transform.DOShakePosition (0.2f,0.4f,10,90).OnComplete(()=>{
			transform.localPosition = Vector3.zero;
		});
	}
	
}
