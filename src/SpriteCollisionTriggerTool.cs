using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A dragged tool (with a SpriteDrag on the same object) that reacts to its target colliders, cols.
/// While it is dragged over a target (the targets under its trigger point, top-most first), it keeps
/// that target in hoverCollider2D, calls OnToolHover with them and raises onHover, every frame. When it
/// is released over a target it raises onDrop and stays where it is, for the scene's listener to take
/// it; released away from every target it tweens back to where the drag began.
/// The scenes wire onHover and onDrop, as the Inspector does, to the view controllers' public methods,
/// usually with the dragged piece as a fixed argument.
/// </summary>
public class SpriteCollisionTriggerTool : MonoBehaviour {

    // The target colliders.
    public Collider2D[] cols;

    // Shown while dragged; the sprite the tool started with comes back when it returns.
    public Sprite usedSprite;

    [Header("Tips")]
    // Hidden when the tool is picked up.
    public Transform tips;
    // Shown while the tool is dragged; hidden when it is released away from the targets (a drop on
    // a target leaves it to the listener).
    public Transform draggingTips;

    [Header("Sound Effect")]
    // Looped while dragged.
    public string draggingSoundPath;
    // Looped while over a target.
    public string hoverSoundPath;

    // Plays while dragged.
    public ParticleSystem dragingParticle;

    [Header("Events")]
    // Raised every dragged frame while over a target.
    public UnityEvent onHover = new UnityEvent();
    // Raised when released over a target.
    public UnityEvent onDrop = new UnityEvent();

    // The top-most target under the tool while it is over one (and the one it was dropped on);
    // null otherwise.
    [HideInInspector]
    public Collider2D hoverCollider2D;

    public Sprite defaultSprite {
        get {
            return m_default;
        }
    }

    protected SpriteDrag m_drag;
    protected SpriteRenderer m_render;
    protected Sprite m_default;

    void Start() {
        m_drag = GetComponent<SpriteDrag>();
        if (m_drag) {
            m_drag.OnBeginDragAction += OnBeginDragAction;
            m_drag.OnDragAction += OnDragAction;
            m_drag.OnEndDragAction += OnEndDragAction;
        }

        m_render = (m_drag && m_drag.dragTarget) ? m_drag.dragTarget.GetComponent<SpriteRenderer>() : GetComponent<SpriteRenderer>();
        if (m_render) {
            m_default = m_render.sprite;
        }
    }

    void OnDestroy() {
        if (m_drag) {
            m_drag.OnBeginDragAction -= OnBeginDragAction;
            m_drag.OnDragAction -= OnDragAction;
            m_drag.OnEndDragAction -= OnEndDragAction;
        }
    }

    void OnBeginDragAction(SpriteDrag drag) {
        if (!isActiveAndEnabled) {
            return;
        }

        hoverCollider2D = null;

        if (tips) {
            tips.gameObject.SetActive(false);
        }
        if (draggingTips) {
            draggingTips.gameObject.SetActive(true);
        }
        if (usedSprite && m_render) {
            m_render.sprite = usedSprite;
        }
        if (!string.IsNullOrEmpty(draggingSoundPath)) {
            AudioManager.Instance.PlayMusic(draggingSoundPath, 1, true, true);
        }
        if (dragingParticle) {
            dragingParticle.Play();
        }
    }

    void OnDragAction(SpriteDrag drag) {
        if (!isActiveAndEnabled) {
            return;
        }

        Collider2D[] targets = HoverTargets(drag);
        if (targets.Length > 0) {
            hoverCollider2D = targets[0];
            OnToolHover(targets);
            onHover.Invoke();
        } else if (hoverCollider2D) {
            hoverCollider2D = null;
            StopHoverSound();
        } else {
            hoverCollider2D = null;
        }
    }

    void OnEndDragAction(SpriteDrag drag) {
        if (!string.IsNullOrEmpty(draggingSoundPath)) {
            AudioManager.Instance.StopMusicByPath(draggingSoundPath);
        }
        StopHoverSound();
        if (dragingParticle) {
            dragingParticle.Stop();
        }

        // A tool finished mid-drag (canDrag switched off) stays with whoever finished it.
        if (!drag.canDrag) {
            if (draggingTips) {
                draggingTips.gameObject.SetActive(false);
            }
            return;
        }

        Collider2D[] targets = HoverTargets(drag);
        if (targets.Length > 0) {
            hoverCollider2D = targets[0];
            onDrop.Invoke();
        } else {
            hoverCollider2D = null;
            if (m_render) {
                m_render.sprite = m_default;
            }
            if (draggingTips) {
                draggingTips.gameObject.SetActive(false);
            }
            drag.BackPosition();
        }
    }

    /// <summary>
    /// Called every dragged frame with the targets under the tool, top-most first (never empty).
    /// </summary>
    protected virtual void OnToolHover(Collider2D[] hoverObjs) {
        if (!string.IsNullOrEmpty(hoverSoundPath)) {
            AudioManager.Instance.PlayMusic(hoverSoundPath, 1, true, false);
        }
    }

    void StopHoverSound() {
        if (!string.IsNullOrEmpty(hoverSoundPath)) {
            AudioManager.Instance.StopMusicByPath(hoverSoundPath);
        }
    }

    /// <summary>
    /// The enabled targets under the trigger point (the drag target's position when there is none),
    /// top-most first.
    /// </summary>
    Collider2D[] HoverTargets(SpriteDrag drag) {
        if (cols == null || cols.Length == 0) {
            return new Collider2D[0];
        }

        Transform point = drag.triggerPos ? drag.triggerPos : (drag.dragTarget ? drag.dragTarget : drag.transform);
        Collider2D[] hits = SpriteLayerInputManager.SortTopmost(Physics2D.OverlapPointAll(point.position));
        return System.Array.FindAll(hits, hit => System.Array.IndexOf(cols, hit) >= 0);
    }
}
