/*
 * Runs one timed pillow-fight round and decides who won, counting hits on each side. Init prepares
 * the view and may load a story dialog that depends on the static nextScene. Once loading is
 * removed, either that dialog or StartBattle runs; the tip's callback shows the start UI, and the
 * UI countdown then calls RunGame. Update counts frame ticks down until StopGame compares the
 * counts, which leads to a retry through RestartGame or to the dialog's result screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PillowBattleManager : GamePageManager {

	public static PillowBattleManager instance;

	/// <summary>
	/// Static, so it must be set before this scene's Init runs; it picks the dialog and is the
	/// scene loaded after dialog 2.
	/// </summary>
	public static string nextScene;

	[Space]
	public PillowBattleViewController gameController;

	public PillowBattleUIController uiController;

	public Image mask;

	public float time;

	bool m_isPause;

	bool m_isRunningGame;
	public bool isRunningGame { get { return m_isRunningGame; } }

	int m_alexHitCount;
	int m_kylieHitCount;

	float m_totalTick;
	float m_currentTick;

	/// <summary>
	/// Shows whole seconds within the minute only: 75.4 gives 75.4 % 60 = 15.4, which floors to
	/// "15"; zero or negative gives "0".
	/// </summary>
	string FormatTime (float time) {  
		if (time <= 0) {
			return "0";
		}

		int second = Mathf.FloorToInt (time % 3600 % 60);

		return second + "";
	}    

	void Awake () {
		instance = this;
	}

	private BaseDialogController m_dialogController;

	/// <summary>
	/// Only the "KitchenClean" and "CleanBathroom" values create a dialog; any other value leaves
	/// m_dialogController null, so the result and retry paths skip it.
	/// </summary>
	protected override void Init () {

		gameController.Init ();

		// The round length is counted in frames; with time 30 and an FPS of 60 this gives 1800
		// ticks.
		m_totalTick = time * GlobalManager.FPS;

		uiController.timeText.text = FormatTime(time);

		if(!string.IsNullOrEmpty( nextScene)) {
			switch(nextScene) {
			case "KitchenClean": 
				m_dialogController = (Instantiate(Resources.Load("Housework1Dialog")) as GameObject).GetComponent<BaseDialogController>();
				break;

			case "CleanBathroom":
				m_dialogController = (Instantiate(Resources.Load("Housework4Dialog")) as GameObject).GetComponent<BaseDialogController>();
				break;
			}

			if(m_dialogController) {
				// The dialog's animators and audio are handed to the base page's app-pause
				// handling.
				appPauseStopAnimators = m_dialogController.GetComponentsInChildren<Animator>();
				appPauseStopAudio = m_dialogController.GetComponentsInChildren<AnimationAudios>();
				m_dialogController.mask = uiController.mask;
				m_dialogController.onComplete = OnDialogComplete;
			}    
		}

	}
	/// <summary>
	/// Index 1 starts the battle and index 2 loads the next scene; any other index does nothing.
	/// </summary>
	void OnDialogComplete(int dialogIndex) {

		if(dialogIndex == 1) {
			StartBattle ();
		}else if(dialogIndex == 2) {
			if(!string.IsNullOrEmpty(nextScene)) {
				Loading loading =	Instantiate(Resources.Load<Loading>("Loading"));
				loading.nextScene = nextScene;       
			}
		}
	}
	protected override void OnLoadingRemoved () {


		ShowBannerAds ();

		// The "CleanBathroom" dialog skips its opening and goes straight to battle, though its
		// result dialog is still used.
		if (m_dialogController && nextScene != "CleanBathroom") {
			m_dialogController.ShowDialog1();
		} else {
			StartBattle ();
		}
	}


	void StartBattle () {

		GameTipAlertPopController gameTip = GameTipAlertPopController.CreateAlert ();
		gameTip.Show ("Hit your brother using pillows and avoid being hit.",()=>{
			uiController.ShowStartUI ();
			gameController.hero.gameObject.SetActive (true);
			PluginManager.Instance.analyticsPlugin.SendScreenEvent ("dailycare1.0_minigame_pillowfight");
		});
	}

	/// <summary>
	/// Called when the countdown finishes and the game is not running; resets both counts and
	/// restores the full tick budget.
	/// </summary>
	public void RunGame () {

		m_isPause = false;

		m_currentTick = m_totalTick;

		m_isRunningGame = true;

		m_alexHitCount = 0;
	
		m_kylieHitCount = 0;

		gameController.StartGame ();
	}

	public void AddKylieHitCount () {
		m_kylieHitCount++;

		uiController.kylieText.text = m_kylieHitCount+"";
	}

	public void AddAlexHitCount () {
		m_alexHitCount++;

		uiController.alexText.text = m_alexHitCount+"";
	} 

	public void PauseGame () {

		m_isPause = true;

		gameController.Pause ();
	}

	public void ResumeGame () {

		m_isPause = false;

		gameController.Resume ();
	}


	public void StopGame () {

		uiController.ShowComplete ();

		m_isRunningGame = false;

		gameController.GameOver ();

		// A tie offers a retry; declining shows the dialog's losing result.
		if(m_kylieHitCount == m_alexHitCount) {

			ConfirmPopUpController confirm = ConfirmPopUpController.CreateAlert ();
			confirm.Show("Sad, you tied with your brother. Wanna try again?", (bool flag)=>{
				if(flag) {
					RestartGame();
				}else {
					if(m_dialogController) {
						m_dialogController.ShowResultDialog(false);
					}
				}
			});

		}else {
			// The player wins only with strictly more hits; the win sound plays only then.
			bool win = m_kylieHitCount > m_alexHitCount;
			if(win) AudioManager.Instance.PlaySoundEffect("InGame/mini_game_win");
			if(m_dialogController) {
				m_dialogController.ShowResultDialog(win);
			}
		}
	} 
	
	/// <summary>
	/// The counts are cleared at once, but the view and labels reset only while the mask is fully
	/// opaque, halfway through a fade of 0.5 s in and 0.5 s out.
	/// </summary>
	public void RestartGame () {
		
		m_kylieHitCount = 0;
		
		m_alexHitCount = 0;
		
		mask.gameObject.SetActive(true);
		mask.transform.SetAsLastSibling();
		mask.color = new Color(1,1,1,0);
		mask.DOFade(1,0.5f).OnComplete(()=>{
			gameController.ResetGame ();
			
			uiController.Reset();
			
			uiController.timeText.text = FormatTime(time);
			uiController.kylieText.text = "0";
			uiController.alexText.text = "0";	
			mask.DOFade(0,0.5f).OnComplete(()=>{
				mask.gameObject.SetActive(false);

				// m_isRunningGame is already false after StopGame, so this countdown ends in
				// RunGame, not ResumeGame.
				uiController.ShowCountDown();
			});

		});  
		
		
	}


	void Update () {
		if(!m_isPause && m_isRunningGame) {
			// The tick count drops by one per frame; a time that isn't a whole number of frames
			// ends below zero rather than on it.
			if(m_currentTick <= 0) {
				uiController.timeText.text = "0";
				StopGame();
			}else {
				uiController.timeText.text = FormatTime(m_currentTick/GlobalManager.FPS);
				m_currentTick--;
			}
		}
	}


}
