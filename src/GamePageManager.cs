/*
 * Base class for game pages that sets up the page, handles banner ads and unlock-all, pauses and
 * resumes chosen animations and audio on mobile, and plays random praise sounds. Start registers
 * the page as the static instance, starts preloading and adds its own AudioSource. When preloading
 * completes, the page subscribes to the unlock-all event and calls Init. OnLoadingRemoved runs
 * only once any current Loading screen is gone. Showing a banner slides topUI down, and unlocking
 * everything slides it back and removes the scene lock.
 */
using UnityEngine;
using DG.Tweening;

public abstract class GamePageManager : BasePageManager
{
    protected string[] sounds = new string[] { "Goodjob", "Cool", "Great", "Perfect" };
    /// <summary>
    /// Starts at -1 so the first random pick may be any index.
    /// </summary>
    private int m_soundIndex = -1;
    protected string[] dressSounds = new string[] { "Pretty", "MyFavorite", "Cool", "Great", "Perfect", "Cute" };
    private int m_dressSoundIndex = -1;
    /// <summary>
    /// Starts at -1 so the first call raises it to 0 and plays a sound. Calls 1 to 4 give counts 0,
    /// 1, 2, 0, so a sound plays on the 1st, 4th, 7th call and so on.
    /// </summary>
    private int m_dressSoundCount = -1;
    public Animator[] appPauseStopAnimators;
    public AnimationAudios[] appPauseStopAudio;
    public RectTransform topUI;
    public ScenLockedController lockController;
    public AdType resumeAdType = AdType.AdType_LevelComplete;
    /// <summary>
    /// Set in Start, so the most recently started page replaces any earlier one.
    /// </summary>
    static public GamePageManager gamePageInstance;

    private AudioSource m_soundAudio;

    protected abstract void Init ();
    protected abstract void OnLoadingRemoved();

    protected GamePageManager()
    {
    }

    protected virtual void Start()
    {
        gamePageInstance = this;
        StartPreLoad();

        m_soundAudio = gameObject.AddComponent<AudioSource>();
        m_soundAudio.loop = false;
        m_soundAudio.playOnAwake = false;
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();

        Messenger.AddListener(GlobalManager.EVENT_UNLOCK_ALL, OnUnlockAds);
        Init();

        if (Loading.current)
        {
            if (Loading.current.loadingProgressIsEnd)
            {
                Loading.current.Remove();
            }
            else
            {
                // If the loading bar has not finished, removal waits for its OnLoadEnd event.
                Loading.current.OnLoadEnd += (Loading loading) => 
                {
                    Loading.current.Remove();
                };
            }

            // In both branches, OnLoadingRemoved runs only after the Loading object reports its
            // removal.
            Loading.current.OnRemoved += (Loading loading) => 
            {
                OnLoadingRemoved();
            };
        }
        else
        {
            OnLoadingRemoved();
        }
    }

    public bool ShowSceneLock (string unlockId, System.Action onRemoveSceneLock)
    {
        // Shows the lock and returns true only when a controller is assigned and the scene is
        // still locked. The callback is stored in the controller's removed field.
        if (lockController && !UnlockManager.instance.GetMapSceneUnlockStatus(unlockId))
        {
            lockController.unlockId = unlockId;
            lockController.gameObject.SetActive(true);
            lockController.removed = onRemoveSceneLock;
            return true;
        }
        
        return false;
    }

    protected virtual void OnUnlockAds()
    {
        if (topUI)
        {
            // DOKill(false) stops any running tween without completing it, so the slide back to 0
            // starts from the current position.
            topUI.DOKill(false);
            topUI.DOAnchorPosY(0f, 0.3f, false);
        }

        if (lockController)
        {
            lockController.Remove();
        }
    }

    public virtual void ShowBannerAds()
    {
        if (!UnlockManager.instance.GetUnlockAll())
        {
            // Removing the handler before adding it keeps repeated calls from subscribing it more
            // than once.
            PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
            PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;

            if (PluginManager.Instance.CheckAdIsLoaded(AdType.Banner))
            {
                PluginManager.Instance.SetAdHidden(AdType.Banner, false);
                PluginManager.Instance.adsPlugin.ShowAd(AdType.Banner);
                PluginManager.Instance.adsPlugin.SetPosition(0, 161);
            }
        }
    }

