/*
 * Runs a horizontal, wrap-around pen picker in which tapping a pen selects its colour. Start calls
 * UIAlignment first, which scales the panel, pushes the scroll container to x -50000 and starts
 * its entrance tween. It then calls init, which lays out two identical pen strips (buttons and
 * buttons2), gives each pen random face and mouth animations depending on Exchange.isChen, and
 * cancels that offset. Each frame, Update runs onLoop to leapfrog content1 and content2 so the
 * strip never ends, then tells a tap from a drag and sends taps to onPress. onPress lowers the old
 * pen, raises the new one and broadcasts "colorS".
 */
using UnityEngine;
using DG.Tweening;
using System;

public class PanelDownPen1 : MonoBehaviour
{

    /// <summary>
    /// Screen position of the last press that armed a tap; the release is measured against it.
    /// </summary>
    private Vector2 pressPos;
    public GameObject[] buttons;
    /// <summary>
    /// Copies of the pens, matched to buttons by index; init reads buttons2[i] for every index of
    /// buttons, so it needs at least as many entries.
    /// </summary>
    public GameObject[] buttons2;
    public GameObject hand;
    /// <summary>
    /// init uses this without a null check, so it must be assigned before Start; onPress replaces
    /// it on each tap of a different pen.
    /// </summary>
    public GameObject currentButton;
    /// <summary>
    /// True unless a press on the panel is armed as a possible tap.
    /// </summary>
    private bool isScroll = true;
    /// <summary>
    /// Panel's local y captured in UIAlignment; onUp and onUpPhoto tween back to it.
    /// </summary>
    private float savePosY;
	/// <summary>
	/// Panel x scale after UIAlignment; onLoop needs it because it compares world positions.
	/// </summary>
	private float scale = 1f;
	public GameObject touchTX;

	public GameObject star;
	void Start ()
	{
		UIAlignment ();
		init ();
	}
	float contentL;
	float screenL;
	public GameObject content1;
	public GameObject content2;

