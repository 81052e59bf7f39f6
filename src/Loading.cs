using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen every scene change goes through, instantiated from the Resources prefab
/// "Loading". After delay it covers the game, raises OnLoadStart and shows adType's ad when one is
/// ready (and not everything is unlocked). Then, with a nextScene, it loads that scene, survives
/// the load and raises OnLoadEnd; the new page removes it (GamePageManager.PreLoadComplete).
/// With no nextScene it removes itself when its ad is over, or at once when none was shown; with
/// no ad type either (AdType.Empty) it stays until its caller calls Remove.
/// </summary>
public class Loading : MonoBehaviour
{
    /// <summary>
    /// The loading screen that exists, if any.
    /// </summary>
    public static Loading current;

    /// <summary>
    /// Name of the scene the last load left.
    /// </summary>
    public static string prevSceneName;

    public string nextScene;
    public float delay;
    public AdType adType = AdType.Empty;

    /// <summary>
    /// Covers the game; it is clear during the delay (input is blocked already) and fades out on
    /// Remove.
    /// </summary>
    public CanvasGroup group;
    public float fadeOutTime = 0.25f;

    /// <summary>
    /// True once nextScene has loaded.
    /// </summary>
    [NonSerialized]
    public bool loadingProgressIsEnd;

    public event Action<Loading> OnLoadStart;
    public event Action<Loading> OnLoadEnd;
    public event Action<Loading> OnRemoved;

    private bool m_isRemoving;
    private bool m_adIsOver;

    void Awake()
    {
        current = this;
        SetAlpha(0);
    }

    IEnumerator Start()
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        if (m_isRemoving)
        {
            yield break;
        }

        SetAlpha(1);

        if (OnLoadStart != null)
        {
            OnLoadStart(this);
        }

        if (adType != AdType.Empty && !UnlockManager.instance.GetUnlockAll()
            && PluginManager.Instance.CheckAdIsLoaded(adType))
        {
            m_adIsOver = false;
            PluginManager.Instance.OnAdsRemoveHandler += OnAdOver;
            PluginManager.Instance.OnAdsFailedHandler += OnAdOver;
            PluginManager.Instance.adsPlugin.ShowAd(adType);

            while (!m_adIsOver && !m_isRemoving)
            {
                yield return null;
            }
            RemoveAdListeners();
        }
        if (m_isRemoving)
        {
            yield break;
        }

        if (!string.IsNullOrEmpty(nextScene))
        {
            prevSceneName = SceneManager.GetActiveScene().name;
            DontDestroyOnLoad(gameObject);

            AsyncOperation operation = SceneManager.LoadSceneAsync(nextScene);
            while (operation != null && !operation.isDone)
            {
                yield return null;
            }
            // The old scene is gone, so what only it used can be freed.
            Resources.UnloadUnusedAssets();

            loadingProgressIsEnd = true;
            if (OnLoadEnd != null)
            {
                OnLoadEnd(this);
            }
        }
        else if (adType != AdType.Empty)
        {
            // Only here to show an ad: done once it is over, or when there was none.
            Remove();
        }
    }

    void OnAdOver(AdType type)
    {
        if (type == adType)
        {
            m_adIsOver = true;
        }
    }

    void RemoveAdListeners()
    {
        if (PluginManager.IsInited())
        {
            PluginManager.Instance.OnAdsRemoveHandler -= OnAdOver;
            PluginManager.Instance.OnAdsFailedHandler -= OnAdOver;
        }
    }

    /// <summary>
    /// Fades the screen out, then raises OnRemoved and destroys it. Listeners added right after
    /// the call are still told.
    /// </summary>
    public void Remove()
    {
        if (m_isRemoving)
        {
            return;
        }
        m_isRemoving = true;
        StartCoroutine(FadeOutAndDestroy());
    }

    IEnumerator FadeOutAndDestroy()
    {
        float startAlpha = group ? group.alpha : 0;
        float time = 0;
        do
        {
            yield return null;
            time += Time.unscaledDeltaTime;
            SetAlpha(fadeOutTime > 0 ? Mathf.Lerp(startAlpha, 0, time / fadeOutTime) : 0);
        }
        while (time < fadeOutTime);

        if (OnRemoved != null)
        {
            OnRemoved(this);
        }

        if (current == this)
        {
            current = null;
        }
        Destroy(gameObject);
    }

    void SetAlpha(float alpha)
    {
        if (group)
        {
            group.alpha = alpha;
        }
    }

    void OnDestroy()
    {
        RemoveAdListeners();
        if (current == this)
        {
            current = null;
        }
    }
}
