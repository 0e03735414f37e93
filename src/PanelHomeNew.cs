/*
 * Home-screen controller. It registers for Escape, sets up music, effects and ad state, and
 * subscribes to three ADControl callbacks. The buttons, the exit panel and the rest panel lead to
 * other scenes. Every path that loads another scene from here first removes the ADControl handlers
 * this panel added, and the exit and rest panels share the same "image" handling for opening a
 * coloring picture.
 */
using UnityEngine;

public class PanelHomeNew : MonoBehaviour
{
    public GameObject panelExitInstantiate;
    public GameObject panelLoadingInstantiate;

    public GameObject buttonIcon;
    public GameObject buttonParent;
    public GameObject buttonOma;
    public GameObject buttonApps;
    public GameObject buttonEffect;
    public GameObject buttonBG;

    private static PanelLoading.panelClose ato;

    void Start()
    {
        // Makes keyMonitor forward Escape to this object, where onKeyCode receives it by
        // SendMessage.
        keyMonitor.getInstance().CurrentReceiver = gameObject;
        init();

        // Sends the HOME value to the "UTAshowTableScreen" method on the object tagged "Android".
        // That object must exist, or FindGameObjectWithTag returns null and this line throws.
        GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.HOME);
        //是否能显示休息界面
        ADControl.getInstance().IsCanShowRest = true;
        ADControl.getInstance().showBanner(ADALIGN.TOP);

