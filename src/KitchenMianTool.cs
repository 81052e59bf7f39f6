/*
 * Spreads foam over a surface as the player drags this tool. Start subscribes to the SpriteDrag
 * events, and Init must come after it because Init uses the cached drag component. Each drag event
 * passes the drag target's world position to AddFoam. AddFoam spawns foam at every check point
 * within reach that has none yet and reports the covered fraction to the kitchen UI. Once every
 * check point holds foam, the tool locks, returns to its start position and raises onComplete.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;


public class KitchenMianTool :MonoBehaviour
{
    public Sprite used;
    public Transform foamPrefab;
    public Transform foamAddContainer;
    /// <summary>
    /// Per-foam jitter: position varies by ±randomOffset on x and y, and the target scale varies by
    /// ±randomScale around the prefab's x scale.
    /// </summary>
    public float randomOffset = 0.25f,randomScale = 0.5f;

        	public Action    onComplete;


     public GameObject tip;
     public GameObject draggingTip;


        [Header("Sound Effect")]
    public string addFoamSoundPath;
    public string removeFoamSoundPath;
    public string startDragSoundPath;
    public string dragingToolSoundPath;

    /// <summary>
    /// Check points in foamAddContainer's local space, taken from the check data given to Init.
    /// </summary>
    List<Vector2> foamZonePoints;

    /// <summary>
    /// Spawned foam keyed by the point's "x-y" text, so each point gets at most one foam, and
    /// points with equal coordinates share a single key.
    /// </summary>
    Dictionary<string,Transform> foamsDictionary;

    /// <summary>
    /// Set once every point is foamed; it blocks further AddFoam work from OnDragAction.
    /// </summary>
    bool m_isOver=false;


    ScribbleCheckData m_checkData;

    SpriteDrag m_Drager;
    Sprite m_default;
    SpriteRenderer m_render;
    /// <summary>
    /// The sprite is read from the drag target's renderer when one is assigned, otherwise from this
    /// object's, and the original is kept in m_default so it can be restored on release or
    /// completion.
    /// </summary>
    void Start()
    {
        m_Drager = GetComponent<SpriteDrag>();
        m_Drager.OnBeginDragAction+=OnBeginDragAction;
        m_Drager.OnDragAction+= OnDragAction;
        m_Drager.OnEndDragAction+= OnEndDragAction;

        if(m_Drager.dragTarget)
        {
        m_render =  m_Drager.dragTarget.GetComponent<SpriteRenderer>();
        }else
        {
        m_render =transform.GetComponent<SpriteRenderer>();
        }
        m_default = m_render.sprite;
    }

    void OnBeginDragAction(SpriteDrag obj)
    {
        if(!string.IsNullOrEmpty(startDragSoundPath))
        {
        AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }

         if(!string.IsNullOrEmpty(dragingToolSoundPath))
        {
        // The drag sound is started as looping music, so it has to be stopped explicitly on drag
        // end or on completion.
        AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1f, true, true);
        }

        if(used)
        {
        m_render.sprite = used;
        }

        if(tip)
        {
        Destroy(tip);
        }
        if(draggingTip)
        {
        draggingTip.SetActive(true);
        }
        
    }

    void OnDragAction(SpriteDrag obj)
    {
        if(!m_isOver)
        {
        AddFoam(obj.dragTarget.position);
        }
    }


    void OnEndDragAction(SpriteDrag obj)
    {
        if(!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        m_render.sprite = m_default;
        if(draggingTip)
        {
        draggingTip.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the completion state and makes a fresh foam dictionary; foam objects already in the
    /// container are not removed here.
    /// </summary>
    public void Init(ScribbleCheckData data)
    {
        m_checkData = data;
        foamZonePoints = m_checkData.checkPoints;
        foamsDictionary = new Dictionary<string,Transform>();
        m_isOver = false;
        m_Drager.canDrag = true;
    }

    void AddFoam(Vector3 worldPos)
    {
        if(foamAddContainer == null)
        {
            return;
        }

        // Converts to the container's space so distances compare directly with the stored check
        // points; the Vector2 conversion drops z.
        Vector2 localPos = foamAddContainer.InverseTransformPoint(worldPos);

        if(!m_isOver )
        {
        for(int i = 0;i<foamZonePoints.Count;i++)
        {
            Vector2 point = foamZonePoints[i];
            string key= point.x+"-"+point.y;
            // Reach is gridSize.x scaled by 0.01; for example, a grid width of 50 gives a radius
            // of 0.5 local units around each point.
            if(!foamsDictionary.ContainsKey(key)&& Vector2.Distance(localPos,point)<m_checkData.gridSize.x*0.01f)
            {
                Transform inst = Instantiate(foamPrefab);
                inst.parent = this.foamAddContainer;
                inst.localScale = Vector3.zero;
                // Each new foam sits slightly nearer the camera than the previous one: with two
                // foams already present, childCount is 3 after parenting and z becomes -0.03.
                inst.localPosition = new Vector3(point.x+UnityEngine.Random.Range(-randomOffset,randomOffset),point.y+UnityEngine.Random.Range(-randomOffset,randomOffset),-foamAddContainer.childCount*0.01f);
                // Grows from zero to a uniform random scale over 0.3 s, so foams differ in size.
                inst.DOScale(foamPrefab.localScale.x+UnityEngine.Random.Range(-randomScale,randomScale),0.3f);

                foamsDictionary[key] = inst;

                if(!string.IsNullOrEmpty(this.addFoamSoundPath))
                {
                    AudioManager.Instance.PlaySoundEffect(this.addFoamSoundPath);
                }

                // Completion: the number of foamed keys equals the number of check points.
                if(foamsDictionary.Count == m_checkData.checkPoints.Count)
                {
                    if(!string.IsNullOrEmpty(dragingToolSoundPath))
                {
                    AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
                }


                    m_Drager.canDrag = false;
                    m_Drager.BackPosition();
                    this.m_Drager.transform.localScale = Vector3.one;
                    m_isOver  = true;
                    
                    m_render.sprite = m_default;
                    if(draggingTip)
                    {
                    draggingTip.SetActive(false);
                    }

                    if(onComplete!=null)
                    {
                        onComplete();
                    }
                    // Returning here skips the progress update below, so the bar is not set to 1
                    // by this path.
                    return;
                }
            }
        }
        }

        // Fraction foamed; for example, 6 of 24 points gives 0.25. It runs on every drag event
        // that reaches here, even when no foam was added.
        KitchenManager.instance.uiController.SetProgress(foamsDictionary.Count/(float)m_checkData.checkPoints.Count);

    }

    
}
