using UnityEngine;

/// <summary>
/// Menu ("fanhui") and promotion ("push") panel of the colouring screen. Like PanelExit it takes the
/// back key while open and hands it back when it answers "close", "quit" (menu only) or "image" plus
/// the number of the picture on its cover.
/// </summary>
public class PanelPush : MonoBehaviour
{
    public GameObject bg;
    public GameObject buttonClose;
    public GameObject buttonQuit;
    public GameObject cover;
    public string type = "fanhui";

    public delegate void panelClose(string para);

    private panelClose callback;
    private GameObject receiver;

    void Start()
    {
        receiver = keyMonitor.getInstance().CurrentReceiver;
        keyMonitor.getInstance().CurrentReceiver = gameObject;
    }

    void onKeyCode(KeyCode kc)
    {
        if (kc == KeyCode.Escape)
        {
            onButtonClose();
        }
    }

    public void initDelegate(string t, string from, panelClose cb)
    {
        type = t;
        callback = cb;
        bg.GetComponent<tk2dSprite>().SetSprite("push_" + t);
        // Only the menu leads back to the selection screen.
        buttonQuit.SetActive(t.Equals("fanhui"));
        if (from.Equals("color"))
        {
            // Another picture of the set being coloured (1-24 or 25-48).
            int current = int.Parse(Exchange.colorGameNum);
            int first = current >= 25 ? 25 : 1;
            int pick = UnityEngine.Random.Range(first, first + 23);
            if (pick >= current)
            {
                pick++;
            }
            cover.GetComponent<tk2dSprite>().SetSprite(pick.ToString("d2"));
        }
    }

    void onButtonClose()
    {
        answer("close");
    }

    void onButtonQuit()
    {
        answer("quit");
    }

    void onButtonScene()
    {
        answer("image" + cover.GetComponent<tk2dSprite>().CurrentSprite.name);
    }

    private void answer(string para)
    {
        AudioManagerScript.getInstance().playButton();
        keyMonitor.getInstance().CurrentReceiver = receiver;
        // Cleared first, so a second tap cannot answer again.
        panelClose cb = callback;
        callback = null;
        if (cb != null)
        {
            cb(para);
        }
    }
}
