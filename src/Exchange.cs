/*
 * Static fields that outlive scene loads carry state from one scene to the next: the picture
 * chosen, where the selection screens were entered from, saved scroll positions, saved painting
 * sprites and the sound flags.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Values handed from one scene to the next. The sound flags start from the saved settings, on by
/// default.
/// </summary>
public class Exchange
{
    /// <summary>
    /// When true, the selection screen's back key loads "homeChen" instead of "home".
    /// </summary>
    public static bool isChen = false;
    public static bool isFennerel = false;
    //解密用的密匙，取自AndroidUnityInteraction.go的tag
    public static string all2ToB = string.Empty;
    public static JsonData[] check;
    public static AssetBundle allBundle24;
    public static AssetBundle allBundle48;
    public static bool isShowProductIcon = false;

    //涂鸦画
    public static string paintGameNum = "25";
    public static string paintGamePicPath = "paintGame/";
    public static Sprite paintFreeSaveSP;
    public static Sprite paintFreeSaveBGSP;
    public static Sprite paintFreeSaveKuangSP;
    public static Sprite paintLineSaveSP;
    public static Sprite paintLineSaveWhiteSP;
    public static Sprite paintLineSaveNormalSP;
    public static Sprite paintLineSaveNormalLineSP;

    //声音，1：开，0：关
    public static int effectSound = PlayerPrefs.GetInt("effectSound", 1);
    /// <summary>
    /// Both sound flags are read from PlayerPrefs once, when the class is first used, so later
    /// saves do not change them.
    /// </summary>
    public static int bgSound = PlayerPrefs.GetInt("bgSound", 1);

    //涂色
    public static string selectColorTorSfromWhere = "home";
    public static string selectPaintFromWhere = "home";
    public static string colorGamePicPath = "colorGame/01/";
    /// <summary>
    /// PanelPush parses this with int.Parse, so it must stay a decimal number; 25 and above count
    /// as the second set of pictures.
    /// </summary>
    public static string colorGameNum = "01";
    public static int colorGamePicNum = 1;
    public static GameObject selectColorButton = null;
    public static Vector3 selectColorButtonPos = Vector3.zero;
    public static float selectColorButtonRotate = 0f;
    public static float selectContentPosY = 0f;
    public static float selectContentPosYNew = 0f;
    public static float selectColorContentY1 = 0f;
    public static float selectColorContentY2 = 0f;
}
