/*
 * Taps pens and buttons on the paint scenes' sliding panels at the screen points of their
 * colliders, then checks the broadcast lines in the log and where the objects settle. Every path
 * goes through Child, which resolves under the panel's "content/" node. Point projects the
 * collider centre through Camera.main, and Tap sends that point as a "tap X Y" command. Bobs
 * samples a button's height eight times, and AssertPicks holds the shared checks for picking
 * pen03.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class PaintPanelTests : WorldTest
{
    private const string Yellow = "RGBA(1.000, 0.850, 0.000, 1.000)";

    private static GameObject Child(string panel, string path)
    {
        return World.Find(panel).transform.Find("content/" + path).gameObject;
    }

    /// <summary>
    /// The screen point of the object's collider, as "X Y".
    /// </summary>
    private static string Point(GameObject go)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(go.transform.TransformPoint(go.GetComponent<BoxCollider>().center));
        // Invariant formatting keeps the decimal separator a dot whatever the machine's culture,
        // so the command always reads the same.
        return string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);
    }

    private static List<string> Tap(GameObject go)
    {
        return World.Run("tap " + Point(go));
    }

    /// <summary>
    /// Whether the button bobs up and down over 0.8 s.
    /// </summary>
    private static bool Bobs(GameObject button)
    {
        float min = float.MaxValue, max = float.MinValue;
        for (int i = 0; i < 8; i++)
        {
            World.Run("wait 0.1");
            min = Mathf.Min(min, button.transform.localPosition.y);
            max = Mathf.Max(max, button.transform.localPosition.y);
        }
        // The test needs a spread of more than 0.1 to count as bobbing. For example, heights
        // between -0.05 and 0.08 give 0.13, which is true; a button standing still gives 0.
        return max - min > 0.1f;
    }

    private static void AssertPicks(string panel, string broadcast)
    {
        GameObject pen = Child(panel, "content1/pen03");
        // The broadcast text carries the pen's colour and a number, and "no listener" means no
        // object in the test scene answers it.
        Assert.Contains("broadcast: " + broadcast + " no listener", Tap(pen));
        World.Run("wait 0.5");
        // The picked pen rises to 0.2, while pen01, the pen picked before, drops to -0.07.
        Assert.Equal(0.2f, pen.transform.localPosition.y, 3);
        Assert.Equal(-0.07f, Child(panel, "content1/pen01").transform.localPosition.y, 3);
        Assert.NotNull(pen.transform.Find("hand"));
        Assert.NotNull(pen.transform.Find("face/star"));
    }

    [Fact]
    public void ATapPicksAPenRaisesItMovesHandAndStarOntoItAndBroadcastsItsColour()
    {
        World.Load("paintGameFree");
        // The pens spring up from 2 units below in their first second.
        World.Run("wait 1");
        AssertPicks("panel_downPen", "colorS2(" + Yellow + ", 1)");
        AssertPicks("panel_downPen1", "colorS(" + Yellow + ", 1)");
        // panel_downPen2 is brought up before its pen is tapped, and panel_downPen is taken down.
        // The one-second wait covers the slide that OnDownHidesAPenPanelAndOnUpShowsItAgain
        // measures.
        World.Run("send panel_downPen onDown", "send panel_downPen2 onUp", "wait 1");
        AssertPicks("panel_downPen2", "colorS(" + Yellow + ", 2)");
    }

    [Fact]
    public void DraggingThePenStripWrapsItsTwoCopiesBothWaysAndPicksNothing()
    {
        World.Load("paintGameFree");
        Transform content1 = Child("panel_downPen1", "content1").transform;
        Transform content2 = Child("panel_downPen1", "content2").transform;
        // Dragging left leaves content2 13 units to the right of content1, and dragging back right
        // puts it 13 units to the left. Only the first drag's log is searched for broadcasts.
        List<string> log = World.Run("drag 1200 200 500 200", "wait 0.1");
        Assert.Equal(content1.localPosition.x + 13f, content2.localPosition.x, 2);
        World.Run("drag 500 200 1200 200", "wait 0.1");
        Assert.Equal(content1.localPosition.x - 13f, content2.localPosition.x, 2);
        Assert.DoesNotContain(log, l => l.StartsWith("broadcast"));
    }

    [Fact]
    public void OnDownHidesAPenPanelAndOnUpShowsItAgain()
    {
        World.Load("paintGameFree");
        GameObject panel = World.Find("panel_downPen");
        World.Run("send panel_downPen onDown", "wait 1");
        Assert.False(panel.activeSelf);
        // onDown hides the panel at -4.5, and onUp shows it again at -3, each within one second.
        Assert.Equal(-4.5f, panel.transform.localPosition.y, 3);
        World.Run("send panel_downPen onUp", "wait 1");
        Assert.True(panel.activeSelf);
        Assert.Equal(-3f, panel.transform.localPosition.y, 3);
    }

    [Theory]
    [InlineData("paintGameFree", "paintFreeBG", "panel_downBG", "03", "05", "bg", "00")]
    [InlineData("paintGameFree", "paintFreeKuang", "panel_downKuang", "02", "04", "kuang", "00")]
    [InlineData("paintGameLine", "paintLineMenu", "panel_downMenu", "30", "33", "menu", "25")]
    public void TheSavedPickIsMarkedAndATapOnAnotherBroadcastsItsIdAndMarksIt(string scene, string key, string panel, string saved,
        string other, string message, string byDefault)
    {
        // The saved pick is written before the scene loads, so the scene starts with that button
        // marked. The last line writes back the default pick that later loads expect.
        PlayerPrefs.SetString(key, saved);
        World.Load(scene);
        GameObject marked = Child(panel, "button" + saved);
        GameObject tapped = Child(panel, "button" + other);
        Assert.True(Bobs(marked));
        // In the free scene the pen panel is taken down before the tested panel comes up, as in
        // the pick test.
        if (scene == "paintGameFree")
        {
            World.Run("send panel_downPen onDown");
        }
        World.Run("send " + panel + " onUp", "wait 1");

        Assert.Contains("broadcast: " + message + "(" + other + ") no listener", Tap(tapped));
        if (message == "menu")
        {
            // The line-paint controller answers the new category with changeMenuDone.
            World.Run("send panel_downMenu changeMenuDone");
        }
        Assert.True(Bobs(tapped));
        // The previously marked button stops bobbing and settles at 0.1.
        Assert.Equal(0.1f, marked.transform.localPosition.y, 3);
        PlayerPrefs.SetString(key, byDefault);
    }

    [Fact]
    public void TappingTheCurrentPenSendsItsColourAgainAndTheCurrentPickNothing()
    {
        World.Load("paintGameFree");
        World.Run("wait 1");
        GameObject pen = Child("panel_downPen1", "content1/pen01");
        // pen01 is the current pen after loading; tapping it again re-sends its colour and keeps
        // it raised.
        Assert.Contains("broadcast: colorS(RGBA(0.900, 0.100, 0.100, 1.000), 1) no listener", Tap(pen));
        Assert.Equal(0.2f, pen.transform.localPosition.y, 3);
        // A press off the panel arms no tap, even when it is released where the last tap was.
        Assert.DoesNotContain(World.Run("drag 640 700 " + Point(pen)), l => l.StartsWith("broadcast"));

        // "00" is the background's default pick (see the theory data), so tapping button00 taps
        // the current pick and must broadcast nothing.
        World.Run("send panel_downPen onDown", "send panel_downBG onUp", "wait 1");
        Assert.DoesNotContain(Tap(Child("panel_downBG", "button00")), l => l.StartsWith("broadcast"));
    }
}
