/*
 * Drives a scrollable picture-selection panel: it tells taps from drags, loads a thumbnail for
 * each picture button one at a time, and opens the coloring scene for the tapped picture. Buttons
 * map to picture numbers from 25 upward, so a button's index is its picture number minus 25
 * throughout. Start aligns the view and queues every picture; showDone starts the loadPng chain
 * through onStopLoad, and onHome halts it. A picture with a saved small PNG shows that image,
 * otherwise a sprite from the shared asset bundle. The chosen picture and the scroll position
 * reach other scenes through Exchange statics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;

public class PanelSelectColorNew : MonoBehaviour
{
	public GameObject panelLoadingInstantiate;

	public GameObject panelExitInstantiate;

	public GameObject panel_selectColor;

	public GameObject bg;

	public GameObject hand;

	public GameObject[] pen;

	public GameObject[] button;

	public GameObject tx;

	/// <summary>
	/// Per-button load state, indexed by picture number minus 25: loadPng writes 1 for a bundle
	/// sprite and 2 for a saved thumbnail, deletePng writes 0, and onPress refuses a button whose
	/// entry is negative.
	/// </summary>
	public int[] loadDone;

	public GameObject basePos;

	public GameObject panel_bg;

	private Vector2 pressPos;

	private GameObject currentButton;

	/// <summary>
	/// While true, Update ignores all touches; onPress and onHome set it, and showDone clears it.
	/// </summary>
	private bool isRun;

	/// <summary>
	/// When set, a finished loadPng does not start the next picture, so the chain halts after its
	/// current item.
	/// </summary>
	private bool isStop;

	/// <summary>
	/// Picture numbers still waiting for a thumbnail; the head is the picture being loaded, and it
	/// is removed only after its load finishes.
	/// </summary>
	private List<int> loadOrder = new List<int>();

	private AssetBundle allBundle;

	/// <summary>
	/// Count of saved thumbnails currently shown; it is capped at 24, and reaching 25 evicts one
	/// through deletePng.
	/// </summary>
	private int currentPngNum;

	/// <summary>
	/// Starts true so a press outside this panel, or a drag, never counts as a tap.
	/// </summary>
	private bool isScroll = true;

	/// <summary>
	/// Cleared while a pen animation plays so repeated touches do not stack tweens.
	/// </summary>
	private bool isCanTouchPen = true;

	/// <summary>
	/// Rest prompt: hides the banner and blocks further rest prompts while the panel created here
	/// is open.
	/// </summary>
	public void onPanelRestShow()
	{
		ADControl.getInstance().hideBanner(true);
		ADControl.getInstance().IsCanShowRest = false;
		ADControl.getInstance().IsShow = true;
		GameObject panelExit = Instantiate(this.panelExitInstantiate);
		// "quit" closes the prompt and brings back the banner and rest checks; the cover
		// ("image"+NN) opens that picture.
		panelExit.GetComponent<PanelExit>().initDelegate("xiuxi", (string paras) =>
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
				ADControl.getInstance().PanelRestShowCallBack -= this.onPanelRestShow;
				Exchange.colorGameNum = paras.Replace("image", string.Empty);
				Exchange.colorGamePicPath = "colorGame/" + Exchange.colorGameNum + "/";
				// int.Parse throws if the text after "image" is not a number.
				Exchange.colorGamePicNum = int.Parse(Exchange.colorGameNum);
				Application.LoadLevel(Exchange.isChen ? "colorGameChen" : "colorGame");
			}
		});
	}

	private void Start()
	{
		this.UIAlignment();
		this.allBundle = Exchange.allBundle48;
		this.init();
	}

	private void setCurrentGO()
	{
		keyMonitor.getInstance().CurrentReceiver = base.gameObject;
	}

	private void onKeyCode(KeyCode kc)
	{
		if (kc == KeyCode.Escape)
		{
			this.onHome();
		}
	}

	/// <summary>
	/// In landscape (width at least height) the visible scroll length and the button container are
	/// scaled by the same factor; in both cases the content is placed at the stored Y, which init
	/// later overrides with selectColorContentY2.
	/// </summary>
	private void UIAlignment()
	{
		if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
		{
			base.transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength *= UIadaptation.getOnly();
			this.basePos.transform.parent.transform.localScale = new Vector3(UIadaptation.getOnly() * this.basePos.transform.parent.transform.localScale.x, UIadaptation.getOnly() * this.basePos.transform.parent.transform.localScale.y, 1f);
			base.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0f, Exchange.selectContentPosYNew, 0f);
		}
		else
		{
			base.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0f, Exchange.selectContentPosYNew, 0f);
		}
	}

	private void Update()
	{
		if (!this.isRun)
		{
			// A press only becomes a tap candidate when the ray first hits this panel's own
			// collider.
			if (Input.GetMouseButtonDown(0))
			{
				this.isScroll = true;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				// The press is recorded only when the ray first hits this panel; taps that start
				// elsewhere leave isScroll set and open nothing.
				if (Physics.Raycast(ray, out hit) && hit.transform.gameObject.name.Equals("panel_selectColorNew"))
				{
					this.isScroll = false;
					this.pressPos = Input.mousePosition;
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				Vector3 releasePos = Input.mousePosition;
				// A tap is a release within 10 screen pixels of the press; anything farther is
				// treated as a scroll and opens nothing.
				if (!this.isScroll && Vector3.Distance(this.pressPos, releasePos) <= 10f)
				{
					this.isScroll = false;
					Ray ray = Camera.main.ScreenPointToRay(releasePos);
					RaycastHit[] hits = Physics.RaycastAll(ray);
					// The first hit tagged colorButton wins; other hits along the ray are ignored.
					foreach (RaycastHit hit in hits)
					{
						if (hit.transform.gameObject.tag.Equals("colorButton"))
						{
							this.onPress(hit.transform.gameObject);
							break;
						}
					}
				}
				else
				{
					this.isScroll = true;
				}
			}
		}
	}

	private void init()
	{
		// The anchor is disabled so the manual X offsets below are not reset by it.
		base.GetComponent<tk2dCameraAnchor>().enabled = false;
		if (Exchange.selectColorTorSfromWhere.Equals("home"))
		{
			// Coming from home or the traditional game, the panel starts 9.6 units left; onHome
			// slides it back by the same distance.
			base.transform.localPosition -= new Vector3(9.6f, 0f, 0f);
		}
		else if (Exchange.selectColorTorSfromWhere.Equals("colorGameTrad"))
		{
			base.transform.localPosition -= new Vector3(9.6f, 0f, 0f);
			LockScreen.getInstance().unlockAll();
		}
		else if (Exchange.selectColorTorSfromWhere.Equals("colorGameSim"))
		{
			this.setCurrentGO();
			LockScreen.getInstance().unlockAll();
		}
		for (int i = 0; i <= this.pen.Length - 1; i++)
		{
			// Random.Range with ints excludes the upper bound, so each pen starts on a frame from
			// 1 to 30 and the pens animate out of step.
			this.pen[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(UnityEngine.Random.Range(1, 31));
		}
		// Button j (1-based) is queued as picture j + 24, so the first button is picture 25. The
		// button's name minus "paper" is its sprite name.
		for (int j = 1; j <= this.button.Length; j++)
		{
			this.button[j - 1].GetComponent<tk2dSprite>().SetSprite(this.button[j - 1].gameObject.name.Replace("paper", string.Empty));
			this.loadOrder.Add(j + 24);
		}
		// Restores the scroll position saved by onPress, replacing the one UIAlignment set.
		base.transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(0f, Exchange.selectColorContentY2, 0f);
	}

	/// <summary>
	/// Loads the thumbnail for picture i, records its state, then starts itself again for the next
	/// queued picture, so only one load runs at a time.
	/// </summary>
	private IEnumerator loadPng(int i, bool isFirstLoadDone = false)
	{
		string filePath = string.Empty;
		string filePathPic = string.Empty;
		string filePathCheck = string.Empty;
		string filePathPicCheck = string.Empty;
		string filePathSaveSmall = string.Empty;
		string filePathSaveSmallCheck = string.Empty;
		string num = string.Empty;
		// Pads to two digits, giving folder names such as "07" and "25".
		if (i <= 9)
		{
			num = "0" + i.ToString();
		}
		else
		{
			num = i.ToString();
		}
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
		int pngType = 1;
		if (isFirstLoadDone)
		{
			WWW wwwMode = new WWW(filePathSaveSmall);
			while (!wwwMode.isDone)
			{
				if (!isFirstLoadDone)
				{
					yield return 0;
				}
			}
			if (wwwMode.error == null)
			{
				Sprite sprite = Sprite.Create(wwwMode.texture, new Rect(0f, 0f, wwwMode.texture.width, wwwMode.texture.height), new Vector2(0.5f, 0.5f));
				GameObject line = this.button[i - 1 - 24].transform.Find("line").gameObject;
				line.GetComponent<SpriteRenderer>().sprite = sprite;
				// The scale fits the image to 195.65 units wide whatever its resolution: a
				// 500-pixel texture gets 195.65 / 500 ≈ 0.391.
				line.transform.localScale = new Vector3(195.65001f / wwwMode.texture.width, 195.65001f / wwwMode.texture.width, 1f);
				sprite = null;
				wwwMode.Dispose();
				wwwMode = null;
				line = null;
				pngType = 2;
			}
		}
		else
		{
			// With no saved thumbnail the button gets a fresh "line" object from the bundle asset
			// "sprite" + i, placed with fixed offsets.
			FileInfo tPic = new FileInfo(filePathSaveSmallCheck);
			if (!tPic.Exists)
			{
				Destroy(this.button[i - 1 - 24].transform.Find("line").gameObject);
				GameObject line = (GameObject)Instantiate(this.allBundle.LoadAsset("sprite" + i.ToString()));
				line.gameObject.name = "line";
				line.transform.parent = this.button[i - 1 - 24].transform;
				line.transform.localPosition = new Vector3(0.042f, 0.025f, 0f);
				line.transform.localEulerAngles = new Vector3(0f, 0f, 1.31f);
				line.transform.localScale = new Vector3(0.2689379f, 0.2689379f, 1f);
				pngType = 1;
			}
			else
			{
				WWW wwwMode = new WWW(filePathSaveSmall);
				// Yields one frame per check until the local file is read.
				while (!wwwMode.isDone)
				{
					yield return 0;
				}
				// On a read error nothing is replaced and pngType stays 1.
				if (wwwMode.error == null)
				{
					Sprite sprite = Sprite.Create(wwwMode.texture, new Rect(0f, 0f, wwwMode.texture.width, wwwMode.texture.height), new Vector2(0.5f, 0.5f));
					GameObject line = this.button[i - 1 - 24].transform.Find("line").gameObject;
					line.GetComponent<SpriteRenderer>().sprite = sprite;
					line.transform.localScale = new Vector3(195.65001f / wwwMode.texture.width, 195.65001f / wwwMode.texture.width, 1f);
					sprite = null;
					line = null;
					wwwMode.Dispose();
					wwwMode = null;
					pngType = 2;
				}
			}
		}
		this.button[i - 1 - 24].transform.Find("wait").gameObject.SetActive(false);
		yield return 0;
		// Index i - 1 - 24 maps picture 25 to button 0.
		this.loadDone[i - 1 - 24] = pngType;
		// The head is removed rather than i because this coroutine was started with loadOrder[0].
		this.loadOrder.RemoveAt(0);
		Resources.UnloadUnusedAssets();
		if (pngType == 2)
		{
			this.currentPngNum++;
			this.panel_selectColor.SendMessage("receiveCurrentPngNum", this.currentPngNum);
			// Once 25 saved thumbnails are counted, the count here is held at 24.
			if (this.currentPngNum == 25)
			{
				this.currentPngNum--;
			}
		}
		if (this.loadOrder.Count > 0)
		{
			if (!this.isStop)
			{
				base.StartCoroutine(this.loadPng(this.loadOrder[0], false));
			}
		}
		else
		{
			// After the last picture the bundle reference is dropped; it is not unloaded here.
			this.allBundle = null;
		}
	}

	private void onPress(GameObject button)
	{
		// Two characters from index 5: "paper" is five letters, so "paper27" gives "27", picture
		// 27 and button index 2.
		string num = button.name.Substring(5, 2);
		int picNum = int.Parse(num);
		if (this.loadDone[picNum - 1 - 24] >= 0)
		{
			this.isRun = true;
			// Scales up and back (two 0.1 s yoyo loops) before leaving; isRun already blocks
			// further taps during the tween.
			button.transform.DOScale(new Vector3(1.265f, 1.265f, 1f), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(delegate
			{
				// Saves the scroll position so init can restore it on return.
				Exchange.selectColorContentY2 = base.transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y;
				AudioManagerScript.getInstance().playButton();
				Exchange.colorGamePicPath = "colorGame/" + num + "/";
				Exchange.colorGameNum = num;
				Exchange.colorGamePicNum = picNum;
				ADControl.getInstance().hideBanner(true);
				ADControl.getInstance().PanelRestShowCallBack -= this.onPanelRestShow;
				ADControl.getInstance().IsCanShowRest = false;
				GameObject panelLoading = Instantiate(this.panelLoadingInstantiate);
				// The coloring scene loads only when the loading panel reports "close".
				panelLoading.GetComponent<PanelLoading>().initDelegate(delegate(string paras)
				{
					if (paras.Equals("close"))
					{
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

	private void onPen()
	{
		if (this.isCanTouchPen)
		{
			AudioManagerScript.getInstance().playSelectColorPen();
			this.isCanTouchPen = false;
			// Picks 1, 2 or 3 (upper bound excluded): a staggered hop with the hand waving, or a
			// 15-degree tilt one way or the other.
			int pick = UnityEngine.Random.Range(1, 4);
			if (pick == 1)
			{
				for (int i = 0; i <= this.pen.Length - 1; i++)
				{
					if (i == this.pen.Length - 1)
					{
						this.hand.SetActive(true);
						this.hand.transform.DORotate(new Vector3(0f, 0f, 0f), 0.3f, RotateMode.Fast).SetLoops(4, LoopType.Yoyo).OnComplete(delegate
						{
							this.hand.SetActive(false);
						});
						// Only the last pen's tween re-enables touching; in the hop its delay is
						// the largest, so it finishes last. With an empty pen array no tween
						// re-enables it.
						this.pen[i].transform.DOLocalMoveY(0.5f, 0.3f, false).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.1f).SetRelative(true).OnComplete(delegate
						{
							this.isCanTouchPen = true;
						});
					}
					else
					{
						this.pen[i].transform.DOLocalMoveY(0.5f, 0.3f, false).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.1f).SetRelative(true);
					}
				}
			}
			else if (pick == 2)
			{
				for (int j = 0; j <= this.pen.Length - 1; j++)
				{
					if (j == this.pen.Length - 1)
					{
						this.pen[j].transform.DORotate(new Vector3(0f, 0f, 15f), 0.3f, RotateMode.Fast).SetLoops(2, LoopType.Yoyo).SetRelative(true).OnComplete(delegate
						{
							this.isCanTouchPen = true;
						});
					}
					else
					{
						this.pen[j].transform.DORotate(new Vector3(0f, 0f, 15f), 0.3f, RotateMode.Fast).SetLoops(2, LoopType.Yoyo).SetRelative(true);
					}
				}
			}
			else
			{
				for (int k = 0; k <= this.pen.Length - 1; k++)
				{
					if (k == this.pen.Length - 1)
					{
						this.pen[k].transform.DORotate(new Vector3(0f, 0f, -15f), 0.3f, RotateMode.Fast).SetLoops(2, LoopType.Yoyo).SetRelative(true).OnComplete(delegate
						{
							this.isCanTouchPen = true;
						});
					}
					else
					{
						this.pen[k].transform.DORotate(new Vector3(0f, 0f, -15f), 0.3f, RotateMode.Fast).SetLoops(2, LoopType.Yoyo).SetRelative(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Escape leads here: touches and rest prompts are shut off, the screen is locked, and the
	/// panel slides out for the game it came from.
	/// </summary>
	private void onHome()
	{
		ADControl.getInstance().IsCanShowRest = false;
		ADControl.getInstance().PanelRestShowCallBack -= this.onPanelRestShow;
		AudioManagerScript.getInstance().playEffect(6);
		AudioManagerScript.getInstance().playButton();
		AudioManagerScript.getInstance().playSelectColorPaper();
		this.isRun = true;
		LockScreen.getInstance().lockAll();
		this.panel_bg.SendMessage("colorGameCheck");
		if (Exchange.selectColorTorSfromWhere.Equals("colorGameTrad"))
		{
			this.panel_bg.SendMessage("colorGameTradRole");
			base.transform.DOLocalMoveX(9.6f, 2f, false).OnComplete(delegate
			{
			});
		}
		else if (Exchange.selectColorTorSfromWhere.Equals("colorGameSim"))
		{
			this.panel_bg.SendMessage("colorGameSimRole");
			base.transform.DOLocalMoveX(-9.6f, 2f, false).OnComplete(delegate
			{
			});
		}
		// Halts the load chain after its current picture; showDone resumes it.
		this.onStopLoad(true);
	}

	/// <summary>
	/// Re-arms touches, rest prompts and key input, then starts or resumes thumbnail loading.
	/// </summary>
	private void showDone()
	{
		ADControl.getInstance().IsCanShowRest = true;
		ADControl.getInstance().PanelRestShowCallBack += this.onPanelRestShow;
		this.isRun = false;
		this.setCurrentGO();
		this.onStopLoad(false);
	}

	private void OnDestroy()
	{
		if (this.allBundle != null)
		{
			this.allBundle = null;
		}
	}

	/// <summary>
	/// Restarting stops every coroutine on this component and reloads the queue head from scratch;
	/// the head stays queued until a load completes, so no picture is skipped.
	/// </summary>
	private void onStopLoad(bool stop)
	{
		this.isStop = stop;
		if (this.loadOrder.Count > 0 && !this.isStop)
		{
			base.StopAllCoroutines();
			base.StartCoroutine(this.loadPng(this.loadOrder[0], false));
		}
	}

	/// <summary>
	/// Blanks up to num saved thumbnails, scanning the first 24 buttons, and puts each back at the
	/// front of the queue for reloading. The count in currentPngNum is not changed here.
	/// </summary>
	private void deletePng(int num)
	{
		int n = num;
		for (int i = 1; i <= 24; i++)
		{
			if (this.loadDone[i - 1] == 2)
			{
				// State 0 still lets onPress open the picture; only the thumbnail is cleared.
				this.loadDone[i - 1] = 0;
				this.button[i - 1].transform.Find("wait").gameObject.SetActive(true);
				GameObject line = this.button[i - 1].transform.Find("line").gameObject;
				line.GetComponent<SpriteRenderer>().sprite = null;
				if (this.loadOrder.Count < 0)
				{
					this.loadOrder.Add(i + 24);
				}
				else
				{
					this.loadOrder.Insert(0, i + 24);
				}
				n--;
				if (n <= 0)
				{
					break;
				}
			}
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Replaces the saved-thumbnail count; at 25 it drops to 24 and evicts one thumbnail to keep at
	/// most 24 shown.
	/// </summary>
	private void receiveCurrentPngNum(int n)
	{
		this.currentPngNum = n;
		if (this.currentPngNum == 25)
		{
			this.currentPngNum--;
			this.deletePng(1);
		}
	}
}
