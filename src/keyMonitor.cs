/*
 * Singleton that holds the one GameObject meant to receive Escape. Only Escape is forwarded, as an
 * "onKeyCode" message; any other key is ignored.
 */
using UnityEngine;

public class keyMonitor
{
    private static keyMonitor km = new keyMonitor();
    private GameObject currentReceiver;

    private keyMonitor()
    {

    }

    public static keyMonitor getInstance()
    {
        return km;
    }

    public void receiverKeyCode(KeyCode kc)
    {
        if (kc == KeyCode.Escape)
        {
            // Unity's bool conversion is false for both null and destroyed objects, so a receiver
            // from a scene that has been unloaded is skipped.
            if (currentReceiver)
            {
                currentReceiver.SendMessage("onKeyCode", kc);
            }
        }
    }

    public GameObject CurrentReceiver
    {
        get
        {
            return currentReceiver;
        }
        set
        {
            currentReceiver = value;
        }
    }
}
