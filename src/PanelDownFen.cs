/*
 * Builds a horizontally looping row of selectable buttons and reports which one the user taps.
 * Start sizes the panel and parks it offscreen. init then randomises each button's face and mouse
 * animations, lays the row out twice (buttons and buttons2 mirror each other entry by entry) and
 * marks currentButton as selected, after which the panel deactivates itself. Each frame, onLoop
 * leapfrogs content1 and content2 so the row wraps endlessly, and Update separates taps from drags
 * before passing a tapped "colorButton" to onPress. onPress swaps the selection visuals and
 * broadcasts "fen" with the button's number and sprite colour, while Exchange.isChen picks which
 * animation set and extras are used.
 */
using UnityEngine;
using DG.Tweening;

public class PanelDownFen : MonoBehaviour {

	/// <summary>
	/// Screen position of a press that began on the panel; it is compared with the release position
	/// to tell a tap from a drag.
	/// </summary>
	private Vector2 pressPos;
	public GameObject[] buttons;
	/// <summary>
	/// Indexed with the same i as buttons, so it needs at least buttons.Length entries; each entry
	/// gets the same clip name and local position as its partner.
	/// </summary>
	public GameObject[] buttons2;
	public GameObject hand;
	/// <summary>
	/// Must be assigned before Start, because init positions it without a null check; onPress
	/// replaces it on each new selection.
	/// </summary>
	public GameObject currentButton;
	/// <summary>
	/// Panel y before UIAlignment parks it at -4.5; onUp and onUpPhoto slide back to it.
	/// </summary>
	private float savePosY;
	public GameObject touchTX;
	public GameObject star;
	/// <summary>
	/// Row length in world units, which reduces to buttons.Length * 0.65 (one 0.4 button plus one
	/// 0.25 gap each), so 10 buttons give 6.5.
	/// </summary>
	private float contentL;
	private float screenL;
	public GameObject content1;
	public GameObject content2;
	/// <summary>
	/// Cleared only when the current press starts on the panel; while it is true, a release selects
	/// nothing.
	/// </summary>
	private bool isScroll = true;
	/// <summary>
	/// Panel x scale after UIAlignment, used to turn onLoop's local-unit limits into world units.
	/// </summary>
	private float scale = 1;

	/// <summary>
	/// The panel is configured once and then deactivated, so Update and onLoop run only after
	/// something else re-enables it.
	/// </summary>
	void Start () {
		UIAlignment ();
		init ();
		gameObject.SetActive (false);
	}

