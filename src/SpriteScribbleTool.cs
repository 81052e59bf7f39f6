/*
 * Lets the player drag a tool sprite over one or more paint surfaces and reports how much of them
 * is covered. Start hooks the SpriteDrag begin, drag and end events and pairs each painter with
 * its PaintCompleteChecker by index. Every drag step paints at the tool's screen position and sums
 * coverage. It then either reports progress or, once every checker reaches checkOverRate, ends
 * drawing, stops the drag sound, locks the tool and fires onComplete.
 */
using System;
using UnityEngine;

public class SpriteScribbleTool : MonoBehaviour
{
    public Action onComplete;
    public Action<float> onProgress;

    public Sprite usedSprite;
    public RenderTexturePainter[] painters;
    /// <summary>
    /// Parallel to painters: m_checkers[i] is the checker found on painters[i], filled in Start.
    /// </summary>
    PaintCompleteChecker[] m_checkers;
    /// <summary>
    /// Coverage from 0 to 1 that each checker must reach before the tool counts as finished.
    /// </summary>
    public float checkOverRate = 0.9f;
    public GameObject tip;
    public GameObject draggingTip;

    SpriteDrag m_drag;
    /// <summary>
    /// Sprite the renderer had at Start, restored when a drag ends or the task finishes.
    /// </summary>
    Sprite m_default;
    SpriteRenderer m_render;

    [Header("Sound Effect")]
    public string startDragSoundPath;
    public string dragingToolSoundPath;

    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        m_render = GetComponent<SpriteRenderer>();
        m_default = m_render.sprite;

        m_drag.OnDragAction += OnDragAction;
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;

        m_checkers = new PaintCompleteChecker[painters.Length];
        for (int i = 0; i < painters.Length; i++)
        {
            m_checkers[i] = painters[i].GetComponent<PaintCompleteChecker>();
        }
    }

    private void OnBeginDragAction(SpriteDrag obj)
    {
        if (tip)
        {
            tip.SetActive(false);
        }

        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }

        if (usedSprite)
        {
            m_render.sprite = usedSprite;
        }

        if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            // Started with PlayMusic and stopped by path in OnEndDragAction and OnOver.
            AudioManager.Instance.PlayMusic(dragingToolSoundPath);
        }
    }

    private void OnDragAction(SpriteDrag obj)
    {
        // Paints at the triggerPos transform when one is set, otherwise at the dragged object.
        var targetTransform = obj.triggerPos ? obj.triggerPos : obj.dragTarget;
        var screenPos = Camera.main.WorldToScreenPoint(targetTransform.position);
        var isAllOver = true;
        var progress = 0f;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].Drawing(screenPos);
            m_checkers[i].Drawing(screenPos);
            if (m_checkers[i].Progress < checkOverRate)
            {
                isAllOver = false;
            }

            progress += m_checkers[i].Progress;
        }

        if (isAllOver)
        {
            OnOver();
        }
        else
        {
            if (onProgress != null)
            {
                // Mean coverage is shifted up by the missing margin. With two painters at 0.8 and
                // 0.9 and checkOverRate 0.9, the value is 1.7/2 + 0.1 = 0.95.
                onProgress(progress / painters.Length + (1 - checkOverRate));
            }
        }
    }

    void OnOver()
    {
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }

        // With canDrag off, the finished tool can't be picked up again.
        m_drag.canDrag = false;
        m_drag.BackPosition();
        m_drag.transform.localScale = Vector3.one;
        m_render.sprite = m_default;
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }

        if (onComplete != null)
        {
            onComplete();
        }

    }

    private void OnEndDragAction(SpriteDrag obj)
    {
        // Releasing before completion ends the strokes and restores the sprite but leaves canDrag
        // on, so the player can drag again.
        m_render.sprite = m_default;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
    }
}
