using UnityEngine;

/// <summary>
/// The brush effect that follows the finger on the colouring screen (PanelColorControl.touchTX):
/// shown while a stroke lasts, in the pen's colour, white for the eraser.
/// </summary>
public class SortOrderPar : MonoBehaviour
{
    private Color color = Color.white;

    public void onChangeColor(Color c)
    {
        color = c;
        GetComponent<SpriteRenderer>().color = c;
    }

    void play(bool isEraser)
    {
        show(isEraser ? Color.white : color);
    }

    void playFen()
    {
        show(color);
    }

    void stop()
    {
        GetComponent<SpriteRenderer>().enabled = false;
    }

    private void show(Color c)
    {
        GetComponent<SpriteRenderer>().color = c;
        GetComponent<SpriteRenderer>().enabled = true;
    }
}
