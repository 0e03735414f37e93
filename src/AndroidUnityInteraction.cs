/*
 * Starts the app and loads its assets. On Start it copies inspector settings into static Exchange
 * and PanelExit fields and can wipe PlayerPrefs. It then reads saved paint PNGs and Resources
 * textures into sprites straight away, parses 48 check entries from a JSON asset, and starts
 * coroutines. Those coroutines download .sytatra packs from StreamingAssets, XOR-decode them with
 * the key in Exchange.all2ToB, and load them as asset bundles. Only the sound pack's coroutine
 * hands clips to AudioManagerScript and registers the ADControl splash callback that loads the
 * home scene. The UTA methods call named methods on the Android activity, and getBmPath,
 * getIconResult and getYindao take the replies by name.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using DG.Tweening;

/// <summary>
/// Lives on a scene object that Unity drives through Start; its coroutines keep running after scene
/// changes because of DontDestroyOnLoad in Start.
/// </summary>
public class AndroidUnityInteraction : MonoBehaviour {
    /// <summary>
    /// Copied into Exchange.isChen in Start; when the splash callback fires, a true value loads
    /// "homeChen" instead of rotating to landscape and loading "home".
    /// </summary>
    public bool isChen = false;
    /// <summary>
    /// Only this object's tag is read, as the decode key for every pack, so go must be assigned
    /// before Start runs.
    /// </summary>
    public GameObject go;

    //使用场景
    public bool isSDK;

    /// <summary>
    /// Target waiting for a createBmPath reply; set by UTAGetDir and cleared by getBmPath.
    /// </summary>
    private GameObject callBackGO = null;

    /// <summary>
    /// Goes up by one each time the sound bundle finishes loading in LoadSoundAsset.
    /// </summary>
    private int loadIsDone = 0;//0加载没完成,1:加载完成

    /// <summary>
    /// When set, every stored preference is erased on each start.
    /// </summary>
    public bool isClearData;

    void Start()
    {
        // Published first so the splash callback, which runs much later from a coroutine, reads
        // the inspector value.
        Exchange.isChen = isChen;

        if (isClearData)
        {
            // Runs before the texture and pack loaders read PlayerPrefs, so they fall back to
            // defaults: "paintLineMenu" becomes Exchange.paintGameNum, and "paintFreeBG" and
            // "paintFreeKuang" become "00", which means no frame.
            PlayerPrefs.DeleteAll();
        }

        Application.targetFrameRate = 60;//帧数

        // Keeps the object alive across scene loads; without it, loading "home" would destroy it
        // and stop its coroutines.
        DontDestroyOnLoad(this);//跳转不销毁

        // Copied so PanelExit can check the same mode flag without a reference to this component.
        PanelExit.isSDK =isSDK;

        // The tag of go becomes the XOR key used by Decryption. Changing that tag makes every
        // .sytatra pack decode to garbage.
        Exchange.all2ToB = go.tag;

        //加载图片
        loadTexture();

        //加载Json
        loadJson();



        //加载底层显示图片
        loadMiniLine();

        //加载声音
        loadSound();
    }


    void Update()
    {
        
    }

    #region android与unity交互

    //展示activity中的table
    public void UTAshowTableScreen(TableScreenEnum e)
    {
        // Outside SDK mode the call is skipped, so no Java classes are touched.
        if (!isSDK)
            return;
        // Each call looks up the current Android activity through UnityPlayer and invokes a method
        // on it by name; the name must match a public method on that activity.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Sends the enum member's name, such as a value A arriving as "A".
        jo.Call("showTableScreen", e.ToString());//从加载器csasset中调用方法
    }

    //测试交互（本就包含对话框）
    public void UTAshowToast(string str)
    {
        // Unlike most UTA calls here, this one has no isSDK check.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showToast", str);//从加载器csasset中调用方法

        
    }

    //展现广告退出（手机）
    public void UTAshowExitAD(string name)
    {
    }

    //打开平板列表
    public void UTAopenSharePoint(string str)
    {
        if (!isSDK)
            return;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The string is passed through unchanged.
        jo.Call("openSharePoint", str);//从加载器csasset中调用方法
    }

    //打开列表
    public void UTAshowIconList()
    {
        if (!isSDK)
            return;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The Java method is still called with one argument, an empty string.
        jo.Call("showIconList", "");//从加载器csasset中调用方法
    }

    //打开
    public void UTAshowIcon()
    {
        if (!isSDK)
            return;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Sends the constant "AndroidAndUnity" as its only argument.
        jo.Call("showIcon", "AndroidAndUnity");//从加载器csasset中调用方法
    }

    //手机广告退出（平板）
    public void UTAshowAll(string name)
    {
    }

    public void UTAshowProgress(string content)
    {
        // Like UTAshowToast, this runs whether or not isSDK is set.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showProgress", content);//从加载器csasset中调用方法
    }

    public void UTAGetDir(GameObject go)
    {
        if (!isSDK)
            return;
        // Remembers who should receive the directory, then asks the activity to create it; the
        // answer arrives later through getBmPath.
        callBackGO = go;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("createBmPath", "AndroidAndUnity");//从加载器csasset中调用方法
    }

    /// <summary>
    /// Passes the directory string to the GameObject stored by UTAGetDir as a "getDir" message.
    /// Clearing the target afterwards means each request is delivered at most once. A second
    /// UTAGetDir before the reply replaces the first target.
    /// </summary>
    public void getBmPath(string dir)
    {
        if (callBackGO != null)
        {
            callBackGO.SendMessage("getDir", dir);
        }
        callBackGO = null;
    }

    public void getIconResult(string rs)
    {
        // Only the exact string "1" turns product icons on; any other reply turns them off.
        if (rs.Equals("1"))
        {
            Exchange.isShowProductIcon = true;
        }
        else {
            Exchange.isShowProductIcon = false;
        }
    }



    public void getYindao()
    {
        // Looks up "panel_home" by name at call time, so nothing happens if that panel is not in
        // the current scene.
        GameObject go = GameObject.Find("panel_home");
        if (go != null)
        {
            go.SendMessage("ResizeLayOut");
        }
    }



    #endregion


    #region 加载资源

    //加载二进制方式加载好1024的图片资源
    public void loadMiniLine()
    {
        string path = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.streamingAssetsPath + "/sytatraFiles/ALL24B.sytatra";
        }
        else{
            path = "file://" + Application.streamingAssetsPath + "/sytatraFiles/ALL24B.sytatra";
        }
        

        // The 24 and 48 packs download at the same time, and either may finish first; each fills
        // its own Exchange field.
        StartCoroutine(LoadALLBytes24(path));

        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.streamingAssetsPath + "/sytatraFiles/ALL48B.sytatra";
        }
        else {
            path = "file://" + Application.streamingAssetsPath + "/sytatraFiles/ALL48B.sytatra";
        }
        
        StartCoroutine(LoadALLBytes48(path));
    }

    //加载图片
    public void loadTexture()
    {
        //涂鸦画自由创意主图
        Texture2D savePaintFreePng = getSavePng();
        if (savePaintFreePng != null)
        {
            // The rect starts at the texture's bottom-left corner and the pivot is centred. The
            // same pattern repeats for each saved image, with its own fixed size.
            Exchange.paintFreeSaveSP = Sprite.Create(savePaintFreePng, new Rect(0, 0, 1080, 720), new Vector2(0.5f, 0.5f));
        }

        //涂鸦画自由创意背景

        savePaintFreePng = getSavePngBG();
        if (savePaintFreePng != null)
        {
            Exchange.paintFreeSaveBGSP = Sprite.Create(savePaintFreePng, new Rect(0, 0, 910, 622), new Vector2(0.5f, 0.5f));
        }

        //涂鸦画自由创意边框

        savePaintFreePng = getSavePngKuang();
        if (savePaintFreePng != null)
        {
            Exchange.paintFreeSaveKuangSP = Sprite.Create(savePaintFreePng, new Rect(0, 0, 1070, 820), new Vector2(0.5f, 0.5f));
        }
        //保存边框彩色的图片
        savePaintFreePng = getSavePngLine();
        if (savePaintFreePng != null)
        {
            Exchange.paintLineSaveSP = Sprite.Create(savePaintFreePng, new Rect(0, 0, 1080, 720), new Vector2(0.5f, 0.5f));
        }
        //保存白色的图片
        savePaintFreePng = getSavePngWhite();
        if (savePaintFreePng != null)
        {
            Exchange.paintLineSaveWhiteSP = Sprite.Create(savePaintFreePng, new Rect(0, 0, 1080, 720), new Vector2(0.5f, 0.5f));
        }

        // getSavePngLine and getSavePngWhite have already copied the stored game code into
        // Exchange.paintGameNum, so the default here matches the stored value.
        string lastGame = PlayerPrefs.GetString("paintLineMenu", Exchange.paintGameNum);

        string path = string.Empty;
        Debug.Log(lastGame);
        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.streamingAssetsPath + "/sytatraFiles/colorGame" + lastGame + "B.sytatra";
        }
        else{
            path = "file://" + Application.streamingAssetsPath + "/sytatraFiles/colorGame" + lastGame + "B.sytatra";
        }
        
        // Picks the pack for the last game, so a stored code "05" opens "colorGame05B.sytatra".
        StartCoroutine(LoadGameBytes(path));
    }

    //加载声音
    public void loadSound()
    {
        string sndPath = string.Empty;
        // Any of the three Chinese system languages selects soundB; every other language selects
        // soundENB.
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                sndPath = Application.streamingAssetsPath + "/sytatraFiles/soundB.sytatra";
            }
            else{
                sndPath = "file://" + Application.streamingAssetsPath + "/sytatraFiles/soundB.sytatra";
            }
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                sndPath = Application.streamingAssetsPath + "/sytatraFiles/soundENB.sytatra";
            }
            else{
                sndPath = "file://" + Application.streamingAssetsPath + "/sytatraFiles/soundENB.sytatra";
            }
        }

        // When this coroutine chain finishes, it registers the splash callback that leaves this
        // scene.
        StartCoroutine(LoadSoundBytes(sndPath));
    }

    /// <summary>
    /// Reads save.png from persistent storage. Only Android and the Windows editor get a path; the
    /// editor form uses three slashes before the absolute path.
    /// </summary>
    private Texture2D getSavePng()
    {
        string path = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            path = "file://" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + "save.png";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            path = "file:///" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + "save.png";
        }
        WWW www = new WWW(path);
        // Loops until the request ends, so the texture is ready before the method returns.
        while (!www.isDone) { }
        // A missing file shows up as an error, so the caller gets null and leaves the matching
        // sprite unset.
        if (www.error != null)
        {
            return null;
        }
        else
        {
            return www.texture;
        }
    }

    private Texture2D getSavePngBG()
    {
        // With nothing stored, it loads background "00" plus the "d" suffix from Resources under
        // Exchange.paintGamePicPath.
        string save = PlayerPrefs.GetString("paintFreeBG", "00");

        Texture2D save_bg = (Texture2D)Resources.Load(Exchange.paintGamePicPath + "bg/" + save + "d");

        return save_bg;
    }

    private Texture2D getSavePngKuang()
    {
        string save = PlayerPrefs.GetString("paintFreeKuang", "00");

        // "00" means no frame, so no Resources lookup is made and the frame sprite stays unset.
        if (save.Equals("00"))
        {
            return null;
        }

        Texture2D save_kuang = (Texture2D)Resources.Load(Exchange.paintGamePicPath + "kuang/" + save + "d");

        return save_kuang;
    }

    private Texture2D getSavePngWhite()
    {
        string path = string.Empty;

        string gameCode = PlayerPrefs.GetString("paintLineMenu", Exchange.paintGameNum);
        
        // Writes the stored code back to Exchange so later readers see the same game.
        Exchange.paintGameNum = gameCode;

        if (Application.platform == RuntimePlatform.Android)
        {
            path = "file://" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + gameCode + "/saveLineWhite.png";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            path = "file:///" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + gameCode + "/saveLineWhite.png";
        }
        WWW www = new WWW(path);
        while (!www.isDone) { }
        if (www.error != null)
        {
            return null;
        }
        else
        {
            return www.texture;
        }
    }

    private Texture2D getSavePngLine()
    {
        string path = string.Empty;

        string gameCode = PlayerPrefs.GetString("paintLineMenu", Exchange.paintGameNum);

        Exchange.paintGameNum = gameCode;

        if (Application.platform == RuntimePlatform.Android)
        {
            path = "file://" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + gameCode + "/saveLine.png";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            path = "file:///" + Application.persistentDataPath + "/" + Exchange.paintGamePicPath + gameCode + "/saveLine.png";
        }
        WWW www = new WWW(path);
        while (!www.isDone) { }
        if (www.error != null)
        {
            return null;
        }
        else
        {
            return www.texture;
        }
    }

    private Texture2D getSavePngNormal()
    {
        string gameCode = PlayerPrefs.GetString("paintLineMenu", Exchange.paintGameNum);
        Exchange.paintGameNum = gameCode;
        // Loads the "normal" texture from Resources for the stored game code, after updating
        // Exchange.paintGameNum like the other readers.
        Texture2D normalLine = (Texture2D)Resources.Load("colorGame/" + gameCode + "/normal");
        return normalLine;
    }

    private Texture2D getSavePngNormalLine()
    {
        string gameCode = PlayerPrefs.GetString("paintLineMenu", Exchange.paintGameNum);
        Exchange.paintGameNum = gameCode;
        Texture2D normalLine = (Texture2D)Resources.Load("colorGame/" + gameCode + "/line");
        return normalLine;
    }

    //加载Json
    public void loadJson()
    {
        // Allocates 48 slots, one for each "checkNN" entry in the colorGame/json text asset.
        Exchange.check = new JsonData[48];
        TextAsset t = (TextAsset)Resources.Load("colorGame/json");
        string jsonText = t.text;
        JsonData jd = JsonMapper.ToObject(jsonText);

        for (int i = 1; i <= 48; i++)
        {
            string num = string.Empty;
            // Pads to two digits: i = 7 reads "check07" into slot 6, and i = 12 reads "check12"
            // into slot 11.
            if (i <= 9)
            {
                num = "0" + i;
            }
            else
            {
                num = i.ToString();
            }
            Exchange.check[i - 1] = jd["check" + num];
        }
    }

    #endregion

    #region 加载资源一开始显示在屏幕中的图片

    /// <summary>
    /// Loads a bundle straight from the download with no XOR decoding and stores it in
    /// Exchange.allBundle24; LoadALLGameObject48 does the same for allBundle48.
    /// </summary>
    IEnumerator LoadALLGameObject24(string path)
    {
        WWW bundle = new WWW(path);
        while (!bundle.isDone)
        {
            yield return bundle;
        }
        Exchange.allBundle24 = bundle.assetBundle;
    }

    IEnumerator LoadALLGameObject48(string path)
    {
        WWW bundle = new WWW(path);
        while (!bundle.isDone)
        {
            yield return bundle;
        }
        Exchange.allBundle48 = bundle.assetBundle;
    }
    #endregion


    #region 加载解密文件

    IEnumerator LoadSoundBytes(string path)
    {
        WWW bundle = new WWW(path);
        while (!bundle.isDone)
        {
            yield return bundle;
        }


        // Decoding works on a copy, so the raw download is released once the decoded bytes exist.
        byte[] data = bundle.bytes;
        byte[] decryptedData = Decryption(data);
        data = null;
        StartCoroutine(LoadSoundAsset(decryptedData));
    }
    IEnumerator LoadSoundAsset(byte[] decryptedData)
    {
        // The bundle is built from memory asynchronously; after the yield, acr.assetBundle holds
        // the result.
        AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
        yield return acr;
        AssetBundle bundle = acr.assetBundle;
        AudioClip[] p1=new AudioClip[24];
        for(int i=1;i<=24;i++){
            // Clips named "1" to "24" fill p1; a missing or non-audio asset leaves a null slot.
            p1[i-1] =bundle.LoadAsset(i.ToString()) as AudioClip;
        }

        AudioClip[] p2 = new AudioClip[12];
        for (int i = 1; i <= 12; i++)
        {
            // The second set is named 100 to 111 (i + 99 for i = 1 to 12).
            p2[i - 1] = bundle.LoadAsset((i + 99).ToString()) as AudioClip;
        }

        AudioManagerScript.getInstance().setEffect(p1,p2);

        // Passing false frees the bundle but keeps the clips already loaded and handed to the
        // audio manager.
        bundle.Unload(false);

        //添加预加载响应
        loadIsDone++;

        // SHOW does nothing. FAILED and CLOSE both leave the splash, so the first scene change
        // waits until the sound pack has loaded.
        ADControl.getInstance().setGameReady(new ADControl.splashDelegate(
            (ADSTATE ads) =>
            { 
                if(ads.Equals(ADSTATE.SHOW))
                {
                }else if(ads.Equals(ADSTATE.FAILED))
                {
                    if(Exchange.isChen)
                    {
                        Application.LoadLevel("homeChen");
                    }
                    else
                    {
                        Screen.orientation = ScreenOrientation.LandscapeLeft;
                        // The 0.2 second tween on this transform delays the "home" load until it
                        // completes, just after the orientation is set to landscape.
                        transform.DOLocalMoveZ(0, 0.2f).OnComplete(delegate()
                        {
                            Application.LoadLevel("home");
                        });
                    }
                }
                else if (ads.Equals(ADSTATE.CLOSE))
                {
                    if(Exchange.isChen)
                    {
                        Application.LoadLevel("homeChen");
                    }
                    else
                    {
                        Screen.orientation = ScreenOrientation.LandscapeLeft;
                        transform.DOLocalMoveZ(0, 0.2f).OnComplete(delegate()
                        {
                            Application.LoadLevel("home");
                        });
                    }
                }
            }));
    }


    IEnumerator LoadALLBytes24(string path)
    {
        WWW bundle = new WWW(path);
        while (!bundle.isDone)
        {
            yield return bundle;
        }
        byte[] data = bundle.bytes;
        byte[] decryptedData = Decryption(data);
        data = null;
        // The second argument tells LoadALLAsset which Exchange field to fill.
        StartCoroutine(LoadALLAsset(decryptedData, 24));
    }

    IEnumerator LoadALLBytes48(string path)
    {
        WWW bundle = new WWW(path);
        while (!bundle.isDone)
        {
            yield return bundle;
        }
        byte[] data = bundle.bytes;
        byte[] decryptedData = Decryption(data);
        data = null;
        StartCoroutine(LoadALLAsset(decryptedData, 48));
    }

    /// <summary>
    /// Any size other than 24 fills allBundle48. These bundles are not unloaded, so later code can
    /// load assets from them.
    /// </summary>
    IEnumerator LoadALLAsset(byte[] decryptedData, int size)
    {
        AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
        yield return acr;
        if (size == 24)
        {
            Exchange.allBundle24 = acr.assetBundle;
        }
        else
        {
            Exchange.allBundle48 = acr.assetBundle;
        }
    }

    /// <summary>
    /// Reads a bundle that is not XOR-encoded and copies the sprites from its lineGO and normalGO
    /// prefabs into Exchange.
    /// </summary>
    IEnumerator LoadGameObject(string path)
    {
        WWW bundle = new WWW(path);
        while (!bundle.isDone)
        {
            yield return bundle;
        }


        // The prefab is instantiated only to reach its SpriteRenderer; the instance is destroyed
        // once the sprite reference is copied.
        GameObject line = (GameObject)Instantiate(bundle.assetBundle.LoadAsset("lineGO"));
        
        GameObject normal = (GameObject)Instantiate(bundle.assetBundle.LoadAsset("normalGO"));

        Exchange.paintLineSaveNormalSP = normal.GetComponent<SpriteRenderer>().sprite;
        Exchange.paintLineSaveNormalLineSP = line.GetComponent<SpriteRenderer>().sprite;

        Destroy(normal);
        Destroy(line);

        bundle.assetBundle.Unload(false);
    }

    IEnumerator LoadGameBytes(string path)
    {
        WWW bundle = new WWW(path);
        while (!bundle.isDone)
        {
            yield return bundle;
        }


        byte[] data = bundle.bytes;
        byte[] decryptedData = Decryption(data);
        data = null;
        StartCoroutine(LoadGameAsset(decryptedData));
    }
    /// <summary>
    /// Does the same sprite extraction as LoadGameObject, but from a decoded in-memory bundle.
    /// </summary>
    IEnumerator LoadGameAsset(byte[] decryptedData)
    {
        AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
        yield return acr;
        AssetBundle bundle = acr.assetBundle;

        GameObject line = (GameObject)Instantiate(bundle.LoadAsset("lineGO"));

        GameObject normal = Instantiate(bundle.LoadAsset<GameObject>("normalGO"));

        Exchange.paintLineSaveNormalSP = normal.GetComponent<SpriteRenderer>().sprite;
        Exchange.paintLineSaveNormalLineSP = line.GetComponent<SpriteRenderer>().sprite;

        Destroy(normal);
        Destroy(line);

        // false keeps the two extracted sprites valid after the bundle is released.
        bundle.Unload(false);
    }
    #endregion

    #region 加密解密代码
    //新XOR加密
    private byte[] Decryption(byte[] data)
    {
        // Copies the input first, so the caller's array stays unchanged.
        byte[] data1 = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            data1[i] = data[i];
        }

        //密匙
        string _pstr = Exchange.all2ToB;
        // XOR undoes itself, so applying the same key once restores the packed bytes.
        packXor(data1, data1.Length, _pstr);

        return data1;
    }

    //对传入的char指针进行处理
    //_data:明文；_len：明文的长度；_pstr：秘钥指针
    void packXor(byte[] _data, int _len, string _pstr)
    {
        int i = 0;
        int j = 0;
        int l = _len;

        // The key repeats along the data: with a 3-character key, bytes 0, 1 and 2 use key[0],
        // key[1] and key[2], and byte 3 wraps back to key[0]. Each character is cast to byte, so
        // only its low 8 bits are used.
        for (i = 0; i < l; i++)
        {
            if (j >= _pstr.Length)
                j = 0;
            _data[i] ^= (byte)_pstr[j++];
        }
    }
    #endregion

}
