/*
 * Fades a CanvasGroup in, loads the next scene asynchronously, fades it out again and then
 * destroys itself. The object survives the scene change through DontDestroyOnLoad, and its three
 * events fire as the fade-in starts, just before loading, and after the fade-out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SceneLoadingFade : MonoBehaviour 
{    
    public float tweenTime = 0.5f;
    public CanvasGroup group;
    public float delay;
    public string nextScene;
    public event Action OnLoadStart;
    public event Action OnLoading;
    public event Action OnLoadEnd;

    AsyncOperation m_ao;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Vector3 position = transform.position;
        // Places the object relative to the main camera; with the camera at z = -10 and a near
        // plane of 0.3 it lands at z = -109.7.
        position.z = Camera.main.transform.position.z + Camera.main.nearClipPlane - 100;
        transform.position = position;
    }

    IEnumerator Start()
    {
        group.alpha = 0;
        yield return new WaitForSeconds(delay);

        if (null != OnLoadStart)
        {
            OnLoadStart();
        }

        yield return group.DOFade(1, tweenTime).WaitForCompletion();

        //加载下一个场景
        if (!string.IsNullOrEmpty(nextScene))
        {
            if (null != OnLoading)
            {
                OnLoading();
            }

            m_ao = SceneManager.LoadSceneAsync(nextScene);
            while (!m_ao.isDone)
            {
                yield return 0;
            }
            m_ao = null;
            // Runs after the new scene is fully loaded, once assets from the old one are no longer
            // referenced.
            Resources.UnloadUnusedAssets();

            yield return group.DOFade(0, tweenTime).WaitForCompletion();

            if (null != OnLoadEnd)
            {
                OnLoadEnd();
            }

            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (null != m_ao)
        {
            print("Loading scene ..." + m_ao.progress);
        }
    }
}
