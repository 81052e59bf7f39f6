using System;
using UnityEngine;

/// <summary>
/// Drag tool that rinses away the foam a SpriteFoamTool laid: every dragged frame it removes the foam
/// within triggerRadius of its trigger point (the progress goes out through the foam tool's
/// onProgress), and once no foam is left it is finished, tweens home, and onComplete runs when it is
/// back.
/// </summary>
public class SpriteFoamCleanTool : MonoBehaviour {

    public SpriteFoamTool foamTool;

    // Highest local y the drag target may reach (keeps a shower head below its hose); no limit by
    // default.
    public float maxY = float.MaxValue;
    // Reach of the rinse around the trigger point, in the foam container's local units.
    public float triggerRadius = 0.5f;

    public Sprite used;

    public Action onComplete;

    public GameObject tip;
    public GameObject draggingTip;

    [Header("Sound Effect")]
    public string startDragSoundPath;
    public string dragingToolSoundPath;

    private SpriteDrag m_drag;
    private SpriteRenderer m_render;
    private Sprite m_default;
    private bool m_isOver;

    void Start() {
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnDragAction += OnDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.OnTweenBackAction += OnTweenBackAction;

        m_render = m_drag.dragTarget ? m_drag.dragTarget.GetComponent<SpriteRenderer>() : GetComponent<SpriteRenderer>();
        if (m_render) {
            m_default = m_render.sprite;
        }
    }

    void OnBeginDragAction(SpriteDrag obj) {
        if (!string.IsNullOrEmpty(startDragSoundPath)) {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath)) {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, true);
        }
        if (used && m_render) {
            m_render.sprite = used;
        }
        if (tip) {
            tip.SetActive(false);
        }
        if (draggingTip) {
            draggingTip.SetActive(true);
        }
    }

    /// <summary>
    /// Keeps the drag target at or below maxY, rinses around the trigger point (or the drag target),
    /// and finishes once the foam is all gone.
    /// </summary>
    protected virtual void OnDragAction(SpriteDrag obj) {
        if (m_isOver) {
            return;
        }

        Vector3 currentPos = obj.dragTarget.localPosition;
        if (currentPos.y > maxY) {
            currentPos.y = maxY;
            obj.dragTarget.localPosition = currentPos;
        }

        if (foamTool == null) {
            return;
        }
        foamTool.RemoveFoam(obj.triggerPos ? obj.triggerPos.position : obj.dragTarget.position, triggerRadius);
        if (foamTool.IsCleanOver()) {
            Over();
        }
    }

    void OnEndDragAction(SpriteDrag obj) {
        if (!string.IsNullOrEmpty(dragingToolSoundPath)) {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        if (m_render) {
            m_render.sprite = m_default;
        }
        if (draggingTip) {
            draggingTip.SetActive(false);
        }
    }

    void OnTweenBackAction(SpriteDrag obj) {
        if (m_render) {
            m_render.sprite = m_default;
        }
        if (m_isOver && onComplete != null) {
            onComplete();
        }
    }

    /// <summary>
    /// Ends the rinse once: dragging stops and the tool tweens home; onComplete runs once it is back.
    /// </summary>
    protected void Over() {
        if (m_isOver) {
            return;
        }
        m_isOver = true;

        if (!string.IsNullOrEmpty(dragingToolSoundPath)) {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }

        m_drag.canDrag = false;
        m_drag.BackPosition();

        if (tip) {
            tip.SetActive(false);
        }
        if (draggingTip) {
            draggingTip.SetActive(false);
        }
    }
}
