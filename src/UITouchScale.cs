/*
 * Gives a UI element press feedback: it grows by the scale fraction while a pointer is down and
 * returns to baseScale on release, each change tweened over during seconds.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[DisallowMultipleComponent]
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float scale = 0.1f;
    public float during = 0.15f;
    public Vector3 baseScale = new Vector3(1, 1, 1);

    void Start()
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (this.enabled)
        {
            // With the defaults, this tweens to 1.1× in 0.15 s.
            transform.DOScale(baseScale * (1 + scale), during);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (this.enabled)
        {
            transform.DOScale(baseScale, during);
        }
    }
}