        // Subscribed after init, so all three ADControl handlers are in place once Start ends.
        ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;
    }

    void onKeyCode(KeyCode kc)
    {
        // Escape opens the exit panel. The banner is hidden, rest is disallowed and IsShow is set
        // while the panel is up, and the callback clears IsShow before acting on the panel's
        // result.
        if (kc == KeyCode.Escape)
        {
            AudioManagerScript.getInstance().playButton();
            //游戏退出
            ADControl.getInstance().hideBanner(true);
            ADControl.getInstance().IsCanShowRest = false;
            ADControl.getInstance().IsShow = true;

            GameObject panelExit = Instantiate(panelExitInstantiate);
            panelExit.GetComponent<PanelExit>().initDelegate("tuichu", delegate(string str)
            {
                ADControl.getInstance().IsShow = false;
                if (str.Equals("close"))
                {
                    // Closing restores the banner and rest permission that were taken away when
                    // the panel opened.
                    ADControl.getInstance().showBanner(ADALIGN.TOP);
                    ADControl.getInstance().IsCanShowRest = true;
                    Destroy(panelExit);
                }
                else if (str.Equals("quit"))
                {
                    ADControl.getInstance().Destroy();
                    Application.Quit();
                }
                else if (str.StartsWith("image"))
                {
                    AudioManagerScript.getInstance().stopEffect(10);
                    // These three handlers are removed before the scene changes. ADControl is
                    // reached through getInstance rather than owned by this panel, so it keeps no
                    // handler pointing at this panel.
                    ADControl.getInstance().MiniGameCallBack -= onMiniGame;
                    ADControl.getInstance().HomeButtonCallBack -= onHomeButton;
                    ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
                    ADControl.getInstance().IsCanShowRest = false;
                    string name = str.Replace("image", string.Empty);
                    // The panel result "image07" gives name "07" and picNum 7, which is below 25,
                    // so it picks "colorGameTrad" and the path "colorGame/07/". "image30" gives
                    // "colorGameSim". A suffix that isn't a number makes int.Parse throw.
                    int picNum = int.Parse(name);

                    if (picNum >= 25)
                    {
                        Exchange.selectColorTorSfromWhere = "colorGameSim";
                    }
                    else
                    {
                        Exchange.selectColorTorSfromWhere = "colorGameTrad";
                    }

                    Exchange.colorGamePicPath = "colorGame/" + name + "/";
                    Exchange.colorGameNum = name;

                    Exchange.colorGamePicNum = picNum;
                    // Exchange.isFennerel chooses between the two variants of each scene; the
                    // other scene loads follow the same rule.
                    if (Exchange.isFennerel)
                        Application.LoadLevel("colorGameFennerel");
                    else
                        Application.LoadLevel("colorGame");
                }
            });
        }
    }

    private void onPanelRestShow()
    {
        ADControl.getInstance().hideBanner(true);
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;

        GameObject panelExit = Instantiate(panelExitInstantiate);
        // The rest panel uses the same PanelExit prefab in "xiuxi" mode. Here "quit" only closes
        // the panel and restores the banner and rest permission. It never exits the application.
        panelExit.GetComponent<PanelExit>().initDelegate("xiuxi", delegate(string str)
        {
            ADControl.getInstance().IsShow = false;
            if (str.Equals("quit"))
            {
                ADControl.getInstance().showBanner(ADALIGN.TOP);
                ADControl.getInstance().IsCanShowRest = true;
                Destroy(panelExit);
            }
            else if (str.StartsWith("image"))
            {
                AudioManagerScript.getInstance().stopEffect(10);
                ADControl.getInstance().MiniGameCallBack -= onMiniGame;
                ADControl.getInstance().HomeButtonCallBack -= onHomeButton;
                ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
                ADControl.getInstance().IsCanShowRest = false;
                string name = str.Replace("image", string.Empty);
                int picNum = int.Parse(name);

                if (picNum >= 25)
                {
                    Exchange.selectColorTorSfromWhere = "colorGameSim";
                }
                else
                {
                    Exchange.selectColorTorSfromWhere = "colorGameTrad";
                }

                Exchange.colorGamePicPath = "colorGame/" + name + "/";
                Exchange.colorGameNum = name;

                Exchange.colorGamePicNum = picNum;
                if (Exchange.isFennerel)
                    Application.LoadLevel("colorGameFennerel");
                else
                    Application.LoadLevel("colorGame");
            }
        });
    }

    private void init()
    {
        // The audio state comes from Exchange.bgSound and Exchange.effectSound, where 1 means on.
        // The sprites start as the unmuted ones and are switched only for the muted case.
        ADControl.getInstance().initNative();
        if (Exchange.bgSound == 1)
        {
            AudioManagerScript.getInstance().playBG(true);
        }
        else
        {
            AudioManagerScript.getInstance().playBG(false);
            buttonBG.GetComponent<tk2dSprite>().SetSprite("ck_button_music_mute");
        }
        if (Exchange.effectSound == 1)
        {
            AudioManagerScript.getInstance().playEffect(10);
        }
        else
        {
            AudioManagerScript.getInstance().stopEffect(10);
            buttonEffect.GetComponent<tk2dSprite>().SetSprite("ck_button_effect_mute");
        }
        // The four promotional buttons start hidden. They are shown only when onHomeButton
        // receives "1" or a sprite for their slot.
        buttonIcon.SetActive(false);
        buttonParent.SetActive(false);
        buttonOma.SetActive(false);
        buttonApps.SetActive(false);

        // The handlers are added here and removed on every path that leaves the scene or finishes
        // the mini game.
        ADControl.getInstance().MiniGameCallBack += onMiniGame;
        ADControl.getInstance().HomeButtonCallBack += onHomeButton;
    }

    private void onButtonBg()
    {
        AudioManagerScript.getInstance().playButton();
        // Flips between 0 and 1, then saves the new value to PlayerPrefs under "bgSound" and
        // updates the music and the sprite to match.
        if (Exchange.bgSound == 1)
        {
            Exchange.bgSound = 0;
        }
        else
        {
            Exchange.bgSound = 1;
        }
        if (Exchange.bgSound == 1)
        {
            PlayerPrefs.SetInt("bgSound", 1);
            AudioManagerScript.getInstance().playBG(true);
            buttonBG.GetComponent<tk2dSprite>().SetSprite("ck_button_music");
        }
        else
        {
            PlayerPrefs.SetInt("bgSound", 0);
            AudioManagerScript.getInstance().playBG(false);
            buttonBG.GetComponent<tk2dSprite>().SetSprite("ck_button_music_mute");
        }
    }

    private void onButtonEffect()
    {
        AudioManagerScript.getInstance().playButton();
        // Turning effects off stops effect 10 at once. Turning them on only saves the value and
        // swaps the sprite.
        if (Exchange.effectSound == 1)
        {
            AudioManagerScript.getInstance().stopEffect(10);
            Exchange.effectSound = 0;
        }
        else
        {
            Exchange.effectSound = 1;
        }
        if (Exchange.effectSound == 1)
        {
            PlayerPrefs.SetInt("effectSound", 1);
            buttonEffect.GetComponent<tk2dSprite>().SetSprite("ck_button_effect");
        }
        else
        {
            PlayerPrefs.SetInt("effectSound", 0);
            buttonEffect.GetComponent<tk2dSprite>().SetSprite("ck_button_effect_mute");
        }
    }

    void onButton1()
    {
        // Removes the handlers before the loading panel takes over. The scene loads only when that
        // panel reports "close".
        ADControl.getInstance().MiniGameCallBack -= onMiniGame;
        ADControl.getInstance().HomeButtonCallBack -= onHomeButton;
        Exchange.selectPaintFromWhere = "home";

        AudioManagerScript.getInstance().stopEffect(10);
        AudioManagerScript.getInstance().playButton();
        AudioManagerScript.getInstance().playEffect(8);

        ADControl.getInstance().hideBanner(true);

        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
        ADControl.getInstance().IsCanShowRest = false;

        // The callback ignores every result other than "close", so no other result changes the
        // scene.
        GameObject panelLoading = Instantiate(panelLoadingInstantiate);
        panelLoading.GetComponent<PanelLoading>().initDelegate(delegate(string paras)
        {
            if (paras.Equals("close"))
            {
                if (Exchange.isFennerel)
                    Application.LoadLevel("paintGameFreeFennerel");
                else
                    Application.LoadLevel("paintGameFree");
            }
        });
    }

    void onButton2()
    {
        ADControl.getInstance().MiniGameCallBack -= onMiniGame;
        ADControl.getInstance().HomeButtonCallBack -= onHomeButton;
        Exchange.selectPaintFromWhere = "home";

        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
        AudioManagerScript.getInstance().playButton();
        // Unlike onButton1, this loads the scene at once, without a loading panel or hiding the
        // banner.
        if (Exchange.isFennerel)
            Application.LoadLevel("selectPaintMapFennerel");
        else
            Application.LoadLevel("selectPaintMap");
    }

    void onButton3()
    {
        ADControl.getInstance().MiniGameCallBack -= onMiniGame;
        ADControl.getInstance().HomeButtonCallBack -= onHomeButton;
        Exchange.selectColorTorSfromWhere = "home";

        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
        AudioManagerScript.getInstance().playButton();
        Exchange.selectColorTorSfromWhere = "home";
        if (Exchange.isFennerel)
            Application.LoadLevel("selectColorFennerel");
        else
            Application.LoadLevel("selectColor");
    }

    private void onMiniGame(string str)
    {
        if (str.Equals("success"))
        {
            // Clearing the receiver makes keyMonitor drop Escape after a successful mini game, and
            // all three handlers are detached.
            keyMonitor.getInstance().CurrentReceiver = null;
            AudioManagerScript.getInstance().stopEffect(10);
            ADControl.getInstance().MiniGameCallBack -= onMiniGame;
            ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
            ADControl.getInstance().HomeButtonCallBack -= onHomeButton;
        }
    }

    private void onHomeButton(string buttonName, object[] obs)
    {
        if (buttonName.Equals("leftTop"))
        {
            // For the string slots, obs[0] equal to "1" shows that button and any other string
            // hides it.
            if ((obs[0] as string).Equals("1"))
            {
                buttonParent.SetActive(true);
            }
            else
            {
                buttonParent.SetActive(false);
            }
        }
        if (buttonName.Equals("rightTop"))
        {
            if ((obs[0] as string).Equals("1"))
            {
                buttonOma.SetActive(true);
            }
            else
            {
                buttonOma.SetActive(false);
            }
        }
        if (buttonName.Equals("rightBottom"))
        {
            if ((obs[0] as string).Equals("1"))
            {
                buttonApps.SetActive(true);
            }
            else
            {
                buttonApps.SetActive(false);
            }
        }
        if (buttonName.Equals("leftBottom"))
        {
            // Here obs[0] is a Sprite rather than a string, and a null array hides the icon.
            if (obs != null)
            {
                Sprite sprite = obs[0] as Sprite;
                buttonIcon.SetActive(true);
                // Scales the sprite to 75 units each way whatever its pixel size. A 150x300
                // texture gives a scale of (0.5, 0.25).
                float scalex = 75.0f / sprite.texture.width;
                float scaley = 75.0f / sprite.texture.height;
                buttonIcon.transform.Find("sprite").GetComponent<SpriteRenderer>().sprite = sprite;
                buttonIcon.transform.Find("sprite").transform.localScale = new Vector3(scalex, scaley, 1);
            }
            else
            {
                buttonIcon.SetActive(false);
            }
        }
        // Sets the effect and music state for this session only. Unlike onButtonEffect and
        // onButtonBg, nothing is written to PlayerPrefs.
        if (buttonName.Equals("effect"))
        {
            if ((obs[0] as string).Equals("1"))
            {
                Exchange.effectSound = 1;
                buttonEffect.GetComponent<tk2dSprite>().SetSprite("ck_button_effect");
            }
            else
            {
                Exchange.effectSound = 0;
                AudioManagerScript.getInstance().stopEffect(10);
                buttonEffect.GetComponent<tk2dSprite>().SetSprite("ck_button_effect_mute");
            }
        }
        if (buttonName.Equals("bg"))
        {
            if ((obs[0] as string).Equals("1"))
            {
                Exchange.bgSound = 1;
                AudioManagerScript.getInstance().playBG(true);
                buttonBG.GetComponent<tk2dSprite>().SetSprite("ck_button_music");
            }
            else
            {
                Exchange.bgSound = 0;
                AudioManagerScript.getInstance().playBG(false);
                buttonBG.GetComponent<tk2dSprite>().SetSprite("ck_button_music_mute");
            }
        }
    }

    private void showGameCenter()
    {
        // Each of these four methods plays the button sound and then passes the request on to
        // ADControl.
        AudioManagerScript.getInstance().playButton();
        ADControl.getInstance().ShowGameCenter();
    }

    private void showGameRecommend()
    {
        AudioManagerScript.getInstance().playButton();
        ADControl.getInstance().ShowGameRecommend();
    }

    private void showIconAD()
    {
        AudioManagerScript.getInstance().playButton();
        ADControl.getInstance().ShowIconAD();
    }

    private void showParentsCenter()
    {
        AudioManagerScript.getInstance().playButton();
        ADControl.getInstance().ShowParentsCenter();
    }
}
