using UnityEngine;

/// <summary>
/// Screen fit against the 11.52 x 7.2 world units the layout was made for: getXY is the visible
/// world size over that size, so x >= y means a screen at least as wide as the layout.
/// </summary>
public class UIadaptation
{
    public static Vector2 getXY()
    {
        Camera cam = Camera.main;
        float h = cam != null ? cam.orthographicSize * 2f : 7.2f;
        float w = h * Screen.width / Screen.height;
        return new Vector2(w / 11.52f, h / 7.2f);
    }

    /// <summary>
    /// Uniform UI scale: 1 when the layout fits across, smaller on narrower screens.
    /// </summary>
    public static float getOnly()
    {
        Vector2 xy = getXY();
        return Mathf.Min(1f, xy.x / xy.y);
    }
}
