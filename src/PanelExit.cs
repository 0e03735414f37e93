/*
 * Runs an exit, back or rest confirmation popup that also shows native ads. initDelegate picks the
 * background by popup kind and a random cover by current scene, stores the caller's callback, and
 * registers onCallBack with ADControl. onCallBack then shows ad images, which onStartScroll
 * rotates every four seconds, or a platform ad placed between pLeft and pTop. While the panel is
 * open it takes over keyMonitor's receiver, keeping the old one in callback. Each button handler
 * restores that receiver, unregisters onCallBack and reports the choice through PanelCloseCallBack
 * before clearing it.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

public class PanelExit : MonoBehaviour {
	public GameObject buttonQuit;
	public GameObject buttonClose;
	public GameObject bg;
	public GameObject image;

	/// <summary>
	/// Receiver that was current before this panel took over; the button handlers hand control back
	/// to it.
	/// </summary>
	GameObject callback;

	/// <summary>
	/// Set once an ad image or platform ad is shown; after that onCallBack ignores every later
	/// notification.
	/// </summary>
	bool isHaveNative;
	/// <summary>
	/// Static switch shared by all instances; SafeCall does nothing unless it is true and the app
	/// runs on Android.
	/// </summary>
	public static bool isSDK=false;
	public delegate void panelClose(string para);
	public event panelClose PanelCloseCallBack;

	/// <summary>
	/// Ad entries received in onCallBack and cleared by the close handlers; nativeMax holds their
	/// count so the rotation can wrap.
	/// </summary>
	List<NativeInfoBlock> localNibs = null;
	public int nativeCurrentIndex = 0;
	int nativeMax;
	/// <summary>
	/// Popup kind set by initDelegate: "tuichu", "fanhui" or "xiuxi" choose the background, the
	/// statistics tag and what Escape does.
	/// </summary>
	public string type="tuichu";
	public GameObject cover;
	public GameObject pLeft;
	public GameObject pTop;
	public GameObject ad;
	void Start () {
		setCurrentGO ();
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Called from Start so the panel becomes keyMonitor's receiver; the previous receiver is kept
	/// so the handlers can restore it.
	/// </summary>
	void setCurrentGO(){
		callback = keyMonitor.getInstance ().CurrentReceiver;
		keyMonitor.getInstance ().CurrentReceiver = gameObject;
	}
	/// <summary>
	/// A "xiuxi" popup hides its close button, so Escape acts as quit there; for the other kinds
	/// Escape closes.
	/// </summary>
	void onKeyCode(KeyCode kc){
		if (kc == KeyCode.Escape) {
			if (!type.Equals ("xiuxi")) {
				onButtonClose();
			} else {
				onButtonQuit();
			}
		}
	}
	/// <summary>
	/// Must be called after instantiating the panel to set its kind and callback; it also starts
	/// listening for ads, so ad results can arrive only after this call.
	/// </summary>
	public void initDelegate(string t,panelClose cb){
		type = t;
		if (t.Equals ("tuichu")) {
			bg.GetComponent<tk2dSprite> ().SetSprite ("exit_tuichu");
		} else if (t.Equals ("fanhui")) {
			bg.GetComponent<tk2dSprite> ().SetSprite ("exit_fanhui");
		} else if (t.Equals ("xiuxi")) {
			bg.GetComponent<tk2dSprite> ().SetSprite ("exit_xiuxi");
			buttonClose.SetActive (false);
			// Keeps y but moves the quit button to x = 0, centring it once the close button is
			// hidden.
			buttonQuit.transform.localPosition = new Vector3 (0, buttonQuit.transform.localPosition.y, 0);
		}
		string name = Application.loadedLevelName;
		if (name.Equals ("homeFennerel") || name.Equals ("home")) {
			// Random.Range with int bounds excludes the maximum, so this yields 1..48, formatted
			// with two digits, e.g. 7 becomes "07".
			cover.GetComponent<tk2dSprite> ().SetSprite (UnityEngine.Random.Range (1, 49).ToString ("d2"));
		} else if (name.Equals ("selectColorFennerel") || name.Equals ("selectColor")) {
			cover.GetComponent<tk2dSprite> ().SetSprite (UnityEngine.Random.Range (1, 49).ToString ("d2"));
		} else if (name.Equals ("selectPaintMapFennerel") || name.Equals ("selectPaintMap")) {
			// Only covers 25..48 are drawn in this scene.
			cover.GetComponent<tk2dSprite> ().SetSprite (UnityEngine.Random.Range (25, 49).ToString ("d2"));
		} else if (name.Equals ("paintGameLine")) {
			// Builds 25..48 without the current picture so the cover differs from it; e.g. number
			// 30 leaves 23 entries, index runs 1..23 and maps to tempList[index-1]. int.Parse
			// throws if the value isn't numeric.
			int tempNum = int.Parse (Exchange.paintGameNum);
			List<int> tempList = new List<int> ();
			for (int i = 25; i <= 48; i++) {
				if (tempNum == i) {
					continue;
				}
				tempList.Add (i);
			}
			int index = UnityEngine.Random.Range (1, (tempList.Count+1));
			cover.GetComponent<tk2dSprite> ().SetSprite (tempList[index-1].ToString ("d2"));
		} else if (name.Equals ("colorGame")) {
			int tempNum = int.Parse (Exchange.colorGameNum);
			// The half the current picture lies in (1..24 or 25..48) decides which range the cover
			// is drawn from, always excluding the current number.
			if (tempNum >= 25) {
				List<int> tempList = new List<int> ();
				for (int i = 25; i <= 48; i++) {
					if (tempNum == i) {
						continue;
					}
					tempList.Add (i);
				}
				int index = UnityEngine.Random.Range (1, (tempList.Count + 1));
				cover.GetComponent<tk2dSprite> ().SetSprite (tempList[index-1].ToString ("d2"));
			} else {
				List<int> tempList = new List<int> ();
				for (int i = 1; i <= 24; i++) {
					if (tempNum == i) {
						continue;
					}
					tempList.Add (i);
				}
				int index = UnityEngine.Random.Range (1, (tempList.Count + 1));
				cover.GetComponent<tk2dSprite> ().SetSprite (tempList[index-1].ToString ("d2"));
			}
		} else if (name.Equals ("paintGameFree")){
			List<int> tempList = new List<int> ();
			// The default "00" parses to 0, which matches no entry, so all ten values stay
			// candidates.
			int tempNum = int.Parse(PlayerPrefs.GetString ("paintFreeBG", "00"));
			for (int i = 1; i <= 10; i++) {
				if (tempNum == i) {
					continue;
				}
				tempList.Add (i);
			}
			int index = UnityEngine.Random.Range (1, (tempList.Count + 1));
			// Sprite names here are the number plus a trailing zero, padded for one digit: 3 gives
			// "030", 10 gives "100".
			if (tempList [index - 1] <= 9) {
				cover.GetComponent<tk2dSprite> ().SetSprite ("0"+tempList [index - 1]+"0");
			} else {
				cover.GetComponent<tk2dSprite> ().SetSprite (tempList [index - 1]+"0");
			}
		}
		this.PanelCloseCallBack = cb;
		// ADControl reports ad states back through onCallBack, which each button handler
		// unregisters again.
		ADControl.getInstance ().showNativeDelegate (onCallBack,true);
	}

	/// <summary>
	/// Handles ad results until something is shown. SHOW with entries starts at the first entry
	/// whose isShow is false, or at a random one if all have been shown, then starts rotation.
	/// ABANDON with null entries shows a platform ad instead. FAILED and CLOSE leave the panel
	/// unchanged.
	/// </summary>
	void onCallBack(ADSTATE ads,List<NativeInfoBlock> nibs){
		if (!isHaveNative) {
			if (ads == ADSTATE.SHOW) {
				if (null != nibs && nibs.Count > 0) {
					localNibs = nibs;
					nativeMax = nibs.Count;
					int startindex = -1;
					for (int i = 1; i <= nativeMax; i++) {
						if (localNibs [i - 1].isShow == false) {
							startindex = i - 1;
							break;
						}
					}
					if (startindex != -1) {
						nativeCurrentIndex = startindex;
					} else {
						nativeCurrentIndex = UnityEngine.Random.Range (0, nativeMax);
					}
					onChangeImage (nativeCurrentIndex);
					onStartScroll ();
				}
			} else if (ads == ADSTATE.FAILED || ads == ADSTATE.CLOSE) {

			} else if (ads == ADSTATE.ABANDON && nibs==null) {
				isHaveNative = true;
				image.SetActive (true);
				image.GetComponent<tk2dButton> ().enabled = false;
				// The fixed scale of 5.6 by 3.15 matches the 560 by 315 area used in
				// onChangeImage; the collider size divided by this scale is 1 by 1, which gives
				// 5.6 by 3.15 after scaling.
				float localWidth = 5.6f;
				float localHeight = 3.15f;
				image.transform.localScale = new Vector3 (localWidth, localHeight, 1f);
				image.GetComponent<BoxCollider> ().size = new Vector2 (5.6f / localWidth, 3.15f / localHeight);
				// pLeft and pTop mark opposite corners of the ad area, and their screen positions
				// give origin and size in pixels; e.g. corners at (100,200) and (660,515) give
				// width 560 and height 315.
				Vector3 sp = Camera.main.WorldToScreenPoint (pLeft.transform.position);
				Vector3 p = Camera.main.WorldToScreenPoint (pTop.transform.position);
				int startX = (int)sp.x;
				int startY = (int)sp.y;
				int width = (int)(p.x - sp.x);
				int height = (int)(p.y - sp.y);
				AndroidControl.ShowNativeAndroid (startX, startY, width, height);
			}
		}
	}
		
	/// <summary>
	/// Shows entry targetIndex, scaled so any texture fills the same area; e.g. a 1120 by 630
	/// texture gets scale 0.5 by 0.5. The collider size is divided by that scale so its world size
	/// stays 5.6 by 3.15. Each call reports an impression for the entry.
	/// </summary>
	void onChangeImage(int targetIndex){
		isHaveNative = true;
		image.SetActive (true);
		float localWidth = 560f / localNibs [targetIndex].image.texture.width;
		float localHeight = 315f / localNibs [targetIndex].image.texture.height;
		image.GetComponent<SpriteRenderer> ().sprite = localNibs [targetIndex].image;
		image.transform.localScale = new Vector3 (localWidth, localHeight, 1f);
		image.GetComponent<BoxCollider> ().size = new Vector2(5.6f/localWidth,3.15f/localHeight);
		ADControl.getInstance ().showNativeAdReport (localNibs [targetIndex].index);

		ad.SetActive (true);
		// 2.8 and 1.575 are half of 5.6 and 3.15, so the badge goes to the image's right and lower
		// edges, pulled inward by its texture size divided by 200.
		ad.transform.localPosition = new Vector3 (image.transform.localPosition.x + 2.8f - ad.GetComponent<SpriteRenderer> ().sprite.texture.width / 200f, image.transform.localPosition.y - 1.575f + ad.GetComponent<SpriteRenderer> ().sprite.texture.height / 200f, 0f);
	}

	/// <summary>
	/// The Z-scale tween serves as a 4-second timer. On completion it advances the index, wrapping
	/// to 0 at nativeMax (with 3 entries, 2 goes to 0), shows that entry and schedules itself again
	/// until DOKill stops it.
	/// </summary>
	void onStartScroll(){
		transform.DOScaleZ (1, 4).OnComplete (delegate() {
			nativeCurrentIndex++;
			if (nativeCurrentIndex >= nativeMax) {
				nativeCurrentIndex = 0;
			}
			onChangeImage (nativeCurrentIndex);
			onStartScroll ();
		});
	}

	/// <summary>
	/// Handles a tap on the cover: logs a statistic for the popup kind, then tears down like
	/// onButtonClose but reports "image" plus the cover sprite name, e.g. "image07".
	/// </summary>
	void onButtonScene(){
		if (type.Equals ("tuichu")) {
			AndroidControl.Statistics ("popup_exit", "image");
		}
		else if (type.Equals ("fanhui")) {
			AndroidControl.Statistics ("popup_exit", "image");
		}
		else if (type.Equals ("xiuxi")) {
			AndroidControl.Statistics ("popup_rest", "image");
		}
		AudioManagerScript.getInstance ().playButton ();
		// DOKill(false) stops the pending rotation without firing its completion, so no further
		// image change runs after localNibs is cleared.
		transform.DOKill (false);
		localNibs = null;
		keyMonitor.getInstance ().CurrentReceiver = callback;
		ADControl.getInstance ().closeNativeDelegate (onCallBack);
		ADControl.getInstance ().refleshNative ();
		if (PanelCloseCallBack != null) {
			PanelCloseCallBack ("image"+cover.GetComponent<tk2dSprite>().CurrentSprite.name);
		}
		// Clearing the callback means the result reaches the caller at most once.
		PanelCloseCallBack = null;
	}

	void onButtonClose(){
		AudioManagerScript.getInstance ().playButton ();
		transform.DOKill (false);
		localNibs = null;
		keyMonitor.getInstance ().CurrentReceiver = callback;
		ADControl.getInstance ().closeNativeDelegate (onCallBack);
		ADControl.getInstance ().refleshNative ();
		if (PanelCloseCallBack != null) {
			PanelCloseCallBack ("close");
		}
		PanelCloseCallBack = null;
	}

	/// <summary>
	/// Unlike the other handlers, this leaves tweens and localNibs in place, and for "tuichu" it
	/// skips refreshing ads.
	/// </summary>
	void onButtonQuit(){
		AudioManagerScript.getInstance ().playButton ();
		keyMonitor.getInstance ().CurrentReceiver = callback;
		ADControl.getInstance ().closeNativeDelegate (onCallBack);
		if (!type.Equals ("tuichu")) {
			ADControl.getInstance ().refleshNative ();
		}
		if (PanelCloseCallBack != null) {
			PanelCloseCallBack ("quit");
		}
		PanelCloseCallBack = null;
	}

	/// <summary>
	/// Reports a click on the entry currently displayed, using the index kept by the rotation.
	/// </summary>
	void onButtonImage(){
		ADControl.getInstance ().clickNativeAdReport (localNibs [nativeCurrentIndex].index);
	}

	void SendShowNative(int startX,int startY,int width,int height)
	{
		SafeCall("showNative", startX,startY,width,height);
	}
	void SendCloseNative(){
		SafeCall ("closeNative");
	}
	/// <summary>
	/// Calls a method by name on the current Android activity with the given arguments, and only
	/// when on Android with isSDK true; otherwise it does nothing. The Java wrappers are disposed
	/// after the call.
	/// </summary>
	void SafeCall(string method, params object[] args)
	{
		if (Application.platform == RuntimePlatform.Android && isSDK) {
			AndroidJavaClass playerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject playerActivity = playerClass.GetStatic<AndroidJavaObject> ("currentActivity");
			playerActivity.Call (method, args);
			playerActivity.Dispose ();
			playerClass.Dispose ();
		}
	}
}
