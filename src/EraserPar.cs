using UnityEngine;

/// <summary>
/// The wipe effect that runs along the eraser slider (PanelColorControl.eraserTX) while it is
/// dragged.
/// </summary>
public class EraserPar : MonoBehaviour
{
    void play()
    {
        GetComponent<SpriteRenderer>().enabled = true;
    }

    void stop()
    {
        GetComponent<SpriteRenderer>().enabled = false;
    }
}
