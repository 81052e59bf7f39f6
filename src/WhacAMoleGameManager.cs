/*
 * Runs one whack-a-mole round on top of the shared page flow. Init converts the round length to
 * frame ticks and, for a known nextScene, loads a story dialog. After loading, StartMiniGame
 * either shows that dialog, whose completion with index 1 starts the game, or goes straight to a
 * tip popup and the UI start sequence, whose countdown ends in RunGame. Update then counts ticks
 * down while neither paused nor stopped, and StopGame compares hits with oppponentScore once time
 * or lives run out. The static nextScene chooses both the dialog and the scene loaded afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WhacAMoleGameManager : GamePageManager 
{
	public static WhacAMoleGameManager instance;
	public static string nextScene;

	[Space]
	public WhacAmoleUIController uiController;
	public WhacAMoleGameController gameController;
    public Image mask;
    public float time;
    public int oppponentScore = 10;

	private bool m_isPause;
    private bool m_isRunningGame;
    private int m_hitHammerCount;
    private int m_life = 3;
    private float m_totalTick;
    private float m_currentTick;
    private BaseDialogController m_dialogController;

    private void Awake()
	{
		instance = this;
	}
    public bool isRunningGame { get { return m_isRunningGame; } }
    /// <summary>
    /// Shows only whole seconds; the minutes are dropped, so 75 seconds is
    /// displayed as "15".
    /// </summary>
    private string FormatTime(float time)
    {
        if (time <= 0)
        {
            return "0";
        }
        int ss = Mathf.FloorToInt((time % 3600) % 60);
        return "" + ss;
    }
    protected override void Init()
    {
        // The time is in seconds; with FPS at 60, a time of 20 gives 1200 ticks, and each Update
        // frame removes one.
        m_totalTick = time * GlobalManager.FPS;
        uiController.timeText.text = FormatTime(time);
        uiController.alexText.text = "" + oppponentScore;
        // Only "CleanAndFeedDog" loads a dialog. Any other value leaves m_dialogController null,
        // so the game starts without an intro, and StopGame shows no result dialog.
        if (!string.IsNullOrEmpty(nextScene))
        {
            switch (nextScene)
            {
                case "CleanAndFeedDog":
                    m_dialogController = (Instantiate(Resources.Load("Housework3Dialog")) as GameObject).GetComponent<BaseDialogController>();
                    break;
            }
            if (m_dialogController)
            {
                appPauseStopAnimators = m_dialogController.GetComponentsInChildren<Animator>();
                appPauseStopAudio = m_dialogController.GetComponentsInChildren<AnimationAudios>();
                // The dialog shares the UI mask and reports back through OnDialogComplete.
                m_dialogController.mask = uiController.mask;
                m_dialogController.onComplete = OnDialogComplete;
            }
        }
    }
    private void OnDialogComplete(int dialogIndex)
    {
        // Index 1 starts the game, and index 2 loads nextScene through a fresh Loading object;
        // other indices do nothing.
        if (dialogIndex == 1)
        {
            StartWhacAmoleGame();
        }
        else if (dialogIndex == 2)
        {
            if (!string.IsNullOrEmpty(nextScene))
            {
                Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = nextScene;
            }
        }
    }
    protected override void OnLoadingRemoved()
    {
        ShowBannerAds();
        if (!string.IsNullOrEmpty(nextScene))
        {
            switch (nextScene)
            {
                case "CleanAndFeedDog":
                    // ShowSceneLock reports whether it showed anything. If it did, the game starts
                    // from its callback; otherwise it starts right here.
                    bool isShow = this.ShowSceneLock("CleanAndFeedDog", () =>
                      {
                          StartMiniGame();
                      });
                    if (!isShow)
                    {
                        StartMiniGame();
                    }
                    break;
                default:
                    StartMiniGame();
                    break;
            }
        }
        else
        {
            StartMiniGame();
        }
    }
    private void StartMiniGame()
    {
        if (m_dialogController)
            m_dialogController.ShowDialog1();
        else
            StartWhacAmoleGame();
    }
    /// <summary>
    /// The UI start sequence begins only once the tip popup runs its callback.
    /// </summary>
    private void StartWhacAmoleGame()
    {
        GameTipAlertPopController tipPop = GameTipAlertPopController.CreateAlert();
        tipPop.Show("Go and get more scores than your brother by hitting more shrews.", () => 
        {
            uiController.ShowStartUI();
            PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_minigame_whacamole");
        });
    }
    /// <summary>
    /// Reached when a countdown ends with no round running; it resets time, lives and hits before
    /// every hamster starts.
    /// </summary>
    public void RunGame()
    {
        m_isPause = false;
        m_currentTick = m_totalTick;
        m_isRunningGame = true;
        m_life = 3;
        m_hitHammerCount = 0;
        gameController.Run();
    }
    /// <summary>
    /// The UI hides the life icon at the new count's index, so going from 3 to 2 hides child 2;
    /// reaching 0 ends the round.
    /// </summary>
    public void ReduceLife()
    {
        m_life--;
        uiController.ReduceLife(m_life);
        if (m_life == 0)
        {
            StopGame();
        }
    }
    public void AddHitHammerCount()
    {
        m_hitHammerCount++;
        uiController.kylieText.text = "" + m_hitHammerCount;
    }
    public void PauseGame()
    {
        m_isPause = true;
        gameController.Pause();
    }
    /// <summary>
    /// Unlike RunGame, this resets nothing, so the remaining ticks carry on from where PauseGame
    /// left them.
    /// </summary>
    public void ResumeGame()
    {
        m_isPause = false;
        gameController.Run();
    }
    /// <summary>
    /// Clearing m_isRunningGame stops Update from calling here again. Running out of lives is a
    /// loss. Otherwise, equal hits offer a retry, and any other result is a win only with more hits
    /// than the opponent.
    /// </summary>
    public void StopGame()
    {
        uiController.ShowComplete();
        m_isRunningGame = false;
        gameController.Pause();
        if (m_life == 0)
        {
            if (m_dialogController)
                m_dialogController.ShowResultDialog(false);
        }
        else
        {
            if (m_hitHammerCount == oppponentScore)
            {
                ConfirmPopUpController confirmPop = ConfirmPopUpController.CreateAlert();
                confirmPop.Show("Sad, you tied with your brother. Wanna try again?", (flag) =>
                {
                    if (flag) RestartGame(); else { if (m_dialogController) m_dialogController.ShowResultDialog(false); }
                });
            }
            else
            {
                // With oppponentScore at 10, 11 hits win and 9 lose.
                bool wonGame = m_hitHammerCount > oppponentScore;
                if (wonGame) AudioManager.Instance.PlaySoundEffect("InGame/mini_game_win");
                if (m_dialogController)
                    m_dialogController.ShowResultDialog(wonGame);
            }
        }
    }
    /// <summary>
    /// The mask fades in over 0.5 s, and the UI is reset while covered. The mask then fades out and
    /// a countdown starts; since the round is already stopped, the countdown's end calls RunGame.
    /// </summary>
    public void RestartGame()
    {
        m_hitHammerCount = 0;
        m_life = 3;
        mask.gameObject.SetActive(true);
        // As the last sibling, the mask draws over the rest of its parent's UI.
        mask.transform.SetAsLastSibling();
        mask.color = new Color(1,1,1,0);
        mask.DOFade(1, 0.5f).OnComplete(()=>
        {
            uiController.Reset();
            uiController.timeText.text = FormatTime(time);
            uiController.kylieText.text = "0";
            uiController.ResetLife();
            mask.DOFade(0, 0.5f).OnComplete(()=>
            {
                mask.gameObject.SetActive(false);
                uiController.ShowCountDown();
            });
            
        });

    }
    private void Update()
    {
        if( !m_isPause && m_isRunningGame)
        {
            // Ticks drop by one each frame, so a real frame rate other than 60 changes how long a
            // round lasts.
            // A time that isn't a whole number of frames ends below zero rather than on it.
            if (m_currentTick <= 0)
            {
                uiController.timeText.text = "0";
                StopGame();
            }
            else
            {
                // Remaining ticks are turned back into seconds, so 1199 ticks at 60 FPS shows
                // "19".
                uiController.timeText.text = FormatTime(m_currentTick / GlobalManager.FPS);
                m_currentTick--;
            }
        }
    }
}