    void OnAdsShowHandler (AdType adType)
    {
        if (adType == AdType.Banner)
        {
            // The handler detaches itself after the first banner shows, so topUI moves to -110
            // once per ShowBannerAds call.
            PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;

            if (topUI)
            {
                topUI.DOKill(false);
                topUI.DOAnchorPosY(-110f, 0.25f, false).SetDelay(0.1f);
            }
        }
    }

    protected virtual void OnApplicationPause (bool flag)
    {
        // Runs only on iOS and Android. It is skipped while a Loading screen exists or everything
        // is unlocked.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Loading.current == null && !UnlockManager.instance.GetUnlockAll())
            {
                if (flag)
                {
                    foreach (var item in appPauseStopAnimators)
                    {
                        if (item)
                        {
                            item.enabled = false;
                        }
                    }

                    foreach (var item in appPauseStopAudio)
                    {
                        if (item)
                        {
                            item.StopAudio();
                        }
                    }
                }
                else
                {
                    if (resumeAdType == AdType.Empty)
                    {
                        ResumeAnimAudio();
                    }
                    else
                    {
                        // A Loading screen showing resumeAdType is created only when no news,
                        // rate, more-games, purchase or screen ad is active. Otherwise animation
                        // and audio resume at once.
                        if (!PluginManager.Instance.newsblastIsShow
                            && !PluginManager.Instance.isShowRate
                            && !MoreGameButton.isShowMoreGame
                            && !PluginManager.Instance.isIap
                            && !PluginManager.Instance.CheckScreenAdIsShowed()
                            && !PluginManager.Instance.isMoreGameShow)
                        {
                            Loading loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
                            loading.adType = resumeAdType;
                            loading.OnRemoved += OnLoadingRemoved;
                        }
                        else
                        {
                            ResumeAnimAudio();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// This overload takes a Loading argument, unlike the abstract parameterless one. It
    /// unsubscribes itself and resumes what OnApplicationPause stopped.
    /// </summary>
    private void OnLoadingRemoved(Loading loading)
    {
        loading.OnRemoved -= OnLoadingRemoved;
        ResumeAnimAudio();
    }

    private void ResumeAnimAudio()
    {
        foreach (var item in appPauseStopAnimators)
        {
            if (item)
            {
                item.enabled = true;
            }
        }

        foreach (var item in appPauseStopAudio)
        {
            if (item)
            {
                item.ResumeAudio();
            }
        }
    }

    public void PlayToolRandomSound()
    {
        int index = -1;
        // Draws again until the index differs from the last one played, so the same clip never
        // plays twice in a row. Random.Range with ints excludes the upper bound.
        while(true)
        {
            index = UnityEngine.Random.Range(0, sounds.Length);
            if (m_soundIndex != index)
            {
                m_soundIndex = index;

                break;
            }
        }

        AudioManager.Instance.PlaySoundEffect("InGame/" + sounds[m_soundIndex], 1f, 0f);
    }

    public void PlayDressRandomSound()
    {
        m_dressSoundCount++;

        if (m_dressSoundCount == 3)
        {
            m_dressSoundCount = 0;
        }

        if (m_dressSoundCount == 0)
        {
            int index = -1;
            while (true)
            {
                index = UnityEngine.Random.Range(0, dressSounds.Length);
                if (m_dressSoundIndex != index)
                {
                    m_dressSoundIndex = index;

                    break;
                }
            }

            // Unlike tool sounds, which go through AudioManager, dress sounds load from Resources
            // on each play and play on this page's own AudioSource.
            AudioClip clip = Resources.Load<AudioClip>("InGame/" + dressSounds[m_dressSoundIndex]);
            m_soundAudio.PlayOneShot(clip, 1f);
        }
    }

    protected override void OnDestroy()
    {
        Messenger.RemoveListener(GlobalManager.EVENT_UNLOCK_ALL, OnUnlockAds);
        // Unsubscribes from PluginManager.Instance only when IsInited reports true.
        if (PluginManager.IsInited())
        {
            PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
        }

        base.OnDestroy();
    }
}
