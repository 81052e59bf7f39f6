/*
 * Turns a dragged sprite into a painting tool: while it is dragged, its trigger point is painted
 * into every RenderTexturePainter and measured by the matching PaintCompleteChecker. Progress is
 * reported through onProgress, and once every checker reaches completeRate the tool stops, is sent
 * back by SpriteDrag and fires onComplete after the return. Drag sounds, tips and an alternating
 * sprite accompany each drag.
 */
using System;
using UnityEngine;

public class SpriteMopTool : MonoBehaviour {

    public Sprite usedSprite1;
    public Sprite usedSprite2;

    /// <summary>
    /// painters and the checkers built from them in Start are parallel arrays, so checker i must
    /// sit on painter i's GameObject.
    /// </summary>
    public RenderTexturePainter[] painters;
    public float completeRate = 0.9f;

    public Action onComplete;
    public Action<float> onProgress;

    public GameObject tip;
    public GameObject draggingTip;

    [Header("Sound Effect")]
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string startDragSoundTipPath;

    private SpriteDrag m_drag;
    private Collider2D m_colliderSelf;
    private SpriteRenderer m_render;
    private Sprite m_defaultSprite;
    private PaintCompleteChecker[] m_checkers;

    private bool m_isOver = false;
    private int m_tick = 0;

    void Start() {
        m_colliderSelf = GetComponent<Collider2D>();
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;
        m_drag.OnDragAction += OnDragingAction;
        m_drag.OnTweenBackAction += OnTweenBackAction;
        m_render = m_drag.GetComponent<SpriteRenderer>();
        m_defaultSprite = m_render.sprite;

        m_checkers = new PaintCompleteChecker[painters.Length];
        for (int i = 0; i < painters.Length; i++) {
            m_checkers[i] = painters[i].GetComponent<PaintCompleteChecker>();
        }
    }

    /// <summary>
    /// Return tweens also follow ordinary releases, so onComplete fires only once Over has set
    /// m_isOver.
    /// </summary>
    void OnTweenBackAction(SpriteDrag obj) {
        if (m_isOver && onComplete != null) {
            onComplete();
        }
        m_render.sprite = m_defaultSprite;
    }

    public void EnableDrag(bool value) {
        m_colliderSelf.enabled = value;
        m_drag.canDrag = value;
    }

    void OnBeginDragAction(SpriteDrag drag) {
        if (!string.IsNullOrEmpty(startDragSoundPath)) {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath)) {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, true);
        }
        if (!string.IsNullOrEmpty(startDragSoundTipPath)) {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath, 1);
        }
        if (tip) {
            tip.SetActive(false);
        }
        if (draggingTip) {
            draggingTip.SetActive(true);
        }
    }

    void OnDragingAction(SpriteDrag drag) {
        // Uses the optional trigger point if set, otherwise the dragged transform, converted to
        // screen space with the main camera.
        Transform triggerTarget = drag.triggerPos ? drag.triggerPos.transform : drag.dragTarget;
        Vector3 screenpoint = Camera.main.WorldToScreenPoint(triggerTarget.position);

        bool isComplete = true;
        float progress = 0;
        for (int i = 0; i < painters.Length; i++) {
            painters[i].Drawing(screenpoint);
            m_checkers[i].Drawing(screenpoint, null, false);
            // Completion needs every checker at or above completeRate; a high average alone is not
            // enough.
            if (m_checkers[i].Progress < completeRate) {
                isComplete = false;
            }
            progress += m_checkers[i].Progress;
        }

        if (isComplete) {
            Over();
        } else if (onProgress != null) {
            // The reported value is the average progress shifted up by 1 minus completeRate: with
            // completeRate 0.9, an average of 0.5 shows 0.6 and an average of 0.9 shows 1.
            onProgress(progress / painters.Length + 1 - completeRate);
        }
    }

    void OnEndDragAction(SpriteDrag drag) {
        for (int i = 0; i < painters.Length; i++) {
            painters[i].EndDraw();
            // Each stroke is closed on every painter and checker so the next drag starts a new
            // one.
            m_checkers[i].EndDraw();
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath)) {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        m_render.sprite = m_defaultSprite;

        if (draggingTip) {
            draggingTip.SetActive(false);
        }
    }

    /// <summary>
    /// Disabling drag and destroying the collider stop the finished tool from being picked up
    /// again, and BackPosition starts the return that leads to onComplete.
    /// </summary>
    protected void Over() {
        if (!string.IsNullOrEmpty(dragingToolSoundPath)) {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        m_drag.canDrag = false;
        m_isOver = true;
        m_drag.BackPosition();
        Destroy(GetComponent<Collider2D>());
        if (tip) {
            tip.SetActive(false);
        }
        if (draggingTip) {
            draggingTip.SetActive(false);
        }
    }

    void Update() {
        // With usedSprite2 set, the sprite alternates during a drag on a 21-frame cycle:
        // usedSprite1 at tick 1, usedSprite2 at tick 10, and the tick wraps to 0 after 20; a
        // release restores the default sprite.
        if (m_drag && m_drag.isDragging && usedSprite2) {
            m_tick++;
            if (m_tick == 1) {
                m_render.sprite = usedSprite1;
            } else if (m_tick == 10) {
                m_render.sprite = usedSprite2;
            } else if (m_tick > 20) {
                m_tick = 0;
            }
        }
    }

}
