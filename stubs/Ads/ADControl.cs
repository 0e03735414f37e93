// Stand-in for the ad SDK (a service that is not rebuilt): it answers as a device with no ads. The
// splash answers FAILED on the next frame, native ads answer FAILED, banner and popup state is kept,
// and every call is logged. The rest reminder, mini-game and home-button callbacks are raised only by
// the host's sdk command or a test.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ADSTATE
{
    SHOW,
    FAILED,
    CLOSE,
    ABANDON
}

public enum ADALIGN
{
    TOP
}

public class NativeInfoBlock
{
    public bool isShow;
    public Sprite image;
    public int index;
}

public class ADControl
{
    public delegate void splashDelegate(ADSTATE state);
    public delegate void nativeDelegate(ADSTATE state, List<NativeInfoBlock> blocks);
    public delegate void panelRestShow();
    public delegate void miniGame(string result);
    public delegate void homeButton(string name, object[] obs);

    public event panelRestShow PanelRestShowCallBack;
    public event miniGame MiniGameCallBack;
    public event homeButton HomeButtonCallBack;

    private static readonly ADControl instance = new ADControl();

    public static ADControl getInstance()
    {
        return instance;
    }

    /// <summary>
    /// Whether a rest reminder may be shown now.
    /// </summary>
    public bool IsCanShowRest { get; set; }

    /// <summary>
    /// Whether a popup of the game is open.
    /// </summary>
    public bool IsShow { get; set; }

    public bool BannerShown { get; private set; }

    private static void Log(string call)
    {
        Player.Print("ad: " + call);
    }

    /// <summary>
    /// The handlers of a callback, less those of screens that were destroyed.
    /// </summary>
    private static List<Delegate> Live(Delegate handlers)
    {
        List<Delegate> live = new List<Delegate>();
        if (handlers != null)
        {
            foreach (Delegate d in handlers.GetInvocationList())
            {
                if (!(d.Target is UnityEngine.Object) || (UnityEngine.Object)d.Target != null)
                {
                    live.Add(d);
                }
            }
        }
        return live;
    }

    public void setGameReady(splashDelegate callback)
    {
        Log("setGameReady");
        Player.NextFrame(delegate() { callback(ADSTATE.FAILED); });
    }

    public void showBanner(ADALIGN align)
    {
        BannerShown = true;
        Log("showBanner(" + align + ")");
    }

    public void hideBanner(bool hide)
    {
        BannerShown = false;
        Log("hideBanner(" + hide + ")");
    }

    public void initNative()
    {
        Log("initNative");
    }

    public void Destroy()
    {
        Log("Destroy");
    }

    public void ShowGameCenter()
    {
        Log("ShowGameCenter");
    }

    public void ShowGameRecommend()
    {
        Log("ShowGameRecommend");
    }

    public void ShowIconAD()
    {
        Log("ShowIconAD");
    }

    public void ShowParentsCenter()
    {
        Log("ShowParentsCenter");
    }

    public void showNativeDelegate(nativeDelegate callback, bool show)
    {
        Log("showNativeDelegate");
        callback(ADSTATE.FAILED, null);
    }

    public void closeNativeDelegate(nativeDelegate callback)
    {
        Log("closeNativeDelegate");
    }

    public void refleshNative()
    {
        Log("refleshNative");
    }

    public void showNativeAdReport(int index)
    {
        Log("showNativeAdReport(" + index + ")");
    }

    public void clickNativeAdReport(int index)
    {
        Log("clickNativeAdReport(" + index + ")");
    }

    /// <summary>
    /// The SDK's rest reminder: raised only while the game allows it and no popup is open.
    /// </summary>
    public void RaiseRest()
    {
        List<Delegate> handlers = Live(PanelRestShowCallBack);
        if (!IsCanShowRest || IsShow || handlers.Count == 0)
        {
            Log("rest reminder not shown");
            return;
        }
        Log("rest reminder");
        foreach (Delegate d in handlers)
        {
            ((panelRestShow)d)();
        }
    }

    public void RaiseMiniGame(string result)
    {
        Log("mini game " + result);
        foreach (Delegate d in Live(MiniGameCallBack))
        {
            ((miniGame)d)(result);
        }
    }

    public void RaiseHomeButton(string name, object[] obs)
    {
        Log("home button " + name);
        foreach (Delegate d in Live(HomeButtonCallBack))
        {
            ((homeButton)d)(name, obs);
        }
    }
}

public static class AndroidControl
{
    public static void ShowNativeAndroid(int x, int y, int width, int height)
    {
        Player.Print("ad: ShowNativeAndroid(" + x + ", " + y + ", " + width + ", " + height + ")");
    }

    public static void Statistics(string eventName, string value)
    {
        Player.Print("ad: Statistics(" + eventName + ", " + value + ")");
    }
}
