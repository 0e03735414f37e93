/*
 * Runs one colouring-page scene: it loads a region map and outline from an XOR-encoded asset
 * bundle plus two saved layer PNGs, then turns taps and drags into edits on a 1080 × 720 colour
 * layer (baseDraw) and a stamp layer above it (baseDrawPic). Update routes each press by the
 * collider hit and by paintType to a region fill, a region-limited brush or pattern brush, a
 * stamp, or the slider wipe, and each edit first pushes snapshots onto the shared undo stacks.
 * Button handlers and Messenger messages switch tools and colours, while the menu, rest and share
 * flows save the layers, capture the screen and change scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;
using System.IO;

public class PanelColorControl : MonoBehaviour
{
    /// <summary>
    /// Name of the stamp texture under Resources/stamp. It also picks the stamp sound and animation
    /// clip, and the names "01", "05", "06", "03" and "10" get an animated placement in Update
    /// instead of an immediate one.
    /// </summary>
    private string picName = "01";
    /// <summary>
    /// Colour layer: the texture of draw's sprite, filled in getSavePngIEnumerator and changed in
    /// place by fills, brushes, wipes and undo. The index math here treats it as 1080 pixels wide
    /// and 720 high.
    /// </summary>
    private Texture2D baseDraw;
    /// <summary>
    /// Stamp layer drawn over the colour layer: drawPic's texture, transparent where nothing is
    /// stamped. Brushes and fills bake in or clear its pixels, which is why many edits snapshot
    /// both layers together as undo code 3.
    /// </summary>
    private Texture2D baseDrawPic;
    private Texture2D baseDrawSave;
    /// <summary>
    /// Region map loaded from the bundle's "check" asset. Pixels sharing one opaque colour form one
    /// paintable region, and a map pixel with alpha 0 is not paintable by a fill.
    /// </summary>
    private Texture2D baseColor;
    /// <summary>
    /// Set in init to localScale × 0.93. A touch offset in world units is multiplied by 100 and
    /// divided by this to give layer pixels.
    /// </summary>
    private Vector2 scale = new Vector2();

    /// <summary>
    /// Active tool: 1 region fill, 2 region-limited brush (also the eraser when isEraser is set), 3
    /// stamp, 4 pattern brush using drawBG2. The scene starts with the brush.
    /// </summary>
    private int paintType = 2;
    private int maxPiece;

    private bool isPause = false;

    public GameObject picAnInstantiate1;
    public GameObject picAnInstantiate2;

    private bool isLine = true;

    public GameObject eraserWhite;

    public GameObject touch3;
    public GameObject eraserTX;
    public GameObject touchTX;
    /// <summary>
    /// Color32 copy of baseColor's pixels, read row by row at index y * 1080 + x to find the region
    /// under a press.
    /// </summary>
    private Color32[] colorPng;
    private Vector2 touchPoint = Vector2.zero;
    private Vector2 touchPointSave = Vector2.zero;
    private Vector2 touchStart = Vector2.zero;
    private Vector2 touchEnd = Vector2.zero;

    /// <summary>
    /// Whole-layer undo snapshots. undoInt holds one code per record (1 colour layer, 2 stamp
    /// layer, 3 both), and that code is the only link telling which of the two lists holds an entry
    /// for the record.
    /// </summary>
    private List<Color[]> undoDraw = new List<Color[]>();
    private List<Color[]> undoDrawPic = new List<Color[]>();
    public List<int> undoInt = new List<int>();
    private int maxUndo = 4;

    /// <summary>
    /// r is the layer's rectangle in world space, used to turn touches into pixels; viewR, built
    /// from the view markers, limits where fills and stamps are accepted.
    /// </summary>
    Rect r;
    Rect viewR;
    /// <summary>
    /// Markers for r: p3 gives the bottom-left corner, p4 the right edge and p1 the top edge.
    /// </summary>
    public GameObject p1;
    public GameObject p2;
    public GameObject p3;
    public GameObject p4;

    /// <summary>
    /// Markers for viewR; viewP3 and viewP2 also bound the screen captures in saveSmall and
    /// screenShot.
    /// </summary>
    public GameObject viewP1;
    public GameObject viewP2;
    public GameObject viewP3;
    public GameObject viewP4;

    public GameObject flash;
    private Color colorEnd = new Color(1f, 1f, 1f, 0f);
    private Color colorStart = new Color(1f, 1f, 1f, 1f);
    /// <summary>
    /// Flash fade state for Update: the alpha rises by flashTimeAdd each frame, the step turns
    /// negative at 1, and at 0 both values are put back to these starting ones.
    /// </summary>
    private float flashTime = 0.01f;
    private float flashTimeAdd = 0.2f;

    /// <summary>
    /// line and normal are replaced by instances from the bundle when it loads; draw and drawPic
    /// carry the two layer textures; drawBG2 holds the tiled pattern for the pattern brush.
    /// </summary>
    public GameObject line;
    public GameObject normal;
    public GameObject draw;
    public Texture2D drawBG2;
    public GameObject drawPic;

    public GameObject baseGO;

    public GameObject panel_right;
    public GameObject panel_left;
    public GameObject panel_down;
    public GameObject panel_downPic;
    public GameObject panel_downFen;
    public GameObject panel_downAll;
    public GameObject panel_share;

    public GameObject bgSprite;
    public GameObject bgSpriteDown;

    public GameObject slider;
    public GameObject sliderTop;
    public GameObject sliderDown;

    public GameObject buttonHand;
    public GameObject buttonLine;
    public GameObject buttonEraser;
    public GameObject buttonColor;
    public GameObject buttonPic;
    public GameObject buttonEye;
    public GameObject buttonFen;

    /// <summary>
    /// Colour used by fills and the brush; white is stored as is even though the buttons show it as
    /// grey.
    /// </summary>
    public Color currentColor;
    private int yy = 0;
    private int xx = 0;
    /// <summary>
    /// The eraser is the brush path (paintType 2) with this flag set: strokes blend toward white
    /// instead of currentColor, still limited to the pressed region.
    /// </summary>
    private bool isEraser = false;
    /// <summary>
    /// Normal-colour mode: fills and brushes make both layers transparent instead of painting.
    /// </summary>
    private bool isNormalColor = false;
    private bool isShowShare = false;

    /// <summary>
    /// isSlider and isHand say which drag Update continues after a press; isUndoSaved says whether
    /// the current stroke already has its undo record.
    /// </summary>
    private bool isSlider = false;
    private bool isHand = false;
    private bool isUndoSaved = false;

    /// <summary>
    /// Last pointer position seen by updateSlider, used to skip frames where the pointer has not
    /// moved.
    /// </summary>
    private Vector2 v2Eraser = Vector2.zero;

    private GameObject[] piece;
    private Texture2D pic2D;
    private Vector2[] bezierArray = new Vector2[3] { Vector2.zero, Vector2.zero, Vector2.zero };
    /// <summary>
    /// Set by the share buttons to 1, 2, 3 or 4; CaptureScreenshot treats 4 as save only and sends
    /// the other values on with the file name.
    /// </summary>
    private int shareType = 0;
    private bool isFlash = false;
    private float penRSave = 0f;
    /// <summary>
    /// Whole-layer copies of the colour and stamp layers, refreshed at load, when entering fill
    /// mode, after each fill and on undo while in fill mode.
    /// </summary>
    private Color[] save1;
    private Color[] save2;
    private int bezierNum = 0;
    /// <summary>
    /// Counts finished loads: the bundle and the two saved layers each add one, and whichever
    /// brings it to 3 runs the page reveal, so the three may finish in any order.
    /// </summary>
    private int loadCount = 0;
    /// <summary>
    /// penRSave is the slider depth from the last updateSlider, 0 at sliderTop and 1 at sliderDown;
    /// penRSaveMax is the deepest depth already wiped during the current press.
    /// </summary>
    private float penRSaveMax = 0f;
    private float saveYBgSpriteDown = 0f;
    /// <summary>
    /// Number of stamp animations still playing. Several handlers return early while it is above 0,
    /// because each animation writes into baseDrawPic when it ends.
    /// </summary>
    private int picAnCount = 0;
    /// <summary>
    /// Bounding box of each region keyed by its map colour, filled by getPiNew, so
    /// setColorCoroutine scans only that box instead of the whole map.
    /// </summary>
    private Dictionary<Color32, MinMaxPoint> regions = new Dictionary<Color32, MinMaxPoint>();
    /// <summary>
    /// Rest position of the bottom panel, which onVisible slides below and back to.
    /// </summary>
    private Vector2 panelDownPosSave = new Vector2(0f, 0f);

    private bool isEye = false;

    /// <summary>
    /// Index into colorPng of the pixel pressed when a brush stroke began; every segment of that
    /// stroke is limited to this pixel's region.
    /// </summary>
    private long checkIndex = 0;

    public Color bgColor;
    /// <summary>
    /// Slides the bottom panel 2 units below its rest position while a brush stroke is held (true)
    /// and back on release (false). DOKill first stops a half-finished slide, so a quick press and
    /// release never leaves two tweens moving the panel at once.
    /// </summary>
    private void onVisible(bool isHide)
    {
        if (isHide)
        {
            isHideFlag = true;
            panel_downAll.transform.DOKill();
            panel_downAll.transform.DOLocalMoveY(panelDownPosSave.y - 2f, 1f, false).SetEase(Ease.OutSine);
        }
        else
        {
            isHideFlag = false;
            panel_downAll.transform.DOKill();
            panel_downAll.transform.DOLocalMoveY(panelDownPosSave.y, 0.5f, false).SetEase(Ease.OutSine);
        }
    }

    public GameObject panelExitInstantiate;
    public GameObject panelPushInstantiate;
    public GameObject panelPushInstantiate2;
    public Vector2 panelLeftPosSave;
    private Vector2 panelRightPosSave;
    private bool isHideFlag = false;

    /// <summary>
    /// Opens the push panel from a prefab and holds background sound and the rest prompt while it
    /// is up. Its callback undoes those on "close" and destroys the panel; a reply starting with
    /// "image" passes the rest of the string, a picture number, to onChangeMenu.
    /// </summary>
    private void onButtonPush()
    {
        AudioManagerScript.getInstance().stopHaha();
        AudioManagerScript.getInstance().playButton();
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelPush = GameObject.Instantiate(panelPushInstantiate2);
        panelPush.GetComponent<PanelPush>().initDelegate("push", "color", delegate(string paras)
        {
            ADControl.getInstance().IsShow = false;
            if (paras.Equals("close"))
            {
                AudioManagerScript.getInstance().playHaha();
                ADControl.getInstance().IsCanShowRest = true;
                ADControl.getInstance().showBanner(ADALIGN.TOP);
                GameObject.Destroy(panelPush);
            }
            else if (paras.StartsWith("image"))
            {
                ADControl.getInstance().IsCanShowRest = true;
                onChangeMenu(paras.Replace("image", string.Empty));
            }
        });
    }

    /// <summary>
    /// Leaves this picture for picture num: both layers and the thumbnail are saved while
    /// Exchange.colorGamePicPath still names the current folder, the large arrays are dropped, and
    /// the colouring scene is loaded again. saveSmall builds its path before its first yield, so
    /// changing the path afterwards does not redirect the thumbnail.
    /// </summary>
    private void onChangeMenu(string num)
    {
        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
        AudioManagerScript.getInstance().stopHaha();
        LockScreen.getInstance().lockAll();
        savePng();
        saveSmall();
        regions.Clear();
        regions = null;
        colorPng = null;
        save1 = null;
        save2 = null;
        System.GC.Collect();
        // num must be an integer string, since int.Parse throws otherwise. The number sets the
        // folder "colorGame/<num>/" used by all save paths.
        int picNum = int.Parse(num);
        Exchange.colorGamePicNum = picNum;
        LockScreen.getInstance().lockAll();
        Exchange.colorGamePicPath = "colorGame/" + num + "/";
        Exchange.colorGameNum = num;
            LockScreen.getInstance().unlockAll();
            if (Exchange.isChen)
            {
                Application.LoadLevel("colorGameChen");
            }
            else
            {
                Application.LoadLevel("colorGame");
            }
    }

    /// <summary>
    /// Locks input until the panels have slid in and the loads are done, registers this object for
    /// key events and the tool and colour messages, starts the loads in init and builds the region
    /// boxes. UIAlignment runs before init because init measures the scaled marker positions.
    /// </summary>
    void Start()
    {
        LockScreen.getInstance().lockAll();
        setCurrentGO();
        UIAlignment();
        Messenger.AddListener("normalColor", onNormalColor);
        Messenger.AddListener<Color>("color", onChangeColor);
        Messenger.AddListener<int>("colorType", onChangePaintType);
        Messenger.AddListener<string>("pic", onChangePic);
        Messenger.AddListener <int, Color>("fen", onChangeFen);
        init();
        getPiNew();
        ADControl.getInstance().showBanner(ADALIGN.TOP);
    }

    /// <summary>
    /// Callback for the rest prompt, subscribed only once the three loads finish. It shows the exit
    /// panel: "quit" there just dismisses the panel and resumes the scene, while a reply starting
    /// with "image" switches picture through onChangeMenu.
    /// </summary>
    private void onPanelRestShow()
    {
        AudioManagerScript.getInstance().stopHaha();
        ADControl.getInstance().hideBanner(true);
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelExit = GameObject.Instantiate(panelExitInstantiate);
        panelExit.GetComponent<PanelExit>().initDelegate("xiuxi", delegate(string paras)
        {
            ADControl.getInstance().IsShow = false;
            if (paras.Equals("quit"))
            {
                AudioManagerScript.getInstance().playHaha();
                ADControl.getInstance().showBanner(ADALIGN.TOP);
                ADControl.getInstance().IsCanShowRest = true;
                GameObject.Destroy(panelExit);
            }
            else if (paras.StartsWith("image"))
            {
                ADControl.getInstance().IsCanShowRest = true;
                onChangeMenu(paras.Replace("image", string.Empty));
            }
        });
    }

    /// <summary>
    /// Fits the page to the screen shape. In landscape (x at least y) the page scales by ss,
    /// halfway between 1 and getOnly: getOnly 0.8 gives 1 − 0.2 / 2 = 0.9. Otherwise it scales by
    /// getOnly. Both side panels start 2 units outside and slide in after 0.2 s, and the right
    /// panel's arrival unlocks input.
    /// </summary>
    private void UIAlignment()
    {
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
        {
            float ss = 1f - (1f - UIadaptation.getOnly()) / 2f;
            gameObject.transform.localScale = new Vector3(ss * gameObject.transform.localScale.x,
                ss * gameObject.transform.localScale.y, 1f);
            panel_left.transform.localPosition -= new Vector3(2f, 0f, 0f);
            // The target x is the midpoint between viewP1's x and that x moved 4.8 / localScale.x
            // further out, so the panel lands beside the page whatever the page scale.
            panel_left.transform.DOLocalMoveX((viewP1.transform.localPosition.x - 4.8f / transform.localScale.x) / 2f, 1f, false).SetEase(Ease.OutSine).SetDelay(0.2f);
            panel_right.transform.localPosition += new Vector3(2f, 0f, 0f);
            panel_right.transform.DOLocalMoveX((viewP2.transform.localPosition.x + 4.8f / transform.localScale.x) / 2f, 1f, false).SetEase(Ease.OutSine).SetDelay(0.2f).OnComplete(delegate()
            {
                LockScreen.getInstance().unlockAll();
                GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.PLAY_COLOR);
            });
        }
        else
        {
            gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * gameObject.transform.localScale.x,
                UIadaptation.getOnly() * gameObject.transform.localScale.y, 1f);
            panel_left.transform.localPosition -= new Vector3(2f, 0f, 0f);
            panel_left.transform.DOLocalMoveX((viewP1.transform.localPosition.x - 4.8f * UIadaptation.getOnly() / transform.localScale.x) / 2f, 1f, false).SetEase(Ease.OutSine).SetDelay(0.2f);
            panel_right.transform.localPosition += new Vector3(2f, 0f, 0f);
            panel_right.transform.DOLocalMoveX((viewP2.transform.localPosition.x + 4.8f * UIadaptation.getOnly() / transform.localScale.x) / 2f, 1f, false).SetEase(Ease.OutSine).SetDelay(0.2f).OnComplete(delegate()
            {
                LockScreen.getInstance().unlockAll();
                GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.PLAY_COLOR);
            });
            // The camera anchor is turned off so it no longer places this object, letting the
            // scaled y set next stay in effect.
            gameObject.GetComponent<tk2dCameraAnchor>().enabled = false;
            gameObject.transform.localPosition = new Vector3(0f, gameObject.transform.localPosition.y * UIadaptation.getOnly(), 0f);
        }
    }

    /// <summary>
    /// Slides both side panels and bgSpriteDown back to their aligned positions with the same
    /// targets as UIAlignment; the 0.02 margin lets a nearly square screen take the landscape
    /// branch.
    /// </summary>
    private void UIAlignmentAfter2()
    {
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y - 0.02f)
        {
            panel_left.transform.DOLocalMoveX((viewP1.transform.localPosition.x - 4.8f / transform.localScale.x) / 2f, 1f, false).SetEase(Ease.OutSine);
            panel_right.transform.DOLocalMoveX((viewP2.transform.localPosition.x + 4.8f / transform.localScale.x) / 2f, 1f, false).SetEase(Ease.OutSine).OnComplete(delegate()
            {
                GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.PLAY_COLOR);
                LockScreen.getInstance().unlockAll();
            });
            bgSpriteDown.transform.DOLocalMoveY(saveYBgSpriteDown, 1f, false).SetEase(Ease.OutSine);
        }
        else
        {
            panel_left.transform.DOLocalMoveX((viewP1.transform.localPosition.x - 4.8f * UIadaptation.getOnly() / transform.localScale.x) / 2f, 1f, false).SetEase(Ease.OutSine);
            panel_right.transform.DOLocalMoveX((viewP2.transform.localPosition.x + 4.8f * UIadaptation.getOnly() / transform.localScale.x) / 2f, 1f, false).SetEase(Ease.OutSine).OnComplete(delegate()
            {
                GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.PLAY_COLOR);
                LockScreen.getInstance().unlockAll();
            });
            bgSpriteDown.transform.DOLocalMoveY(saveYBgSpriteDown, 1f, false).SetEase(Ease.OutSine);
        }
    }

    private void setCurrentGO()
    {
        // Makes this object keyMonitor's current receiver; onKeyCode handles the key codes it is
        // given.
        keyMonitor.getInstance().CurrentReceiver = this.gameObject;
    }

    /// <summary>
    /// Escape closes the share flow when the share panel is showing, otherwise it opens the menu
    /// panel.
    /// </summary>
    private void onKeyCode(KeyCode kc)
    {
        if (kc.Equals(KeyCode.Escape))
        {
            if (isShowShare)
            {
                onShare();
            }
            else
            {
                onMenu();
            }
        }
    }

    /// <summary>
    /// Per-frame input. While not paused, a press is sorted by the collider the ray hits:
    /// "buttonMove" starts a slider wipe, "base" starts the tool chosen by paintType, anything else
    /// or no hit cancels. Later frames continue the stroke or the slider, and a release ends both.
    /// While paused only the share panel tap and the flash are handled.
    /// </summary>
    void Update()
    {
        if (!isPause)
        {
            if (Input.GetMouseButtonDown(0))
            {
                touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject.name.Equals("buttonMove"))
                    {
                        // Leaving eye mode takes the same steps in every handler: reset the eye
                        // icon, show both layers again, stop the button wiggle and tell panel_down
                        // through onUpCheckColor.
                        if (isEye)
                        {
                            isEye = false;
                            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
                            draw.gameObject.SetActive(true);
                            drawPic.gameObject.SetActive(true);
                            buttonEye.transform.DOKill();
                            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                            panel_down.SendMessage("onUpCheckColor", false);
                        }
                        // touchStart is cleared so the slider drag never draws a brush segment.
                        isSlider = true;
                        isHand = false;
                        touchStart = Vector2.zero;
                        eraserTX.SendMessage("play");
                        AudioManagerScript.getInstance().playEraserBar(true);
                    }
                    else if (hit.collider.gameObject.name.Equals("base"))
                    {
                        if (isEye)
                        {
                            isEye = false;
                            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
                            draw.gameObject.SetActive(true);
                            drawPic.gameObject.SetActive(true);
                            buttonEye.transform.DOKill();
                            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                            panel_down.SendMessage("onUpCheckColor", false);
                        }
                        isSlider = false;
                        // Fill: the world offset from r's origin becomes pixels. Example with
                        // scale.x 0.93: a point 3.0 units right of the origin is 300 / 0.93 ≈
                        // 322.6, rounded to column 323. A map pixel with alpha 0 belongs to no
                        // region, so nothing is filled or recorded.
                        if (paintType == 1)
                        {
                            isHand = false;
                            touchStart = Vector2.zero;
                            // A press outside viewR returns from Update at once, which also skips
                            // this frame's release and drag handling.
                            if (viewR.Contains(touchPoint))
                            {
                                touchStart = touchPoint - new Vector2(r.x, r.y);
                                touchStart *= 100;
                                long yy = Mathf.RoundToInt(touchStart.y / scale.y);
                                long xx = Mathf.RoundToInt(touchStart.x / scale.x);
                                if (colorPng[yy * 1080 + xx].a == 0)
                                {
                                    ;
                                }
                                else
                                {
                                    AudioManagerScript.getInstance().playTouch(1);
                                    // The undo record is pushed before the coroutine runs; the
                                    // fill itself happens at once inside it, and only the snapshot
                                    // refresh waits 0.1 s.
                                    saveUndo(3);
                                    StartCoroutine(setColorCoroutine(colorPng[yy * 1080 + xx]));
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        else if (paintType == 4)
                        {
                            onVisible(true);
                            touchTX.transform.position = touchPoint;
                            touchTX.SendMessage("playFen");
                            if (isEraser)
                            {
                                AudioManagerScript.getInstance().playHand(true, 0);
                            }
                            else
                            {
                                AudioManagerScript.getInstance().playHand(true, 1);
                            }
                            isHand = true;
                            touchStart = Vector2.zero;
                            Vector2 v2SavetouchStart = touchPoint - new Vector2(r.x, r.y);
                            v2SavetouchStart *= 100;
                            long yy = Mathf.RoundToInt(v2SavetouchStart.y / scale.y);
                            long xx = Mathf.RoundToInt(v2SavetouchStart.x / scale.x);
                            checkIndex = yy * 1080 + xx;
                        }
                        else if (paintType == 2)
                        {
                            onVisible(true);
                            touchTX.transform.position = touchPoint;
                            touchTX.SendMessage("play", isEraser);
                            if (isEraser)
                            {
                                AudioManagerScript.getInstance().playHand(true, 0);
                            }
                            else
                            {
                                AudioManagerScript.getInstance().playHand(true, 1);
                            }
                            isHand = true;
                            touchStart = Vector2.zero;
                            Vector2 v2SavetouchStart = touchPoint - new Vector2(r.x, r.y);
                            v2SavetouchStart *= 100;
                            long yy = Mathf.RoundToInt(v2SavetouchStart.y / scale.y);
                            long xx = Mathf.RoundToInt(v2SavetouchStart.x / scale.x);
                            checkIndex = yy * 1080 + xx;
                        }
                        else if (paintType == 3)
                        {
                            isHand = false;
                            touchStart = Vector2.zero;
                            if (viewR.Contains(touchPoint))
                            {
                                touchStart = touchPoint - new Vector2(r.x, r.y);
                                touchStart *= 100;
                                touchStart.y = Mathf.RoundToInt(touchStart.y / scale.y);
                                touchStart.x = Mathf.RoundToInt(touchStart.x / scale.x);
                                if (picName.Equals("01") || picName.Equals("05") || picName.Equals("06"))
                                {
                                    AudioManagerScript.getInstance().playPicPaint(picName);
                                    Vector2 v2SavetouchStart = touchStart; //临时保存此次坐标
                                    picAnCount++;
                                    Texture2D stamp = Texture2D.Instantiate(pic2D);
                                    GameObject go = GameObject.Instantiate(picAnInstantiate1);
                                    go.transform.position = touchPoint;
                                    // The animation is scaled by the same page factor UIAlignment
                                    // chose, so it matches the size of the page it plays over.
                                    if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
                                    {
                                        float ss = 1f - (1f - UIadaptation.getOnly()) / 2f;
                                        go.transform.localScale = new Vector3(1.2276001f * ss, 1.2276001f * ss, 1f);
                                    }
                                    else
                                    {
                                        go.transform.localScale = new Vector3(1.2276001f * UIadaptation.getOnly(), 1.2276001f * UIadaptation.getOnly(), 1f);
                                    }
                                    go.GetComponent<tk2dSpriteAnimator>().Play(picName);
                                    // When the clip ends the animation object is destroyed, the
                                    // copied stamp is composited at 1.32× by setPicTexture2D,
                                    // which pushes its own undo record, the copy is freed, and
                                    // picAnCount drops so the blocked handlers work again.
                                    go.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c)
                                    {
                                        GameObject.Destroy(go);
                                        setPicTexture2D(v2SavetouchStart, stamp, picName);
                                        Texture2D.Destroy(stamp);
                                        stamp = null;
                                        picAnCount--;
                                    };
                                }
                                else if (picName.Equals("03") || picName.Equals("10"))
                                {
                                    Vector2 v2SavetouchStart = touchStart; //临时保存此次坐标
                                    picAnCount++;
                                    AudioManagerScript.getInstance().playPicPaint(picName);
                                    Texture2D stamp = Texture2D.Instantiate(pic2D);
                                    GameObject go = GameObject.Instantiate(picAnInstantiate2);
                                    go.transform.position = touchPoint;
                                    if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
                                    {
                                        float ss = 1f - (1f - UIadaptation.getOnly()) / 2f;
                                        go.transform.localScale = new Vector3(1.2276001f * ss, 1.2276001f * ss, 1f);
                                    }
                                    else
                                    {
                                        go.transform.localScale = new Vector3(1.2276001f * UIadaptation.getOnly(), 1.2276001f * UIadaptation.getOnly(), 1f);
                                    }
                                    go.GetComponent<tk2dSpriteAnimator>().Play(picName);
                                    go.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c)
                                    {
                                        GameObject.Destroy(go);
                                        setPicTexture2D(v2SavetouchStart, stamp, picName);
                                        Texture2D.Destroy(stamp);
                                        stamp = null;
                                        picAnCount--;
                                    };
                                }
                                else
                                {
                                    setPic(touchStart);
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        isSlider = false;
                        isHand = false;
                        touchStart = Vector2.zero;
                    }
                }
                else
                {
                    touchStart = Vector2.zero;
                    isHand = false;
                    isSlider = false;
                }
            }
            // Release ends the stroke: brush tools bring the bottom panel back, the eraser
            // graphics reset, and a slider drag that went deeper than its last wipe is wiped now.
            if (Input.GetMouseButtonUp(0))
            {
                if (isHand)
                {
                    if (paintType == 2 || paintType == 4)
                    {
                        onVisible(false);
                    }
                }
                // 6.3 is the raised position updateSlider gives eraserWhite at depth 0.
                eraserWhite.transform.localPosition = new Vector3(0f, 6.3f, 0f);
                if (penRSave > penRSaveMax)
                {
                    if (penRSaveMax == 0f)
                    {
                        // penRSaveMax of 0 means nothing was wiped yet in this press, so this wipe
                        // gets its own undo record; otherwise updateSlider already pushed one.
                        saveUndo(3);
                    }
                    // The band spans x 80 to 999 and runs down from row 676 (44 + 632) by penRSave
                    // of the 632 rows. Example penRSave 0.25: bandY = 44 + 632 × 0.75 = 518, bandH
                    // = 158 + 1 = 159, rows 518 to 676. The colour layer turns opaque white there
                    // and the stamp layer transparent.
                    int bandY = (int)(44f + 632f * (1f - penRSave));
                    int bandH = (int)(632f * penRSave) + 1;
                    int bandSize = 920 * bandH;//80 44 920 / 632
                    Color[] whiteP = new Color[bandSize];
                    Color[] whitePP = new Color[bandSize];
                    for (int i = 0; i < whiteP.Length; i++)
                    {
                        whiteP[i] = Color.white;
                        whitePP[i] = Color.white;
                        whitePP[i].a = 0f;
                    }
                    baseDraw.SetPixels(80, bandY, 920, bandH, whiteP);
                    baseDraw.Apply();
                    baseDrawPic.SetPixels(80, bandY, 920, bandH, whitePP);
                    baseDrawPic.Apply();
                    whiteP = null;
                    whitePP = null;
                }
                else
                {
                    ;
                }
                penRSaveMax = 0f;
                bezierNum = 0;
                penRSave = 0f;
                touchTX.SendMessage("stop");
                eraserTX.SendMessage("stop");
                AudioManagerScript.getInstance().playHand(false, 0);
                AudioManagerScript.getInstance().playEraserBar(false);
                touchStart = Vector2.zero;
                isSlider = false;
                isHand = false;

                // SetSpeedBased makes the 4 a speed, so the handle glides back to sliderTop at 4
                // units per second however far down it was.
                slider.transform.DOMoveY(sliderTop.transform.position.y, 4f, false).SetSpeedBased();
            }
            // While a brush stroke is held, each frame draws one segment from the previous pixel
            // to the new one. The effect is moved to last frame's point before touchPoint is
            // refreshed, and the end is clamped to r so dragging off the page draws along its
            // edge.
            if (isHand)
            {
                touchTX.transform.position = touchPoint;
                touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                touchEnd = touchPoint - new Vector2(r.x, r.y);
                touchEnd.x = Mathf.Clamp(touchEnd.x, 0f, r.width);
                touchEnd.y = Mathf.Clamp(touchEnd.y, 0f, r.height);
                touchEnd *= 100;
                touchEnd.y = Mathf.RoundToInt(touchEnd.y / scale.y);
                touchEnd.x = Mathf.RoundToInt(touchEnd.x / scale.x);
                // The first frame of a stroke only records its starting pixel and draws nothing.
                if (touchStart == Vector2.zero)
                {
                    isUndoSaved = false;
                    touchStart = touchEnd;
                    return;
                }
                // The undo entry is recorded before the first segment, so a tap that draws
                // nothing adds none.
                if (!isUndoSaved)
                {
                    saveUndo(3);
                    isUndoSaved = true;
                }
                // Brush and eraser use setColorHandNew2 and paintType 4 uses the pattern brush;
                // both are limited to the region colour under checkIndex.
                if (paintType == 2)
                {
                    setColorHandNew2(touchEnd, touchStart, colorPng[checkIndex]);
                }
                else
                {
                    setColorHandNewFen(touchEnd, touchStart, colorPng[checkIndex]);
                }
                touchStart = touchEnd;
            }
            if (isSlider)
            {
                updateSlider();
            }
        }
        else
        {
            // While paused, a tap on the panel_share collider closes the share flow.
            if (isShowShare)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.collider.gameObject.name.Equals("panel_share"))
                        {
                            onShare();
                        }
                    }
                }
            }
            else if (isFlash)
            {
                // Flash alpha runs 0.01, 0.21 … 1.01, then the step turns to −0.2 and it falls
                // through 0.01 to −0.19, eleven frames in all. At the end the flash hides and the
                // Android-tagged object gets UTAGetDir; the public getDir takes a directory and
                // starts the capture.
                flashTime += flashTimeAdd;
                flash.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, flashTime / 1f);
                if (flashTime >= 1)
                {
                    flashTimeAdd = -flashTimeAdd;
                }
                if (flashTime <= 0)
                {
                    isFlash = false;
                    flashTime = 0.01f;
                    flashTimeAdd = 0.2f;
                    flash.SetActive(false);
                    GameObject.FindGameObjectWithTag("Android").SendMessage("UTAGetDir", this.gameObject);
                }
            }
        }
    }

    private void inCome()
    {
    }

    /// <summary>
    /// Starts the three loads that count toward loadCount (bundle, saved colour layer, saved stamp
    /// layer), loads the current stamp, measures r and viewR from the markers and builds the
    /// default pattern. The bundle name pads the picture number to two digits: 7 becomes
    /// "colorGame07B.sytatra".
    /// </summary>
    private void init()
    {
        string num = string.Empty;
        if (Exchange.colorGamePicNum <= 9)
        {
            num = "0" + Exchange.colorGamePicNum.ToString();
        }
        else
        {
            num = Exchange.colorGamePicNum.ToString();
        }
        string path = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.streamingAssetsPath + "/sytatraFiles/colorGame" + num + "B.sytatra";
        }
        else
        {
            path = "file://" + Application.streamingAssetsPath + "/sytatraFiles/colorGame" + num + "B.sytatra";
        }
        StartCoroutine(LoadGameBytes(path));
        pic2D = Resources.Load("stamp/" + picName) as Texture2D;
        StartCoroutine(getSavePngIEnumerator());
        StartCoroutine(getSavePngPicIEnumerator());
        // r's origin is p3's position and its size reaches p4 in x and p1 in y; viewR is built the
        // same way from the view markers.
        scale.x = transform.localScale.x * 0.93f;
        scale.y = transform.localScale.y * 0.93f;
        r.x = p3.transform.position.x;
        r.y = p3.transform.position.y;
        r.width = p4.transform.position.x - p3.transform.position.x;
        r.height = p1.transform.position.y - p3.transform.position.y;
        viewR.x = viewP3.transform.position.x;
        viewR.y = viewP3.transform.position.y;
        viewR.width = viewP4.transform.position.x - viewP3.transform.position.x;
        viewR.height = viewP1.transform.position.y - viewP3.transform.position.y;

        buttonHand.transform.localEulerAngles = new Vector3(0f, 0f, -10f);
        buttonHand.transform.DORotate(new Vector3(0f, 0f, 10f), 0.7f).SetLoops(-1, LoopType.Yoyo);
        
        AudioManagerScript.getInstance().playHaha();

        // The default pattern is fen2/jf0008, the name onChangeFen builds for 8. Its 360 × 360
        // image is tiled 3 × 2 over 1080 × 720, with point filtering so the tiles stay sharp.
        TextAsset bytes = Resources.Load<TextAsset>("fen2/jf0008");
        drawBG2 = new Texture2D(360, 360, TextureFormat.RGBA32, false);
        drawBG2.LoadImage(bytes.bytes);
        drawBG2 = ScaleTexture(drawBG2, 1080, 720);
        drawBG2.filterMode = FilterMode.Point;
    }

    /// <summary>
    /// Fills the region whose map colour is c32. Only that region's box is scanned; each map pixel
    /// equal to the colour, built with alpha 1, gets currentColor on the colour layer, or
    /// transparency in normal-colour mode, and the stamp layer there is cleared either way. A
    /// colour missing from regions makes the lookup throw KeyNotFoundException.
    /// </summary>
    private IEnumerator setColorCoroutine(Color32 c32)
    {
        Color regionColor = new Color(c32.r / 255.0f, c32.g / 255.0f, c32.b / 255.0f);
        Color cTran = new Color(0f, 0f, 0f, 0f);
        // The region's box in the map: its origin, and its size from the end fields.
        int startX = regions[c32].startX;
        int startY = regions[c32].startY;
        int blockW = regions[c32].endX - regions[c32].startX;
        int blockH = regions[c32].endY - regions[c32].startY;
        Color[] mapPixels = baseColor.GetPixels(startX, startY, blockW, blockH);
        for (int i = 0; i <= mapPixels.Length - 1; i++)
        {
            if (isNormalColor)
            {
                if (mapPixels[i].Equals(regionColor))
                {
                    // Box index i maps to x = startX + i % blockW and y = startY + i / blockW;
                    // with blockW 40, i = 85 is column startX + 5, row startY + 2.
                    baseDraw.SetPixel(startX + i % blockW, startY + i / blockW, cTran);
                    baseDrawPic.SetPixel(startX + i % blockW, startY + i / blockW, cTran);
                }
            }
            else
            {
                if (mapPixels[i].Equals(regionColor))
                {
                    baseDraw.SetPixel(startX + i % blockW, startY + i / blockW, currentColor);
                    baseDrawPic.SetPixel(startX + i % blockW, startY + i / blockW, cTran);
                }
            }
        }
        mapPixels = null;
        baseDraw.Apply();
        baseDrawPic.Apply();
        // After 0.1 s, save1 and save2 are replaced with whole-layer copies taken after the fill.
        yield return new WaitForSeconds(0.1f);
        save1 = null;
        save2 = null;
        save1 = new Color[1080 * 720];
        save1 = baseDraw.GetPixels();
        save2 = new Color[1080 * 720];
        save2 = baseDrawPic.GetPixels();
    }

    /// <summary>
    /// Fills every map pixel equal to c across the whole map, snapshotting a layer only when the
    /// first pixel that would actually change on it is met. A map index i is written at (i % 1080,
    /// i / 1080 + 1), one row above the map row.
    /// </summary>
    private void setColorNew(Color c)
    {
        Color cTran = new Color(0f, 0f, 0f, 0f);
        bool isDrawSaved = false;
        bool isPicSaved = false;
        // undoCount is the undo count before this operation. While the count is unchanged, the
        // first changed layer starts a new record. A second changed layer adds to that record, so a
        // record is 1 (colour layer), 2 (stamp layer) or 3 (both), which onUndo reads.
        int undoCount = undoInt.Count;
        for (int i = 0; i <= colorPng.Length - 1; i++)
        {
            if (colorPng[i].Equals(c))
            {
                if (isNormalColor)
                {
                    if (!isDrawSaved)
                    {
                        // A pixel already transparent on the colour layer won't change, so it does
                        // not trigger the snapshot; the test repeats until a pixel that will
                        // change appears.
                        Color drawPixel = baseDraw.GetPixel(i % 1080, i / 1080 + 1);
                        if (drawPixel.a.Equals(0f))
                        {
                            ;
                        }
                        else
                        {
                            isDrawSaved = true;
                            if (undoCount == undoInt.Count)
                            {
                                // Trimmed the same way as saveUndo: with more than maxUndo records
                                // the oldest is dropped together with the snapshots its code owns.
                                if (undoInt.Count > maxUndo)
                                {
                                    if (undoInt[0] == 1)
                                    {
                                        undoDraw[0] = null;
                                        undoDraw.RemoveAt(0);
                                    }
                                    else if (undoInt[0] == 2)
                                    {
                                        undoDrawPic[0] = null;
                                        undoDrawPic.RemoveAt(0);
                                    }
                                    else
                                    {
                                        undoDraw[0] = null;
                                        undoDrawPic[0] = null;
                                        undoDraw.RemoveAt(0);
                                        undoDrawPic.RemoveAt(0);
                                    }
                                    undoInt.RemoveAt(0);
                                }
                                undoInt.Add(1);
                            }
                            else
                            {
                                undoInt[undoInt.Count - 1]++;
                            }
                            undoDraw.Add(baseDraw.GetPixels());
                        }
                    }
                    if (!isPicSaved)
                    {
                        Color picPixel = baseDrawPic.GetPixel(i % 1080, i / 1080 + 1);
                        if (picPixel.a.Equals(0f))
                        {
                            ;
                        }
                        else
                        {
                            isPicSaved = true;
                            if (undoCount == undoInt.Count)
                            {
                                if (undoInt.Count > maxUndo)
                                {
                                    if (undoInt[0] == 1)
                                    {
                                        undoDraw[0] = null;
                                        undoDraw.RemoveAt(0);
                                    }
                                    else if (undoInt[0] == 2)
                                    {
                                        undoDrawPic[0] = null;
                                        undoDrawPic.RemoveAt(0);
                                    }
                                    else
                                    {
                                        undoDraw[0] = null;
                                        undoDrawPic[0] = null;
                                        undoDraw.RemoveAt(0);
                                        undoDrawPic.RemoveAt(0);
                                    }
                                    undoInt.RemoveAt(0);
                                }
                                undoInt.Add(2);
                            }
                            else
                            {
                                undoInt[undoInt.Count - 1] += 2;
                            }
                            undoDrawPic.Add(baseDrawPic.GetPixels());
                        }
                    }
                    baseDraw.SetPixel(i % 1080, i / 1080 + 1, cTran);
                    baseDrawPic.SetPixel(i % 1080, i / 1080 + 1, cTran);
                }
                else
                {
                    if (!isDrawSaved)
                    {
                        // In colour mode a pixel that already has currentColor won't change, so it
                        // does not trigger the snapshot.
                        if (baseDraw.GetPixel(i % 1080, i / 1080 + 1).Equals(currentColor))
                        {
                            ;
                        }
                        else
                        {
                            isDrawSaved = true;
                            if (undoCount == undoInt.Count)
                            {
                                if (undoInt.Count > maxUndo)
                                {
                                    if (undoInt[0] == 1)
                                    {
                                        undoDraw[0] = null;
                                        undoDraw.RemoveAt(0);
                                    }
                                    else if (undoInt[0] == 2)
                                    {
                                        undoDrawPic[0] = null;
                                        undoDrawPic.RemoveAt(0);
                                    }
                                    else
                                    {
                                        undoDraw[0] = null;
                                        undoDrawPic[0] = null;
                                        undoDraw.RemoveAt(0);
                                        undoDrawPic.RemoveAt(0);
                                    }
                                    undoInt.RemoveAt(0);
                                }
                                undoInt.Add(1);
                            }
                            else
                            {
                                undoInt[undoInt.Count - 1]++;
                            }
                            undoDraw.Add(baseDraw.GetPixels());
                        }
                    }
                    if (!isPicSaved)
                    {
                        Color picPixel = baseDrawPic.GetPixel(i % 1080, i / 1080 + 1);
                        if (picPixel.a.Equals(0f))
                        {
                            ;
                        }
                        else
                        {
                            isPicSaved = true;
                            if (undoCount == undoInt.Count)
                            {
                                if (undoInt.Count > maxUndo)
                                {
                                    if (undoInt[0] == 1)
                                    {
                                        undoDraw[0] = null;
                                        undoDraw.RemoveAt(0);
                                    }
                                    else if (undoInt[0] == 2)
                                    {
                                        undoDrawPic[0] = null;
                                        undoDrawPic.RemoveAt(0);
                                    }
                                    else
                                    {
                                        undoDraw[0] = null;
                                        undoDrawPic[0] = null;
                                        undoDraw.RemoveAt(0);
                                        undoDrawPic.RemoveAt(0);
                                    }
                                    undoInt.RemoveAt(0);
                                }
                                undoInt.Add(2);
                            }
                            else
                            {
                                undoInt[undoInt.Count - 1] += 2;
                            }
                            undoDrawPic.Add(baseDrawPic.GetPixels());
                        }
                    }
                    baseDraw.SetPixel(i % 1080, i / 1080 + 1, currentColor);
                    baseDrawPic.SetPixel(i % 1080, i / 1080 + 1, cTran);
                }
            }
        }
        baseDraw.Apply();
        baseDrawPic.Apply();
    }

    /// <summary>
    /// Draws one soft round segment of radius 13 px between two layer pixels on the colour layer,
    /// with no region limit, writing back by SetPixels without Apply. Only the clamped box around
    /// the segment is read and written: from (100, 200) to (110, 205) gives columns from 86, 38
    /// wide, and rows from 186, 33 high.
    /// </summary>
    private void setColorHand(Vector2 from, Vector2 to)
    {
        float radius = (float)(0 + 13);
        float big_radius = radius * 2;
        float distance = 0;
        float powr = radius + 1f;
        var start = (int)Mathf.Clamp(Mathf.Min(from.y, to.y) - powr, 0, baseDraw.height);
        var start2 = (int)Mathf.Clamp(Mathf.Min(from.x, to.x) - powr, 0, baseDraw.width);
        var end = (int)Mathf.Clamp(Mathf.Max(from.y, to.y) + powr, 0, baseDraw.height);
        var end2 = (int)Mathf.Clamp(Mathf.Max(from.x, to.x) + powr, 0, baseDraw.width);
        var count2 = end2 - start2;
        var count = end - start;

        // Calculate the square of (powr), operations with squares are cheaper
        float powr_s = (radius) * (radius);
        float powr_s_pp = (radius + 1) * (radius + 1);
        Color colorH = new Color(1f, 1f, 1f, 0f);
        Color[] pixels = baseDraw.GetPixels(start2, start, count2, count, 0);
        Color[] pixelsPic = baseDrawPic.GetPixels(start2, start, count2, count, 0);
        Vector2 vStart = new Vector2(start2, start);
        bool isChangePicPx = false;
        for (int y = 0; y < count; y++)
        {
            for (int x = 0; x < count2; x++)
            {
                Vector2 p = new Vector2(x, y) + vStart; //Calculate the current coordinate      
                Vector2 pc = p + new Vector2(0.5f, 0.5f); // It should take line through middle of pixel
                Vector2 intersection = Mathfx.NearestPointStrict(from, to, pc); //Calculate point intersection      
                distance = Vector2.Distance(pc, intersection); //Find the distance from the current coordinate to the bisector
                var distance_s = (pc - intersection).sqrMagnitude; //Calculate the square of the distance, operations with squares are cheaper
                // Pixels whose centre is within 14 px (squared 196) of the segment are weighed.
                // The Gaussian weight is multiplied by 100 and Color.Lerp clamps t to 0..1, so any
                // weight from 0.01 up replaces the pixel outright and only the faint rim blends.
                if (distance_s < powr_s_pp)
                {
                    if (isEraser)
                    {
                        distance_s = Mathfx.GaussFalloff(distance, radius) * 100;
                        if (distance_s > 0)
                        {
                            // Where the stamp layer is empty the colour pixel blends toward the
                            // target; where a stamp shows, the stamp pixel is the starting colour
                            // and the stamp fades out, so the stroke bakes the stamp into the
                            // colour layer.
                            if (pixelsPic[y * count2 + x].a.Equals(0))
                            {
                                pixels[y * count2 + x] = Color.Lerp(pixels[y * count2 + x], Color.white, distance_s);
                            }
                            else
                            {
                                isChangePicPx = true;
                                pixels[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], Color.white, distance_s);
                                pixelsPic[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                            }
                        }
                        else
                        {
                        }
                    }
                    else if (isNormalColor)
                    {
                        distance_s = Mathfx.GaussFalloff(distance, radius) * 100;
                        if (distance_s > 0)
                        {
                            if (pixelsPic[y * count2 + x].a.Equals(0))
                            {
                                pixels[y * count2 + x] = Color.Lerp(pixels[y * count2 + x], colorH, distance_s);
                            }
                            else
                            {
                                isChangePicPx = true;
                                pixels[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                                pixelsPic[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                            }
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        distance_s = Mathfx.GaussFalloff(distance, radius) * 100;
                        if (distance_s > 0)
                        {
                            if (pixelsPic[y * count2 + x].a.Equals(0))
                            {
                                pixels[y * count2 + x] = Color.Lerp(pixels[y * count2 + x], currentColor, distance_s);
                            }
                            else
                            {
                                isChangePicPx = true;
                                pixels[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], currentColor, distance_s);
                                pixelsPic[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                            }
                        }
                        else
                        {
                        }
                    }
                }
            }
        }
        // The stamp layer is written back only when one of its pixels changed.
        if (isChangePicPx)
        {
            baseDrawPic.SetPixels((int)vStart.x, (int)vStart.y, count2, count, pixelsPic, 0);
        }
        baseDraw.SetPixels((int)vStart.x, (int)vStart.y, count2, count, pixels, 0);
        pixels = null;
        pixelsPic = null;
    }

    /// <summary>
    /// The same segment brush as setColorHand, but it calls Apply on each layer it writes, so the
    /// change is uploaded in this frame.
    /// </summary>
    private void setColorHandNew(Vector2 from, Vector2 to)
    {
        bool isChangePicPx = false;
        float radius = (float)(0 + 13);
        float big_radius = radius * 2;
        float distance = 0;
        float powr = radius + 1f;
        var start = (int)Mathf.Clamp(Mathf.Min(from.y, to.y) - powr, 0, baseDraw.height);
        var start2 = (int)Mathf.Clamp(Mathf.Min(from.x, to.x) - powr, 0, baseDraw.width);
        var end = (int)Mathf.Clamp(Mathf.Max(from.y, to.y) + powr, 0, baseDraw.height);
        var end2 = (int)Mathf.Clamp(Mathf.Max(from.x, to.x) + powr, 0, baseDraw.width);
        var count2 = end2 - start2;
        var count = end - start;

        // Calculate the square of (powr), operations with squares are cheaper
        float powr_s = (radius) * (radius);
        float powr_s_pp = (radius + 1) * (radius + 1);
        Color colorH = new Color(1f, 1f, 1f, 0f);
        Color[] pixels = baseDraw.GetPixels(start2, start, count2, count, 0);
        Color[] pixelsPic = baseDrawPic.GetPixels(start2, start, count2, count, 0);
        Vector2 vStart = new Vector2(start2, start);
        Vector2 p;
        Vector2 pc;
        Vector2 intersection;
        float distance_s;
        for (int y = 0; y < count; y++)
        {
            for (int x = 0; x < count2; x++)
            {
                p = new Vector2(x, y) + vStart; //Calculate the current coordinate      
                pc = p + new Vector2(0.5f, 0.5f); // It should take line through middle of pixel
                intersection = Mathfx.NearestPointStrict(from, to, pc); //Calculate point intersection      
                distance = Vector2.Distance(pc, intersection); //Find the distance from the current coordinate to the bisector
                distance_s = (pc - intersection).sqrMagnitude; //Calculate the square of the distance, operations with squares are cheaper
                if (distance_s < powr_s_pp)
                {
                    if (isEraser)
                    {
                        distance_s = Mathfx.GaussFalloff(distance, radius) * 100;
                        if (distance_s > 0)
                        {
                            if (pixelsPic[y * count2 + x].a.Equals(0))
                            {
                                pixels[y * count2 + x] = Color.Lerp(pixels[y * count2 + x], Color.white, distance_s);
                            }
                            else
                            {
                                isChangePicPx = true;
                                pixels[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], Color.white, distance_s);
                                pixelsPic[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                            }
                        }
                        else
                        {
                        }
                    }
                    else if (isNormalColor)
                    {
                        distance_s = Mathfx.GaussFalloff(distance, radius) * 100;
                        if (distance_s > 0)
                        {
                            if (pixelsPic[y * count2 + x].a.Equals(0))
                            {
                                pixels[y * count2 + x] = Color.Lerp(pixels[y * count2 + x], colorH, distance_s);
                            }
                            else
                            {
                                isChangePicPx = true;
                                pixels[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                                pixelsPic[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                            }
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        distance_s = Mathfx.GaussFalloff(distance, radius) * 100;
                        if (distance_s > 0)
                        {
                            if (pixelsPic[y * count2 + x].a.Equals(0))
                            {
                                pixels[y * count2 + x] = Color.Lerp(pixels[y * count2 + x], currentColor, distance_s);
                            }
                            else
                            {
                                isChangePicPx = true;
                                pixels[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], currentColor, distance_s);
                                pixelsPic[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                            }
                        }
                        else
                        {
                        }
                    }
                }
            }
        }
        if (isChangePicPx)
        {
            baseDrawPic.SetPixels((int)vStart.x, (int)vStart.y, count2, count, pixelsPic, 0);
            baseDrawPic.Apply();
        }
        baseDraw.SetPixels((int)vStart.x, (int)vStart.y, count2, count, pixels, 0);
        baseDraw.Apply();
        pixels = null;
        pixelsPic = null;
    }

    /// <summary>
    /// Brush segment limited to one region: it also reads the map over the same box and, in eraser
    /// and colour modes, changes only pixels whose map colour equals c32 at alpha 1. Normal-colour
    /// mode clears without that check. Update passes the new pixel as from and the previous one as
    /// to.
    /// </summary>
    private void setColorHandNew2(Vector2 from, Vector2 to, Color32 c32)
    {
        Color compareColor32 = new Color(c32.r / 255.0f, c32.g / 255.0f, c32.b / 255.0f);
        bool isChangePicPx = false;
        float radius = (float)(0 + 13);
        float big_radius = radius * 2;
        float distance = 0;
        float powr = radius + 1f;
        var start = (int)Mathf.Clamp(Mathf.Min(from.y, to.y) - powr, 0, baseDraw.height);
        var start2 = (int)Mathf.Clamp(Mathf.Min(from.x, to.x) - powr, 0, baseDraw.width);
        var end = (int)Mathf.Clamp(Mathf.Max(from.y, to.y) + powr, 0, baseDraw.height);
        var end2 = (int)Mathf.Clamp(Mathf.Max(from.x, to.x) + powr, 0, baseDraw.width);
        var count2 = end2 - start2;
        var count = end - start;

        // Calculate the square of (powr), operations with squares are cheaper
        float powr_s = (radius) * (radius);
        float powr_s_pp = (radius + 1) * (radius + 1);
        Color colorH = new Color(1f, 1f, 1f, 0f);
        Color[] pixels = baseDraw.GetPixels(start2, start, count2, count, 0);
        Color[] pixelsPic = baseDrawPic.GetPixels(start2, start, count2, count, 0);
        Color[] pixelsCheck = baseColor.GetPixels(start2, start, count2, count, 0);
        Vector2 vStart = new Vector2(start2, start);
        Vector2 p;
        Vector2 pc;
        Vector2 intersection;
        float distance_s;
        for (int y = 0; y < count; y++)
        {
            for (int x = 0; x < count2; x++)
            {
                p = new Vector2(x, y) + vStart; //Calculate the current coordinate      
                pc = p + new Vector2(0.5f, 0.5f); // It should take line through middle of pixel
                intersection = Mathfx.NearestPointStrict(from, to, pc); //Calculate point intersection      
                distance = Vector2.Distance(pc, intersection); //Find the distance from the current coordinate to the bisector
                distance_s = (pc - intersection).sqrMagnitude; //Calculate the square of the distance, operations with squares are cheaper
                if (distance_s < powr_s_pp)
                {
                    if (isEraser)
                    {
                        distance_s = Mathfx.GaussFalloff(distance, radius) * 100;
                        if (distance_s > 0)
                        {
                            if (pixelsPic[y * count2 + x].a.Equals(0))
                            {
                                // A stroke that crosses an outline stops at the region's edge,
                                // because map pixels of any other colour are skipped.
                                if (pixelsCheck[y * count2 + x].Equals(compareColor32))
                                {
                                    pixels[y * count2 + x] = Color.Lerp(pixels[y * count2 + x], Color.white, distance_s);
                                }
                            }
                            else
                            {
                                if (pixelsCheck[y * count2 + x].Equals(compareColor32))
                                {
                                    isChangePicPx = true;
                                    pixels[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], Color.white, distance_s);
                                    pixelsPic[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                                }
                            }
                        }
                        else
                        {
                        }
                    }
                    else if (isNormalColor)
                    {
                        distance_s = Mathfx.GaussFalloff(distance, radius) * 100;
                        if (distance_s > 0)
                        {
                            if (pixelsPic[y * count2 + x].a.Equals(0))
                            {
                                pixels[y * count2 + x] = Color.Lerp(pixels[y * count2 + x], colorH, distance_s);
                            }
                            else
                            {
                                isChangePicPx = true;
                                pixels[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                                pixelsPic[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                            }
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        distance_s = Mathfx.GaussFalloff(distance, radius) * 100;
                        if (distance_s > 0)
                        {
                            if (pixelsPic[y * count2 + x].a.Equals(0))
                            {
                                if (pixelsCheck[y * count2 + x].Equals(compareColor32))
                                {
                                    pixels[y * count2 + x] = Color.Lerp(pixels[y * count2 + x], currentColor, distance_s);
                                }
                            }
                            else
                            {
                                if (pixelsCheck[y * count2 + x].Equals(compareColor32))
                                {
                                    isChangePicPx = true;
                                    pixels[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], currentColor, distance_s);
                                    pixelsPic[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                                }
                            }
                        }
                        else
                        {
                        }
                    }
                }
            }
        }
        if (isChangePicPx)
        {
            baseDrawPic.SetPixels((int)vStart.x, (int)vStart.y, count2, count, pixelsPic, 0);
            baseDrawPic.Apply();
        }
        baseDraw.SetPixels((int)vStart.x, (int)vStart.y, count2, count, pixels, 0);
        baseDraw.Apply();
        pixels = null;
        pixelsPic = null;
    }

    /// <summary>
    /// Pattern brush segment: inside the pressed region each pixel blends toward the drawBG2 pixel
    /// at the same coordinates, so the tiled pattern stays fixed to the page. Stamp pixels there
    /// fade to transparent, but unlike the colour brush the colour pixel blends from its own value,
    /// not from the stamp.
    /// </summary>
    private void setColorHandNewFen(Vector2 from, Vector2 to, Color32 c32)
    {
        Color compareColor32 = new Color(c32.r / 255.0f, c32.g / 255.0f, c32.b / 255.0f);
        bool isChangePicPx = false;
        float radius = (float)(0 + 13);
        float big_radius = radius * 2;
        float distance = 0;
        float powr = radius + 1f;
        var start = (int)Mathf.Clamp(Mathf.Min(from.y, to.y) - powr, 0, baseDraw.height);
        var start2 = (int)Mathf.Clamp(Mathf.Min(from.x, to.x) - powr, 0, baseDraw.width);
        var end = (int)Mathf.Clamp(Mathf.Max(from.y, to.y) + powr, 0, baseDraw.height);
        var end2 = (int)Mathf.Clamp(Mathf.Max(from.x, to.x) + powr, 0, baseDraw.width);
        var count2 = end2 - start2;
        var count = end - start;

        // Calculate the square of (powr), operations with squares are cheaper
        float powr_s = (radius) * (radius);
        float powr_s_pp = (radius + 1) * (radius + 1);
        Color colorH = new Color(1f, 1f, 1f, 0f);
        Color[] pixels = baseDraw.GetPixels(start2, start, count2, count, 0);
        Color[] pixelsPic = baseDrawPic.GetPixels(start2, start, count2, count, 0);
        Color[] pixelsCheck = baseColor.GetPixels(start2, start, count2, count, 0);
        // drawBG2 is 1080 × 720 after ScaleTexture, so the same box indexes it exactly as it
        // indexes the layers.
        Color[] pixelsBG = drawBG2.GetPixels(start2, start, count2, count, 0);
        Vector2 vStart = new Vector2(start2, start);
        Vector2 p;
        Vector2 pc;
        Vector2 intersection;
        float distance_s;
        for (int y = 0; y < count; y++)
        {
            for (int x = 0; x < count2; x++)
            {
                p = new Vector2(x, y) + vStart; //Calculate the current coordinate      
                pc = p + new Vector2(0.5f, 0.5f); // It should take line through middle of pixel
                intersection = Mathfx.NearestPointStrict(from, to, pc); //Calculate point intersection      
                distance = Vector2.Distance(pc, intersection); //Find the distance from the current coordinate to the bisector
                distance_s = (pc - intersection).sqrMagnitude; //Calculate the square of the distance, operations with squares are cheaper
                if (distance_s < powr_s_pp)
                {
                    distance_s = Mathfx.GaussFalloff(distance, radius) * 100;
                    if (distance_s > 0)
                    {
                        if (pixelsPic[y * count2 + x].a.Equals(0))
                        {
                            if (pixelsCheck[y * count2 + x].Equals(compareColor32))
                            {
                                pixels[y * count2 + x] = Color.Lerp(pixels[y * count2 + x], pixelsBG[y * count2 + x], distance_s);
                            }
                        }
                        else
                        {
                            if (pixelsCheck[y * count2 + x].Equals(compareColor32))
                            {
                                isChangePicPx = true;
                                pixels[y * count2 + x] = Color.Lerp(pixels[y * count2 + x], pixelsBG[y * count2 + x], distance_s);
                                pixelsPic[y * count2 + x] = Color.Lerp(pixelsPic[y * count2 + x], colorH, distance_s);
                            }
                        }
                    }
                    else
                    {
                        ;
                    }
                }
            }
        }
        if (isChangePicPx)
        {
            baseDrawPic.SetPixels((int)vStart.x, (int)vStart.y, count2, count, pixelsPic, 0);
            baseDrawPic.Apply();
        }
        baseDraw.SetPixels((int)vStart.x, (int)vStart.y, count2, count, pixels, 0);
        baseDraw.Apply();
        pixels = null;
        pixelsPic = null;
    }

    /// <summary>
    /// Composites a stamp centred on a layer pixel into the stamp layer at 1.32× size. The low
    /// edges clamp to 0, but a stamp reaching the right or top edge is dropped whole, before any
    /// undo record. Example: 100 × 100 becomes 132 × 132; centred at (60, 300) it starts at x
    /// max(0, −6) = 0, y 234. The pic2D parameter hides the field, so the passed copy is used.
    /// </summary>
    private void setPicTexture2D(Vector2 from, Texture2D pic2D, string n)
    {
        int picWidth = (int)(pic2D.width * 1.32f);
        int picHeight = (int)(pic2D.height * 1.32f);
        int xx = (int)from.x;
        int yy = (int)from.y;
        int beginX = xx - picWidth / 2;
        if (beginX < 0)
        {
            beginX = 0;
        }
        int beginH = yy - picHeight / 2;
        if (beginH < 0)
        {
            beginH = 0;
        }
        if (beginX + picWidth >= baseDraw.width)
        {
            return;
        }
        if (beginH + picHeight >= baseDraw.height)
        {
            return;
        }
        saveUndo(2);
        // The resized stamp is taken as picWidth × picHeight pixels, the same box read from the
        // layer, so the two arrays line up index for index.
        Color[] picColors = TextureScale.BilinearGetPixels(pic2D, picWidth, picHeight);
        Color[] bgColors = baseDrawPic.GetPixels(beginX, beginH, picWidth, picHeight);
        float r = 0f;
        float g = 0f;
        float b = 0f;
        float newA = 0f;
        // Alpha 0 leaves the layer, alpha 1 replaces it, and partial alpha composites over it:
        // newA = 1 − (1 − Ab)(1 − Ap), each channel (Cb·(1 − Ap)·Ab + Cp·Ap) / newA. Example:
        // empty background (Ab 0) under red at Ap 0.5 gives newA 0.5 and r = 0.5 / 0.5 = 1, so the
        // stamp keeps its own colour and alpha.
        for (int i = 0; i <= picColors.Length - 1; i++)
        {
            if (picColors[i].a.Equals(0f))
            {
                ;
            }
            else if (picColors[i].a.Equals(1f))
            {
                bgColors[i] = picColors[i];
            }
            else
            {
                newA = 1f - (1f - bgColors[i].a) * (1f - picColors[i].a);
                r = (bgColors[i].r * (1f - picColors[i].a) * bgColors[i].a + picColors[i].r * picColors[i].a) / newA;
                g = (bgColors[i].g * (1f - picColors[i].a) * bgColors[i].a + picColors[i].g * picColors[i].a) / newA;
                b = (bgColors[i].b * (1f - picColors[i].a) * bgColors[i].a + picColors[i].b * picColors[i].a) / newA;
                bgColors[i].r = r;
                bgColors[i].g = g;
                bgColors[i].b = b;
                bgColors[i].a = newA;
            }
        }
        baseDrawPic.SetPixels(beginX, beginH, picWidth, picHeight, bgColors);
        baseDrawPic.Apply();
        picColors = null;
        bgColors = null;
    }

    /// <summary>
    /// Immediate stamp for the names without an animation: the same placement and compositing as
    /// setPicTexture2D but at 1.5× size, using the field pic2D and playing the stamp sound itself.
    /// </summary>
    private void setPic(Vector2 from)
    {
        AudioManagerScript.getInstance().playPicPaint(picName);
        int picWidth = (int)(pic2D.width * 1.5f);
        int picHeight = (int)(pic2D.height * 1.5f);
        int xx = (int)from.x;
        int yy = (int)from.y;
        int beginX = xx - picWidth / 2;
        if (beginX < 0)
        {
            beginX = 0;
        }
        int beginH = yy - picHeight / 2;
        if (beginH < 0)
        {
            beginH = 0;
        }
        if (beginX + picWidth >= baseDraw.width)
        {
            return;
        }
        if (beginH + picHeight >= baseDraw.height)
        {
            return;
        }
        saveUndo(2);
        Color[] picColors = TextureScale.BilinearGetPixels(pic2D, picWidth, picHeight);
        Color[] bgColors = baseDrawPic.GetPixels(beginX, beginH, picWidth, picHeight);
        float r = 0f;
        float g = 0f;
        float b = 0f;
        float newA = 0f;
        for (int i = 0; i <= picColors.Length - 1; i++)
        {
            if (picColors[i].a.Equals(0f))
            {
                ;
            }
            else if (picColors[i].a.Equals(1f))
            {
                bgColors[i] = picColors[i];
            }
            else
            {
                newA = 1 - (1 - bgColors[i].a) * (1 - picColors[i].a);
                r = (bgColors[i].r * (1f - picColors[i].a) * bgColors[i].a + picColors[i].r * picColors[i].a) / newA;
                g = (bgColors[i].g * (1f - picColors[i].a) * bgColors[i].a + picColors[i].g * picColors[i].a) / newA;
                b = (bgColors[i].b * (1f - picColors[i].a) * bgColors[i].a + picColors[i].b * picColors[i].a) / newA;
                bgColors[i].r = r;
                bgColors[i].g = g;
                bgColors[i].b = b;
                bgColors[i].a = newA;
            }
        }
        baseDrawPic.SetPixels(beginX, beginH, picWidth, picHeight, bgColors);
        baseDrawPic.Apply();
        picColors = null;
        bgColors = null;
    }

    /// <summary>
    /// Moves the wipe handle with the pointer and turns its height into ff, 0 at sliderTop and 1 at
    /// sliderDown. Example: top 3, bottom −3, pointer 0 gives ff 0.5, so eraserTX sits at 2.88 −
    /// 3.15 = −0.27 and eraserWhite at 3.15. The tween back to the top is killed first so the drag
    /// wins.
    /// </summary>
    private void updateSlider()
    {
        slider.transform.DOKill();
        Vector2 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The full pointer position is compared before its x is zeroed, so any pointer movement
        // counts.
        if (v2Eraser.Equals(mPos))
        {
            return;
        }
        else
        {
            v2Eraser = mPos;
        }
        mPos.x = 0f;
        if (mPos.y < sliderDown.transform.position.y)
        {
            mPos.y = sliderDown.transform.position.y;
        }
        if (mPos.y > sliderTop.transform.position.y)
        {
            mPos.y = sliderTop.transform.position.y;
        }
        slider.transform.position = new Vector3(slider.transform.position.x, mPos.y, slider.transform.position.z);
        float ff = (sliderTop.transform.position.y - mPos.y) / (sliderTop.transform.position.y - sliderDown.transform.position.y);
        eraserTX.transform.localPosition = new Vector3(0f, 2.88f - ff * 6.3f, -2f);
        eraserWhite.transform.localPosition = new Vector3(0f, (1f - ff) * 6.3f, 0f);
        // A wipe happens when the handle turns back up beyond the deepest wipe so far. Example:
        // down to 0.5, then up to 0.45: 0.45 < 0.5 and 0.45 > 0, so the band for depth 0.5 is
        // wiped and penRSaveMax becomes 0.5; moving on up to 0.4 wipes nothing, since 0.4 is not
        // above 0.5.
        if (ff < penRSave)
        {
            if (ff > penRSaveMax)
            {
                // Nothing is wiped yet in this press while penRSaveMax is 0, so the first wipe
                // records the undo entry.
                if (penRSaveMax == 0f)
                {
                    saveUndo(3);
                }
                int bandY = (int)(44f + 632f * (1f - penRSave));
                int bandH = (int)(632f * penRSave) + 1;
                int bandSize = 920 * bandH;//80 44 920 / 632
                Color[] whiteP = new Color[bandSize];
                Color[] whitePP = new Color[bandSize];
                for (int i = 0; i < whiteP.Length; i++)
                {
                    whiteP[i] = Color.white;
                    whitePP[i] = Color.white;
                    whitePP[i].a = 0f;
                }
                baseDrawPic.SetPixels(80, bandY, 920, bandH, whitePP);
                baseDrawPic.Apply();
                baseDraw.SetPixels(80, bandY, 920, bandH, whiteP);
                baseDraw.Apply();
                whiteP = null;
                whitePP = null;
                penRSaveMax = penRSave;
            }
            else
            {

            }
        }
        else
        {
            ;
        }
        // After any pointer move penRSave becomes this frame's depth, which the release code in
        // Update compares with penRSaveMax.
        penRSave = ff;
    }

    /// <summary>
    /// 消息模块专用
    /// </summary>
    public void onChangeColor(Color c)
    {
        // A colour pick leaves eye mode, turns off normal-colour mode and, if the eraser was on,
        // switches back to the plain brush with its wiggle. Otherwise the tool is kept, so picking
        // a colour in fill mode goes on filling.
        if (isEye)
        {
            isEye = false;
            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
            draw.gameObject.SetActive(true);
            drawPic.gameObject.SetActive(true);
            buttonEye.transform.DOKill();
            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            panel_down.SendMessage("onUpCheckColor", false);
        }
        currentColor = c;
        isNormalColor = false;
        if (isEraser)
        {
            paintType = 2;
            isEraser = false;
            buttonEraser.transform.DOKill();
            buttonEraser.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            buttonEraser.transform.Find("circle").gameObject.SetActive(false);
            buttonEraser.transform.Find("flash").gameObject.SetActive(false);

            buttonHand.transform.DOKill();
            buttonHand.transform.localEulerAngles = new Vector3(0f, 0f, -10f);
            buttonHand.transform.DORotate(new Vector3(0f, 0f, 10f), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        // White buttons would not show white, so they take a light grey while currentColor itself
        // stays white.
        if (c.Equals(Color.white)) //白色
        {
            buttonHand.GetComponent<tk2dSprite>().color = new Color(0.8666667f, 0.8666667f, 0.8666667f, 1f);
            buttonColor.GetComponent<tk2dSprite>().color = new Color(0.8666667f, 0.8666667f, 0.8666667f, 1f);
        }
        else
        {
            buttonHand.GetComponent<tk2dSprite>().color = c;
            buttonColor.GetComponent<tk2dSprite>().color = c;
        }
        buttonColor.GetComponent<tk2dSprite>().SetSprite("09");
        buttonHand.GetComponent<tk2dSprite>().SetSprite("10");
    }

    /// <summary>
    /// Darkens the colour for a negative factor or lightens it toward white for a positive one,
    /// clamping each channel to 0..1 and keeping alpha. With r 0.5: factor −0.2 gives 0.5 × 0.8 =
    /// 0.4, factor 0.2 gives 0.5 × 0.2 + 0.5 = 0.6.
    /// </summary>
    public static Color ChangeColor(Color color, float correctionFactor)
    {
        float red = color.r;
        float green = color.g;
        float blue = color.b;

        if (correctionFactor < 0)
        {
            correctionFactor = 1 + correctionFactor;
            red *= correctionFactor;
            green *= correctionFactor;
            blue *= correctionFactor;
        }
        else
        {
            red = (1f - red) * correctionFactor + red;
            green = (1f - green) * correctionFactor + green;
            blue = (1f - blue) * correctionFactor + blue;
        }
        if (red < 0) red = 0;
        if (red > 1) red = 1;
        if (green < 0) green = 0;
        if (green > 1) green = 1;
        if (blue < 0) blue = 0;
        if (blue > 1) blue = 1;
        return new Color(red, green, blue, color.a); ;
    }

    /// <summary>
    /// Message handler that sets paintType directly; unlike the tool buttons it leaves isEraser and
    /// the button animations as they are.
    /// </summary>
    private void onChangePaintType(int t)
    {
        if (isEye)
        {
            isEye = false;
            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
            draw.gameObject.SetActive(true);
            drawPic.gameObject.SetActive(true);
            buttonEye.transform.DOKill();
            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            panel_down.SendMessage("onUpCheckColor", false);
        }
        paintType = t;
    }

    /// <summary>
    /// Reloads the stamp texture only when the name changes; animated stamps already playing keep
    /// their own copies.
    /// </summary>
    private void onChangePic(string _name)
    {
        if (isEye)
        {
            isEye = false;
            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
            draw.gameObject.SetActive(true);
            drawPic.gameObject.SetActive(true);
            buttonEye.transform.DOKill();
            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            panel_down.SendMessage("onUpCheckColor", false);
        }
        if (picName.Equals(_name))
        {
            ;
        }
        else
        {
            picName = _name;
            pic2D = null;
            pic2D = Resources.Load("stamp/" + picName) as Texture2D;
        }
    }

    /// <summary>
    /// Turns on normal-colour mode, in which fills and brushes clear both layers, and switches the
    /// eraser back to the brush if it was on.
    /// </summary>
    private void onNormalColor()
    {
        if (isEye)
        {
            isEye = false;
            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
            draw.gameObject.SetActive(true);
            drawPic.gameObject.SetActive(true);
            buttonEye.transform.DOKill();
            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            panel_down.SendMessage("onUpCheckColor", false);
        }
        isNormalColor = true;
        if (isEraser)
        {
            paintType = 2;
            isEraser = false;
            buttonEraser.transform.DOKill();
            buttonEraser.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

            buttonHand.transform.DOKill();
            buttonHand.transform.localEulerAngles = new Vector3(0f, 0f, -10f);
            buttonHand.transform.DORotate(new Vector3(0f, 0f, 10f), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        buttonColor.GetComponent<tk2dSprite>().SetSprite("09s");
        buttonColor.GetComponent<tk2dSprite>().color = Color.white;
        buttonHand.GetComponent<tk2dSprite>().SetSprite("10s");
        buttonHand.GetComponent<tk2dSprite>().color = Color.white;
    }

    /// <summary>
    /// Sets the pattern: the number is padded to four digits (8 gives "fen2/jf0008"), decoded into
    /// a 360 × 360 texture and tiled to 1080 × 720. If the eraser was on, the tool becomes the
    /// pattern brush; otherwise paintType is left alone.
    /// </summary>
    private void onChangeFen(int _name, Color cc)
    {
        if (cc.Equals(Color.white)) //白色
        {
            buttonFen.GetComponent<tk2dSprite>().color = new Color(0.8666667f, 0.8666667f, 0.8666667f, 1f);
        }
        else
        {
            buttonFen.GetComponent<tk2dSprite>().color = cc;
        }
        TextAsset bytes = Resources.Load<TextAsset>("fen2/jf" + _name.ToString("d4"));
        drawBG2 = new Texture2D(360, 360, TextureFormat.RGBA32, false);
        drawBG2.LoadImage(bytes.bytes);
        drawBG2 = ScaleTexture(drawBG2, 1080, 720);
        drawBG2.filterMode = FilterMode.Point;
        if (isEraser)
        {
            paintType = 4;
            isEraser = false;
            buttonEraser.transform.DOKill();
            buttonEraser.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

            buttonFen.transform.DOKill();
            buttonFen.transform.localEulerAngles = new Vector3(0f, 0f, -10f);
            buttonFen.transform.DORotate(new Vector3(0f, 0f, 10f), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Pattern tool button. It leaves eye mode, ignores presses while a stamp animation plays,
    /// stops the other buttons' wiggle, raises the pattern panel and lowers the colour and stamp
    /// panels. panel_downFen is activated first so its onUp message reaches it.
    /// </summary>
    private void onFen()
    {
        if (isEye)
        {
            isEye = false;
            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
            draw.gameObject.SetActive(true);
            drawPic.gameObject.SetActive(true);
            buttonEye.transform.DOKill();
            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            panel_down.SendMessage("onUpCheckColor", false);
            buttonEye.transform.Find("circle").gameObject.SetActive(false);
        }
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().playButton();
        if (paintType != 4 || isEraser)
        {
            buttonFen.transform.DOKill();
            buttonFen.transform.localEulerAngles = new Vector3(0f, 0f, -10f);
            buttonFen.transform.DORotate(new Vector3(0f, 0f, 10f), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        buttonColor.transform.DOKill();
        buttonColor.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonEraser.transform.DOKill();
        buttonEraser.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonHand.transform.DOKill();
        buttonHand.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        paintType = 4;
        isEraser = false;
        panel_downFen.SetActive(true);
        if (panel_downFen.activeSelf)
        {
            panel_downFen.SendMessage("onUp");
        }
        if (panel_down.activeSelf)
        {
            panel_down.SendMessage("onDown");
        }
        if (panel_downPic.activeSelf)
        {
            panel_downPic.SendMessage("onDown");
        }
    }

    /// <summary>
    /// Toggles eye mode, which hides both paint layers and tells panel_down through onUpCheckColor.
    /// Most tool actions, and presses on the page or slider, turn it back off with the same steps.
    /// </summary>
    private void onEye()
    {
        AudioManagerScript.getInstance().playButton();
        if (isEye)
        {
            isEye = false;
            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
            draw.gameObject.SetActive(true);
            drawPic.gameObject.SetActive(true);
            buttonEye.transform.DOKill();
            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            panel_down.SendMessage("onUpCheckColor", false);
        }
        else
        {
            isEye = true;
            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy02");
            draw.gameObject.SetActive(false);
            drawPic.gameObject.SetActive(false);
            buttonEye.transform.DOKill();
            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, -10f);
            buttonEye.transform.DORotate(new Vector3(0f, 0f, 10f), 0.7f).SetLoops(-1, LoopType.Yoyo);
            panel_down.SendMessage("onUpCheckColor", true);
        }
    }

    /// <summary>
    /// Fill tool button. Coming from another tool it takes fresh whole-layer copies into save1 and
    /// save2, then stops the other buttons' wiggle and raises the colour panel.
    /// </summary>
    private void onColor()
    {
        if (isEye)
        {
            isEye = false;
            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
            draw.gameObject.SetActive(true);
            drawPic.gameObject.SetActive(true);
            buttonEye.transform.DOKill();
            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            panel_down.SendMessage("onUpCheckColor", false);
            buttonEye.transform.Find("circle").gameObject.SetActive(false);
        }
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(20);
        AudioManagerScript.getInstance().playButton();
        if (paintType != 1)
        {
            save1 = null;
            save2 = null;
            save1 = new Color[1080 * 720];
            save1 = baseDraw.GetPixels();
            save2 = new Color[1080 * 720];
            save2 = baseDrawPic.GetPixels();
            buttonColor.transform.DOKill();
            buttonColor.transform.localEulerAngles = new Vector3(0f, 0f, -10f);
            buttonColor.transform.DORotate(new Vector3(0f, 0f, 10f), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        buttonHand.transform.DOKill();
        buttonHand.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonEraser.transform.DOKill();
        buttonEraser.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonFen.transform.DOKill();
        buttonFen.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        paintType = 1;
        isEraser = false;
        if (panel_downFen.activeSelf)
        {
            panel_downFen.SendMessage("onDown");
        }
        if (panel_down.activeSelf)
        {
            panel_down.SendMessage("onUp");
        }
        if (panel_downPic.activeSelf)
        {
            panel_downPic.SendMessage("onDown");
        }
    }

    /// <summary>
    /// Brush button. It also turns the eraser off, and restarts its own wiggle only when coming
    /// from another tool or from the eraser.
    /// </summary>
    private void onHand()
    {
        if (isEye)
        {
            isEye = false;
            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
            draw.gameObject.SetActive(true);
            drawPic.gameObject.SetActive(true);
            buttonEye.transform.DOKill();
            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            panel_down.SendMessage("onUpCheckColor", false);
            buttonEye.transform.Find("circle").gameObject.SetActive(false);
        }
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(21);
        AudioManagerScript.getInstance().playButton();
        if (paintType != 2 || isEraser)
        {
            buttonHand.transform.DOKill();
            buttonHand.transform.localEulerAngles = new Vector3(0f, 0f, -10f);
            buttonHand.transform.DORotate(new Vector3(0f, 0f, 10f), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        buttonColor.transform.DOKill();
        buttonColor.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonEraser.transform.DOKill();
        buttonEraser.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonFen.transform.DOKill();
        buttonFen.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        paintType = 2;
        isEraser = false;
        if (panel_downFen.activeSelf)
        {
            panel_downFen.SendMessage("onDown");
        }
        if (panel_down.activeSelf)
        {
            panel_down.SendMessage("onUp");
        }
        if (panel_downPic.activeSelf)
        {
            panel_downPic.SendMessage("onDown");
        }
    }

    /// <summary>
    /// Stamp tool button. Unlike the other tool buttons it does not check picAnCount; it brings the
    /// bottom panel back, spins the button's circle and raises the stamp panel.
    /// </summary>
    private void onPic()
    {
        if (isEye)
        {
            isEye = false;
            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
            draw.gameObject.SetActive(true);
            drawPic.gameObject.SetActive(true);
            buttonEye.transform.DOKill();
            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            panel_down.SendMessage("onUpCheckColor", false);
            buttonEye.transform.Find("circle").gameObject.SetActive(false);
        }
        onVisible(false);
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(23);
        AudioManagerScript.getInstance().playButton();
        if (paintType != 3)
        {
            buttonPic.transform.DOKill();
            buttonPic.transform.localEulerAngles = new Vector3(0f, 0f, -10f);
            buttonPic.transform.DORotate(new Vector3(0f, 0f, 10f), 0.7f).SetLoops(-1, LoopType.Yoyo);
            buttonPic.transform.Find("circle").transform.DOLocalRotate(new Vector3(0f, 0f, 360f), 6f, RotateMode.WorldAxisAdd).SetLoops(-1, LoopType.Restart);
        }
        buttonColor.transform.DOKill();
        buttonColor.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonHand.transform.DOKill();
        buttonHand.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonEraser.transform.DOKill();
        buttonEraser.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonFen.transform.DOKill();
        buttonFen.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        paintType = 3;
        isEraser = false;
        panel_downPic.SetActive(true);
        if (panel_downFen.activeSelf)
        {
            panel_downFen.SendMessage("onDown");
        }
        if (panel_down.activeSelf)
        {
            panel_down.SendMessage("onDown");
        }
        if (panel_downPic.activeSelf)
        {
            panel_downPic.SendMessage("onUp");
        }
    }

    /// <summary>
    /// Eraser button: the brush path, paintType 2, with isEraser set. The wiggle restarts only when
    /// the eraser was not already on.
    /// </summary>
    private void onEraser()
    {
        if (isEye)
        {
            isEye = false;
            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
            draw.gameObject.SetActive(true);
            drawPic.gameObject.SetActive(true);
            buttonEye.transform.DOKill();
            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            panel_down.SendMessage("onUpCheckColor", false);
            buttonEye.transform.Find("circle").gameObject.SetActive(false);
        }
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(13);
        AudioManagerScript.getInstance().playButton();
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonColor.transform.DOKill();
        buttonColor.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonHand.transform.DOKill();
        buttonHand.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        if (!isEraser)
        {
            buttonEraser.transform.DOKill();
            buttonEraser.transform.localEulerAngles = new Vector3(0f, 0f, -10f);
            buttonEraser.transform.DORotate(new Vector3(0f, 0f, 10f), 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        isEraser = true;
        paintType = 2;
        buttonColor.transform.DOKill();
        buttonColor.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonPic.transform.DOKill();
        buttonPic.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonHand.transform.DOKill();
        buttonHand.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        buttonFen.transform.DOKill();
        buttonFen.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        if (panel_down.activeSelf)
        {
            panel_down.SendMessage("onUp");
        }
        if (panel_downPic.activeSelf)
        {
            panel_downPic.SendMessage("onDown");
        }
        if (panel_downFen.activeSelf)
        {
            panel_downFen.SendMessage("onDown");
        }
    }

    /// <summary>
    /// Toggles the outline overlay, with its visibility kept in isLine.
    /// </summary>
    private void onLine()
    {
        if (isEye)
        {
            isEye = false;
            buttonEye.transform.Find("pic").GetComponent<tk2dSprite>().SetSprite("xxhjy03");
            draw.gameObject.SetActive(true);
            drawPic.gameObject.SetActive(true);
            buttonEye.transform.DOKill();
            buttonEye.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            panel_down.SendMessage("onUpCheckColor", false);
            buttonEye.transform.Find("circle").gameObject.SetActive(false);
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playButton();
        if (isLine)
        {
            AudioManagerScript.getInstance().playEffect(19);
            buttonLine.transform.DOKill();
            line.SetActive(false);
            isLine = false;
        }
        else
        {
            buttonLine.transform.DOKill();
            buttonLine.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            line.SetActive(true);
            isLine = true;
        }
    }

    /// <summary>
    /// Records the layers before a fill, stroke, stamp or wipe, as setColorNew does: code 1 keeps
    /// the colour layer, 2 the stamp layer, 3 both. Past maxUndo + 1 records the oldest is dropped
    /// with the snapshots its code owns.
    /// </summary>
    private void saveUndo(int code)
    {
        // The two != tests cover all three codes: code 3 removes from both lists, 1 only from
        // undoDraw, 2 only from undoDrawPic.
        if (undoInt.Count > maxUndo)
        {
            if (undoInt[0] != 2)
            {
                undoDraw.RemoveAt(0);
            }
            if (undoInt[0] != 1)
            {
                undoDrawPic.RemoveAt(0);
            }
            undoInt.RemoveAt(0);
        }
        // Each snapshot is a whole-layer GetPixels copy of 1080 × 720 = 777,600 colours, so five
        // records of code 3 hold ten such arrays.
        if (code != 2)
        {
            undoDraw.Add(baseDraw.GetPixels());
        }
        if (code != 1)
        {
            undoDrawPic.Add(baseDrawPic.GetPixels());
        }
        undoInt.Add(code);
    }

    /// <summary>
    /// Pops the newest record and restores each layer its code names from the top of that layer's
    /// list; in fill mode save1 or save2 is pointed at the restored array too. Does nothing while a
    /// stamp animation plays. With no records both lists are cleared so they stay empty together.
    /// </summary>
    private void onUndo()
    {
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(14);
        AudioManagerScript.getInstance().playButton();
        if (undoInt.Count > 0)
        {
            int i = undoInt[undoInt.Count - 1];
            undoInt.RemoveAt(undoInt.Count - 1);
            if (i == 1)
            {
                if (undoDraw.Count > 0)
                {
                    if (paintType == 1)
                    {
                        save1 = null;
                        save1 = new Color[1080 * 720];
                        save1 = undoDraw[undoDraw.Count - 1];
                    }
                    baseDraw.SetPixels(0, 0, 1080, 720, undoDraw[undoDraw.Count - 1]);
                    baseDraw.Apply();
                    undoDraw[undoDraw.Count - 1] = null;
                    undoDraw.RemoveAt(undoDraw.Count - 1);
                }
            }
            else if (i == 2)
            {
                if (undoDrawPic.Count > 0)
                {
                    if (paintType == 1)
                    {
                        save2 = null;
                        save2 = new Color[1080 * 720];
                        save2 = undoDrawPic[undoDrawPic.Count - 1];
                    }
                    baseDrawPic.SetPixels(0, 0, 1080, 720, undoDrawPic[undoDrawPic.Count - 1]);
                    baseDrawPic.Apply();
                    undoDrawPic[undoDrawPic.Count - 1] = null;
                    undoDrawPic.RemoveAt(undoDrawPic.Count - 1);
                }
            }
            else
            {
                if (undoDraw.Count > 0)
                {
                    if (paintType == 1)
                    {
                        save1 = null;
                        save1 = new Color[1080 * 720];
                        save1 = undoDraw[undoDraw.Count - 1];
                    }
                    baseDraw.SetPixels(0, 0, 1080, 720, undoDraw[undoDraw.Count - 1]);
                    baseDraw.Apply();
                    undoDraw[undoDraw.Count - 1] = null;
                    undoDraw.RemoveAt(undoDraw.Count - 1);
                }
                if (undoDrawPic.Count > 0)
                {
                    if (paintType == 1)
                    {
                        save2 = null;
                        save2 = new Color[1080 * 720];
                        save2 = undoDrawPic[undoDrawPic.Count - 1];
                    }
                    baseDrawPic.SetPixels(0, 0, 1080, 720, undoDrawPic[undoDrawPic.Count - 1]);
                    baseDrawPic.Apply();
                    undoDrawPic[undoDrawPic.Count - 1] = null;
                    undoDrawPic.RemoveAt(undoDrawPic.Count - 1);
                }
            }
        }
        else
        {
            undoDraw.Clear();
            undoDrawPic.Clear();
        }
        System.GC.Collect();
    }

    /// <summary>
    /// Plays the share sounds and starts a save-only capture (shareType 4).
    /// </summary>
    private void onShare()
    {
        playShareSound();
        onOnlySaveScreen();
    }

    private void playShareSound()
    {
        AudioManagerScript.getInstance().muteHaha();
        AudioManagerScript.getInstance().playEffect(12);
        AudioManagerScript.getInstance().playPhoto();
    }

    /// <summary>
    /// Menu panel. "quit" saves both layers and the thumbnail and goes back to selection;
    /// "image&lt;n&gt;" switches picture.
    /// </summary>
    private void onMenu()
    {
        if (picAnCount > 0)
        {
            return;
        }
        AudioManagerScript.getInstance().stopHaha();
        AudioManagerScript.getInstance().playButton();
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelPush = GameObject.Instantiate(panelPushInstantiate);
        panelPush.GetComponent<PanelPush>().initDelegate("fanhui", "color", delegate(string paras)
        {
            ADControl.getInstance().IsShow = false;
            if (paras.Equals("close"))
            {
                AudioManagerScript.getInstance().playHaha();
                ADControl.getInstance().IsCanShowRest = true;
                ADControl.getInstance().showBanner(ADALIGN.TOP);
                GameObject.Destroy(panelPush);
            }
            else if (paras.Equals("quit"))
            {
                LockScreen.getInstance().lockAll();
                ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;
                AudioManagerScript.getInstance().stopHaha();
                // Both layers and the thumbnail are saved before the arrays are released and the
                // selection scene loads.
                savePng();
                saveSmall();

                line.SetActive(true);
                regions.Clear();
                regions = null;
                colorPng = null;
                save1 = null;
                save2 = null;
                System.GC.Collect();
                eraserWhite.SetActive(false);
                LockScreen.getInstance().unlockAll();
                if (Exchange.isChen)
                {
                    Application.LoadLevel("selectColorChen");
                }
                else
                {
                    Application.LoadLevel("selectColor");
                }
            }
            else if (paras.StartsWith("image"))
            {
                ADControl.getInstance().IsCanShowRest = true;
                onChangeMenu(paras.Replace("image", string.Empty));
            }
        });
    }

    /// <summary>
    /// Animated return to the selection scene without saving: side and bottom panels slide off, the
    /// background fades, and baseGO shrinks, turns and moves toward the stored selection button;
    /// the scene loads when the 1.1 s turn ends, after the 1 s scale and move.
    /// </summary>
    private void onQuit()
    {
        regions.Clear();
        regions = null;
        colorPng = null;
        save1 = null;
        save2 = null;
        System.GC.Collect();
        eraserWhite.SetActive(false);
        LockScreen.getInstance().lockAll();
        panel_left.transform.DOLocalMoveX(panel_left.transform.localPosition.x - 2f, 1f, false);
        panel_right.transform.DOLocalMoveX(panel_right.transform.localPosition.x + 2f, 1f, false);
        panel_down.transform.GetComponent<tk2dCameraAnchor>().enabled = false;
        panel_down.transform.DOLocalMoveY(panel_down.transform.localPosition.y - 2f, 1f, false);
        panel_downPic.transform.GetComponent<tk2dCameraAnchor>().enabled = false;
        panel_downPic.transform.DOLocalMoveY(panel_downPic.transform.localPosition.y - 2f, 1f, false);
        bgSpriteDown.SetActive(false);
        bgSprite.transform.DOScaleX(1f, 1f).OnUpdate(delegate()
        {
            // The background loses 0.015 alpha on every tween update and is set fully transparent
            // at the end.
            bgSprite.GetComponent<tk2dSprite>().color -= new Color(0f, 0f, 0f, 0.015f);
        }).OnComplete(delegate()
        {
            bgSprite.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
        });
        baseGO.transform.DOLocalRotate(new Vector3(0f, 0f, Exchange.selectColorButtonRotate + 1.31f), 1.1f, RotateMode.Fast).OnComplete(delegate()
        {
            if (Exchange.isChen)
            {
                Application.LoadLevel("selectColorChen");
            }
            else
            {
                Application.LoadLevel("selectColor");
            }
        });
        baseGO.transform.DOScale(new Vector3(0.26875f / UIadaptation.getOnly(), 0.26875f / UIadaptation.getOnly(), 1f), 1f);
        baseGO.transform.DOMove(Exchange.selectColorButtonPos, 1f, false).OnComplete(delegate()
        {
        });
        AudioManagerScript.getInstance().playSelectColorPaperSelect();
    }

    /// <summary>
    /// Share flow. shareType is set first; the sounds are onShare's, and the slides and flash are
    /// started here (not through onShare, which would reset the type to 4 and slide again), so the
    /// panels move once and the type reaches CaptureScreenshot.
    /// </summary>
    private void onWeChat()
    {
        shareType = 2;
        playShareSound();
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f, false).SetRelative(true);
        panel_left.transform.DOLocalMoveX(-2f, 0.5f, false).SetRelative(true);
        panel_right.transform.DOLocalMoveX(2f, 0.55f, false).SetRelative(true).OnComplete(delegate()
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
    }

    /// <summary>
    /// Same flow as onWeChat with shareType 1.
    /// </summary>
    private void onQQ()
    {
        shareType = 1;
        playShareSound();
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f, false).SetRelative(true);
        panel_left.transform.DOLocalMoveX(-2f, 0.5f, false).SetRelative(true);
        panel_right.transform.DOLocalMoveX(2f, 0.55f, false).SetRelative(true).OnComplete(delegate()
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
    }

    /// <summary>
    /// Same flow as onWeChat with shareType 3.
    /// </summary>
    private void onFriend()
    {
        shareType = 3;
        playShareSound();
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f, false).SetRelative(true);
        panel_left.transform.DOLocalMoveX(-2f, 0.5f, false).SetRelative(true);
        panel_right.transform.DOLocalMoveX(2f, 0.55f, false).SetRelative(true).OnComplete(delegate()
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
    }

    /// <summary>
    /// Same flow as onWeChat with shareType 4, which CaptureScreenshot treats as save only.
    /// </summary>
    private void onFaceBook()
    {
        shareType = 4;
        playShareSound();
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f, false).SetRelative(true);
        panel_left.transform.DOLocalMoveX(-2f, 0.5f, false).SetRelative(true);
        panel_right.transform.DOLocalMoveX(2f, 0.55f, false).SetRelative(true).OnComplete(delegate()
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
    }

    /// <summary>
    /// Starts a capture: pauses input, slides the bottom panel down 1.3 and the side panels 2
    /// outward, then shows the flash, which Update runs. CaptureScreenshot slides the panels back
    /// by the same amounts.
    /// </summary>
    private void onOnlySaveScreen()
    {
        shareType = 4;
        isPause = true;
        LockScreen.getInstance().lockAll();
        panel_downAll.transform.DOLocalMoveY(-1.3f, 0.5f, false).SetRelative(true);
        panel_left.transform.DOLocalMoveX(-2f, 0.5f, false).SetRelative(true);
        panel_right.transform.DOLocalMoveX(2f, 0.55f, false).SetRelative(true).OnComplete(delegate()
        {
            AudioManagerScript.getInstance().playCamera();
            flash.SetActive(true);
            isFlash = true;
        });
    }

    /// <summary>
    /// Unloads unreferenced assets and runs a collection when this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Loads the saved colour layer, save.png in the picture folder, into draw's texture. With a
    /// WWW error, as when nothing was saved yet, the layer starts opaque white. A saved image is
    /// copied pixel for pixel, so it must match the texture's size. It counts toward loadCount and
    /// may run the reveal.
    /// </summary>
    private IEnumerator getSavePngIEnumerator()
    {
        string filePath = string.Empty;
        if (Application.platform.Equals(RuntimePlatform.Android))
        {
            filePath = "file://" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "save.png";
        }
        else if (Application.platform.Equals(RuntimePlatform.IPhonePlayer))
        {
            filePath = "file:///" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "save.png";
        }
        WWW wwwMode = new WWW(filePath);
        while (!wwwMode.isDone)
        {
            yield return wwwMode;
        }
        baseDraw = draw.GetComponent<SpriteRenderer>().sprite.texture;
        baseDraw.filterMode = FilterMode.Point;
        if (wwwMode.error != null)
        {
            save1 = baseDraw.GetPixels();
            for (int i = 0; i <= save1.Length - 1; i++)
            {
                save1[i].a = 1f;
                save1[i] = Color.white;
            }
            baseDraw.SetPixels(0, 0, baseDraw.width, baseDraw.height, save1);
        }
        else
        {
            save1 = wwwMode.texture.GetPixels();
            baseDraw.SetPixels(0, 0, baseDraw.width, baseDraw.height, save1);
        }
        baseDraw.Apply();
        wwwMode.Dispose();
        loadCount++;
        // The third finished load reveals the page: the selection button carried from the previous
        // scene is destroyed, input unlocks and the rest callback is subscribed. After 0.7 s, over
        // a 1 s tween, the layers fade in and normal fades out; time grows by deltaTime and
        // Color.Lerp clamps it, so the fade ends at 1 s and normal is set back to white.
        if (loadCount >= 3)
        {
            GameObject.Destroy(Exchange.selectColorButton);
            Exchange.selectColorButton = null;
            panel_down.SendMessage("UIAlignmentAfter");
            LockScreen.getInstance().unlockAll();
            ADControl.getInstance().IsCanShowRest = true;
            ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;
            Color tran = new Color(1f, 1f, 1f, 0f);
            float time = 0f;
            normal.GetComponent<SpriteRenderer>().color = Color.white;
            draw.GetComponent<SpriteRenderer>().color = tran;
            drawPic.GetComponent<SpriteRenderer>().color = tran;
            draw.SetActive(true);
            drawPic.SetActive(true);
            normal.transform.DOScaleZ(1f, 1f).OnUpdate(delegate()
            {
                time += Time.deltaTime;
                normal.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, tran, time);
                draw.GetComponent<SpriteRenderer>().color = Color.Lerp(tran, Color.white, time);
                drawPic.GetComponent<SpriteRenderer>().color = Color.Lerp(tran, Color.white, time);
            }).SetDelay(0.7f).OnComplete(delegate()
            {
                normal.GetComponent<SpriteRenderer>().color = Color.white;
                LockScreen.getInstance().unlockAll();
            });
        }
    }

    /// <summary>
    /// Stamp layer counterpart: loads savePic.png into drawPic's texture, or fills it with
    /// transparent white when there is none.
    /// </summary>
    private IEnumerator getSavePngPicIEnumerator()
    {
        string filePath = string.Empty;
        if (Application.platform.Equals(RuntimePlatform.Android))
        {
            filePath = "file://" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "savePic.png";
        }
        else if (Application.platform.Equals(RuntimePlatform.IPhonePlayer))
        {
            filePath = "file:///" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "savePic.png";
        }
        WWW wwwMode = new WWW(filePath);
        while (!wwwMode.isDone)
        {
            yield return wwwMode;
        }
        baseDrawPic = drawPic.GetComponent<SpriteRenderer>().sprite.texture;
        baseDrawPic.filterMode = FilterMode.Point;
        if (wwwMode.error != null)
        {
            save2 = baseDrawPic.GetPixels();
            for (int i = 0; i <= save2.Length - 1; i++)
            {
                save2[i] = Color.white;
                save2[i].a = 0f;
            }
            baseDrawPic.SetPixels(0, 0, baseDrawPic.width, baseDrawPic.height, save2);
        }
        else
        {
            save2 = wwwMode.texture.GetPixels();
            baseDrawPic.SetPixels(0, 0, baseDrawPic.width, baseDrawPic.height, save2);
        }
        baseDrawPic.Apply();
        wwwMode.Dispose();
        loadCount++;
        if (loadCount >= 3)
        {
            GameObject.Destroy(Exchange.selectColorButton);
            Exchange.selectColorButton = null;
            panel_down.SendMessage("UIAlignmentAfter");
            LockScreen.getInstance().unlockAll();
            ADControl.getInstance().IsCanShowRest = true;
            ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;
            Color tran = new Color(1f, 1f, 1f, 0f);
            float time = 0f;
            normal.GetComponent<SpriteRenderer>().color = Color.white;
            draw.GetComponent<SpriteRenderer>().color = tran;
            drawPic.GetComponent<SpriteRenderer>().color = tran;
            draw.SetActive(true);
            drawPic.SetActive(true);
            normal.transform.DOScaleZ(1f, 1f).OnUpdate(delegate()
            {
                time += Time.deltaTime;
                normal.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, tran, time);
                draw.GetComponent<SpriteRenderer>().color = Color.Lerp(tran, Color.white, time);
                drawPic.GetComponent<SpriteRenderer>().color = Color.Lerp(tran, Color.white, time);
            }).SetDelay(0.7f).OnComplete(delegate()
            {
                normal.GetComponent<SpriteRenderer>().color = Color.white;
                LockScreen.getInstance().unlockAll();
            });
        }
    }

    /// <summary>
    /// Tiles rather than scales: the 360 × 360 source is copied into six blocks, three across and
    /// two up, covering 1080 × 720 exactly. The source must hold 360 × 360 pixels for each block.
    /// </summary>
    Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
        result.SetPixels(0, 0, 360, 360, source.GetPixels());
        result.SetPixels(360, 0, 360, 360, source.GetPixels());
        result.SetPixels(720, 0, 360, 360, source.GetPixels());
        result.SetPixels(0, 360, 360, 360, source.GetPixels());
        result.SetPixels(360, 360, 360, 360, source.GetPixels());
        result.SetPixels(720, 360, 360, 360, source.GetPixels());
        result.Apply();
        return result;
    }

    /// <summary>
    /// Synchronous load of save.png: loops until the request is done and returns its texture, or
    /// null on error.
    /// </summary>
    private Texture2D getSavePng()
    {
        string filePath = string.Empty;
        if (Application.platform.Equals(RuntimePlatform.Android))
        {
            filePath = "file://" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "save.png";
        }
        else if (Application.platform.Equals(RuntimePlatform.IPhonePlayer))
        {
            filePath = "file:///" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "save.png";
        }
        WWW wwwMode = new WWW(filePath);
        while (!wwwMode.isDone)
        {
            ;
        }
        if (wwwMode.error != null)
        {
            return null;
        }
        else
        {
            return wwwMode.texture;
        }
    }

    /// <summary>
    /// Synchronous load of savePic.png, returning null on error.
    /// </summary>
    private Texture2D getSavePngPic()
    {
        string filePath = string.Empty;
        if (Application.platform.Equals(RuntimePlatform.Android))
        {
            filePath = "file://" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "savePic.png";
        }
        else if (Application.platform.Equals(RuntimePlatform.IPhonePlayer))
        {
            filePath = "file:///" + Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "savePic.png";
        }
        WWW wwwMode = new WWW(filePath);
        while (!wwwMode.isDone)
        {
            ;
        }
        if (wwwMode.error != null)
        {
            return null;
        }
        else
        {
            return wwwMode.texture;
        }
    }

    /// <summary>
    /// Hides the brush effects and captures the view between viewP3 and viewP2 on screen into
    /// saveSmall.png at the end of the frame.
    /// </summary>
    private void saveSmall()
    {
        eraserTX.SetActive(false);
        touchTX.SetActive(false);
        Vector3 bottomLeft = Camera.main.WorldToScreenPoint(viewP3.transform.position);
        Vector3 topRight = Camera.main.WorldToScreenPoint(viewP2.transform.position);
        StartCoroutine(SaveSmall(new Rect(bottomLeft.x + 2, bottomLeft.y + 1, topRight.x - bottomLeft.x, topRight.y - bottomLeft.y)));
    }

    /// <summary>
    /// Writes both layers as PNGs into the picture folder under persistentDataPath, creating the
    /// folder first; these are the files the load coroutines read back next time.
    /// </summary>
    private void savePng()
    {
        string path = Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "save.png";
        Directory.CreateDirectory(Application.persistentDataPath + "/" + Exchange.colorGamePicPath);
        byte[] bytes = baseDraw.EncodeToPNG();
        File.WriteAllBytes(path, bytes);
        path = Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "savePic.png";
        byte[] bytes2 = baseDrawPic.EncodeToPNG();
        File.WriteAllBytes(path, bytes2);
        bytes = null;
        bytes2 = null;
    }

    /// <summary>
    /// Public entry that takes the directory for the shared image and starts the capture.
    /// </summary>
    public void getDir(string dir)
    {
        screenShot(dir);
    }

    private void screenShot(string dir)
    {
        // The page corners are turned into screen pixels so ReadPixels can read just the picture.
        Vector3 bottomLeft = Camera.main.WorldToScreenPoint(viewP3.transform.position);
        Vector3 topRight = Camera.main.WorldToScreenPoint(viewP2.transform.position);
        // Shrinks the capture 2 px on each side, (bottomLeft + 2) and width - 4, so the frame edge
        // is left out of the shared image.
        StartCoroutine(CaptureScreenshot(dir, new Rect(bottomLeft.x + 2, bottomLeft.y + 2, topRight.x - bottomLeft.x - 4, topRight.y - bottomLeft.y - 4)));
    }

    /// <summary>
    /// Waits for the end of the frame so the rendered page can be read, copies rect into an RGB
    /// texture and writes a timestamped PNG in dir. For shareType 1 to 3 it sends the type,
    /// "AndroidAndUnity" and the file name, comma-separated, to the Android-tagged object; either
    /// way the panels slide back and input is released when the right panel arrives.
    /// </summary>
    private IEnumerator CaptureScreenshot(string dir, Rect rect)
    {
        yield return new WaitForEndOfFrame();
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        // HH is the 24-hour clock, so a morning and an evening capture get different file names.
        string strTime = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        byte[] bytes = screenShot.EncodeToPNG();
        string filename = dir + "/" + strTime + ".png";
        Debug.Log(filename);
        System.IO.File.WriteAllBytes(filename, bytes);
        if (shareType == 4)
        {
            panel_downAll.transform.DOLocalMoveY(1.3f, 0.5f, false).SetRelative(true).SetEase(Ease.OutSine);
            panel_left.transform.DOLocalMoveX(2f, 0.5f, false).SetRelative(true).SetEase(Ease.OutSine);
            panel_right.transform.DOLocalMoveX(-2f, 0.55f, false).SetRelative(true).SetEase(Ease.OutSine).OnComplete(delegate()
            {
                isPause = false;
                LockScreen.getInstance().unlockAll();
            });
            bytes = null;
            Texture2D.Destroy(screenShot);
            screenShot = null;
        }
        else
        {
            GameObject.FindGameObjectWithTag("Android").SendMessage("UTAopenSharePoint", shareType.ToString() + ",AndroidAndUnity," + filename);
            panel_downAll.transform.DOLocalMoveY(1.3f, 0.5f, false).SetRelative(true).SetEase(Ease.OutSine);
            panel_left.transform.DOLocalMoveX(2f, 0.5f, false).SetRelative(true).SetEase(Ease.OutSine);
            panel_right.transform.DOLocalMoveX(-2f, 0.55f, false).SetRelative(true).SetEase(Ease.OutSine).OnComplete(delegate()
            {
                isPause = false;
                LockScreen.getInstance().unlockAll();
            });
            bytes = null;
            Texture2D.Destroy(screenShot);
            screenShot = null;
        }
    }

    /// <summary>
    /// The path is built and the folder created before the first yield, so they use the picture
    /// folder current when the coroutine starts.
    /// </summary>
    private IEnumerator SaveSmall(Rect rect)
    {
        string pathSmall = Application.persistentDataPath + "/" + Exchange.colorGamePicPath + "saveSmall.png";
        Directory.CreateDirectory(Application.persistentDataPath + "/" + Exchange.colorGamePicPath);
        yield return new WaitForEndOfFrame();
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        byte[] bytSmall = screenShot.EncodeToPNG();
        File.WriteAllBytes(pathSmall, bytSmall);
        bytSmall = null;
        Texture2D.Destroy(screenShot);
        screenShot = null;
    }

    /// <summary>
    /// Builds regions from this picture's check entry: the two characters before the last slash of
    /// colorGamePicPath give the number, so "colorGame/12/" reads Exchange.check[11]. Each entry
    /// gives an opaque region colour and its box, and a repeated colour makes Dictionary.Add throw.
    /// </summary>
    private void getPiNew()
    {
        int slash = Exchange.colorGamePicPath.LastIndexOf("/");
        string num = Exchange.colorGamePicPath.Substring(slash - 2, 2);
        JsonData check = Exchange.check[int.Parse(num) - 1];
        for (int i = 0; i < check.Count; i++)
        {
            Color32 color = new Color32((byte)(int)check[i]["r"], (byte)(int)check[i]["g"], (byte)(int)check[i]["b"], 255);
            MinMaxPoint box = new MinMaxPoint();
            box.startX = (int)check[i]["sx"];
            box.startY = (int)check[i]["sy"];
            box.endX = (int)check[i]["ex"];
            box.endY = (int)check[i]["ey"];
            regions.Add(color, box);
        }
        check = null;
    }

    /// <summary>
    /// Loads the bundle straight from a URL and sets up line, normal and the region map as
    /// LoadGameAsset does, without the decoding step or showing the frame object.
    /// </summary>
    private IEnumerator LoadGameObject(string path)
    {
        WWW bundle = new WWW(path);
        while (!bundle.isDone)
        {
            yield return bundle;
        }
        // line sits at z −0.5 under baseGO, in front of normal at z 0.
        line = GameObject.Instantiate(bundle.assetBundle.LoadAsset("lineGO")) as GameObject;
        line.name = "line";
        line.transform.parent = baseGO.transform;
        line.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        line.transform.localScale = new Vector3(1f, 1f, 1f);
        normal = GameObject.Instantiate(bundle.assetBundle.LoadAsset("normalGO")) as GameObject;
        normal.name = "normal";
        normal.transform.parent = baseGO.transform;
        normal.transform.localPosition = Vector3.zero;
        normal.transform.localScale = new Vector3(1f, 1f, 1f);
        baseColor = bundle.assetBundle.LoadAsset("check") as Texture2D;
        colorPng = baseColor.GetPixels32();
        bundle.assetBundle.Unload(false);

        Resources.UnloadUnusedAssets();
        loadCount++;
        if (loadCount >= 3)
        {
            GameObject.Destroy(Exchange.selectColorButton);
            Exchange.selectColorButton = null;
            panel_down.SendMessage("UIAlignmentAfter");
            LockScreen.getInstance().unlockAll();
            ADControl.getInstance().IsCanShowRest = true;
            ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;
            Color tran = new Color(1f, 1f, 1f, 0f);
            float time = 0f;
            normal.GetComponent<SpriteRenderer>().color = Color.white;
            draw.GetComponent<SpriteRenderer>().color = tran;
            drawPic.GetComponent<SpriteRenderer>().color = tran;
            draw.SetActive(true);
            drawPic.SetActive(true);
            normal.transform.DOScaleZ(1f, 1f).OnUpdate(delegate()
            {
                time += Time.deltaTime;
                normal.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, tran, time);
                draw.GetComponent<SpriteRenderer>().color = Color.Lerp(tran, Color.white, time);
                drawPic.GetComponent<SpriteRenderer>().color = Color.Lerp(tran, Color.white, time);
            }).SetDelay(0.7f).OnComplete(delegate()
            {
                normal.GetComponent<SpriteRenderer>().color = Color.white;
                LockScreen.getInstance().unlockAll();
            });
        }
    }

    /// <summary>
    /// Reads the bundle file, decodes its bytes with Decryption and hands them to LoadGameAsset,
    /// which adds the load to loadCount.
    /// </summary>
    private IEnumerator LoadGameBytes(string path)
    {
        WWW bundle = new WWW(path);
        while (!bundle.isDone)
        {
            yield return bundle;
        }
        byte[] data = bundle.bytes;
        byte[] decryptedData = Decryption(data);
        data = null;
        Resources.UnloadUnusedAssets();
        StartCoroutine(LoadGameAsset(decryptedData));
    }

    /// <summary>
    /// Loads the decoded bytes as an AssetBundle, creates the outline and base objects under
    /// baseGO, takes the region map and its colorPng copy, then shows the frame. Unload(false)
    /// frees the bundle while keeping the loaded assets usable.
    /// </summary>
    private IEnumerator LoadGameAsset(byte[] decryptedData)
    {
        AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
        yield return acr;
        AssetBundle bundle = acr.assetBundle;
        line = GameObject.Instantiate(bundle.LoadAsset("lineGO")) as GameObject;
        line.name = "line";
        line.transform.parent = baseGO.transform;
        line.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        line.transform.localScale = new Vector3(1f, 1f, 1f);
        normal = GameObject.Instantiate(bundle.LoadAsset("normalGO")) as GameObject;
        normal.name = "normal";
        normal.transform.parent = baseGO.transform;
        normal.transform.localPosition = Vector3.zero;
        normal.transform.localScale = new Vector3(1f, 1f, 1f);
        baseColor = bundle.LoadAsset("check") as Texture2D;
        colorPng = baseColor.GetPixels32();
        baseGO.transform.Find("htt_kuang").gameObject.SetActive(true);

        bundle.Unload(false);


        Resources.UnloadUnusedAssets();

        loadCount++;
        if (loadCount >= 3)
        {
            GameObject.Destroy(Exchange.selectColorButton);
            Exchange.selectColorButton = null;
            panel_down.SendMessage("UIAlignmentAfter");
            LockScreen.getInstance().unlockAll();
            ADControl.getInstance().IsCanShowRest = true;
            ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;
            Color tran = new Color(1f, 1f, 1f, 0f);
            float time = 0f;
            normal.GetComponent<SpriteRenderer>().color = Color.white;
            draw.GetComponent<SpriteRenderer>().color = tran;
            drawPic.GetComponent<SpriteRenderer>().color = tran;
            draw.SetActive(true);
            drawPic.SetActive(true);
            normal.transform.DOScaleZ(1f, 1f).OnUpdate(delegate()
            {
                time += Time.deltaTime;
                normal.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, tran, time);
                draw.GetComponent<SpriteRenderer>().color = Color.Lerp(tran, Color.white, time);
                drawPic.GetComponent<SpriteRenderer>().color = Color.Lerp(tran, Color.white, time);
            }).SetDelay(0.7f).OnComplete(delegate()
            {
                normal.GetComponent<SpriteRenderer>().color = Color.white;
                LockScreen.getInstance().unlockAll();
            });
        }
    }

    /// <summary>
    /// Copies the input and XORs the copy with the Exchange.all2ToB key through packXor, leaving
    /// data itself unchanged.
    /// </summary>
    private byte[] Decryption(byte[] data)
    {
        byte[] dates = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            dates[i] = data[i];
        }
        string staa = Exchange.all2ToB;
        packXor(dates, dates.Length, staa);
        return dates;
    }

    /// <summary>
    /// XORs _len bytes in place with the key's characters in turn, restarting the key when it runs
    /// out: with a 3-character key, bytes 0 to 6 use key positions 0, 1, 2, 0, 1, 2, 0. Each char
    /// is cast to byte, keeping its low 8 bits, and applying it twice with the same key restores
    /// the input.
    /// </summary>
    void packXor(byte[] _data, int _len, string _pstr)
    {
        int i = _len;
        int j = 0;
        for (int c = 0; c < i; c++)
        {
            if (j >= _pstr.Length)
            {
                j = 0;
            }
            _data[c] ^= (byte)_pstr[j++];
        }
    }
}
