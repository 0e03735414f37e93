/*
 * Checks the state that booting World leaves behind, the Android bridge object's messages, the
 * back key under LockScreen, and PanelMask. DirReceiver stands in for a caller that asks the
 * bridge for a folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : WorldTest
{
    private class DirReceiver : MonoBehaviour
    {
        public string dir;

        /// <summary>
        /// The bridge reaches this method by name through SendMessage, so it can stay private.
        /// </summary>
        void getDir(string d)
        {
            dir = d;
        }
    }

    [Fact]
    public void StartUpRestoresDrawingsLoadsDataAndPacksThenOpensHome()
    {
        // These pixels come from the black save.png and the white saveLine.png that World writes
        // before boot.
        Assert.Equal(Color.black, Exchange.paintFreeSaveSP.texture.GetPixel(5, 5));
        Assert.Equal(Color.white, Exchange.paintLineSaveSP.texture.GetPixel(5, 5));
        Assert.Null(Exchange.paintLineSaveWhiteSP);
        // There are 48 region tables, and the last one's first entry has red 255.
        Assert.Equal(48, Exchange.check.Length);
        Assert.Equal(255, (int)Exchange.check[47][0]["r"]);
        Assert.NotNull(Exchange.allBundle24.LoadAsset("sprite24"));
        Assert.NotNull(Exchange.allBundle48.LoadAsset("sprite48"));
        Assert.NotNull(Exchange.paintLineSaveNormalSP);
        Assert.Contains(World.Log, l => l.StartsWith("assetbundle: 36 assets"));
        Assert.Contains("scene: home", World.Log);
        Assert.Contains("activity: showTableScreen(HOME)", World.Log);
    }

    [Fact]
    public void AndroidBridgeSetsTheIconFlagAndHandsAFolderToTheCaller()
    {
        World.Run("send AndroidAndUnity getIconResult 1");
        Assert.True(Exchange.isShowProductIcon);
        World.Run("send AndroidAndUnity getIconResult 0");
        Assert.False(Exchange.isShowProductIcon);

        Assert.Contains("activity: showToast(hi)", World.Run("send AndroidAndUnity UTAshowToast hi"));
        Assert.Contains("activity: openSharePoint(1,AndroidAndUnity,a.png)", World.Run("send AndroidAndUnity UTAopenSharePoint 1,AndroidAndUnity,a.png"));

        DirReceiver receiver = new GameObject("dirReceiver").AddComponent<DirReceiver>();
        // The bridge is handed the receiver object, and after a short wait it sends back the
        // Pictures folder under the save folder.
        GameObject.FindGameObjectWithTag("Android").SendMessage("UTAGetDir", receiver.gameObject);
        World.Run("wait 0.1");
        Assert.Equal(Path.Combine(World.Data, "Pictures"), receiver.dir);
        // The answer is for one caller only: a second one goes nowhere.
        receiver.dir = null;
        World.Run("send AndroidAndUnity getBmPath /elsewhere");
        Assert.Null(receiver.dir);
    }

    [Fact]
    public void BackKeyReachesTheReceiverOnlyWhileTheScreenIsUnlocked()
    {
        World.Load("home");
        // While the screen is locked, escape opens no exit panel; once it is unlocked, the same
        // key opens one.
        LockScreen.getInstance().lockAll();
        Assert.True(LockScreen.getInstance().isLocking());
        World.Run("key escape", "wait 0.1");
        Assert.Null(World.Find("PanelExit(Clone)"));

        LockScreen.getInstance().unlockAll();
        World.Run("key escape", "wait 0.1");
        Assert.NotNull(World.Find("PanelExit(Clone)"));
    }

    [Fact]
    public void MaskShowsAndHidesTheMasker()
    {
        // The masker is found by its tag, and maskAll and unMaskAll switch its renderer on and
        // off.
        MeshRenderer masker = GameObject.FindGameObjectWithTag("masker").GetComponent<MeshRenderer>();
        PanelMask.getInstance().maskAll();
        Assert.True(masker.enabled);
        PanelMask.getInstance().unMaskAll();
        Assert.False(masker.enabled);
    }
}
