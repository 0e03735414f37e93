/*
 * Tests for the colour picture screen: each one loads picture 07 through Picture07, drives the
 * scene with World.Run scripts of taps, keys, sdk events and waits, then checks the log lines
 * those scripts return, together with panel positions, sprite names and the LockScreen and
 * ADControl singletons. Panels and AssertPanelsAt record the three side panels' local positions
 * before an action, so a test can check that they slid out and came back. Assert.Contains with a
 * string needs a log line equal to it; prefix and suffix checks use the predicate form.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ColourMenuTests : WorldTest
{
    /// <summary>
    /// Sets Exchange's folder, number and index before World.Load so the scene opens picture 07;
    /// with reveal false the caller can act inside the first three seconds.
    /// </summary>
    private static void Picture07(bool reveal = true)
    {
        Exchange.colorGamePicPath = "colorGame/07/";
        Exchange.colorGameNum = "07";
        Exchange.colorGamePicNum = 7;
        World.Load("colorGame");
        if (reveal)
        {
            World.Run("wait 3");
        }
    }

    /// <summary>
    /// Order is left, right, downAll; index 1, the right panel, is the one the tests expect to move
    /// 2 units on x.
    /// </summary>
    private static Vector3[] Panels()
    {
        return new Vector3[] { World.Find("panel_left").transform.localPosition, World.Find("panel_right").transform.localPosition,
            World.Find("panel_downAll").transform.localPosition };
    }

    /// <summary>
    /// expected needs at least the three entries Panels returns; each panel must lie within 0.001
    /// of its recorded position.
    /// </summary>
    private static void AssertPanelsAt(Vector3[] expected)
    {
        Vector3[] now = Panels();
        for (int i = 0; i < now.Length; i++)
        {
            Assert.True(Vector3.Distance(expected[i], now[i]) < 0.001f, "panel " + i + " at " + now[i]);
        }
    }

    private static string Sprite(GameObject go)
    {
        return go.GetComponent<tk2dSprite>().CurrentSprite.name;
    }

    [Fact]
    public void PhotoSlidesThePanelsAwayFlashesAndSavesThePictureAreaInTheActivitysFolder()
    {
        Picture07();
        Vector3[] before = Panels();
        // At 0.6 s the action is still running: the screen is locked and the right panel has
        // moved, compared to three decimal places.
        List<string> log = World.Run("tap buttonShare", "wait 0.6");
        Assert.True(LockScreen.getInstance().isLocking());
        Assert.Equal(before[1].x + 2f, Panels()[1].x, 3);
        log.AddRange(World.Run("wait 2"));

        Assert.Contains("audio: one plays 11", log);
        Assert.Contains("activity: createBmPath(AndroidAndUnity)", log);
        // The line reads "file written: <path> ..."; splitting on spaces gives the path at index
        // 2, so the path must hold no space.
        string written = log.Find(l => l.StartsWith("file written: Pictures/"));
        Texture2D photo = new Texture2D(2, 2);
        photo.LoadImage(File.ReadAllBytes(Path.Combine(World.Data, written.Split(' ')[2])));
        // The picture area (viewP3..viewP2, 1004x669 px) less 2 px each side; nothing is drawn,
        // so it holds the camera's background.
        Assert.Equal(1000, photo.width);
        Assert.Equal(665, photo.height);
        Color32 bg = Camera.main.backgroundColor;
        // Comparing as Color32 compares bytes, not the floats that GetPixel converts them to.
        Assert.Equal(bg, (Color32)photo.GetPixel(500, 300));
        // Unlike buttonWeChat below, this button only saves and never calls openSharePoint.
        Assert.DoesNotContain(log, l => l.StartsWith("activity: openSharePoint"));
        AssertPanelsAt(before);
        Assert.False(LockScreen.getInstance().isLocking());
    }

    [Fact]
    public void ShareKeepsItsTypeSlidesOnceAndHandsThePhotoToTheActivity()
    {
        Picture07();
        Vector3[] before = Panels();
        List<string> log = World.Run("tap buttonWeChat", "wait 0.6");
        Assert.Equal(before[1].x + 2f, Panels()[1].x, 3);
        log.AddRange(World.Run("wait 2"));

        Assert.Contains("audio: one plays 101", log);
        string file = log.Find(l => l.StartsWith("file written: Pictures/")).Split(' ')[2];
        // The share call gets 2, the activity name and the full path of the photo that was just
        // written under World.Data.
        Assert.Contains("activity: openSharePoint(2,AndroidAndUnity," + World.Data + "/" + file + ")", log);
        AssertPanelsAt(before);
        Assert.False(LockScreen.getInstance().isLocking());
    }

    [Fact]
    public void MenuFromTheBackKeyResumesOnCloseAndQuitSavesBothLayersToSelection()
    {
        Picture07();
        World.Run("key escape", "wait 0.2");
        GameObject menu = World.Find("PanelPush(Clone)");
        Assert.Equal("push_fanhui", Sprite(menu.GetComponent<PanelPush>().bg));
        // While the menu is open the rest reminder may not show; closing it allows it again.
        Assert.False(ADControl.getInstance().IsCanShowRest);
        Assert.Contains("audio: haha plays 2 (loop)", World.Run("tap buttonClose", "wait 0.2"));
        // The == goes through UnityEngine.Object's equality, which treats a destroyed object as
        // null, so this checks that the panel was destroyed.
        Assert.True(menu == null);
        Assert.True(ADControl.getInstance().IsCanShowRest);

        List<string> log = World.Run("tap buttonMenu", "wait 0.2", "tap buttonQuit", "wait 0.5");
        // Quitting through the menu writes both layers into the picture's own folder before moving
        // to selectColor.
        Assert.Contains(log, l => l.StartsWith("file written: colorGame/07/save.png"));
        Assert.Contains(log, l => l.StartsWith("file written: colorGame/07/savePic.png"));
        Assert.Contains("scene: selectColor", log);
    }

    [Fact]
    public void PromotionClosesOrSwitchesPictureSavingTheThumbnailInTheOldFolder()
    {
        Picture07();
        World.Run("tap buttonPush", "wait 0.2");
        PanelPush push = World.Find("PanelPush(Clone)").GetComponent<PanelPush>();
        Assert.Equal("push_push", Sprite(push.bg));
        // When opened from buttonPush, the panel has no quit button; its close button is the only
        // way out.
        Assert.False(push.buttonQuit.activeSelf);
        World.Run("tap buttonClose", "wait 0.2");
        Assert.True(push == null);

        World.Run("tap buttonPush", "wait 0.2");
        // The cover's sprite name is the number of the picture the tap switches to; the saves must
        // still go to folder 07.
        string next = Sprite(World.Find("PanelPush(Clone)").GetComponent<PanelPush>().cover);
        List<string> log = World.Run("tap cover", "wait 0.5");
        Assert.Contains(log, l => l.StartsWith("file written: colorGame/07/save.png"));
        Assert.Contains(log, l => l.StartsWith("file written: colorGame/07/saveSmall.png"));
        Assert.Contains(log, l => l.EndsWith("colorGame" + next + "B.sytatra (757 bytes)"));
        Assert.Equal("colorGame/" + next + "/", Exchange.colorGamePicPath);
        World.Run("wait 3");
        Assert.False(LockScreen.getInstance().isLocking());
    }

    [Fact]
    public void RestReminderAfterLoadingResumesOnQuitAndItsCoverSwitchesPicture()
    {
        Picture07(false);
        // Right after loading (reveal false) the reminder is refused; after the three-second wait
        // the same event opens it.
        Assert.Contains("ad: rest reminder not shown", World.Run("sdk rest"));
        World.Run("wait 3", "sdk rest", "wait 0.2");
        PanelExit rest = World.Find("PanelExit(Clone)").GetComponent<PanelExit>();
        Assert.Equal("exit_xiuxi", Sprite(rest.bg));
        Assert.Contains("audio: haha plays 2 (loop)", World.Run("tap buttonQuit", "wait 0.2"));
        Assert.True(rest == null);

        World.Run("sdk rest", "wait 0.2");
        string next = Sprite(World.Find("PanelExit(Clone)").GetComponent<PanelExit>().cover);
        World.Run("tap cover", "wait 3");
        Assert.Equal(next, Exchange.colorGameNum);
        // The old screen's handler is gone: one reminder for the new picture.
        World.Run("sdk rest", "wait 0.2");
        Assert.Single(Player.FindAll("PanelExit(Clone)"));
        World.Run("tap buttonQuit", "wait 0.2");
    }
}
