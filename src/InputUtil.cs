using UnityEngine;
using UnityEngine.EventSystems;

public static class InputUtil
{
    /// <summary>
    /// True when the pointer (mouse, or the first touch) is over a UI element, so world input
    /// under it should be ignored.
    /// </summary>
    public static bool CheckMouseOnUI()
    {
        EventSystem eventSystem = EventSystem.current;
        if (eventSystem == null)
        {
            return false;
        }

        if (Input.touchCount > 0)
        {
            return eventSystem.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }

        return eventSystem.IsPointerOverGameObject();
    }
}
