using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises onDown when a press starts over this sprite's own collider (a Collider2D beside it).
/// </summary>
public class SpriteTouch : MonoBehaviour
{
    public UnityEvent onDown = new UnityEvent();

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && Camera.main)
        {
            // Fetched on each press: the collider may be switched off or replaced meanwhile.
            Collider2D self = GetComponent<Collider2D>();
            if (self == null || !self.enabled)
            {
                return;
            }

            Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D[] hits = Physics2D.OverlapPointAll(point);
            foreach (Collider2D hit in hits)
            {
                if (hit == self)
                {
                    onDown.Invoke();
                    break;
                }
            }
        }
    }
}