	private void init(){
		contentL = buttons.Length * 0.4f + (buttons.Length - 1) * 0.25f + 0.25f;
		screenL = Screen.width / 100f;
		// Visible width in world units, 11.52 scaled by the UIadaptation x factor; this is the
		// value onLoop's wrap limit uses.
		screenL = 11.52f * UIadaptation.getXY().x;

		// Left start so the row is centred; with 10 buttons firstPosX = -2 - 1.25 = -3.25, and the
		// first button sits at firstPosX + 0.65.
		float firstPosX = - buttons.Length / 2f * 0.4f - (buttons.Length / 2f + 1 - 1) * 0.25f;

		string animationName = "an";
		int currentAni = 0;
		for (int i = 0; i <= buttons.Length -1; i++) { 
			// Random.Range with ints excludes the upper bound, so currentAni is 1..11 and roughly a
			// third of buttons take the "currentAni < 5" branch.
			currentAni = Random.Range(1,12);
			animationName = "an" + currentAni.ToString();
			// Values 5..11 freeze the face on a random frame (play, pause, then SetFrame), while
			// 1..4 let the face clip run; with isChen both branches end up on "an1".."an4",
			// otherwise on "pt1".."pt3".
			if (currentAni >= 5) {
				if (Exchange.isChen) {
					animationName = "an" + Random.Range(1,5).ToString();
					buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName,Random.Range(1,20));
					buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
					buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().SetFrame(Random.Range(1,20));

					buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName,Random.Range(1,20));
					buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
					buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().SetFrame(Random.Range(1,20));
				} else {
					animationName = "pt" + Random.Range(1,4).ToString();
					buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName,Random.Range(1,18));
					buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
					buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().SetFrame(Random.Range(1,12));
					buttons[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Play("pt" + Random.Range(1,4).ToString());

					buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName,Random.Range(1,18));
					buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
					buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().SetFrame(Random.Range(1,12));
					buttons2[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Play("pt" + Random.Range(1,4).ToString());
				}
			} else {
				if (Exchange.isChen) {
					buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName,Random.Range(1,20));
					buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName,Random.Range(1,20));
				} else {
					animationName = "pt" + Random.Range(1,4).ToString();
					buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName,Random.Range(1,25));
					buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName,Random.Range(1,25));
				}
			}

			if(!Exchange.isChen){
				buttons[i].transform.Find("s").gameObject.SetActive(false);
				buttons2[i].transform.Find("s").gameObject.SetActive(false);
			}

			// Random mouse frames 1..30 keep the buttons out of step with one another.
			buttons[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().SetFrame(Random.Range(1,31));
			buttons2[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().SetFrame(Random.Range(1,31));

			// Buttons are 0.65 apart at the lowered y -0.07; with 10 buttons the last one sits at
			// -3.25 + 6.5 = 3.25.
			buttons[i].transform.localPosition = new Vector3(firstPosX + 0.65f * (i+1),-0.07f, -2);
			buttons2[i].transform.localPosition = new Vector3(firstPosX + 0.65f * (i+1), -0.07f, -2);
		}
		// The preselected button starts raised to 0.2, the same height onPress gives a new
		// selection.
		currentButton.transform.localPosition = new Vector3(currentButton.transform.localPosition.x, 0.2f, -2);
		currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (Random.Range (1, 31));
		currentButton.transform.Find ("s").GetComponent<tk2dSprite> ().SetSprite ("pen1_2");

		hand.transform.parent = currentButton.transform;
		hand.transform.localPosition = new Vector3 (0.147f,0,0);

		// content2 sits exactly one row length left of content1, so the copies abut: with contentL
		// 6.5, content1 is at 50003.25 and content2 at 49996.75. The large offset matches the
		// -50000 x that UIAlignment gives the scroll container.
		content1.transform.localPosition = new Vector3 (50000 + contentL / 2, content1.transform.localPosition.y, content1.transform.localPosition.z);
		content2.transform.localPosition = new Vector3 (content1.transform.localPosition.x - contentL, content2.transform.localPosition.y, content2.transform.localPosition.z);

		if(!Exchange.isChen){
			star.transform.parent = currentButton.transform.Find("face"); 
			star.transform.localPosition = new Vector3(0,0,0);
			star.transform.localScale = new Vector3(1,1,1);
			star.SetActive(true);
		}

	}

	private void UIAlignment(){
		// Only wide aspects (x factor at least the y factor) rescale the panel; both branches then
		// drop the content 2 units and bounce it back over one second.
		if (UIadaptation.getXY ().x >= UIadaptation.getXY ().y) {
			gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * gameObject.transform.localScale.x,UIadaptation.getOnly() * gameObject.transform.localScale.y, 1);
			GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition -= new Vector3 (0, 2, 0);
			GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOLocalMoveY(0,1).SetEase(Ease.OutBack);
			savePosY = transform.localPosition.y;
			// The camera anchor is turned off so it no longer drives the position that is about to
			// be set here and by the slide tweens.
			GetComponent<tk2dCameraAnchor> ().enabled = false;
			transform.localPosition = new Vector3(transform.localPosition.x,-4.5f,0);
		} else {
			GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition-= new Vector3 (0, 2, 0);
			GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.DOLocalMoveY(0,1).SetEase(Ease.OutBack);
			savePosY = transform.localPosition.y;
			GetComponent<tk2dCameraAnchor> ().enabled = false;
			transform.localPosition = new Vector3(transform.localPosition.x,-4.5f,0);
		}
		scale = gameObject.transform.localScale.x;
		// The y is kept, so the bounce-in starts from the dropped content.
		GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition = new Vector3 (-50000, GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition.y, 0);
	}

	void Update () {
		onLoop ();
		if(Input.GetMouseButtonDown(0)){
			isScroll = true;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray,out hit)){
				// A press is tracked only if it starts on the panel itself; otherwise isScroll stays
				// set and the release selects nothing.
				if(hit.transform.gameObject.name.Equals("panel_downFen")){
					isScroll = false;
					pressPos = Input.mousePosition;
				}
			}
		}
		else if(Input.GetMouseButtonUp(0)){
			Vector3 releasePos = Input.mousePosition;
			// A tap may move at most 10 pixels: a press at (100,200) released at (106,208) is
			// exactly 10 and selects, while a release at (100,211) is 11 and counts as a drag.
			if(!isScroll && Vector3.Distance(pressPos,releasePos) <= 10){
				isScroll = false;
				Ray ray = Camera.main.ScreenPointToRay(releasePos);
				// RaycastAll is used because the panel's own collider is also on the ray; the
				// first "colorButton" in the array wins, and Unity does not sort that array by
				// distance.
				RaycastHit[] hitAll = Physics.RaycastAll(ray);
				foreach(RaycastHit hit in hitAll){
					if(hit.transform.gameObject.tag.Equals("colorButton")){
						onPress(hit.transform.gameObject);
						break;
					}
				}
			}else{
				// Drags, and presses that began off the panel, end here with nothing selected.
				isScroll = true;
			}

		}
	}

	private void onLoop(){
		// Wrap limit T = (contentL/2 - screenL/2 + contentL) * scale in world x; with contentL
		// 6.5, screenL 11.52 and scale 1, T = 3.99. A copy that passes -T jumps to the right of
		// the other copy, and one that passes +T jumps to its left, so the two stay contentL
		// apart.
		if (content1.transform.position.x < -(contentL / 2 - screenL / 2 + contentL) * scale) {
			content1.transform.localPosition = new Vector3 (content2.transform.localPosition.x + contentL, content1.transform.localPosition.y, content1.transform.localPosition.z);
		}
		// content2 is checked after content1 may have moved, so it is placed against content1's
		// updated position.
		if (content2.transform.position.x < -(contentL / 2 - screenL / 2 + contentL) * scale) {
			content2.transform.localPosition = new Vector3 (content1.transform.localPosition.x + contentL, content2.transform.localPosition.y, content2.transform.localPosition.z);
		}

		if (content1.transform.position.x > (contentL / 2 - screenL / 2 + contentL) * scale) {
			content1.transform.localPosition = new Vector3 (content2.transform.localPosition.x - contentL, content1.transform.localPosition.y, content1.transform.localPosition.z);
		}
		if (content2.transform.position.x > (contentL / 2 - screenL / 2 + contentL) * scale) {
			content2.transform.localPosition = new Vector3 (content1.transform.localPosition.x - contentL, content2.transform.localPosition.y, content2.transform.localPosition.z);
		}
	}

	private void onPress(GameObject button){
		if (currentButton != null) {
			// Tapping the current selection again only rebroadcasts "fen", with no sound or
			// animation.
			if (currentButton.Equals (button)) {
				// The number is the name with "button" removed, so "button7" sends 7; any other
				// leftover text makes int.Parse throw.
				Messenger.Broadcast<int,Color>("fen",int.Parse (button.gameObject.name.Replace ("button", string.Empty)),button.GetComponent<tk2dSprite>().color);
				return;
			}
			AudioManagerScript.getInstance ().playPen ();

			// Killing the tween without completing it stops a running raise, so it cannot fight
			// the lowering tween.
			currentButton.transform.DOKill (false);
			currentButton.transform.DOLocalMoveY (-0.07f, 0.2f);
			currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().Stop();
			currentButton.transform.Find ("s").GetComponent<tk2dSprite> ().SetSprite ("pen1_1");
			
			if(!Exchange.isChen){
				string animationName = "pt" + Random.Range(1,4).ToString();
				// Resume undoes the Pause that init may have left on a frozen face, before a fresh
				// clip is played.
				currentButton.transform.Find("face").GetComponent<tk2dSpriteAnimator>().Resume();
				currentButton.transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName,Random.Range(1,25));
				currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Play("pt" + Random.Range(1,4));
			}
		}
		Messenger.Broadcast<int,Color>("fen",int.Parse (button.gameObject.name.Replace ("button", string.Empty)), button.GetComponent<tk2dSprite>().color);
		button.transform.DOKill (false);
		button.transform.DOLocalMoveY (0.2f, 0.2f).SetEase(Ease.OutBack);
		currentButton = button;
		currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (Random.Range (1, 31));
		currentButton.transform.Find ("s").GetComponent<tk2dSprite> ().SetSprite ("pen1_2");
		
		hand.transform.parent = currentButton.transform;
		hand.transform.localPosition = new Vector3 (0.147f,0,0);
		// A touch effect appears 0.7 above the tapped button and is destroyed after one second.
		GameObject touch = Instantiate(touchTX, button.transform.position + new Vector3(0,0.7f,0), button.transform.localRotation);
		Destroy(touch, 1);

		if(!Exchange.isChen){
			star.transform.parent = currentButton.transform.Find("face"); 
			star.transform.localPosition = new Vector3(0,0,0);
			star.transform.localScale = new Vector3(1,1,1);
			star.SetActive(true);

			// Outside isChen the selected face and mouse switch to the "xz" clip, which the
			// deselect branch above later replaces with a random "pt" clip.
			currentButton.transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame("xz",1);
			currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Play("xz");
		}
	}

	

	/// <summary>
	/// PanelColorControl sends onUp/onDown when the tool changes; the Photo variants have no callers
	/// here. They slide the panel to its saved height or hide it at -4.5, deactivating it once hidden.
	/// </summary>
	private void onUp(){
		transform.DOKill (false);
		transform.DOLocalMoveY (savePosY, 0.5f).SetEase(Ease.OutBack);
	}

	private void onDown(){
		transform.DOKill (false);
		// Deactivation waits for the slide to complete; a later onUp's DOKill cancels this tween
		// and with it the pending deactivation.
		transform.DOLocalMoveY (-4.5f, 0.5f).OnComplete (()=>{gameObject.SetActive(false);});
	}

	private void onDownPhoto(){
		transform.DOKill (false);
		transform.DOLocalMoveY (-4.5f, 0.5f).OnComplete (()=>{gameObject.SetActive(false);});
	}

	private void onUpPhoto(){
		transform.DOKill (false);
		transform.DOLocalMoveY (savePosY, 0.5f).SetEase(Ease.OutBack);
	}
}
