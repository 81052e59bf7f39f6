using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns presses and releases over the sprites' colliders into messages to this GameObject: a press
/// sends OnDown(TouchEvent) for the top-most collider under the pointer, and a release over that same
/// collider sends OnClick(TouchEvent). Disabled, it sends nothing (Update does not run), and a press
/// made before it was disabled never becomes a click.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour {

    /// <summary>
    /// What a press or click was on.
    /// </summary>
    public class TouchEvent {
        // The object whose collider was top-most when the pointer went down.
        public GameObject pressObject;
        // The object whose collider is top-most under the pointer now (on OnDown the same as
        // pressObject).
        public GameObject pointerOnObject;
    }

    private GameObject m_pressObject;

    void OnEnable() {
        m_pressObject = null;
    }

    void OnDisable() {
        m_pressObject = null;
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            m_pressObject = null;
            // A press on the UI above the scene belongs to the UI.
            if (!InputUtil.CheckMouseOnUI()) {
                Collider2D top = TopmostUnderPointer();
                if (top) {
                    m_pressObject = top.gameObject;
                    TouchEvent evt = new TouchEvent();
                    evt.pressObject = m_pressObject;
                    evt.pointerOnObject = m_pressObject;
                    gameObject.SendMessage("OnDown", evt, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // OnDown may have switched this manager off; then the press is forgotten.
        if (Input.GetMouseButtonUp(0) && enabled) {
            GameObject pressObject = m_pressObject;
            m_pressObject = null;
            if (pressObject) {
                Collider2D top = TopmostUnderPointer();
                // A click needs the release on the sprite that was pressed.
                if (top && top.gameObject == pressObject) {
                    TouchEvent evt = new TouchEvent();
                    evt.pressObject = pressObject;
                    evt.pointerOnObject = top.gameObject;
                    gameObject.SendMessage("OnClick", evt, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    Collider2D TopmostUnderPointer() {
        Camera cam = Camera.main;
        if (cam == null) {
            return null;
        }
        Collider2D[] cols = SortTopmost(Physics2D.OverlapPointAll(cam.ScreenToWorldPoint(Input.mousePosition)));
        return cols.Length > 0 ? cols[0] : null;
    }

    /// <summary>
    /// The colliders ordered as their sprites are drawn, top-most first: the higher sortingOrder of
    /// the SpriteRenderer on the collider's object (or above it) first, then the nearer z (smaller, the
    /// camera looks down +z). Colliders without a sprite count as sortingOrder 0. Equal ones keep the
    /// order given.
    /// </summary>
    public static Collider2D[] SortTopmost(Collider2D[] cols) {
        List<Collider2D> list = new List<Collider2D>();
        if (cols == null) {
            return list.ToArray();
        }
        foreach (Collider2D col in cols) {
            if (col) {
                list.Add(col);
            }
        }

        // Insertion sort keeps equal entries in their given order.
        for (int i = 1; i < list.Count; i++) {
            Collider2D current = list[i];
            int j = i - 1;
            while (j >= 0 && IsAbove(current, list[j])) {
                list[j + 1] = list[j];
                j--;
            }
            list[j + 1] = current;
        }
        return list.ToArray();
    }

    static bool IsAbove(Collider2D a, Collider2D b) {
        int orderA = SortingOrder(a);
        int orderB = SortingOrder(b);
        if (orderA != orderB) {
            return orderA > orderB;
        }
        return a.transform.position.z < b.transform.position.z;
    }

    static int SortingOrder(Collider2D col) {
        SpriteRenderer render = col.GetComponent<SpriteRenderer>();
        if (render == null) {
            render = col.GetComponentInParent<SpriteRenderer>();
        }
        return render ? render.sortingOrder : 0;
    }
}
