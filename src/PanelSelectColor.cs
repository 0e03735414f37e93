/*
 * Runs the picture-selection screen of the colouring game: a scrollable grid of picture buttons,
 * animated pencils, and a queue that loads each button's preview one at a time. Update turns a
 * short press and release on the panel into a tap on a button tagged colorButton, and onPress
 * records the choice in Exchange and opens the colouring scene behind a loading panel. loadPng is
 * a coroutine that takes the head of loadOrder, shows either a saved thumbnail or line art from
 * the shared asset bundle, then starts itself for the next head. onStopLoad, onHome and showDone
 * pause and resume that chain, while isRun blocks input during transitions and currentPngNum
 * counts loaded thumbnails.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using LitJson;
using System.IO;

public class PanelSelectColor : MonoBehaviour
{

    public GameObject panelLoadingInstantiate;//读取面板预设体对象
    public GameObject panelExitInstantiate;//跳向新的一课面板对象
    public GameObject panel_selectColorNew;//保存的panel层对象
    public GameObject bg;//底判对象的引用
    public GameObject hand;//手对象的引用
    public GameObject []pen;//铅笔对象的引用
    public GameObject []button;//保存大图后，用于跳转的按钮
    public GameObject tx;//创建三角形的预设体
    /// <summary>
    /// loadPng writes 1 when the button shows bundle line art and 2 when it shows a saved
    /// thumbnail; deletePng puts 2 back to 0, and onPress accepts any value of 0 or more.
    /// </summary>
    public int []loadDone;//读取完成的图片，-1:资源丢失中无法读取 0：等待中，1：加载小图中，2：已经读取完成
    /// <summary>
    /// Holds 1-based picture numbers; the running load always handles the head, and deletePng
    /// inserts requeued pictures at the front.
    /// </summary>
    private List<int> loadOrder = new List<int>();//读取顺序
    private bool isCanTouchPen = true;//是否可以点击铅笔
    public GameObject basePos;//这是存放对应图片的三角形对象父对象
    public GameObject panel_bg;//存放panel动物视频背景
    private Vector2 pressPos = Vector2.zero;//处理点击使用的变量
    private GameObject currentButton = null;//当前点击的button对象
    private bool isRun = false;//不管是home后退，或者点击button都不能在操作其它，直到后退执行完毕
    private bool isStop;//是否停止读取，如果因为文件IO存储操作造成读取失败（一般OOM问题比较多，加载久一点还是容易的）
    /// <summary>
    /// Subscribed to PanelRestShowCallBack in showDone and removed in onHome, onPress and the
    /// "image" branch, so the rest panel can only appear while this screen is idle.
    /// </summary>
    public void onPanelRestShow()
    {
        ADControl.getInstance().hideBanner(true);//隐藏banner广告
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().IsShow = true;
        GameObject panelExit = Instantiate(panelExitInstantiate);
        panelExit.GetComponent<PanelExit>().initDelegate("xiuxi", delegate (string paras)
        {
            ADControl.getInstance().IsShow = false;
            if (paras.Equals("quit"))
            {
                ADControl.getInstance().showBanner(ADALIGN.TOP);
                ADControl.getInstance().IsCanShowRest = true;
                Destroy(panelExit);
            }
            else if (paras.StartsWith("image"))
            {
                ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;//去除侦听
                // For a reply of "image07", colorGameNum becomes "07", the path "colorGame/07/"
                // and colorGamePicNum 7.
                Exchange.colorGameNum = paras.Replace("image", string.Empty);
                Exchange.colorGamePicPath = "colorGame/" + Exchange.colorGameNum + "/";
                Exchange.colorGamePicNum = int.Parse(Exchange.colorGameNum);
                Application.LoadLevel(Exchange.isChen ? "colorGameChen" : "colorGame");
            }
        });
    }
    //包的引用
    private AssetBundle allBundle = null;

    private int currentPngNum = 0;
    /// <summary>
    /// UIAlignment runs first, but init later overwrites the content position with the saved scroll
    /// offset.
    /// </summary>
    void Start()
    {
        UIAlignment();
        this.allBundle = Exchange.allBundle24;
        init();//初始化载入初始化的方法
    }
    //点击Home键或者Esc键触发
    void setCurrentGO()
    {
        // Points keyMonitor at this object, whose onKeyCode treats Escape like the home button.
        keyMonitor.getInstance().CurrentReceiver = gameObject;
    }

    void onKeyCode(KeyCode kc)
    {
        if (kc == KeyCode.Escape)
        {
            onHome();
        }
    }
    //自适应UI
    void UIAlignment()
    {
        // Width of at least height is taken as a tablet, where the scrollable area's visible
        // length is scaled by UIadaptation.getOnly.
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
        {//平板
            transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength *= UIadaptation.getOnly();
            GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0, Exchange.selectContentPosY, 0);
        }
        else
        {
            GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0, Exchange.selectContentPosY, 0);
        }
    }
    void Update()
    {
        if (!isRun)
        {//如果不是正在点击中才可以操作
            if (Input.GetMouseButtonDown(0))
            {//点击按下
                // A press counts as a possible tap only when the nearest hit is the panel named
                // panel_selectColor; any other press leaves isScroll true.
                isScroll = true;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);//根据屏幕坐标求出射线，（场景不变，镜头角度不变，赞用main）
                RaycastHit hitInfo;
                if (Physics.Raycast(ray, out hitInfo))
                {//射线碰撞到什么物体
                    if (hitInfo.transform.gameObject.name.Equals("panel_selectColor"))
                    {
                        isScroll = false;
                        pressPos = Input.mousePosition;//将坐标置这个变量里
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {//点击手松开
                Vector3 releasePos = Input.mousePosition;
                // A release within 10 pixels of a press on the panel counts as a tap; anything
                // further, or a press elsewhere, is treated as a scroll and opens nothing.
                if (!isScroll && Vector3.Distance(pressPos, releasePos) <= 10)
                {//判断下两个位置的距离
                    isScroll = false;
                    Ray ray = Camera.main.ScreenPointToRay(releasePos);//根据屏幕坐标求出射线，（场景不变，镜头角度不变，赞用main）
                    // RaycastAll is used here because the panel and the buttons lie on the same
                    // ray, so every hit is checked for the colorButton tag and the first one found
                    // wins.
                    RaycastHit[] hitInfos = Physics.RaycastAll(ray);
                    foreach (RaycastHit hitInfo in hitInfos)
                    {
                        if (hitInfo.transform.gameObject.tag.Equals("colorButton"))
                        {
                            onPress(hitInfo.transform.gameObject);//执行点击button逻辑方法
                            break;
                        }
                    }
                }
                else
                {
                    isScroll = true;
                }

            }

        }
    }
    void init()
    {
        // Turned off before the manual shifts below, so the panel's position is set only by this
        // code.
        this.GetComponent<tk2dCameraAnchor>().enabled = false;
        if (Exchange.selectColorTorSfromWhere.Equals("home"))
        {//如果是Home场景跳转至此场景
            // Coming from home or the simple game, the panel shifts 9.6 units right; from
            // colorGameTrad it stays put and key input is claimed at once.
            this.transform.localPosition += new Vector3(9.6f, 0, 0);//那么本panel需要移动至屏幕可见范围内
        }
        else if (Exchange.selectColorTorSfromWhere.Equals("colorGameTrad"))
        {//如果是底判场景跳至此场景
            setCurrentGO();//设置当前接收消息的对象
            LockScreen.getInstance().unlockAll();//解锁屏幕，显示可用
        }
        else if (Exchange.selectColorTorSfromWhere.Equals("colorGameSim"))
        {//如果是简判场景跳至此场景
            this.transform.localPosition += new Vector3(9.6f, 0, 0);//那么本panel需要移动至屏幕可见范围内
            LockScreen.getInstance().unlockAll();//解锁屏幕，显示可用
        }
         //初始化铅笔的动画贴图，设置不同动画（起始帧的数字）
        for (int i = 0; i <= pen.Length - 1; i++)
        {
            // Random.Range with ints excludes the upper bound, so each pencil starts on a frame
            // from 1 to 30 and they don't animate in step.
            pen[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(UnityEngine.Random.Range(1, 31));
        }
        //对24个图进行设置
        for (int i = 1; i <= button.Length; i++)
        {
            // A button named "paper07" gets sprite "07"; buttons are queued in order 1 to
            // button.Length.
            button[i - 1].GetComponent<tk2dSprite>().SetSprite(button[i - 1].name.Replace("paper",string.Empty));
            loadOrder.Add(i);
        }
        //进行设置上次保存的值（当然是包括第一次保存的值）
        this.transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0, Exchange.selectColorContentY1, 0);
    }

    //通过优先级顺序读取图片
    IEnumerator loadPng(int i, bool isFirstLoadDone = false)
    {
        #region 以下部分为获取本地图片数据，以便对自己已创作图片进行按钮替换、并且带自创线条（如果包存在就用包的，反之用原图去除颜色的png，如果都不存在，图片全白）

        // i=7 gives folder "07" and i=12 gives "12"; the check paths are plain file paths for
        // FileInfo, the others are URLs for WWW, and platforms other than Android and the Windows
        // editor leave them all empty.
        string filePath = string.Empty;//加载原图
        string filePathPic = string.Empty;//加载原图
        string filePathCheck = string.Empty;
        string filePathPicCheck = string.Empty;
        string filePathSaveSmall = string.Empty;//加载小图
        string filePathSaveSmallCheck = string.Empty;//加载小图
        //给所有路径赋值
        string num = string.Empty;
        if (i <= 9)
        {
            num = "0" + i;
        }
        else
        {
            num = i + string.Empty;
        }
        //类型，1：使用包中的线稿，2：读取本地小图
        int pngType = 1;
        //保存生成png到的路径为此
        if (Application.platform == RuntimePlatform.Android)
        {
            filePathPic = "file://" + Application.persistentDataPath + "/colorGame/" + num + "/savePic.png";
            filePathPicCheck = Application.persistentDataPath + "/colorGame/" + num + "/savePic.png";
            filePath = "file://" + Application.persistentDataPath + "/colorGame/" + num + "/save.png";
            filePathCheck = Application.persistentDataPath + "/colorGame/" + num + "/save.png";
            filePathSaveSmall = "file://" + Application.persistentDataPath + "/colorGame/" + num + "/saveSmall.png";
            filePathSaveSmallCheck = Application.persistentDataPath + "/colorGame/" + num + "/saveSmall.png";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            filePathPic = "file:///" + Application.persistentDataPath + "/colorGame/" + num + "/savePic.png";
            filePathPicCheck = Application.persistentDataPath + "/colorGame/" + num + "/savePic.png";
            filePath = "file:///" + Application.persistentDataPath + "/colorGame/" + num + "/save.png";
            filePathCheck = Application.persistentDataPath + "/colorGame/" + num + "/save.png";
            filePathSaveSmall = "file:///" + Application.persistentDataPath + "/colorGame/" + num + "/saveSmall.png";
            filePathSaveSmallCheck = Application.persistentDataPath + "/colorGame/" + num + "/saveSmall.png";
        }
        //先检查小图是否存在，存在的话读取小图
        if (isFirstLoadDone)
        {
            WWW www0 = new WWW(filePathSaveSmall);
            while (!www0.isDone)
            {
                if (!isFirstLoadDone)
                {
                    yield return 0;
                }
            }
            // On a load error the current line sprite stays and pngType remains 1.
            if (www0.error != null)
            {
            }
            else
            {
                Sprite sprite = Sprite.Create(www0.texture, new Rect(0, 0, www0.texture.width, www0.texture.height), new Vector2(0.5f, 0.5f));
                GameObject line = button[i - 1].transform.Find("line").gameObject;
                line.GetComponent<SpriteRenderer>().sprite = sprite;
                // Sprite.Create's default is 100 pixels per unit, so a 400-pixel thumbnail is 4
                // units wide and scaled by 195.65/400 to 1.9565 units, the same width for any
                // texture size.
                line.transform.localScale = new Vector3((195.65f / www0.texture.width), (195.65f / www0.texture.width), 1);
                sprite = null;
                www0.Dispose();
                www0 = null;
                line = null;
                pngType = 2;
            }
        }
        else
        {
            FileInfo tPic = new FileInfo(filePathSaveSmallCheck);
            if (tPic.Exists)
            {//判断小图是否存在
                WWW www0 = new WWW(filePathSaveSmall);
                while (!www0.isDone)
                {
                    yield return 0;
                }
                if (www0.error == null)
                {
                    Sprite sprite = Sprite.Create(www0.texture, new Rect(0, 0, www0.texture.width, www0.texture.height), new Vector2(0.5f, 0.5f));
                    GameObject line = button[i - 1].transform.Find("line").gameObject;
                    line.GetComponent<SpriteRenderer>().sprite = sprite;
                    line.transform.localScale = new Vector3((195.65f / www0.texture.width), (195.65f / www0.texture.width), 1);
                    sprite = null;
                    line = null;
                    www0.Dispose();
                    www0 = null;
                    pngType = 2;
                }
            }
            else
            {
                // Without a thumbnail, the placeholder line is replaced by the bundle prefab
                // "spriteNN", renamed "line" so later lookups by name find it.
                Destroy(button[i - 1].transform.Find("line").gameObject);
                string num1 = string.Empty;
                if (i <= 9)
                {
                    num1 = "0" + i;
                }
                else
                {
                    num1 = i + string.Empty;
                }
                GameObject line = Instantiate(this.allBundle.LoadAsset("sprite" + num1)) as GameObject;
                line.gameObject.name = "line";
                line.transform.parent = button[i - 1].transform;
                line.transform.localPosition = new Vector3(0.042f, 0.025f, 0);
                line.transform.localEulerAngles = new Vector3(0, 0, 1.31f);
                line.transform.localScale = new Vector3(0.2689379f, 0.2689379f, 1);
                pngType = 1;
            }
        }
        //无论来什么类型，做第二个判断流程。
        //删除等待，显示允许资源对象

        button[i - 1].transform.Find("wait").gameObject.SetActive(false);
        // Waits one frame after hiding the wait icon before recording the state and moving on.
        yield return 0;
        loadDone[i - 1] = pngType;
        // Drops the head of the queue, which relies on i being that head, as every start of this
        // coroutine passes loadOrder[0].
        loadOrder.RemoveAt(0);
        Resources.UnloadUnusedAssets();
        if (pngType == 2)
        {//图片读取完毕，再检测是否大于5张，如果大于，删除小的
            currentPngNum++;
            // At a count of 25 the count is pulled back to 24 so it stays within the 24 pictures.
            this.panel_selectColorNew.SendMessage("receiveCurrentPngNum", currentPngNum);//调用此脚本方法，告诉他当前大图的数量，防止0-6一读取就开始删除
            if (currentPngNum == 25)
            {
                currentPngNum--;
            }
        }
        #endregion
        // Each load starts the next only when it ends, so at most one chain runs; with isStop set,
        // the chain ends here and onStopLoad(false) restarts it from the current head.
        if (loadOrder.Count > 0)
        {//如果载入顺序中的个数大于0，而且并不是停止状态，那么继续执行本方法
            if (!isStop)
            {
                StartCoroutine(loadPng(loadOrder[0]));
            }
        }
        else
        {//否则将包的引用置为null
            // Once the queue is empty the bundle reference is dropped, since no further line art
            // is needed.
            allBundle = null;
        }
    }
    void onPress(GameObject button)
    {
        // For "paper07", Substring(5, 2) yields "07" and picNum 7, which indexes loadDone[6].
        string num = button.name.Substring(5, 2);
        int picNum = int.Parse(num);
        if (loadDone[picNum - 1] >= 0)
        {
            // Set before the tween so further taps are ignored; it is cleared again only by
            // showDone.
            isRun = true;
            // Two yoyo loops of 0.1 s grow the button and shrink it back before the scene switch
            // starts.
            button.transform.DOScale(new Vector3(1.265f, 1.265f, 1), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(delegate ()
            {
                // The scroll offset is saved so init can restore it when this screen is shown
                // again.
                Exchange.selectColorContentY1 = transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
                AudioManagerScript.getInstance().playButton();
                Exchange.colorGamePicPath = "colorGame/" + num + "/";
                Exchange.colorGameNum = num;
                Exchange.colorGamePicNum = picNum;
                ADControl.getInstance().hideBanner(true);
                ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;//去除侦听
                ADControl.getInstance().IsCanShowRest = false;
                GameObject panelExit = Instantiate(panelLoadingInstantiate);
                panelExit.GetComponent<PanelLoading>().initDelegate(delegate (string paras)
                {
                    if (paras.Equals("close"))
                    {
                        // The scene is loaded only when the loading panel replies "close";
                        // Exchange.isChen picks between the two colouring scenes.
                        if (Exchange.isChen)
                        {
                            Application.LoadLevel("colorGameChen");
                        }
                        else
                        {
                            Application.LoadLevel("colorGame");
                        }
                    }
                });
            });
        }
    }
    void onPen()
    {
        // isCanTouchPen stays false until the last pencil's tween ends, so taps during an
        // animation are ignored.
        if (isCanTouchPen)
        {
            AudioManagerScript.getInstance().playSelectColorPen();
            isCanTouchPen = false;
            // The integer range 1 to 4 gives 1, 2 or 3, picking a hop, a left tilt or a right
            // tilt.
            int i = UnityEngine.Random.Range(1, 4);
            if (i == 1)
            {
                for (int j = 0; j <= pen.Length - 1; j++)
                {
                    if (j == pen.Length - 1)
                    {
                        hand.SetActive(true);
                        hand.transform.DORotate(new Vector3(0, 0, 0), 0.3f).SetLoops(4, LoopType.Yoyo).OnComplete(delegate ()
                        {
                            hand.SetActive(false);
                        });
                        // Each pencil is delayed by 0.1 s per index, so the last one starts latest
                        // and its completion marks the end of the hop; two 0.3 s loops bring it
                        // back to where it started.
                        pen[j].transform.DOLocalMoveY(0.5f, 0.3f).SetRelative().SetDelay(j * 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(delegate ()
                        {
                            isCanTouchPen = true;
                        });
                    }
                    else
                    {
                        pen[j].transform.DOLocalMoveY(0.5f, 0.3f).SetRelative().SetLoops(2, LoopType.Yoyo).SetDelay(j * 0.1f);
                    }
                }
            }
            else if (i == 2)
            {
                for (int j = 0; j <= pen.Length - 1; j++)
                {
                    if (j == pen.Length - 1)
                    {
                        // The tilts have no delay and the same duration for every pencil, so the
                        // last pencil's completion also ends the whole set.
                        pen[j].transform.DORotate(new Vector3(0, 0, 15), 0.3f).SetRelative().SetLoops(2, LoopType.Yoyo).OnComplete(delegate ()
                        {
                            isCanTouchPen = true;
                        });
                    }
                    else
                    {
                        pen[j].transform.DORotate(new Vector3(0, 0, 15), 0.3f).SetRelative().SetLoops(2, LoopType.Yoyo);
                    }
                }
            }
            else
            {
                for (int j = 0; j <= pen.Length - 1; j++)
                {
                    if (j == pen.Length - 1)
                    {
                        pen[j].transform.DORotate(new Vector3(0, 0, -15), 0.3f).SetRelative().SetLoops(2, LoopType.Yoyo).OnComplete(delegate ()
                        {
                            isCanTouchPen = true;
                        });
                    }
                    else
                    {
                        pen[j].transform.DORotate(new Vector3(0, 0, -15), 0.3f).SetRelative().SetLoops(2, LoopType.Yoyo);
                    }
                }
            }
        }
    }
    void onHome()
    {
        ADControl.getInstance().IsCanShowRest = false;
        ADControl.getInstance().PanelRestShowCallBack -= onPanelRestShow;//去除侦听
        AudioManagerScript.getInstance().playEffect(6);
        AudioManagerScript.getInstance().playButton();
        AudioManagerScript.getInstance().playSelectColorPaper();
        isRun = true;
        // Input is blocked and the screen locked while the panel slides out over 2 s; the rest
        // popup is allowed again only when the slide ends.
        LockScreen.getInstance().lockAll();
        this.panel_bg.SendMessage("colorGameCheck");
        if (Exchange.selectColorTorSfromWhere.Equals("colorGameTrad"))
        {
            this.panel_bg.SendMessage("colorGameTradRole");
            // DOLocalMoveX targets an absolute x, so from colorGameTrad the panel ends at 9.6 and
            // from colorGameSim at -9.6, where init had placed or shifted it.
            this.transform.DOLocalMoveX(9.6f, 2f).OnComplete(delegate ()
            {
                ADControl.getInstance().IsCanShowRest = true;
            });
        }
        else if (Exchange.selectColorTorSfromWhere.Equals("colorGameSim"))
        {
            this.panel_bg.SendMessage("colorGameSimRole");
            this.transform.DOLocalMoveX(-9.6f, 2f).OnComplete(delegate ()
            {
                ADControl.getInstance().IsCanShowRest = true;
            });
        }
        // Stops the preview chain after the image in progress; showDone resumes it.
        onStopLoad(true);
    }
    /// <summary>
    /// Undoes onHome: re-subscribes the rest popup, re-enables taps and keys, and resumes loading.
    /// </summary>
    void showDone()
    {
        ADControl.getInstance().IsCanShowRest = true;
        ADControl.getInstance().PanelRestShowCallBack += onPanelRestShow;//添加侦听
        isRun = false;//可以允许点击操作了
        setCurrentGO();//设置本脚本为当前页面监控对象
        onStopLoad(false);
    }
    //关闭场景时
    private bool isScroll = true;
    void OnDestroy()
    {//如果包的引用还有赋值的话就清空，释放空间
        // Only the reference is cleared here; the bundle itself comes from Exchange.allBundle24.
        if (allBundle != null)
        {
            allBundle = null;
        }
    }

    /// <summary>
    /// Stopping only sets the flag; resuming with items left restarts loading from the head of
    /// loadOrder.
    /// </summary>
    void onStopLoad(bool stop)
    {
        isStop = stop;
        if (loadOrder.Count > 0 && !isStop)
        {
            // A load still running from before the stop would chain on as well; it is stopped
            // and its head loads again.
            StopAllCoroutines();
            StartCoroutine(loadPng(loadOrder[0]));
        }
    }
    /// <summary>
    /// Walks pictures 1 to 24 in order, so the lowest-numbered pictures in state 2 are reset first.
    /// </summary>
    void deletePng(int num)
    {//删除N个已加载的大图（从1-24），重置图片为null，但不销毁
        int i = num;//删除的数量
        for (int j = 1; j <= 24; j++)
        {
            if (loadDone[j - 1] == 2)
            {//大图图片加载完毕状态
                loadDone[j - 1] = 0;//设置图片状态为等待
                button[j - 1].transform.Find("wait").gameObject.SetActive(true);//将等待图片显示出来
                GameObject line = button[j - 1].transform.Find("line").gameObject;
                line.GetComponent<SpriteRenderer>().sprite = null;//并赋值为空
                if (loadOrder.Count < 0)
                {
                    loadOrder.Add(j);//添加一个读取顺序
                }
                else
                {
                    // Inserting at index 0 makes the reset picture the next one loaded when the
                    // chain continues.
                    loadOrder.Insert(0, j);
                }
                i--;
                if (i <= 0)
                {
                    break;
                }
            }
        }
        // With the sprite references cleared, the unused textures can be freed here.
        Resources.UnloadUnusedAssets();//释放内存
    }

    /// <summary>
    /// When the reported count reaches 25, it drops to 24 and one thumbnail is reset to waiting and
    /// queued for reload.
    /// </summary>
    void receiveCurrentPngNum(int n)
    {
        currentPngNum = n;
        if (currentPngNum == 25)
        {
            currentPngNum--;
            deletePng(1);
        }
    }
}
