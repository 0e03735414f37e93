using UnityEngine;

/// <summary>
/// A picture's palette, kept on each PanelColorDown.colorInstantiate prefab (one per picture).
/// </summary>
public class PenColor : MonoBehaviour
{
    public Color[] colors = new Color[0];

    public Color[] getColors()
    {
        return colors;
    }
}
