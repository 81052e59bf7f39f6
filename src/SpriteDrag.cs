using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Drags a sprite with the pointer: a press on this object's collider starts the drag, the drag target
/// (this transform unless set) then follows the pointer keeping the grab offset, and the release ends
/// it. Begin, every dragged frame (also while the pointer stands still) and end are raised as events.
/// </summary>
public class SpriteDrag : MonoBehaviour {

    // What moves with the pointer; this transform when not set.
    public Transform dragTarget;
    // The point that stands for the tool's working end (a brush head, a spout); the drag target's
    // position when not set.
    public Transform triggerPos;

    // Off, a press does not start a drag, and a drag in progress ends on the next frame (with
    // OnEndDragAction, the pointer still held).
    public bool canDrag = true;

    [HideInInspector]
    public bool isDragging;

    [Header("Hover")]
    // While dragging, the colliders under the trigger point (not this object's own) are sent to this
    // object as onHoverMethodName(Collider2D[]) every frame, top-most first, and onHoverOutMethodName()
    // once when none is left or the drag ends.
    public bool sendHoverEvent;
    public string onHoverMethodName = "OnToolHover";
    public string onHoverOutMethodName = "OnToolHoverOut";

    [Header("Tween")]
    public float backDuration = 0.3f;
    public float resetDuration = 0.3f;

    public Action<SpriteDrag> OnBeginDragAction;
    public Action<SpriteDrag> OnDragAction;
    public Action<SpriteDrag> OnEndDragAction;
    public Action<SpriteDrag> OnTweenBackAction;

    private Vector3 m_beginPosition;
    private Vector3 m_grabOffset;
    private Vector3 m_startEulerAngles;
    private Vector3 m_startScale;
    private bool m_isHovering;
    private Tween m_backTween;

    void Awake() {
        if (dragTarget == null) {
            dragTarget = transform;
        }
    }

    void Start() {
        Transform target = Target;
        m_beginPosition = target.position;
        m_startEulerAngles = target.localEulerAngles;
        m_startScale = target.localScale;
    }

    Transform Target {
        get {
            if (dragTarget == null) {
                dragTarget = transform;
            }
            return dragTarget;
        }
    }

    /// <summary>
    /// Disabled or destroyed while dragging, the drag just stops: no end event, no hover-out (the
    /// callers that remove a drag mid-way clean up after the tool themselves).
    /// </summary>
    void OnDisable() {
        isDragging = false;
        m_isHovering = false;
    }

    void Update() {
        if (isDragging) {
            // Switching canDrag off (a finished tool) ends the drag even while the pointer is held.
            if (!canDrag) {
                EndDrag();
                return;
            }
        } else if (Input.GetMouseButtonDown(0) && canDrag) {
            if (IsPressedOnSelf()) {
                BeginDrag();
            }
        }

        if (!isDragging) {
            return;
        }

        if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) {
            Drag();
        }

        if (isDragging && (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))) {
            EndDrag();
        }
    }

    /// <summary>
    /// The press counts when it is on this object's enabled collider and no other draggable sprite lies
    /// above it there, so of a pile only the top one is picked up.
    /// </summary>
    bool IsPressedOnSelf() {
        Camera cam = Camera.main;
        Collider2D self = GetComponent<Collider2D>();
        if (cam == null || self == null || !self.enabled) {
            return false;
        }
        if (InputUtil.CheckMouseOnUI()) {
            return false;
        }

        Collider2D[] cols = SpriteLayerInputManager.SortTopmost(Physics2D.OverlapPointAll(cam.ScreenToWorldPoint(Input.mousePosition)));
        foreach (Collider2D col in cols) {
            if (col == self) {
                return true;
            }
            SpriteDrag other = col.GetComponent<SpriteDrag>();
            if (other && other.isActiveAndEnabled && other.canDrag) {
                return false;
            }
        }
        return false;
    }

    Vector3 PointerWorld() {
        Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        world.z = Target.position.z;
        return world;
    }

    void BeginDrag() {
        if (m_backTween != null) {
            m_backTween.Kill();
            m_backTween = null;
        }

        Transform target = Target;
        isDragging = true;
        m_isHovering = false;
        m_beginPosition = target.position;
        m_grabOffset = target.position - PointerWorld();
        m_grabOffset.z = 0;

        if (OnBeginDragAction != null) {
            OnBeginDragAction(this);
        }
    }

    void Drag() {
        Transform target = Target;
        if (Camera.main == null) {
            return;
        }
        target.position = PointerWorld() + m_grabOffset;

        if (OnDragAction != null) {
            OnDragAction(this);
        }

        // A listener may have finished the tool (canDrag off) this frame; then no more hover.
        if (isDragging && canDrag && sendHoverEvent) {
            SendHover();
        }
    }

    void EndDrag() {
        isDragging = false;
        if (m_isHovering) {
            m_isHovering = false;
            if (!string.IsNullOrEmpty(onHoverOutMethodName)) {
                gameObject.SendMessage(onHoverOutMethodName, null, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (OnEndDragAction != null) {
            OnEndDragAction(this);
        }
    }

    void SendHover() {
        Transform target = Target;
        Vector3 point = triggerPos ? triggerPos.position : target.position;
        Collider2D[] hits = SpriteLayerInputManager.SortTopmost(Physics2D.OverlapPointAll(point));

        Collider2D[] others = Array.FindAll(hits, col => !IsOwnCollider(col));
        if (others.Length > 0) {
            m_isHovering = true;
            if (!string.IsNullOrEmpty(onHoverMethodName)) {
                gameObject.SendMessage(onHoverMethodName, others, SendMessageOptions.DontRequireReceiver);
            }
        } else if (m_isHovering) {
            m_isHovering = false;
            if (!string.IsNullOrEmpty(onHoverOutMethodName)) {
                gameObject.SendMessage(onHoverOutMethodName, null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    bool IsOwnCollider(Collider2D col) {
        Transform t = col.transform;
        return t == transform || t.IsChildOf(transform) || t == Target || t.IsChildOf(Target);
    }

    /// <summary>
    /// Tweens the drag target back to where the last drag began, then raises OnTweenBackAction.
    /// </summary>
    public void BackPosition() {
        if (m_backTween != null) {
            m_backTween.Kill();
        }
        m_backTween = Target.DOMove(m_beginPosition, backDuration).OnComplete(() => {
            m_backTween = null;
            if (OnTweenBackAction != null) {
                OnTweenBackAction(this);
            }
        });
    }

    /// <summary>
    /// Tweens the drag target back to the rotation it had when the scene started.
    /// </summary>
    public void ResetRotation() {
        Target.DOLocalRotate(m_startEulerAngles, resetDuration);
    }

    /// <summary>
    /// Tweens the drag target back to the scale it had when the scene started.
    /// </summary>
    public void ResetScale() {
        Target.DOScale(m_startScale, resetDuration);
    }
}
