using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The chooser behind the two picture panels of the selection screen: a tap on a set slides its
/// panel in and sends it showDone; when the panel leaves (colorGameCheck) the chooser takes the back
/// key again, and back goes home. Coming back from the colouring screen, the set that was open is
/// already in place and only gets showDone.
/// </summary>
public class PanelSelectColorBG : MonoBehaviour
{
    public GameObject panel_selectColor;
    public GameObject panel_selectColorNew;
    public GameObject roleTrad;
    public GameObject roleSim;

    private bool isShow = false;

    IEnumerator Start()
    {
        if (!Exchange.selectColorTorSfromWhere.Equals("home"))
        {
            // The picture panels queue their thumbnails in their own Start; showDone, which starts
            // the loading, waits until they have all started.
            yield return null;
        }
        if (Exchange.selectColorTorSfromWhere.Equals("colorGameTrad"))
        {
            panel_selectColor.SendMessage("showDone");
        }
        else if (Exchange.selectColorTorSfromWhere.Equals("colorGameSim"))
        {
            panel_selectColorNew.SendMessage("showDone");
        }
        else
        {
            isShow = true;
            keyMonitor.getInstance().CurrentReceiver = gameObject;
        }
    }

    void onKeyCode(KeyCode kc)
    {
        if (kc == KeyCode.Escape)
        {
            AudioManagerScript.getInstance().playButton();
            if (Exchange.isChen)
            {
                Application.LoadLevel("homeChen");
            }
            else
            {
                Application.LoadLevel("home");
            }
        }
    }

    void onButtonTrad()
    {
        if (isShow)
        {
            Exchange.selectColorTorSfromWhere = "colorGameTrad";
            show(panel_selectColor);
        }
    }

    void onButtonSim()
    {
        if (isShow)
        {
            Exchange.selectColorTorSfromWhere = "colorGameSim";
            show(panel_selectColorNew);
        }
    }

    private void show(GameObject panel)
    {
        isShow = false;
        AudioManagerScript.getInstance().playSelectColorPaper();
        LockScreen.getInstance().lockAll();
        panel.transform.DOLocalMoveX(0f, 2f).OnComplete(delegate()
        {
            LockScreen.getInstance().unlockAll();
            panel.SendMessage("showDone");
        });
    }

    /// <summary>
    /// A picture panel is leaving (it has locked the screen for its 2 s slide).
    /// </summary>
    void colorGameCheck()
    {
        keyMonitor.getInstance().CurrentReceiver = gameObject;
        Invoke("onCheckDone", 2f);
    }

    void onCheckDone()
    {
        isShow = true;
        LockScreen.getInstance().unlockAll();
    }

    void colorGameTradRole()
    {
        roleTrad.GetComponent<tk2dSpriteAnimator>().Play("smile");
        AudioManagerScript.getInstance().playRoleSmile(1);
    }

    void colorGameSimRole()
    {
        roleSim.GetComponent<tk2dSpriteAnimator>().Play("smile");
        AudioManagerScript.getInstance().playRoleSmile(2);
    }
}
