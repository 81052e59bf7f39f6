/*
 * Runs a timed hide-and-seek minigame and keeps its timer and score, while HiddenViewController
 * moves the hidden figure and HiddenUIController drives the HUD, countdown and pause popup. Init
 * converts the round length to frames and, when nextScene is "LaundryScene", creates a dialog
 * whose completion callbacks route through OnDialogComplete. After loading, StartMiniGame shows
 * that dialog or goes straight to StartHidden, whose alert brings up the start UI. The countdown's
 * end calls RunGame. Update then spends one tick per frame, and at zero StopGame compares hits
 * with oppponentScore.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HiddenGameManager : GamePageManager
{
    /// <summary>
    /// Assigned in Awake. The UI and view controllers reach the manager only through this field.
    /// </summary>
    public static HiddenGameManager instance;
    /// <summary>
    /// Set by the map before this scene loads. Only "LaundryScene" creates a dialog and a scene
    /// lock; null or empty skips both.
    /// </summary>
    public static string nextScene;
	[Space]
	public HiddenViewController gameController;
    public HiddenUIController uiController;
    public Image mask;
    /// <summary>
    /// Round length in seconds. Init turns it into frames: for example, 30 s at 60 FPS gives 1800
    /// ticks.
    /// </summary>
    public float time;
	/// <summary>
	/// Equal hits end in a tie prompt, more hits win; with 10, a score of 11 wins and 9 loses.
	/// </summary>
	public int oppponentScore = 10;

    private bool m_isPause;
    private bool m_isRunningGame;
    private int m_hitCount;
    private float m_totalTick;
    private float m_currentTick;
    /// <summary>
    /// Stays null unless nextScene matched a case in Init, so every use is guarded.
    /// </summary>
    private BaseDialogController m_dialogController;

    private void Awake() {
        instance = this;
    }

    public bool isPause {
        get {
            return m_isPause;
        }
    }
    
    public bool isRunningGame {
        get {
            return m_isRunningGame;
        }
    }
    
    private string FormatTime(float time) {
        // The last frames can leave a negative remaining time, which is shown as "0".
        if (time <= 0)
        {
            return "0";
        }
        // The label holds only whole seconds within the minute, so 75 s shows "15".
        int second = Mathf.FloorToInt((time % 3600) % 60);
        return second + "";
    }
    
    protected override void Init() {
        gameController.Init();
        m_totalTick = time * GlobalManager.FPS;
        uiController.timeText.text = FormatTime(time);
		uiController.alexText.text = oppponentScore+"";
        if(!string.IsNullOrEmpty(nextScene))
		{
    		switch (nextScene)
    		{
        		case "LaundryScene":
                    m_dialogController = ((GameObject)Instantiate(Resources.Load("Housework2Dialog"))).GetComponent<BaseDialogController>();
					// The unlock id set here is the one OnLoadingRemoved later asks ShowSceneLock
					// about.
					if(lockController)
					{
        				lockController.unlockId = "LaundryScene";
        			}
    				break;
    		}
			
    		if(m_dialogController)
    		{
                appPauseStopAnimators = m_dialogController.GetComponentsInChildren<Animator>();
                appPauseStopAudio = m_dialogController.GetComponentsInChildren<AnimationAudios>();
                m_dialogController.mask = uiController.mask;
    			// The dialog reports each finished step by index, and OnDialogComplete picks the
    			// action.
    			m_dialogController.onComplete = OnDialogComplete;
    		}
		}
    }
    
    private void OnDialogComplete(int dialogIndex) {
        // Index 1 starts the round, index 2 leaves for nextScene through a Loading prefab, and any
        // other index does nothing.
        if(dialogIndex == 1) {
            StartHidden();
        }
        else if(dialogIndex == 2 && !string.IsNullOrEmpty(nextScene)) {
	        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
	    	loading.nextScene = nextScene;
		}
    }

	protected override void OnLoadingRemoved()
	{
		ShowBannerAds();
		if(!string.IsNullOrEmpty(nextScene)) {
    		switch (nextScene)
    		{
        	    case "LaundryScene":
                    // When ShowSceneLock returns false, nothing is shown and the game starts at
                    // once; otherwise its callback starts it. A non-empty nextScene other than
                    // "LaundryScene" matches no case, so nothing starts here.
                    bool show = ShowSceneLock("LaundryScene", delegate() {
        				StartMiniGame();
        			});
        			if(!show) {
        			    StartMiniGame();
        			}
            		break;
    		}
		}
		else {
		    StartMiniGame();
		}
	}
	
	private void StartMiniGame() {
	    if(m_dialogController) {
		    m_dialogController.ShowDialog1();
    	}
    	else
    	{
    		StartHidden();
    	}
	}
	
	private void StartHidden() {
        GameTipAlertPopController alert = GameTipAlertPopController.CreateAlert();
        alert.Show("Time is limited! Find your brother ASAP.", () => {
        	PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_minigame_hideandseek");
            uiController.ShowStartUI();
            gameController.hero.gameObject.SetActive(true);
        });		
	}
	
	/// <summary>
	/// Reached from the countdown's end when no round is running. It refills the tick budget and
	/// zeroes the score.
	/// </summary>
	public void RunGame() {
		m_isPause = false;
	    m_currentTick = m_totalTick;
        m_isRunningGame = true;
        m_hitCount = 0;
		gameController.StartGame();
	}

	public void AddHitCount() {
	    m_hitCount ++;
	    uiController.kylieText.text = m_hitCount + "";
	}
	
	public void PauseGame() {
		m_isPause = true;
		gameController.Pause();
	}
	
	public void ResumeGame() {
	    m_isPause = false;
		gameController.Resume();
	}
    
    public void StopGame() {
        uiController.ShowComplete();
        m_isRunningGame = false;
        gameController.Pause();
        gameController.hero.gameObject.SetActive(false);
        
        // On a tie no result is shown yet. Yes restarts, and no shows the losing result dialog.
        if(m_hitCount == oppponentScore) {
            ConfirmPopUpController alert = ConfirmPopUpController.CreateAlert();
            alert.Show("Sad, you tied with your brother. Wanna try again?", delegate(bool flag) {
               if(flag) {
                   RestartGame();
               }
               else if(m_dialogController) {
			       m_dialogController.ShowResultDialog(false);
			    }
			});
			return;
        }
		bool isWin = m_hitCount > oppponentScore;
		if(isWin) AudioManager.Instance.PlaySoundEffect("InGame/mini_game_win", 1f, 0f);
        if(m_dialogController) {
			m_dialogController.ShowResultDialog(isWin);
		}
    }
	
	/// <summary>
	/// A white mask fades in over everything, and the scene is reset while it is covered. The mask
	/// then fades out and a countdown begins. m_isRunningGame is still false from StopGame, so that
	/// countdown ends in RunGame.
	/// </summary>
	public void RestartGame() {
        m_hitCount = 0;

        mask.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.color = new Color(1f, 1f, 1f, 0);
        mask.DOFade(1f, 0.5f).OnComplete(() => {
            uiController.Reset();
            gameController.ResetGame();
            gameController.hero.gameObject.SetActive(true);
		    uiController.timeText.text = FormatTime(time);
		    uiController.kylieText.text = "0";
            mask.DOFade(0f, 0.5f).OnComplete(() => {
                mask.gameObject.SetActive(false);
                uiController.ShowCountDown();
            });
        });
	}
	
	void Update() {
	    if(!m_isPause && m_isRunningGame) {
		    // m_currentTick drops by 1 each frame; a time that isn't a whole number of frames ends
		    // below 0 rather than on it.
		    if (m_currentTick <= 0) {
		        // Set directly, since StopGame returns before FormatTime would run again.
		        uiController.timeText.text = "0";
                StopGame();
		        return;
		    }
		    // Remaining frames divided by FPS give the seconds left for the label.
		    uiController.timeText.text = FormatTime(m_currentTick / GlobalManager.FPS);
		    m_currentTick --;
		}
	}
}
