/*
 * Drives the selection screen, which holds two thumbnail sets on panels that slide in from either
 * side. Open marks home as the origin, loads the scene and optionally taps a set's button, then
 * waits 2.2 s for the slide. SaveThumbnails writes plain red 391x261 saveSmall.png files into
 * two-digit picture folders after deleting every existing one. Tests call it with no pictures at
 * the end to clear up. The tests read loadDone as 0 for freed, 1 for an outline and 2 for a saved
 * thumbnail.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SelectTests : WorldTest
{
    /// <summary>
    /// The selection screen as home's colour button opens it, with one set picked on the chooser.
    /// </summary>
    private static void Open(string set)
    {
        ADControl.getInstance().IsShow = false;
        Exchange.selectColorTorSfromWhere = "home";
        World.Load("selectColor");
        if (set != null)
        {
            World.Run("tap " + set, "wait 2.2");
        }
    }

    private static PanelSelectColor Trad()
    {
        return World.Find("panel_selectColor").GetComponent<PanelSelectColor>();
    }

    private static PanelSelectColorNew Sim()
    {
        return World.Find("panel_selectColorNew").GetComponent<PanelSelectColorNew>();
    }

    /// <summary>
    /// Removes every saved thumbnail, then saves one for each picture given, as the colouring
    /// screen does.
    /// </summary>
    private static void SaveThumbnails(params int[] pictures)
    {
        string dir = Path.Combine(World.Data, "colorGame");
        if (Directory.Exists(dir))
        {
            foreach (string file in Directory.GetFiles(dir, "saveSmall.png", SearchOption.AllDirectories))
            {
                File.Delete(file);
            }
        }
        foreach (int n in pictures)
        {
            // "d2" pads the number to two digits, so picture 3 goes to folder "03", matching paths
            // such as colorGame/26/.
            Directory.CreateDirectory(Path.Combine(dir, n.ToString("d2")));
            File.WriteAllBytes(Path.Combine(dir, n.ToString("d2"), "saveSmall.png"), Host.Build.Plain(391, 261, new Color(1f, 0f, 0f)).EncodeToPNG());
        }
    }

    private static bool Waiting(GameObject paper)
    {
        return paper.transform.Find("wait").gameObject.activeSelf;
    }

    [Fact]
    public void PickedSetSlidesInAndBackBringsTheChooserThenHome()
    {
        Open(null);
        // Before any pick, the two sets wait off screen at +9.6 and -9.6, and panel_bg receives
        // the keys.
        Assert.Equal(9.6f, Trad().transform.localPosition.x, 3);
        Assert.Equal(-9.6f, Sim().transform.localPosition.x, 3);
        Assert.Equal("panel_bg", keyMonitor.getInstance().CurrentReceiver.name);
        World.Run("tap buttonTrad", "wait 2.2");
        Assert.Equal(0f, Trad().transform.localPosition.x, 3);
        Assert.Same(Trad().gameObject, keyMonitor.getInstance().CurrentReceiver);

        // Escape slides the set back out, makes its chooser figure play "smile" and returns keys
        // to panel_bg. A third escape from the chooser loads home.
        World.Run("key escape", "wait 2.2");
        Assert.Equal(9.6f, Trad().transform.localPosition.x, 3);
        Assert.Equal("smile", World.Find("roleTrad").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
        Assert.Equal("panel_bg", keyMonitor.getInstance().CurrentReceiver.name);

        World.Run("tap buttonSim", "wait 2.2");
        Assert.Equal(0f, Sim().transform.localPosition.x, 3);
        Assert.Same(Sim().gameObject, keyMonitor.getInstance().CurrentReceiver);
        World.Run("key escape", "wait 2.2");
        Assert.Equal("smile", World.Find("roleSim").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
        Assert.Contains("scene: home", World.Run("key escape", "wait 0.1"));
    }

    [Fact]
    public void ThumbnailsShowTheOutlineOrTheSavedPicture()
    {
        SaveThumbnails(3);
        Open("buttonTrad");
        World.Run("wait 0.5");
        PanelSelectColor trad = Trad();
        // Picture 3 is index 2. Its saved thumbnail is 391 pixels wide, and a scale of 195.65/391
        // (about 0.5004) fits it.
        Assert.Equal(2, trad.loadDone[2]);
        Transform saved = trad.button[2].transform.Find("line");
        Assert.Equal(391, saved.GetComponent<SpriteRenderer>().sprite.texture.width);
        Assert.Equal(195.65f / 391, saved.localScale.x, 4);

        // Picture 1 has no save, so it shows the outline sprite at its own scale.
        Assert.Equal(1, trad.loadDone[0]);
        Transform outline = trad.button[0].transform.Find("line");
        Assert.NotNull(outline.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(0.2689379f, outline.localScale.x, 4);
        Assert.All(trad.button, b => Assert.False(Waiting(b)));
        SaveThumbnails();
    }

    [Fact]
    public void AtMost24SavedThumbnailsStayLoadedAndAFreedOneLoadsAgain()
    {
        // Pictures 1 to 25 each get a saved thumbnail, one more than the limit of 24 that the test
        // name states.
        int[] pictures = new int[25];
        for (int i = 0; i < 25; i++)
        {
            pictures[i] = i + 1;
        }
        SaveThumbnails(pictures);
        Open("buttonTrad");
        World.Run("wait 1");
        Assert.All(Trad().loadDone, d => Assert.Equal(2, d));

        World.Run("key escape", "wait 2.2", "tap buttonSim", "wait 3");
        // Loading Sim's first thumbnail frees Trad's first: its state drops to 0, its wait mark
        // shows again and its sprite is cleared.
        Assert.Equal(2, Sim().loadDone[0]);
        Assert.Equal(0, Trad().loadDone[0]);
        Assert.True(Waiting(Trad().button[0]));
        Assert.Null(Trad().button[0].transform.Find("line").GetComponent<SpriteRenderer>().sprite);

        // Going back reloads Trad's first thumbnail and frees Sim's first in turn.
        World.Run("key escape", "wait 2.2", "tap buttonTrad", "wait 3");
        Assert.Equal(2, Trad().loadDone[0]);
        Assert.False(Waiting(Trad().button[0]));
        Assert.Equal(0, Sim().loadDone[0]);
        Assert.True(Waiting(Sim().button[0]));
        SaveThumbnails();
    }

    [Fact]
    public void TapOpensThePictureAndTheColouringScreenReturnsToTheSameSetAndScroll()
    {
        SaveThumbnails();
        Open("buttonSim");
        Transform content = Sim().GetComponent<tk2dUIScrollableArea>().contentContainer.transform;
        // Dragging upward by 100 pixels scrolls the content to about 1. No loading panel appears,
        // so a drag is not taken as a tap.
        Vector3? paper = Host.Runner.ScreenPoint("paper26");
        World.Run("drag " + paper.Value.x + " " + paper.Value.y + " " + paper.Value.x + " " + (paper.Value.y + 100), "wait 0.5");
        Assert.Null(World.Find("PanelLoading(Clone)"));
        float y = content.localPosition.y;
        Assert.Equal(1f, y, 2);

        // The tap puts the loading panel up within 0.3 s and loads the colouring screen for
        // picture 26 within 3 s.
        World.Run("tap paper26", "wait 0.3");
        Assert.NotNull(World.Find("PanelLoading(Clone)"));
        World.Run("wait 3");
        Assert.Equal("colorGame", Application.loadedLevelName);
        Assert.Equal("colorGame/26/", Exchange.colorGamePicPath);
        Assert.Equal("26", Exchange.colorGameNum);
        Assert.Equal(26, Exchange.colorGamePicNum);

        List<string> log = World.Run("wait 3", "key escape", "wait 1", "tap buttonQuit", "wait 0.5");
        Assert.Equal("selectColor", Application.loadedLevelName);
        Assert.Contains(log, l => l.StartsWith("file written: colorGame/26/saveSmall.png"));
        Assert.Contains(log, l => l.StartsWith("www: file://") && l.Contains("colorGame/26/saveSmall.png ("));
        Assert.Equal(0f, Sim().transform.localPosition.x, 3);
        Assert.Equal(9.6f, Trad().transform.localPosition.x, 3);
        Assert.Equal(y, Sim().GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y, 3);
        Assert.Same(Sim().gameObject, keyMonitor.getInstance().CurrentReceiver);
        Assert.All(Sim().button, b => Assert.False(Waiting(b)));
    }

    [Fact]
    public void PencilsPlayOneAnimationAndIgnoreTapsUntilItEnds()
    {
        Open("buttonTrad");
        Transform pen = Trad().pen[2].transform;
        // The seed makes the pencil's animation repeatable, and the test checks that pen[2] has
        // turned. The second tap comes within 0.2 s, so a single sound shows it was ignored.
        UnityEngine.Random.InitState(2);
        List<string> log = World.Run("tap buttonPen", "wait 0.2", "tap buttonPen");
        Assert.Single(log, "audio: one plays 104");
        Assert.NotEqual(0f, pen.localEulerAngles.z);

        // After a second the animation has ended, and a tap plays the sound again.
        log = World.Run("wait 1", "tap buttonPen");
        Assert.Contains("audio: one plays 104", log);
    }

    [Fact]
    public void RestReminderOnEitherSetClosesOnQuitAndItsCoverOpensThatPicture()
    {
        Open("buttonTrad");
        // "sdk rest" raises the rest reminder. Quit closes it without opening the exit panel and
        // leaves IsCanShowRest true.
        World.Run("sdk rest", "wait 0.1", "tap buttonQuit", "wait 0.1");
        Assert.Null(World.Find("PanelExit(Clone)"));
        Assert.True(ADControl.getInstance().IsCanShowRest);

        // Under seed 3 the reminder's cover opens picture 15 from either set.
        UnityEngine.Random.InitState(3);
        World.Run("sdk rest", "wait 0.1", "tap cover", "wait 0.1");
        Assert.Equal("colorGame", Application.loadedLevelName);
        Assert.Equal("colorGame/15/", Exchange.colorGamePicPath);
        Assert.Equal(15, Exchange.colorGamePicNum);

        Open("buttonSim");
        UnityEngine.Random.InitState(3);
        World.Run("sdk rest", "wait 0.1", "tap cover", "wait 0.1");
        Assert.Equal("colorGame", Application.loadedLevelName);
        Assert.Equal("15", Exchange.colorGameNum);
    }
}
