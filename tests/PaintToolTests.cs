/*
 * Exercises the colouring screen's tools on the picture that World.MakePicture builds. Enter puts
 * the picture's Exchange values in place, loads colorGame, waits three seconds and caches the
 * PanelColorControl, so each test calls Enter or EnterBlank before any helper touches pcc.
 * EnterBlank first deletes the picture's save folder, so the painting starts empty. At turns a
 * texture pixel into a screen point, and Draw and Pic read the paint layer and the stamp layer
 * back.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The colouring screen's tools on picture 07 (World.MakePicture): region A 100..500 x 100..600,
/// region B 600..1000 x 100..600, A's colour also at 1020..1060 x 20..60.
/// </summary>
public class PaintToolTests : WorldTest
{
    private static readonly Color32 White = new Color32(255, 255, 255, 255);
    private static readonly Color32 Stamp02 = new Color32(205, 242, 60, 255);
    private PanelColorControl pcc;

    private void Enter()
    {
        // The path, the number string and the number all name picture 07 and are set before
        // World.Load, so they are in place when the scene starts.
        Exchange.colorGamePicPath = "colorGame/07/";
        Exchange.colorGameNum = "07";
        Exchange.colorGamePicNum = 7;
        World.Load("colorGame");
        World.Run("wait 3");
        pcc = World.Find("panel_color").GetComponent<PanelColorControl>();
    }

    private void EnterBlank()
    {
        string dir = Path.Combine(World.Data, "colorGame", "07");
        if (Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }
        Enter();
    }

    /// <summary>
    /// The screen point of texture pixel (px, py) of the canvas.
    /// </summary>
    private string At(int px, int py)
    {
        // The canvas is measured from p3's position at 0.0093 world units per pixel. For example,
        // pixel (300, 300) lies 2.79 units right of and above it.
        return Point(pcc.p3.transform.position + new Vector3(px * 0.0093f, py * 0.0093f, 0f));
    }

    private static string Point(Vector3 world)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(world);
        return FormattableString.Invariant($"{s.x} {s.y}");
    }

    private Color32 Draw(int x, int y)
    {
        return pcc.draw.GetComponent<SpriteRenderer>().sprite.texture.GetPixel(x, y);
    }

    private Color32 Pic(int x, int y)
    {
        return pcc.drawPic.GetComponent<SpriteRenderer>().sprite.texture.GetPixel(x, y);
    }

    private PanelColorDown Strip()
    {
        return pcc.panel_down.GetComponent<PanelColorDown>();
    }

    [Fact]
    public void EnteringAPictureLoadsPackSavedLayersAndPaletteThenUnlocks()
    {
        string dir = Path.Combine(World.Data, "colorGame", "07");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "save.png"), Host.Build.Plain(1080, 720, Color.black).EncodeToPNG());
        File.WriteAllBytes(Path.Combine(dir, "savePic.png"), Host.Build.Plain(1080, 720, (Color)Stamp02).EncodeToPNG());
        // Only lines printed from here on, during this load, are searched for the pack message.
        int from = World.Log.Count;
        Enter();
        // The save folder is removed straight after loading, so the black and stamp layers are not
        // restored on any later load.
        Directory.Delete(dir, true);
        Assert.Contains(World.Log.GetRange(from, World.Log.Count - from), l => l.StartsWith("assetbundle: 3 assets"));
        Assert.Equal(new Color32(0, 0, 0, 255), Draw(300, 300));
        Assert.Equal(Stamp02, Pic(300, 300));
        Assert.Equal(new Color32(229, 195, 91, 255), (Color32)Strip().buttons[0].GetComponent<tk2dSprite>().color);
        Assert.Equal(-4.911f, pcc.panel_left.transform.localPosition.x, 3);
        Assert.False(LockScreen.getInstance().isLocking());
    }

    [Fact]
    public void StripPicksAColourOrThePlainPenAndScrollsEndlessly()
    {
        EnterBlank();
        GameObject pen = Strip().buttons[3];
        World.Run("tap " + Point(pen.transform.position));
        Assert.Equal(pen.GetComponent<tk2dSprite>().color, pcc.currentColor);
        Assert.Contains("broadcast: normalColor()", World.Run("tap " + Point(Strip().buttoncolor.transform.position)));

        // Four full-width drags to the left would carry a plain strip far off screen. Finding a
        // button of each copy within 6 units of the centre shows the strip wraps.
        World.Run("drag 1200 40 100 40", "drag 1200 40 100 40", "drag 1200 40 100 40", "drag 1200 40 100 40");
        Assert.Contains(Strip().buttons, b => Math.Abs(b.transform.position.x) < 6f);
        Assert.Contains(Strip().buttons2, b => Math.Abs(b.transform.position.x) < 6f);
    }

    [Fact]
    public void FillColoursTheTappedRegionWithinItsBoxAndThePlainPenClearsIt()
    {
        EnterBlank();
        World.Run("tap buttonColor", "tap " + At(300, 300));
        // (499, 599) is the far corner of A's box (100..500 x 100..600), so the fill reaches the
        // box edge. B at (700, 300) stays white.
        Assert.Equal((Color32)pcc.currentColor, Draw(499, 599));
        Assert.Equal(White, Draw(700, 300));

        // The patch at 1020..1060 has A's colour but lies outside A's box, so filling A leaves it
        // white.
        Assert.Equal(White, Draw(1040, 40));
        int entries = pcc.undoInt.Count;
        // (550, 300) lies between the regions where the picture is transparent. An unchanged undo
        // count shows that tapping there records no step.
        World.Run("tap " + At(550, 300));
        Assert.Equal(entries, pcc.undoInt.Count);

        World.Run("tap " + Point(Strip().buttoncolor.transform.position), "tap " + At(300, 300));
        // The plain pen fills with a transparent colour, so alpha becomes 0.
        Assert.Equal(0, Draw(300, 300).a);
    }

    [Fact]
    public void BrushStaysInItsRegionEraserPaintsWhiteAndPlainPenTransparent()
    {
        EnterBlank();
        // The stroke runs from A into B and stops at A's border: 490 is coloured and 610 stays
        // white.
        World.Run("tap buttonHand", "drag " + At(300, 300) + " " + At(700, 300));
        Assert.Equal((Color32)pcc.currentColor, Draw(490, 300));
        Assert.Equal(White, Draw(610, 300));

        World.Run("tap buttonEraser", "drag " + At(300, 250) + " " + At(300, 350));
        Assert.Equal(White, Draw(300, 300));

        World.Run("tap " + Point(Strip().buttoncolor.transform.position), "drag " + At(200, 200) + " " + At(250, 200));
        Assert.Equal(0, Draw(225, 200).a);
        World.Run("tap buttonUndo");
        Assert.Equal(White, Draw(225, 200));

        // A brush tap draws nothing, so the undo after it takes back the last fill.
        World.Run("tap buttonColor", "tap " + At(300, 300), "tap " + At(700, 300), "tap buttonHand", "tap " + At(300, 300), "tap buttonUndo");
        Assert.Equal(White, Draw(700, 300));
        Assert.Equal(0, Draw(300, 300).a);
    }

    [Fact]
    public void PatternPanelComesUpAndItsPickPaintsThePattern()
    {
        EnterBlank();
        World.Run("tap buttonFen", "wait 0.6");
        Assert.True(pcc.panel_downFen.activeSelf);
        // Within 0.6 s the pattern panel is active and has risen to -3.
        Assert.Equal(-3f, pcc.panel_downFen.transform.localPosition.y, 3);

        // The log shows button3 loading its pattern from Resources before the stroke paints it.
        Assert.Contains("resources: fen2/jf0003", World.Run("tap button3"));
        World.Run("drag " + At(700, 300) + " " + At(800, 300));
        Assert.Equal(new Color32(121, 242, 133, 255), Draw(750, 300));
    }

    [Fact]
    public void StampPaletteSetsTheStampAndATapPlacesItAnimatedOnesAfterTheAnimation()
    {
        EnterBlank();
        // Stamp 02 is placed at once, so the stamp layer shows it straight away.
        World.Run("tap buttonPic", "wait 0.6", "tap button02", "tap " + At(300, 300));
        Assert.Equal(Stamp02, Pic(300, 300));

        // Stamp 05 animates, so the pixel is still transparent after the tap and takes its colour
        // only once the 1.2 s wait has passed.
        World.Run("tap button05", "tap " + At(750, 300));
        Assert.Equal(0, Pic(750, 300).a);
        World.Run("wait 1.2");
        Assert.Equal(new Color32(60, 242, 242, 255), Pic(750, 300));
    }

    [Fact]
    public void WipeSliderWipesTheBandItPassed()
    {
        EnterBlank();
        World.Run("tap buttonColor", "tap " + At(300, 300));
        Color32 filled = Draw(300, 500);
        // Dragging the slider to x -5.911 wipes the band that holds row 500 but not row 300; undo
        // brings the band back.
        World.Run("drag " + Point(pcc.slider.transform.position) + " " + Point(new Vector3(-5.911f, 0f, 0f)));
        Assert.Equal(White, Draw(300, 500));
        Assert.Equal(filled, Draw(300, 300));
        World.Run("tap buttonUndo");
        Assert.Equal(filled, Draw(300, 500));
    }

    [Fact]
    public void EyeHidesAndShowsThePaintingAndOutlineTheLines()
    {
        EnterBlank();
        World.Run("tap buttonEye");
        // The eye hides both paint layers together, and the line button toggles only the outline.
        Assert.False(pcc.draw.activeSelf || pcc.drawPic.activeSelf);
        World.Run("tap buttonEye");
        Assert.True(pcc.draw.activeSelf && pcc.drawPic.activeSelf);
        World.Run("tap buttonLine");
        Assert.False(pcc.line.activeSelf);
        World.Run("tap buttonLine");
        Assert.True(pcc.line.activeSelf);
    }

    /// <summary>
    /// A stamp and five fills make six entries: the stamp's is dropped with its own snapshot, so
    /// five undos clear the fills and leave the stamp.
    /// </summary>
    [Fact]
    public void UndoRestoresEachStepAndKeepsTheLastFive()
    {
        EnterBlank();
        // The stamp goes into B at (800, 300), then the fill tool fills A five times in the loop.
        World.Run("tap buttonPic", "wait 0.6", "tap button02", "tap " + At(800, 300), "tap buttonColor");
        for (int i = 0; i < 5; i++)
        {
            World.Run("tap " + At(300, 300));
        }
        // Six steps were made but only five entries are kept.
        Assert.Equal(5, pcc.undoInt.Count);
        World.Run("tap buttonUndo");
        // One undo still leaves A filled, because the fills before it used the same colour.
        Assert.Equal((Color32)pcc.currentColor, Draw(300, 300));
        // Four more undos, five in all, leave A white while the stamp stays.
        World.Run("tap buttonUndo", "tap buttonUndo", "tap buttonUndo", "tap buttonUndo");
        Assert.Equal(White, Draw(300, 300));
        Assert.Equal(Stamp02, Pic(800, 300));
        // A sixth undo has no entry left, so the stamp remains.
        World.Run("tap buttonUndo");
        Assert.Equal(Stamp02, Pic(800, 300));
    }
}
