/*
 * Tests for the home screen, with helpers in Screens that the selection tests also use.
 * Screens.Home resets an ad flag and both sound flags before loading the scene, so every test
 * starts from the same state. Playing asks whether a named child of the object tagged "audio" has
 * a playing AudioSource, and SpriteOf reads a tk2dSprite's current sprite name. Each test drives
 * the scene through World.Run and checks Exchange's static fields, the PlayerPrefs file, sprites,
 * log lines and the ADControl and keyMonitor singletons.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// What the home tests and the selection tests share.
/// </summary>
public static class Screens
{
    /// <summary>
    /// Home afresh, with the sounds on and no popup left open by an earlier test.
    /// </summary>
    public static void Home()
    {
        // The sound flags are set before World.Load because the scene reads them as it starts; a
        // test that wants them off reloads after changing them.
        ADControl.getInstance().IsShow = false;
        Exchange.bgSound = 1;
        Exchange.effectSound = 1;
        World.Load("home");
    }

    public static bool Playing(string channel)
    {
        // A channel is a child of the object tagged "audio"; when that child is missing, the
        // result is false rather than an error.
        Transform t = GameObject.FindGameObjectWithTag("audio").transform.Find(channel);
        return t != null && t.GetComponent<AudioSource>().isPlaying;
    }

    public static string SpriteOf(string name)
    {
        return SpriteOf(World.Find(name));
    }

    public static string SpriteOf(GameObject go)
    {
        return go.GetComponent<tk2dSprite>().CurrentSprite.name;
    }
}

public class HomeTests : WorldTest
{
    [Fact]
    public void MusicButtonSwitchesTheMusicAndSavesTheChoice()
    {
        Screens.Home();
        World.Run("tap buttonBG");
        Assert.Equal(0, Exchange.bgSound);
        // The choice is checked in the saved file itself, one key and value per line separated by
        // a tab, under World.Data.
        Assert.Contains("bgSound\t0", File.ReadAllLines(Path.Combine(World.Data, "PlayerPrefs.txt")));
        Assert.Equal("ck_button_music_mute", Screens.SpriteOf("buttonBG"));
        Assert.False(Screens.Playing("bg"));

        World.Run("tap buttonBG");
        // The default 0 means a missing key would fail the check, so this proves 1 was written,
        // not just left unset.
        Assert.Equal(1, PlayerPrefs.GetInt("bgSound", 0));
        Assert.Equal("ck_button_music", Screens.SpriteOf("buttonBG"));
        Assert.True(Screens.Playing("bg"));
    }

    [Fact]
    public void EffectsButtonSwitchesTheEffectsAndSavesTheChoice()
    {
        Screens.Home();
        // effect10 is already playing when home opens, so muting has something to stop.
        Assert.True(Screens.Playing("effect10"));
        World.Run("tap buttonEffect");
        Assert.Equal(0, Exchange.effectSound);
        Assert.Contains("effectSound\t0", File.ReadAllLines(Path.Combine(World.Data, "PlayerPrefs.txt")));
        Assert.Equal("ck_button_effect_mute", Screens.SpriteOf("buttonEffect"));
        Assert.False(Screens.Playing("effect10"));

        World.Run("tap buttonEffect");
        Assert.Equal(1, PlayerPrefs.GetInt("effectSound", 0));
        Assert.Equal("ck_button_effect", Screens.SpriteOf("buttonEffect"));
    }

    [Fact]
    public void AStartWithTheSoundsOffKeepsThemOffAndShowsTheMutedButtons()
    {
        Screens.Home();
        // What a start reads from the saved choice (Exchange's initialisers).
        Exchange.bgSound = 0;
        Exchange.effectSound = 0;
        // Reloads so the scene starts with both flags at 0.
        World.Load("home");
        Assert.False(Screens.Playing("bg"));
        Assert.False(Screens.Playing("effect10"));
        Assert.Equal("ck_button_music_mute", Screens.SpriteOf("buttonBG"));
        Assert.Equal("ck_button_effect_mute", Screens.SpriteOf("buttonEffect"));
        Exchange.bgSound = 1;
        Exchange.effectSound = 1;
    }

    [Fact]
    public void FreePaintHoldsTheBackKeyOnTheLoadingPanelThenOpensAfterThreeSeconds()
    {
        Screens.Home();
        // Set before the tap, so the loading panel takes its SDK path from the start.
        PanelLoading.isSDK = true;
        World.Run("tap button1", "wait 0.1");
        // The loading panel must own the back key, so the escape below reaches it instead of
        // opening the exit dialog.
        Assert.Same(World.Find("PanelLoading(Clone)"), keyMonitor.getInstance().CurrentReceiver);
        // 0.1 + 2.7 s after the tap, the scene must still be home.
        World.Run("key escape", "wait 2.7");
        Assert.Null(World.Find("PanelExit(Clone)"));
        Assert.Equal("home", Application.loadedLevelName);

        // A further 0.3 s brings the total past three seconds, when the free-paint scene opens.
        List<string> log = World.Run("wait 0.3");
        // Reset before the asserts, so a failing assert does not leave the flag true for later
        // tests.
        PanelLoading.isSDK = false;
        Assert.Contains("scene: paintGameFree", log);
        // The native ad the panel opened closes with it.
        Assert.Contains("activity: closeNative()", log);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }

    [Fact]
    public void PaintMapAndColourButtonsOpenTheirScenes()
    {
        Screens.Home();
        List<string> log = World.Run("tap button2", "wait 0.1");
        Assert.Contains("scene: selectPaintMap", log);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception") || l.StartsWith("Error"));

        Screens.Home();
        // Set to something else first, so the assert shows that button3 writes "home" itself.
        Exchange.selectColorTorSfromWhere = "colorGameSim";
        Assert.Contains("scene: selectColor", World.Run("tap button3", "wait 0.1"));
        Assert.Equal("home", Exchange.selectColorTorSfromWhere);
    }

    [Fact]
    public void BackKeyOpensTheExitDialogWhoseCloseGoesBackHome()
    {
        Screens.Home();
        World.Run("key escape", "wait 0.1");
        GameObject exit = World.Find("PanelExit(Clone)");
        Assert.Equal("exit_tuichu", Screens.SpriteOf(exit.transform.Find("bg").gameObject));
        // int.Parse throws if the cover sprite name is not a number; the picture must be one of 1
        // to 48.
        Assert.InRange(int.Parse(Screens.SpriteOf(exit.transform.Find("cover").gameObject)), 1, 48);
        // The banner is hidden while the dialog is open and shown again once it closes.
        Assert.False(ADControl.getInstance().BannerShown);

        World.Run("tap buttonClose", "wait 0.1");
        Assert.True(exit == null);
        Assert.True(ADControl.getInstance().BannerShown);
        Assert.Equal("panel_home", keyMonitor.getInstance().CurrentReceiver.name);
    }

    [Fact]
    public void ExitDialogQuitEndsTheRun()
    {
        Screens.Home();
        List<string> log = World.Run("key escape", "wait 0.1", "tap buttonQuit");
        Assert.True(Player.QuitRequested);
        Assert.Contains("application: quit", log);
        // Sets the static QuitRequested back to false through reflection (null target, as it is
        // static), leaving it false for later tests.
        typeof(Player).GetProperty("QuitRequested").SetValue(null, false);
    }

    [Fact]
    public void ExitDialogCoverOpensThatPicture()
    {
        Screens.Home();
        // Seeding UnityEngine.Random fixes the dialog's random cover; with seed 3 the asserts
        // expect picture 15.
        UnityEngine.Random.InitState(3);
        World.Run("key escape", "wait 0.1", "tap cover", "wait 0.1");
        Assert.Equal("colorGame", Application.loadedLevelName);
        Assert.Equal("colorGame/15/", Exchange.colorGamePicPath);
        Assert.Equal("15", Exchange.colorGameNum);
        Assert.Equal(15, Exchange.colorGamePicNum);
        Assert.Equal("colorGameTrad", Exchange.selectColorTorSfromWhere);
    }

    [Fact]
    public void RestReminderClosesOnQuitAndItsCoverOpensThatPicture()
    {
        Screens.Home();
        World.Run("sdk rest", "wait 0.1");
        GameObject rest = World.Find("PanelExit(Clone)");
        Assert.Equal("exit_xiuxi", Screens.SpriteOf(rest.transform.Find("bg").gameObject));
        World.Run("tap buttonQuit", "wait 0.1");
        Assert.True(rest == null);
        // After the reminder closes, another one may be shown.
        Assert.True(ADControl.getInstance().IsCanShowRest);

        UnityEngine.Random.InitState(3);
        World.Run("sdk rest", "wait 0.1", "tap cover", "wait 0.1");
        Assert.Equal("colorGame", Application.loadedLevelName);
        Assert.Equal("15", Exchange.colorGameNum);
    }

    [Fact]
    public void SdkShowsTheCornerButtonsWhichReachTheAdServiceAndSetsTheSounds()
    {
        Screens.Home();
        Assert.False(World.Find("buttonParent").activeSelf);
        // Each "sdk homebutton <corner> 1" shows a corner button, and "leftBottom icon" shows
        // buttonIcon; each tap must reach its own ad call.
        List<string> log = World.Run("sdk homebutton leftTop 1", "sdk homebutton rightTop 1", "sdk homebutton rightBottom 1",
            "sdk homebutton leftBottom icon", "tap buttonParent", "tap buttonOma", "tap buttonApps", "tap buttonIcon");
        Assert.Contains("ad: ShowParentsCenter", log);
        Assert.Contains("ad: ShowGameCenter", log);
        Assert.Contains("ad: ShowGameRecommend", log);
        Assert.Contains("ad: ShowIconAD", log);
        Assert.Equal(0.5f, World.Find("buttonIcon").transform.Find("sprite").localScale.x);
        // A 0, or no value at all, hides the button again.
        World.Run("sdk homebutton leftTop 0", "sdk homebutton leftBottom");
        Assert.False(World.Find("buttonParent").activeSelf);
        Assert.False(World.Find("buttonIcon").activeSelf);

        World.Run("sdk homebutton bg 0", "sdk homebutton effect 0");
        Assert.False(Screens.Playing("bg"));
        Assert.False(Screens.Playing("effect10"));
        // Only the effect flag is checked here; the sprite checks cover the music button.
        Assert.Equal(0, Exchange.effectSound);
        Assert.Equal("ck_button_music_mute", Screens.SpriteOf("buttonBG"));
        World.Run("sdk homebutton bg 1", "sdk homebutton effect 1");
        Assert.True(Screens.Playing("bg"));
        Assert.Equal("ck_button_music", Screens.SpriteOf("buttonBG"));
        Assert.Equal(1, Exchange.effectSound);
    }

    [Fact]
    public void FinishedMiniGameLeavesHomeToTheGame()
    {
        Screens.Home();
        World.Run("sdk minigame fail");
        // A failed mini game changes nothing: home still owns the back key.
        Assert.Equal("panel_home", keyMonitor.getInstance().CurrentReceiver.name);
        World.Run("sdk minigame success");
        // A successful one leaves no key receiver, stops the effect sound and blocks the rest
        // reminder.
        Assert.Null(keyMonitor.getInstance().CurrentReceiver);
        Assert.False(Screens.Playing("effect10"));
        Assert.Contains("ad: rest reminder not shown", World.Run("sdk rest"));
    }
}
