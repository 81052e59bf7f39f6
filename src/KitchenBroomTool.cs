/*
 * Runs a two-stage sweeping task driven by SpriteDrag hover callbacks. In stage 1, each trigger
 * collider the broom hovers over is eased toward its parent's origin; once all are within 0.2
 * units they fade out, completeStatus fades in, and after the broom moves above it onComplete
 * fires and the stage becomes 2. In stage 2, hovering completeStatus eases it toward step2EndPos
 * until it is within 0.2, which ends dragging and fires onComplete again. Colliders are enabled
 * only while dragging, and Update alternates two used sprites while something is being swept.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class KitchenBroomTool : MonoBehaviour
{
    public Sprite usedSprite1;
    public Sprite usedSprite2;
    public Collider2D[] triggleColliders;
    public SpriteRenderer completeStatus;
    public Action onComplete;
    public GameObject tip1;
    public GameObject tip2;
    [HideInInspector]
    public Vector3 step2EndPos;

    Collider2D m_currCollider;
    SpriteDrag m_drag;
    SpriteRenderer m_render;
    Sprite m_defaultSprite;

    /// <summary>
    /// Sum of the trigger colliders' starting local distances from the origin in stage 1;
    /// CaluatePart2Distance replaces it with the stage-2 span.
    /// </summary>
    float m_distance;

    int m_tick;
    int m_step = 1;
    public int step
    {
        get { return m_step; }
    }
    // Use this for initialization
    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        m_drag.sendHoverEvent = true;
        m_drag.onHoverMethodName = "OnToolHover";
        m_drag.onHoverOutMethodName = "OnToolHoverOut";
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;

        m_render = m_drag.GetComponent<SpriteRenderer>();
        m_defaultSprite = m_render.sprite;

        foreach (var col in triggleColliders)
        {
            // Colliders start disabled and are switched on only by OnBeginDragAction in stage 1.
            col.enabled = false;
            m_distance += col.transform.localPosition.magnitude;
        }
    }

    public void EnableDrag(bool value)
    {
        m_drag.canDrag = value;
    }

    void OnToolHover(Collider2D[] hoverObjs)
    {
        if (m_step == 1)
        {
            float currDistance = 0;
            bool isAll = true;
            foreach (var col in triggleColliders)
            {
                foreach (var c in hoverObjs)
                {
                    if (col.gameObject == c.gameObject)
                    {
                        AudioManager.Instance.PlayMusic("Tools/blusher_use", 1, true, false);
                        m_currCollider = col;
                        // Each hover call moves the piece only 1% of the remaining way to the
                        // origin, so it must be hovered many times; the distance shrinks
                        // geometrically and never reaches exactly zero, hence the 0.2 threshold
                        // below.
                        m_currCollider.transform.localPosition =
                            Vector3.Lerp(
                            m_currCollider.transform.localPosition,
                            Vector3.zero,
                            0.01f);
                    }
                }
                currDistance += col.transform.localPosition.magnitude;
                // A single collider farther than 0.2 from the origin keeps the stage open.
                if (col.transform.localPosition.magnitude > 0.2f)
                {
                    isAll = false;
                }
            }

            if (isAll)
            {
                AudioManager.Instance.StopMusicByPath("Tools/blusher_use");
                m_currCollider = null;
                m_drag.canDrag = false;
                m_render.sprite = m_defaultSprite;

                foreach (var col in triggleColliders)
                {
                    FadeOutDestroy(col.GetComponent<SpriteRenderer>());
                }

                completeStatus.DOFade(1, 0.5f);

                transform.DOMove(completeStatus.transform.position + Vector3.up * 2.5f, 0.25f).OnComplete(() =>
                {
                    if (onComplete != null)
                        onComplete();
                    // The stage switches only when the 0.25 s move tween finishes, so until then
                    // step still reads 1.
                    m_step = 2;
                });

                KitchenManager.instance.uiController.SetProgress(1);
                KitchenManager.instance.uiController.progressBar.GetComponentInChildren<ParticleSystem>().Play();
            }
            else
            {
                // Stage 1 fills only the top third of the bar. Example: with a starting total of 6
                // and 3 still remaining, progress is 1 - 3/6 * 0.3333 ≈ 0.83; at the start it is
                // about 0.67.
                KitchenManager.instance.uiController.SetProgress(1 - currDistance / m_distance * 0.3333f);
            }
        }
        else if (m_step == 2)
        {
            // Only the first hovered collider is checked, so completeStatus counts only when it
            // comes first in the array.
            if (hoverObjs[0].gameObject == completeStatus.gameObject)
            {

                AudioManager.Instance.PlayMusic("Tools/blusher_use", 1, true, false);
                m_currCollider = hoverObjs[0];
                m_currCollider.transform.position =
                    Vector3.Lerp(
                    m_currCollider.transform.position,
                    step2EndPos,
                    0.01f);

                float currDistance = Vector3.Distance(completeStatus.transform.position, step2EndPos);

                if (currDistance < 0.2f)
                {
                    AudioManager.Instance.StopMusicByPath("Tools/blusher_use");
                    m_currCollider = null;
                    m_drag.canDrag = false;
                    // Unlike stage 1, which only clears canDrag, stage 2 removes the broom's
                    // collider and SpriteDrag outright.
                    Destroy(m_drag.GetComponent<Collider2D>());
                    Destroy(m_drag);
                    m_render.sprite = m_defaultSprite;

                    KitchenManager.instance.uiController.SetProgress(1);
                    KitchenManager.instance.uiController.progressBar.GetComponentInChildren<ParticleSystem>().Play();

                    transform.DOMove(completeStatus.transform.position + Vector3.up * 2.5f, 0.25f).OnComplete(() =>
                    {
                        if (onComplete != null)
                            onComplete();
                    });
                }
                else
                {
                    // Example: if CaluatePart2Distance recorded 4 and 1 unit remains, progress is
                    // 1 - 1/4 = 0.75.
                    KitchenManager.instance.uiController.SetProgress(1 - currDistance / m_distance);
                }
            }
        }
    }

    void FadeOutDestroy(SpriteRenderer render)
    {
        render.DOFade(0, 0.3f).OnComplete(() =>
         {
             Destroy(render.gameObject);
         });
    }

    /// <summary>
    /// Must run after step2EndPos is set and before stage-2 hovering, since stage 2 divides by
    /// m_distance.
    /// </summary>
    public void CaluatePart2Distance()
    {
        m_distance = Vector3.Distance(completeStatus.transform.position, step2EndPos);
    }

    void OnToolHoverOut()
    {
        m_currCollider = null;
    }

    void OnBeginDragAction(SpriteDrag drag)
    {
        AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");

        if (m_step == 1)
        {
            foreach (var col in triggleColliders)
            {
                col.enabled = true;
            }

            if (tip1)
                Destroy(tip1);
        }
        else if (m_step == 2)
        {
            completeStatus.GetComponent<Collider2D>().enabled = true;

            if (tip2)
                Destroy(tip2);
        }
    }

    void OnEndDragAction(SpriteDrag drag)
    {
        AudioManager.Instance.StopMusicByPath("Tools/blusher_use");
        // Clearing m_currCollider stops the sprite alternation in Update.
        OnToolHoverOut();

        m_render.sprite = m_defaultSprite;

        if (m_step == 1)
        {
            foreach (var col in triggleColliders)
            {
                col.enabled = false;
            }
        }
        else if (m_step == 2)
        {
            completeStatus.GetComponent<Collider2D>().enabled = false;
        }
    }

    void Update()
    {
        // Counting one tick per frame while a collider is being swept: tick 1 shows usedSprite1,
        // tick 10 usedSprite2, and tick 21 resets the counter, so the sprites alternate; nothing
        // alternates unless usedSprite2 is set.
        if (m_currCollider && usedSprite2)
        {
            m_tick++;

            if (m_tick == 1)
                m_render.sprite = usedSprite1;
            else if (m_tick == 10)
            {
                m_render.sprite = usedSprite2;
            }
            else if (m_tick > 20)
            {
                m_tick = 0;
            }
        }
    }
}
