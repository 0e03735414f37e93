/*
 * Shows a loading panel with native ads that closes itself after three seconds. initDelegate uses
 * SafeCall to ask the Android activity to show an ad over the area between pLeft and pTop. It then
 * stores the callback, schedules onButtonClose and registers onCallBack with ADControl. Ad images
 * rotate every four seconds over a 7.35 by 4.13 area until onButtonClose closes the platform ad,
 * restores keyMonitor's previous receiver and reports "close".
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

public class PanelLoading : MonoBehaviour {
	public GameObject pLeft;
	public GameObject pTop;


	/// <summary>
	/// Receiver saved in setCurrentGO and restored by onButtonClose.
	/// </summary>
	GameObject callback;

	/// <summary>
	/// Set once any ad is shown; after that onCallBack ignores all later notifications.
	/// </summary>
	bool isHaveNative;
	public static bool isSDK=false;
	public delegate void panelClose(string para);
	public event panelClose PanelCloseCallBack;

	List<NativeInfoBlock> localNibs = null;
	public int nativeCurrentIndex = 0;
	int nativeMax;
	public GameObject image;
	public GameObject ad;
	public GameObject ad_kuang;
	void Start () {
		setCurrentGO ();
	}

	// Update is called once per frame
	void Update () {
		
	}

	void setCurrentGO(){
		callback = keyMonitor.getInstance ().CurrentReceiver;
		keyMonitor.getInstance ().CurrentReceiver = gameObject;
	}
	/// <summary>
	/// Escape is matched but nothing is done, so only the timer closes the panel.
	/// </summary>
	void onKeyCode(KeyCode kc){
		if (kc == KeyCode.Escape) {
			
		}
	}
	/// <summary>
	/// Call once after instantiating the panel; the screen rect is the pixel area between the
	/// screen positions of pLeft and pTop.
	/// </summary>
	public void initDelegate(panelClose cb){
		Vector3 sp = Camera.main.WorldToScreenPoint (pLeft.transform.position);
		Vector3 p = Camera.main.WorldToScreenPoint (pTop.transform.position);
		int startX = (int)sp.x;
		int startY = (int)sp.y;
		int width = (int)(p.x - sp.x);
		int height = (int)(p.y - sp.y);
		SendShowNative (startX, startY, width, height);
		this.PanelCloseCallBack = cb;
		// Invoke runs onButtonClose by name after 3 seconds, so the panel closes even if no ad
		// arrives.
		Invoke ("onButtonClose", 3f);
		ADControl.getInstance ().showNativeDelegate (onCallBack,true);
	}

	/// <summary>
	/// Picks the first entry not yet shown, or a random one if all have been shown, then starts
	/// rotation. ABANDON with null entries shows a fixed-size placeholder and asks AndroidControl
	/// for a platform ad.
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
				float localWidth = 7.35f;
				float localHeight = 4.13f;
				image.transform.localScale = new Vector3 (localWidth, localHeight, 1f);
				// The collider size works out to 1 by 1 locally, which is 7.35 by 4.13 after the
				// scale.
				image.GetComponent<BoxCollider> ().size = new Vector2 (7.35f / localWidth, 4.13f / localHeight);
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
	/// Scales any texture to the 735 by 413 area, e.g. a 1470-wide texture gets an x scale of 0.5.
	/// The collider is sized inversely so its world size stays 7.35 by 4.13. Each call reports an
	/// impression.
	/// </summary>
	void onChangeImage(int targetIndex){
		isHaveNative = true;
		image.SetActive (true);
		float localWidth = 735f / localNibs [targetIndex].image.texture.width;
		float localHeight = 413f / localNibs [targetIndex].image.texture.height;
		image.GetComponent<SpriteRenderer> ().sprite = localNibs [targetIndex].image;
		image.transform.localScale = new Vector3 (localWidth, localHeight, 1f);
		image.GetComponent<BoxCollider> ().size = new Vector2(7.35f/localWidth,4.13f/localHeight);
		ADControl.getInstance ().showNativeAdReport (localNibs [targetIndex].index);

		ad.SetActive (true);


		// 3.675 and 2.065 are half the area's width and height, placing the badge at the image's
		// right and lower edges, inset by its texture size over 200.
		ad.transform.localPosition = new Vector3 (image.transform.localPosition.x + 3.675f - ad.GetComponent<SpriteRenderer> ().sprite.texture.width / 200f, image.transform.localPosition.y - 2.065f + ad.GetComponent<SpriteRenderer> ().sprite.texture.height / 200f, 0f);
		ad_kuang.SetActive (true);
	}

	/// <summary>
	/// A tween's completion acts as a four-second timer; the index wraps at nativeMax, and the loop
	/// repeats until DOKill.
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
	/// Stops the rotation and asks the activity to close its ad, then restores the receiver,
	/// unregisters onCallBack and reports "close" once.
	/// </summary>
	void onButtonClose(){
		transform.DOKill (false);
		SendCloseNative ();
		localNibs = null;
		keyMonitor.getInstance ().CurrentReceiver = callback;
		ADControl.getInstance ().closeNativeDelegate (onCallBack);
		ADControl.getInstance ().refleshNative ();
		if (PanelCloseCallBack != null) {
			PanelCloseCallBack ("close");
		}
		PanelCloseCallBack = null;
	}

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
	void SafeCall(string method, params object[] args)
	{
		// Does nothing unless running on Android with isSDK true; the Java wrappers are disposed
		// after the call.
		if (Application.platform == RuntimePlatform.Android && isSDK) {
			AndroidJavaClass playerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject playerActivity = playerClass.GetStatic<AndroidJavaObject> ("currentActivity");
			playerActivity.Call (method, args);
			playerActivity.Dispose ();
			playerClass.Dispose ();
		}
	}
}
