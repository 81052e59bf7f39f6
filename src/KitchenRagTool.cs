/*
 * Handles a rag that wipes painted surfaces. Each drag frame draws the trigger point's screen
 * position into every RenderTexturePainter and its PaintCompleteChecker. The average progress is
 * reported until every checker reaches 0.92. At that point the painters are destroyed, dragging is
 * disabled, the kitchen progress bar is filled with a particle burst, and onProgress(1) and
 * onComplete fire. The drag sound loops from drag start until release or completion.
 */
using System;
using UnityEngine;


public class KitchenRagTool : MonoBehaviour
{

    public Sprite usedSprite;
    public RenderTexturePainter[] painters;
    public Action onComplete;
    public Action<float> onProgress;

    public GameObject tip;
    public GameObject draggingTip;
    PaintCompleteChecker[] m_checkers;
    SpriteDrag m_drag;

    Sprite m_default;
    SpriteRenderer m_render;

    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();

        m_render = GetComponent<SpriteRenderer>();
        m_default = m_render.sprite;
        m_drag.OnDragAction += OnDragAction;
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;

        // Checkers are looked up on the painters' own objects and kept index-aligned with
        // painters.
        m_checkers = new PaintCompleteChecker[painters.Length];
        for (int i = 0; i < painters.Length; i++)
        {
            m_checkers[i] = painters[i].GetComponent<PaintCompleteChecker>();
        }
    }

    void OnEndDragAction(SpriteDrag obj)
    {
        m_render.sprite = m_default;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }

        AudioManager.Instance.StopMusicByPath("Tools/swab");

         if(draggingTip){
            draggingTip.SetActive(false);
        }
    }

    void OnDragAction(SpriteDrag obj)
    {
        // Falls back to the dragged object's position when no separate trigger point is set.
        Transform triggerPos = (obj.triggerPos) ? obj.triggerPos : obj.dragTarget;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(triggerPos.position);
        bool complete = true;
        float value = 0;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].Drawing(screenPos);
            m_checkers[i].Drawing(screenPos);

            // Completion needs every painter at 0.92 or more.
            if (m_checkers[i].Progress < 0.92f)
            {
                complete = false;
            }

            // Summed for the average; for example, three painters at 0.5, 0.8 and 0.92 report
            // 0.74.
            value += m_checkers[i].Progress;
        }

        if (complete)
        {
            for (int i = 0; i < painters.Length; i++)
            {
                Destroy(painters[i].gameObject);
            }
            // Only the drag flag is cleared; the SpriteDrag component and collider remain on the
            // rag.
            m_drag.canDrag = false;

           AudioManager.Instance.StopMusicByPath("Tools/swab");
          if(draggingTip){
            draggingTip.SetActive(false);
        }
        KitchenManager.instance.uiController.SetProgress(1);
        KitchenManager.instance.uiController.progressBar.GetComponentInChildren<ParticleSystem>().Play();

            if (onProgress != null)
            {
                onProgress(1);
            }
            if (onComplete != null)
            {
                onComplete();
            }



        }
        else
        {
            if (onProgress != null)
            {
                onProgress(value / painters.Length);
            }

            KitchenManager.instance.uiController.SetProgress(value / painters.Length);
        }
    }

    void OnBeginDragAction(SpriteDrag obj)
    {
        if(tip)
        {
            // The hint is destroyed on the first drag, so it never reappears.
            Destroy(tip.gameObject);
        }
        if(draggingTip){
            draggingTip.SetActive(true);
        }
         AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");
        if (usedSprite)
        {
            m_render.sprite = usedSprite;
        }
         // The swab loop is stopped in OnEndDragAction or on completion.
         AudioManager.Instance.PlayMusic("Tools/swab", 1f, true, true);


    }


}