	void init(){
		// Each pen adds width 0.4 plus gap 0.25, so this is 0.65 × pen count, matching the spacing
		// below; 10 pens give 6.5.
		contentL = buttons.Length * 0.4f + (buttons.Length - 1) * 0.25f + 0.25f;
		screenL = Screen.width / 100f;
		// Visible width in world units: 11.52 times the x of UIadaptation.getXY(), replacing the
		// value from the line above.
		screenL = 11.52f * UIadaptation.getXY ().x;

		// Left start offset, chosen so pens at firstPosX + 0.65 × (i + 1) are roughly centred. For
		// 10 pens firstPosX is -3.25, so the first pen sits at -2.6.
		float firstPosX = -buttons.Length/2f * 0.4f-(buttons.Length/2f+1-1)*0.25f;
		string animationName = "an";
		int currentAni = 0;
		for (int i = 0; i <= buttons.Length-1; i++)
		{
			// The int overload excludes the upper bound, so currentAni is 1 to 11; values 5 to 11
			// take the first branch.
			currentAni = UnityEngine.Random.Range (1, 12);
            animationName = "an" + currentAni;
            if(currentAni >= 5)
            {
                if (Exchange.isChen)
                {
                    // The face starts on an1 to an4 and is paused on a random frame, so this pen
                    // shows a still face.
                    animationName = "an" + UnityEngine.Random.Range(1, 5);
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 20));
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1, 20));

                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 20));
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1, 20));
                }
                else
                {
                    // Without isChen, faces use pt1 to pt3, and the mouse child also plays a pt
                    // clip.
                    animationName = "pt" + UnityEngine.Random.Range(1, 4);
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 18));
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1, 12));
                    buttons[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Play("pt" + UnityEngine.Random.Range(1, 4));

                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 18));
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1, 12));
                    buttons2[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Play("pt" + UnityEngine.Random.Range(1, 4));
                }
            }
            else
            {
                // Below 5 the faces keep animating; with isChen the clip is an1 to an4, taken
                // straight from currentAni.
                if (Exchange.isChen)
                {
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 20));
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 20));
                }
                else
                {
                    animationName = "pt" + UnityEngine.Random.Range(1, 4);
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 25));
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 25));
                }
            }
			

			// The "s" child is hidden in this mode, though onPress still swaps its sprite.
			if (!Exchange.isChen) {
				buttons [i].transform.Find ("s").gameObject.SetActive (false);
				buttons2 [i].transform.Find ("s").gameObject.SetActive (false);
			}

			buttons [i].transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().SetFrame (UnityEngine.Random.Range (1, 31));
			buttons2 [i].transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().SetFrame (UnityEngine.Random.Range (1, 31));

			// x steps by 0.65 from firstPosX; y -0.07 is the resting height onPress restores. Each
			// pen and its buttons2 copy get the same local position.
			buttons [i].transform.localPosition = new Vector3 (firstPosX + 0.65f * (i + 1), -0.07f, -2);
			buttons2 [i].transform.localPosition = new Vector3 (firstPosX + 0.65f * (i + 1), -0.07f, -2);
		}
		// The selected pen starts raised to 0.2, the height onPress tweens a newly chosen pen to.
		currentButton.transform.localPosition = new Vector3 (currentButton.transform.localPosition.x,0.2f,-2);
		currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (UnityEngine.Random.Range (1, 31));
		currentButton.transform.Find ("s").GetComponent<tk2dSprite> ().SetSprite ("pen1_2");
		// Reparented so the hand moves with the selected pen.
		hand.transform.parent = currentButton.transform;
		hand.transform.localPosition = new Vector3 (0.147f, 0, 0);
		// +50000 cancels the container shift from UIAlignment. For 10 pens content1 sits at
		// 50003.25 and content2, one strip width left, at 49996.75.
		content1.transform.localPosition = new Vector3(50000 + contentL / 2,content1.transform.localPosition.y,content1.transform.localPosition.z);
		content2.transform.localPosition = new Vector3(content1.transform.localPosition.x - contentL ,content2.transform.localPosition.y,content2.transform.localPosition.z);


		if (!Exchange.isChen) {
			star.transform.parent = currentButton.transform.Find ("face");
			star.transform.localPosition = new Vector3 (0, 0, 0);
			star.transform.localScale = new Vector3 (1, 1, 1);
			star.SetActive (true);
		}
	}

	void UIAlignment(){
		// When x ≥ y the panel is also scaled by getOnly(); both branches drop the container by 2,
		// tween its y back to 0 over one second with overshoot, and disable the camera anchor.
		if (UIadaptation.getXY ().x >= UIadaptation.getXY ().y) {
			gameObject.transform.localScale = new Vector3 (UIadaptation.getOnly () * gameObject.transform.localScale.x, UIadaptation.getOnly () * gameObject.transform.localScale.y, 1);
            transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition -= new Vector3(0, 2, 0);
            transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.DOLocalMoveY(0, 1).SetEase(Ease.OutBack);
            savePosY = transform.localPosition.y;
			GetComponent<tk2dCameraAnchor> ().enabled = false;
		} else {
            transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition -= new Vector3(0,2, 0);
			transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.DOLocalMoveY(0, 1).SetEase(Ease.OutBack);
			savePosY = transform.localPosition.y;
            GetComponent<tk2dCameraAnchor> ().enabled = false;
		}

		scale = gameObject.transform.localScale.x;
		// This must run before init, which offsets content1 by +50000 to cancel it. The y is kept
		// for the entrance tween.
		transform.GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition = new Vector3 (-50000, transform.GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.localPosition.y, 0);
	}

	void Update ()
	{
		// Runs before input handling, so the strips are rearranged even mid-drag.
		onLoop ();

		if (Input.GetMouseButtonDown (0)) {
			isScroll = true;
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit)) { 

				// Only a press whose nearest hit is panel_downPen1 arms a tap; any other press
				// leaves isScroll true, so its release selects nothing.
				if (hit.transform.gameObject.name.Equals ("panel_downPen1")) {
					isScroll = false;
				
					pressPos = Input.mousePosition;
				}
			}

		} else if (Input.GetMouseButtonUp (0)) {
			Vector3 releasePos = Input.mousePosition;
			// A release within 10 pixels of an armed press counts as a tap. Anything farther, or a
			// press that did not arm, is treated as a scroll.
			if (!isScroll && Vector3.Distance (pressPos, releasePos) <= 10) {
				isScroll = false;

				Ray ray = Camera.main.ScreenPointToRay (releasePos);
				// Every hit on the ray is checked, since the panel's own collider can come first;
				// RaycastAll gives no guaranteed order, so the first "colorButton" in the array
				// wins.
				RaycastHit[] hits = Physics.RaycastAll (ray);
				foreach (RaycastHit hit in hits){
					if (hit.transform.gameObject.tag.Equals("colorButton")){
						onPress (hit.transform.gameObject);
						break;
					}
				}
			} else {
				isScroll = true;
			}
		}

	}
	/// <summary>
	/// Wraps the strips: once one strip's world x passes T = (contentL/2 − screenL/2 + contentL) ×
	/// scale either way, it jumps one contentL beyond the other. With 10 pens, screenL 11.52 and
	/// scale 1, T = 3.25 − 5.76 + 6.5 = 3.99, so content1 at −4 moves to content2's x + 6.5.
	/// Thresholds are in world space, moves in local space.
	/// </summary>
	void onLoop(){
		if (content1.transform.position.x < -(contentL / 2 - screenL /2 + contentL) * scale) {
			content1.transform.localPosition = new Vector3(content2.transform.localPosition.x + contentL,content1.transform.localPosition.y,content1.transform.localPosition.z);
		}
		if (content2.transform.position.x < -(contentL / 2 - screenL /2 + contentL) * scale) {
			content2.transform.localPosition = new Vector3(content1.transform.localPosition.x + contentL,content2.transform.localPosition.y,content2.transform.localPosition.z);
		}
		if (content1.transform.position.x > (contentL / 2 - screenL /2 + contentL)* scale) {
			content1.transform.localPosition = new Vector3(content2.transform.localPosition.x - contentL,content1.transform.localPosition.y,content1.transform.localPosition.z);
		}
		if (content2.transform.position.x > (contentL / 2 - screenL/2 + contentL)  * scale) {
			content2.transform.localPosition = new Vector3(content1.transform.localPosition.x - contentL,content2.transform.localPosition.y,content2.transform.localPosition.z);
		}
	}

	void onPress (GameObject button)
	{
		// With no current pen, the lowering step is skipped and the tapped pen is simply selected.
		if (currentButton != null) {
			// Tapping the selected pen only rebroadcasts its colour, with no sound or animation.
			if(currentButton.Equals(button) ){
				Color color = currentButton.GetComponent<tk2dSprite> ().color;
				Messenger.Broadcast<Color,int> ("colorS", color,1);
				return;
			}

			AudioManagerScript.getInstance ().playPen ();
			// Killing running tweens first stops a raise still in progress from fighting this
			// drop.
			currentButton.transform.DOKill ();
			currentButton.transform.DOLocalMoveY (-0.07f,0.2f);
			currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().Stop ();
			currentButton.transform.Find ("s").GetComponent<tk2dSprite> ().SetSprite ("pen1_1");
			if (!Exchange.isChen) {
				string animationName = "pt" + UnityEngine.Random.Range (1, 4);
				// Resume undoes the pause init may have set on a still face.
				currentButton.transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().Resume ();
				currentButton.transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (animationName, UnityEngine.Random.Range (1, 25));
				currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().Play ("pt" + UnityEngine.Random.Range (1, 4));
			}
		} 

		Color color2 = button.GetComponent<tk2dSprite> ().color;
		// The new pen's sprite colour goes out with 1 after the old pen is reset and before the
		// new one rises.
		Messenger.Broadcast<Color,int> ("colorS", color2,1);

		button.transform.DOKill ();
		button.transform.DOLocalMoveY (0.2f,0.2f).SetEase(Ease.OutBack);
		currentButton = button;
		currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (UnityEngine.Random.Range (1, 31));
		currentButton.transform.Find ("s").GetComponent<tk2dSprite> ().SetSprite ("pen1_2");
		hand.transform.parent = currentButton.transform;
		hand.transform.localPosition = new Vector3 (0.147f, 0, 0);

		// Tap effect appears 0.7 above the pen and is destroyed after one second.
		GameObject touch = Instantiate (touchTX, button.transform.position + new Vector3 (0, 0.7f, 0), button.transform.localRotation);
		Destroy (touch, 1);


		if (!Exchange.isChen) {
			// The star moves under the new pen's face, which then plays the "xz" clip along with
			// its mouth.
			star.transform.parent = currentButton.transform.Find ("face");
			star.transform.localPosition = new Vector3 (0, 0, 0);
			star.transform.localScale = new Vector3 (1, 1, 1);
			star.SetActive (true);
			currentButton.transform.Find ("face").GetComponent<tk2dSpriteAnimator> ().PlayFromFrame ("xz", 1);
			currentButton.transform.Find ("mouse").GetComponent<tk2dSpriteAnimator> ().Play("xz");
		}
	}
	/// <summary>
	/// Brings the panel back to the y recorded in UIAlignment over half a second, with overshoot.
	/// </summary>
	void onUp(){
		transform.DOKill ();
		transform.DOLocalMoveY(savePosY,0.5f).SetEase(Ease.OutBack);
	}

	/// <summary>
	/// Slides the panel to y −4.5, then deactivates it, which stops Update and onLoop until it is
	/// activated again.
	/// </summary>
	void onDown(){
		transform.DOKill ();
		transform.DOLocalMoveY(-4.5f,0.5f).OnComplete(()=>{this.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Same slide-and-deactivate motion as onDown.
	/// </summary>
	void onDownPhoto(){
		transform.DOKill ();
		transform.DOLocalMoveY(-4.5f,0.5f).OnComplete(()=>{this.gameObject.SetActive(false);
		});
	}

	void onUpPhoto(){
		transform.DOKill ();
		transform.DOLocalMoveY(savePosY,0.5f).SetEase(Ease.OutBack);
	}

}
