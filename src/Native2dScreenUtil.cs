using UnityEngine;

/// <summary>
/// Screen corners in the world of the main (orthographic) camera.
/// </summary>
public static class Native2dScreenUtil
{
    public static Vector2 GetScreenBottomRight()
    {
        Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
        return new Vector2(point.x, point.y);
    }
}
