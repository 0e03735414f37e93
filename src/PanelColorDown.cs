/*
 * Runs a scrolling strip of colour buttons. On start it scales the panel for the screen's
 * orientation, then lays out, animates and colours two matching rows (buttons and buttons2, held
 * in content1 and content2) and selects currentButton. Each frame, Update moves whichever row copy
 * has scrolled too far to the other side of its twin, so the strip scrolls without end. It also
 * turns a short tap that began on panel_down into a call to onPress, which lowers the old pick,
 * raises the new one and broadcasts "normalColor" or the chosen colour through Messenger. The
 * other methods slide the panel or the unpicked buttons with DOTween, always killing running
 * tweens first.
 */
using UnityEngine;
using DG.Tweening;
using LitJson;

public class PanelColorDown:MonoBehaviour {
	public GameObject touchTx;
	public GameObject panelColorControl;
	public GameObject[] colorInstantiate;
	private Vector2 pressPos;
	public GameObject currentButton;
	public GameObject[] buttons;
	public GameObject[] buttons2;
	public GameObject hand;
	public GameObject touchTX;
	public GameObject star;
	public GameObject buttoncolor;
	public GameObject buttoncolor2;
	/// <summary>
	/// The panel's local y recorded in UIAlignment; onUp and onUpPhoto slide back to it.
	/// </summary>
	float savePosY;
	/// <summary>
	/// Set to the palette's colour count in init. onUpCheckColor indexes both rows below it, so it
	/// must not exceed buttons.Length or buttons2.Length.
	/// </summary>
	int maxCheckColorNum;
	/// <summary>
	/// False only while a press that began on panel_down is in progress; Update treats a release
	/// with it still false, and little movement, as a tap.
	/// </summary>
	bool isScroll=true;
	/// <summary>
	/// Width of one row: buttoncolor plus every button, each in a 0.65-unit slot.
	/// </summary>
	float contentL;
	/// <summary>
	/// The panel's x scale; onLoop multiplies local lengths by it before comparing them with world
	/// positions.
	/// </summary>
	float scale=1;
	float screenL;
	public GameObject content1;
	public GameObject content2;
	/// <summary>
	/// UIAlignment runs first so savePosY and scale are set before anything reads them.
	/// </summary>
	void Start () {
		UIAlignment ();
		init ();
	}
	/// <summary>
	/// In landscape (x at least y) the panel is first multiplied by UIadaptation.getOnly(). Both
	/// orientations then drop the content container by 2 units, record savePosY and turn off the
	/// tk2dCameraAnchor.
	/// </summary>
	void UIAlignment(){
		if (UIadaptation.getXY().x >= UIadaptation.getXY().y) {
			gameObject.transform.localScale = new Vector3 (UIadaptation.getOnly () * gameObject.transform.localScale.x, UIadaptation.getOnly () * gameObject.transform.localScale.y, 1);
			transform.GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition-=new Vector3(0,2,0);
			savePosY = transform.localPosition.y;
			GetComponent<tk2dCameraAnchor> ().enabled = false;
		} else {
			transform.GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition-=new Vector3(0,2,0);
			savePosY = transform.localPosition.y;
			GetComponent<tk2dCameraAnchor> ().enabled = false;
		}
		// Read after the optional rescale, so in landscape it already includes the getOnly()
		// factor.
		scale = gameObject.transform.localScale.x;
	}
	/// <summary>
	/// Puts the content container at x -50000, then tweens its local y to 0 over one second with an
	/// InBack ease, the same in both branches.
	/// </summary>
	void UIAlignmentAfter(){
		transform.GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition = new Vector3 (-50000, 0, 0);
		if (UIadaptation.getXY().x >= UIadaptation.getXY().y) {
			transform.GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOLocalMoveY (0, 1).SetEase(Ease.InBack);
		} else {
			transform.GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOLocalMoveY (0, 1).SetEase(Ease.InBack);
		}
	}
	void init(){
		star.SetActive (false);
		// Exchange.colorGameNum is one-based, so "1" picks colorInstantiate[0]; int.Parse throws
		// on non-numeric text.
		Color[] colors = colorInstantiate [int.Parse (Exchange.colorGameNum) - 1].GetComponent<PenColor> ().getColors ();
		// Equals (n+1)*0.65: one slot for buttoncolor and one per button. With 10 buttons it is
		// 11*0.4 + 10*0.25 + 0.25 = 7.15.
		contentL = (buttons.Length + 1) * 0.4f + (buttons.Length + 1-1) * 0.25f + 0.25f;
		screenL = Screen.width / 100f;
		// This second value is the one onLoop uses.
		screenL = 11.52f *UIadaptation.getXY ().x;
		// Equals -n/2*0.65. With 10 buttons, buttoncolor sits at -3.25 and buttons[i] at
		// -3.25+0.65*(i+1), ending at 3.25, so the row is centred on 0.
		float firstPosX =-buttons.Length/2f*0.4f - (buttons.Length/2f + 1-1) * 0.25f;//平移最左顶点作为起点
		buttoncolor.transform.localPosition = new Vector3 (firstPosX, -0.22f, -2);
		buttoncolor2.transform.localPosition = new Vector3 (firstPosX, -0.22f, -2);
		string animationName="an";
		int currentAni=0;
		int currentAni2=0;
		// Each index fills the same slot in both rows so the two copies look the same; buttons2
		// must be at least as long as buttons.
		for(int i=0;i<=buttons.Length-1;i++){
			// Integer Random.Range excludes the upper bound, so this gives 1 to 11. Values 5 to 11
			// freeze the face on a random frame; values 1 to 4 leave it playing.
			currentAni = Random.Range (1, 12);
			animationName = "an" + currentAni.ToString();
				// Any exception from the animator setup is swallowed, so the button is still
				// positioned and coloured below.
				try{
					if (currentAni >=5) {
						if (Exchange.isChen) {
								animationName = "an" + Random.Range (1, 5).ToString ();
								buttons [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (animationName, Random.Range (1, 20));
								// PlayFromFrame followed by Pause and SetFrame leaves the face
								// still on a random frame.
								buttons [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().Pause();
								buttons [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().SetFrame (Random.Range (1, 20));
								buttons2 [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (animationName, Random.Range (1, 20));
								buttons2 [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().Pause();
								buttons2 [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().SetFrame (Random.Range (1, 20));
						} else {
								// Without isChen, pt1 to pt3 clips are used, and the mouse child
								// plays its own separately drawn pt clip.
								animationName = "pt" + Random.Range (1, 4).ToString ();
							buttons [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (animationName, Random.Range (1, 18));
							buttons [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().Pause();
							buttons [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().SetFrame (Random.Range (1, 12));
							buttons [i].transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().Play("pt"+Random.Range (1, 4).ToString());
							
								buttons2 [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (animationName, Random.Range (1, 18));
							buttons2 [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().Pause();
							buttons2 [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().SetFrame (Random.Range (1, 12));
							buttons2 [i].transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().Play("pt"+Random.Range (1, 4).ToString());
						}
					} else {
						if (Exchange.isChen) {
								buttons [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (animationName, Random.Range (1, 20));
								buttons2 [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (animationName, Random.Range (1, 20));
						} else {
								animationName = "pt" + Random.Range (1, 4).ToString ();
							buttons [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (animationName, Random.Range (1, 25));
							
							buttons2 [i].transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (animationName, Random.Range (1, 25));
						}
					}
				}catch{
				}		
			buttons [i].transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().SetFrame (Random.Range (1, 31));
			buttons2 [i].transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().SetFrame (Random.Range (1, 31));
			buttons [i].transform.localPosition = new Vector3(firstPosX+0.65f*(i+1),-0.22f,-2);
			buttons2 [i].transform.localPosition = new Vector3(firstPosX+0.65f*(i+1),-0.22f,-2);
			if (!Exchange.isChen) {
				buttons [i].transform.Find ("s").gameObject.SetActive (false);
				buttons2 [i].transform.Find ("s").gameObject.SetActive (false);
			}
			// Only indices inside the palette get a palette colour, with alpha forced to 1. Beyond
			// it, buttons2 copies whatever colour buttons[i] already has.
			if (colors.Length >= i + 1) {
				if (colors [i].r.Equals (1f) && colors [i].g.Equals (1f) && colors [i].b.Equals (1f)) {
					Color c = new Color (colors [i + currentAni2].r, colors [i + currentAni2].g, colors [i + currentAni2].b, 1);
					buttons [i].GetComponent<tk2dSprite> ().color = c;
					buttons2 [i].GetComponent<tk2dSprite> ().color = c;
				} else {
					Color c = new Color (colors [i].r, colors [i].g, colors [i].b, 1);
					buttons [i].GetComponent<tk2dSprite> ().color = c;
					buttons2 [i].GetComponent<tk2dSprite> ().color = c;
				}
			} else {
				buttons2 [i].GetComponent<tk2dSprite> ().color = buttons [i].GetComponent<tk2dSprite> ().color;
			}
		}
		maxCheckColorNum = colors.Length;
		// 0.13 is a picked button's raised y; unpicked buttons rest near -0.22.
		currentButton.transform.localPosition = new Vector3 (currentButton.transform.localPosition.x, 0.13f, -2);
		currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (Random.Range (1, 31));
		currentButton.transform.Find ("s").GetComponent<tk2dSprite> ().SetSprite ("pen3_2");
		// Reparenting makes the hand follow the button as it tweens; the offset is then set
		// relative to the button.
		hand.transform.parent = currentButton.transform;
		hand.transform.localPosition = new Vector3 (0.161f, 0.02f, 0);
		// Sends the starting colour to the colour control and the touch effect before any tap.
		panelColorControl.GetComponent<PanelColorControl> ().currentColor = currentButton.GetComponent<tk2dSprite> ().color;
		panelColorControl.GetComponent<PanelColorControl> ().onChangeColor (currentButton.GetComponent<tk2dSprite> ().color);
		touchTx.GetComponent<SortOrderPar> ().onChangeColor (currentButton.GetComponent<tk2dSprite> ().color);

		// content2 sits exactly one row width left of content1, so the copies touch. With contentL
		// 7.15, they are at 50003.575 and 49996.425.
		content1.transform.localPosition = new Vector3 (50000+contentL/2, content1.transform.localPosition.y, content1.transform.localPosition.z);
		content2.transform.localPosition = new Vector3( content1.transform.localPosition.x - contentL,content2.transform.localPosition.y,content2.transform.localPosition.z);

		if(!Exchange.isChen){
			star.transform.parent = currentButton.transform.Find ("face");
			star.transform.localPosition = new Vector3 (0, 0, 0);
			star.transform.localScale = new Vector3 (1, 1, 1);
			star.SetActive (true);
		}
		currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (Random.Range (1, 31));

	}
/// <summary>
/// When a copy's world x passes T = (contentL/2 - screenL/2 + contentL)*scale on either side, it
/// jumps to the far side of its twin, one contentL away. With contentL 7.15, screenL 11.52 and
/// scale 1, T is 3.575 - 5.76 + 7.15 = 4.965, so content1 at world x -5 moves to content2's x +
/// 7.15.
/// </summary>
void onLoop(){
		if (content1.transform.position.x < -(contentL / 2 - screenL / 2 + contentL)*scale) {
			content1.transform.localPosition = new Vector3 (content2.transform.localPosition.x + contentL, content1.transform.localPosition.y, content1.transform.localPosition.z);
		}
		// content2's checks read content1's position after any jump made just above.
		if (content2.transform.position.x < -(contentL / 2 - screenL / 2 + contentL)*scale) {
			content2.transform.localPosition = new Vector3 (content1.transform.localPosition.x + contentL, content2.transform.localPosition.y, content2.transform.localPosition.z);
		}
		if (content1.transform.position.x > (contentL / 2 - screenL / 2 + contentL)*scale) {
			content1.transform.localPosition = new Vector3 (content2.transform.localPosition.x - contentL, content1.transform.localPosition.y, content1.transform.localPosition.z);
		}
		if (content2.transform.position.x > (contentL / 2 - screenL / 2 + contentL)*scale) {
			content2.transform.localPosition = new Vector3 (content1.transform.localPosition.x - contentL, content2.transform.localPosition.y, content2.transform.localPosition.z);
		}
}
	void Update(){
		// Wrapping runs every frame, including during drags.
		onLoop ();
		if (Input.GetMouseButtonDown (0)) {
			isScroll=true;
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			// Raycast reports only the nearest hit, so the press counts only when panel_down is
			// the first collider under the pointer.
			if (Physics.Raycast (ray, out hit)) {
				if(hit.transform.gameObject.name.Equals("panel_down")){
					isScroll=false;
					pressPos = Input.mousePosition;
				}
			}
		} else if (Input.GetMouseButtonUp (0)) {
			Vector3 releasePos = Input.mousePosition;
			// A press that began somewhere other than panel_down leaves isScroll set, so its
			// release picks nothing.
			if(!isScroll && Vector3.Distance(pressPos,releasePos)<=10){
				isScroll=false;
				Ray ray = Camera.main.ScreenPointToRay (releasePos);
				// RaycastAll also finds colliders behind panel_down. Its hits come in no
				// guaranteed order, so the first colorButton in the array is the one pressed.
				RaycastHit[] hits = Physics.RaycastAll (ray);
				foreach (RaycastHit hit in hits) {
					if (hit.transform.gameObject.tag.Equals ("colorButton")) {
						onPress (hit.transform.gameObject);
						break;
					}
				}
			}else{
				isScroll=true;
			}
		} 
	}
	/// <summary>
	/// Tapping the selected button again only re-sends its message and changes nothing else.
	/// Tapping another one plays the pen sound, lowers the old button and resets its sprite and
	/// animations, then raises and decorates the new one. With no current button, the sound and the
	/// lowering are skipped.
	/// </summary>
	void onPress(GameObject button){
			if (currentButton != null) {
				if (currentButton.Equals (button)) {
					
					if (button.name.Equals ("buttonColor")) {//普通笔
						Messenger.Broadcast ("normalColor");
					} else {
						Color c = currentButton.GetComponent<tk2dSprite> ().color;
						Messenger.Broadcast ("color", c);
					}
					return;
				} else {
					AudioManagerScript.getInstance ().playPen ();
					// DOKill drops any unfinished raise so the lowering tween does not compete
					// with it.
					currentButton.transform.DOKill ();
					currentButton.transform.DOLocalMoveY (-0.219f, 0.2f);
					if (currentButton.name.Equals ("buttonColor")) {//普通笔
						currentButton.transform.Find ("s").GetComponent<tk2dSprite> ().SetSprite ("pen3_1");
					} else {
						currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().Stop ();
						currentButton.transform.Find ("s").GetComponent<tk2dSprite> ().SetSprite ("pen3_1");
						// Without isChen, the old button's face resumes and plays a random pt
						// clip, replacing the xz clips set when it was picked.
						if (!Exchange.isChen) {
							string animationName = "pt" + Random.Range (1, 4).ToString ();
							currentButton.transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().Resume ();
								currentButton.transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (animationName, Random.Range (1, 25));
							currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().Play ("pt" + Random.Range (1, 4));
							}
					}
				}
			}
		// buttonColor is the plain pen: it broadcasts normalColor with no colour, and its mouse
		// animator is not restarted.
		if (button.name.Equals ("buttonColor")) {//普通笔
			Messenger.Broadcast ("normalColor");
			button.transform.DOKill ();
			button.transform.DOLocalMoveY (0.13f, 0.2f).SetEase(Ease.InBack);
			currentButton = button;
			currentButton.transform.Find ("s").GetComponent<tk2dSprite> ().SetSprite ("pen3_2");
			hand.transform.parent = currentButton.transform;
			hand.transform.localPosition = new Vector3 (0.161f, 0.02f, 0);
			// Spawns the touch effect 0.7 units above the button and destroys it after one second.
			GameObject touch = Instantiate (touchTX, button.transform.position + new Vector3 (0, 0.7f, 0), button.transform.localRotation);
			Destroy (touch, 1);
			if(!Exchange.isChen){
				star.transform.parent = currentButton.transform.Find ("face");
				star.transform.localPosition = new Vector3 (0, 0, 0);
				star.transform.localScale = new Vector3 (1, 1, 1);
				star.SetActive (true);
			}
		}else{//颜料
			// Paint buttons send their own sprite tint as the drawing colour.
			Color c = button.GetComponent<tk2dSprite>().color;
			Messenger.Broadcast ("color", c);
			button.transform.DOKill ();
				button.transform.DOLocalMoveY (0.13f, 0.2f).SetEase(Ease.InBack);
			currentButton = button;
				currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (Random.Range (1, 31));
				currentButton.transform.Find ("s").GetComponent<tk2dSprite> ().SetSprite ("pen3_2");
			hand.transform.parent = currentButton.transform;
			hand.transform.localPosition = new Vector3 (0.161f, 0.02f, 0);
			GameObject touch = Instantiate (touchTX, button.transform.position + new Vector3 (0, 0.7f, 0), button.transform.localRotation);
			Destroy (touch, 1);
			if(!Exchange.isChen){
				star.transform.parent = currentButton.transform.Find ("face");
				star.transform.localPosition = new Vector3 (0, 0, 0);
				star.transform.localScale = new Vector3 (1, 1, 1);
				star.SetActive (true);
					currentButton.transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame("xz",1);
					currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().Play("xz");
			}
		}
	}
	/// <summary>
	/// Slides the panel back to savePosY over half a second; killing tweens first drops any
	/// unfinished slide down.
	/// </summary>
	void onUp(){//用于笔刷面板
		gameObject.transform.DOKill ();
		gameObject.transform.DOLocalMoveY (savePosY, 0.5f).SetEase(Ease.InBack);
	}
	/// <summary>
	/// Hides the panel by sliding it to local y -4.5.
	/// </summary>
	void onDown(){//用于笔刷面板
		gameObject.transform.DOKill ();
		gameObject.transform.DOLocalMoveY (-4.5f, 0.5f);
	}
	/// <summary>
	/// Same slide as onDown, with an empty completion callback.
	/// </summary>
	void onDownPhoto(){//用于相机面板
		gameObject.transform.DOKill ();
		gameObject.transform.DOLocalMoveY (-4.5f, 0.5f).OnComplete(delegate(){
		});
	}
	void onUpPhoto(){//用于相机面板
		gameObject.transform.DOKill ();
		gameObject.transform.DOLocalMoveY (savePosY, 0.5f).SetEase(Ease.InBack);
	}
	/// <summary>
	/// Raises each button in both rows below maxCheckColorNum to 0.13, or lowers it to -0.219,
	/// skipping currentButton, which keeps its place. Buttons past the palette length are not
	/// moved.
	/// </summary>
	void onUpCheckColor(bool isUp){
		if (isUp) {
				for (int i = 0; i <= maxCheckColorNum - 1; i++) {
					if (!buttons [i].Equals (currentButton)) {
						buttons [i].transform.DOKill();
						buttons [i].transform.DOLocalMoveY (0.13f, 0.2f).SetEase(Ease.InBack);
					}
				}
				for (int i = 0; i <= maxCheckColorNum-1; i++) {
					if (!buttons2 [i].Equals (currentButton)) {
						buttons2 [i].transform.DOKill();
						buttons2 [i].transform.DOLocalMoveY (0.13f, 0.2f).SetEase(Ease.InBack);
					}
				}
		} else {
				for (int i = 0; i <= maxCheckColorNum-1; i++) {
					if (!buttons [i].Equals (currentButton)) {
						buttons [i].transform.DOKill();
						buttons [i].transform.DOLocalMoveY (-0.219f, 0.2f);
					}
				}
				for (int i = 0; i <= maxCheckColorNum-1; i++) {
					if (!buttons2 [i].Equals (currentButton)) {
						buttons2 [i].transform.DOKill();
						buttons2 [i].transform.DOLocalMoveY (-0.219f, 0.2f);
					}
				}
		}
	}
}
