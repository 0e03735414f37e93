/*
 * Runs a horizontally scrolling pen picker whose row is drawn twice, as buttons inside content1
 * and buttons2 inside content2, so it can loop without end. Start sizes and parks the panel, then
 * init gives each pen a random face animation, lays out both rows and sets the two copies side by
 * side. Every Update, onLoop moves any copy that has drifted too far to the far side of the other.
 * A short tap on a pen reaches onPress, which lowers the previous pen, raises the new one and
 * broadcasts its colour on "colorS". The up and down methods slide the whole panel between its
 * saved height and -4.5.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PanelDownPen2 : MonoBehaviour
{
	private void Start()
	{
		// UIAlignment must run first, because it sets scale, which onLoop reads. Deactivating the
		// panel afterwards stops Update until something turns it on again.
		this.UIAlignment();
		this.init();
		base.gameObject.SetActive(false);
	}

	private void init()
	{
		float firstPosX = 0f;
		if (Exchange.isChen)
		{
			// The row width works out to n * 0.9, where n is the pen count. For 10 pens this is 7
			// + 1.8 + 0.2 = 9.0, which is exactly the step used below times the count.
			this.contentL = this.buttons.Length * 0.7f + (this.buttons.Length - 1f) * 0.2f + 0.2f;
			this.screenL = Screen.width / 100f;
			// This replaces the value from the line above, so screenL is 11.52 scaled by the
			// adaptation x factor. For a factor of 1 it is 11.52.
			this.screenL = 11.52f * UIadaptation.getXY().x;
			// Left start so the row is centred on zero; each pen i is later placed at firstPosX +
			// step * (i + 1).
			firstPosX = -(this.buttons.Length / 2f) * 0.7f - (this.buttons.Length / 2f + 1f - 1f) * 0.2f;
		}
		else
		{
			// Here the row width is n * 0.65. For 10 pens this is 4 + 2.25 + 0.25 = 6.5, matching
			// the 0.65 step used below.
			this.contentL = this.buttons.Length * 0.4f + (this.buttons.Length - 1f) * 0.25f + 0.25f;
			this.screenL = Screen.width / 100f;
			this.screenL = 11.52f * UIadaptation.getXY().x;
			firstPosX = -(this.buttons.Length / 2f) * 0.4f - (this.buttons.Length / 2f + 1f - 1f) * 0.25f;
		}
		string animationName = "an";
		// Each index i styles and places buttons[i] and buttons2[i] alike, so buttons2 needs at
		// least as many entries as buttons.
		for (int i = 0; i <= this.buttons.Length - 1; i++)
		{
			// The integer Range excludes its upper bound, so this gives 1 to 11. Values 5 to 11
			// pick a random frame and pause it, leaving a still face. Values 1 to 4 leave the face
			// animation playing.
			int currentAni = UnityEngine.Random.Range(1, 12);
			animationName = "an" + currentAni.ToString();
			if (currentAni >= 5)
			{
				if (Exchange.isChen)
				{
					// The clip name is rebuilt from 1 to 4, because the 5 to 11 roll only chose
					// the paused path.
					animationName = "an" + UnityEngine.Random.Range(1, 5).ToString();
					this.buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 20));
					this.buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
					this.buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1, 20));
					this.buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 20));
					this.buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
					this.buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1, 20));
				}
				else
				{
					animationName = "pt" + UnityEngine.Random.Range(1, 4).ToString();
					this.buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 18));
					this.buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
					this.buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1, 12));
					// In this branch the "mouse" part starts its own random pt clip. The face clip
					// stays paused.
					this.buttons[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Play("pt" + UnityEngine.Random.Range(1, 4).ToString());
					this.buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 18));
					this.buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
					this.buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1, 12));
					this.buttons2[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Play("pt" + UnityEngine.Random.Range(1, 4).ToString());
				}
			}
			else if (Exchange.isChen)
			{
				this.buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 20));
				this.buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 20));
			}
			else
			{
				animationName = "pt" + UnityEngine.Random.Range(1, 4).ToString();
				this.buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 25));
				this.buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 25));
			}
			if (!Exchange.isChen)
			{
				// The "s" child is hidden on both copies here. Only the selected pen's "s" sprite
				// is swapped later.
				this.buttons[i].transform.Find("s").gameObject.SetActive(false);
				this.buttons2[i].transform.Find("s").gameObject.SetActive(false);
			}
			this.buttons[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1, 31));
			this.buttons2[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(1, 31));
			if (Exchange.isChen)
			{
				// With 10 pens, firstPosX is -4.5, so pens sit at -3.6, -2.7, … 4.5, each 0.9
				// apart at height 0.6. The other layout uses a 0.65 step at height -0.07. These
				// heights are the lowered heights onPress returns a pen to.
				this.buttons[i].transform.localPosition = new Vector3(firstPosX + 0.9f * (i + 1), 0.6f, -2f);
				this.buttons2[i].transform.localPosition = new Vector3(firstPosX + 0.9f * (i + 1), 0.6f, -2f);
			}
			else
			{
				this.buttons[i].transform.localPosition = new Vector3(firstPosX + 0.65f * (i + 1), -0.07f, -2f);
				this.buttons2[i].transform.localPosition = new Vector3(firstPosX + 0.65f * (i + 1), -0.07f, -2f);
			}
		}
		if (Exchange.isChen)
		{
			// The pre-selected pen starts raised: 0.85 instead of 0.6, or 0.2 instead of -0.07.
			// These are the same heights onPress tweens a newly chosen pen to.
			this.currentButton.transform.localPosition = new Vector3(this.currentButton.transform.localPosition.x, 0.85f, -2f);
		}
		else
		{
			this.currentButton.transform.localPosition = new Vector3(this.currentButton.transform.localPosition.x, 0.2f, -2f);
		}
		this.currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(UnityEngine.Random.Range(1, 31));
		this.currentButton.transform.Find("s").GetComponent<tk2dSprite>().SetSprite("pen2_2");
		this.hand.transform.parent = this.currentButton.transform;
		this.hand.transform.localPosition = new Vector3(0.209f, -0.622f, 0f);
		// content1 sits half a row width to the right of 50000, and content2 sits one full row
		// width to its left, so the two copies touch end to end. The 50000 here pairs with the
		// -50000 that UIAlignment gives the scroll area's content container.
		this.content1.transform.localPosition = new Vector3(50000f + this.contentL / 2f, this.content1.transform.localPosition.y, this.content1.transform.localPosition.z);
		this.content2.transform.localPosition = new Vector3(this.content1.transform.localPosition.x - this.contentL, this.content2.transform.localPosition.y, this.content2.transform.localPosition.z);
		if (!Exchange.isChen)
		{
			this.star.transform.parent = this.currentButton.transform.Find("face");
			this.star.transform.localPosition = new Vector3(0f, 0f, 0f);
			this.star.transform.localScale = new Vector3(1f, 1f, 1f);
			this.star.SetActive(true);
		}
	}

	private void UIAlignment()
	{
		// Only when the adaptation x factor is at least y is the panel scaled by getOnly. Both
		// branches then save the designed Y, park the panel at -4.5 and disable the camera anchor,
		// so the anchor no longer sets the position.
		if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
		{
			base.gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * base.gameObject.transform.localScale.x, UIadaptation.getOnly() * base.gameObject.transform.localScale.y, 1f);
			this.savePosY = base.transform.localPosition.y;
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, -4.5f, 0f);
			base.GetComponent<tk2dCameraAnchor>().enabled = false;
		}
		else
		{
			this.savePosY = base.transform.localPosition.y;
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, -4.5f, 0f);
			base.GetComponent<tk2dCameraAnchor>().enabled = false;
		}
		// This is read after any scaling, so onLoop compares world positions against distances
		// scaled the same way.
		this.scale = base.gameObject.transform.localScale.x;
		base.transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition = new Vector3(-50000f, 0f, 0f);
	}

	private void onLoop()
	{
		// The threshold is (contentL/2 - screenL/2 + contentL) * scale. With 10 pens, screenL
		// 11.52 and scale 1, it is (4.5 - 5.76 + 9) = 7.74. A copy whose world x passes -7.74 is
		// set one row width right of the other copy. One passing +7.74 is set one row width to its
		// left.
		if (this.content1.transform.position.x < -(this.contentL / 2f - this.screenL / 2f + this.contentL) * this.scale)
		{
			this.content1.transform.localPosition = new Vector3(this.content2.transform.localPosition.x + this.contentL, this.content1.transform.localPosition.y, this.content1.transform.localPosition.z);
		}
		if (this.content2.transform.position.x < -(this.contentL / 2f - this.screenL / 2f + this.contentL) * this.scale)
		{
			this.content2.transform.localPosition = new Vector3(this.content1.transform.localPosition.x + this.contentL, this.content2.transform.localPosition.y, this.content2.transform.localPosition.z);
		}
		if (this.content1.transform.position.x > (this.contentL / 2f - this.screenL / 2f + this.contentL) * this.scale)
		{
			this.content1.transform.localPosition = new Vector3(this.content2.transform.localPosition.x - this.contentL, this.content1.transform.localPosition.y, this.content1.transform.localPosition.z);
		}
		if (this.content2.transform.position.x > (this.contentL / 2f - this.screenL / 2f + this.contentL) * this.scale)
		{
			this.content2.transform.localPosition = new Vector3(this.content1.transform.localPosition.x - this.contentL, this.content2.transform.localPosition.y, this.content2.transform.localPosition.z);
		}
	}

	private void Update()
	{
		this.onLoop();
		// isScroll starts each press as true, so a release only counts as a tap when the press
		// began on the panel.
		if (Input.GetMouseButtonDown(0))
		{
			this.isScroll = true;
			RaycastHit hit;
			// A press is recorded only when it starts on the panel itself; pressPos keeps the start
			// point to tell a tap from a drag on release.
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.transform.gameObject.name.Equals("panel_downPen2"))
			{
				this.isScroll = false;
				this.pressPos = Input.mousePosition;
				return;
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			Vector3 mousePosition = Input.mousePosition;
			// A tap must end within 10 pixels of where it was pressed. Longer moves are treated as
			// a drag and select nothing.
			if (!this.isScroll && Vector3.Distance(this.pressPos, mousePosition) <= 10f)
			{
				this.isScroll = false;
				RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(mousePosition));
				// The first hit tagged "colorButton" wins. Physics.RaycastAll does not sort its
				// results by distance.
				foreach (RaycastHit hit in hits)
				{
					if (hit.transform.gameObject.tag.Equals("colorButton"))
					{
						this.onPress(hit.transform.gameObject);
						return;
					}
				}
			}
			else
			{
				this.isScroll = true;
			}
		}
	}

	private void onPress(GameObject button)
	{
		if (this.currentButton != null)
		{
			// Tapping the pen that is already chosen only re-sends its colour, with no animation
			// or sound.
			if (this.currentButton.Equals(button))
			{
				Color color = this.currentButton.GetComponent<tk2dSprite>().color;
				Messenger.Broadcast<Color, int>("colorS", color, 2);
				return;
			}
			AudioManagerScript.getInstance().playPen();
			// Killing running tweens first keeps an unfinished raise from fighting the move back
			// down.
			this.currentButton.transform.DOKill(false);
			if (Exchange.isChen)
			{
				this.currentButton.transform.DOLocalMoveY(0.6f, 0.2f, false);
			}
			else
			{
				this.currentButton.transform.DOLocalMoveY(-0.07f, 0.2f, false);
			}
			this.currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Stop();
			this.currentButton.transform.Find("s").GetComponent<tk2dSprite>().SetSprite("pen2_1");
			// Only in this layout does the old pen's paused face resume and get a fresh pt clip,
			// undoing the "xz" clips set on selection.
			if (!Exchange.isChen)
			{
				string animationName = "pt" + UnityEngine.Random.Range(1, 4).ToString();
				this.currentButton.transform.Find("face").GetComponent<tk2dSpriteAnimator>().Resume();
				this.currentButton.transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(animationName, UnityEngine.Random.Range(1, 25));
				this.currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Play("pt" + UnityEngine.Random.Range(1, 4));
			}
		}
		// The colour broadcast is the sprite tint of the tapped pen, sent with the int 2 on the
		// "colorS" message.
		Color color2 = button.GetComponent<tk2dSprite>().color;
		Messenger.Broadcast<Color, int>("colorS", color2, 2);
		button.transform.DOKill(false);
		if (Exchange.isChen)
		{
			button.transform.DOLocalMoveY(0.85f, 0.2f, false).SetEase(Ease.OutBack);
		}
		else
		{
			button.transform.DOLocalMoveY(0.2f, 0.2f, false).SetEase(Ease.OutBack);
		}
		this.currentButton = button;
		this.currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(UnityEngine.Random.Range(1, 31));
		this.currentButton.transform.Find("s").GetComponent<tk2dSprite>().SetSprite("pen2_2");
		// The hand marker is reparented to the new pen and kept at a fixed offset from it, so it
		// follows the pen's tween.
		this.hand.transform.parent = this.currentButton.transform;
		this.hand.transform.localPosition = new Vector3(0.209f, -0.622f, 0f);
		// A copy of touchTX appears 0.4 above the pen and is destroyed after one second.
		GameObject touch = Instantiate(this.touchTX, button.transform.position + new Vector3(0f, 0.4f, 0f), button.transform.localRotation);
		Destroy(touch, 1f);
		if (!Exchange.isChen)
		{
			this.star.transform.parent = this.currentButton.transform.Find("face");
			this.star.transform.localPosition = new Vector3(0f, 0f, 0f);
			this.star.transform.localScale = new Vector3(1f, 1f, 1f);
			this.star.SetActive(true);
			this.currentButton.transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame("xz", 1);
			this.currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Play("xz");
		}
	}

	private void onUp()
	{
		base.transform.DOKill(false);
		// Slides the panel back to the Y saved by UIAlignment, overshooting slightly with OutBack.
		base.transform.DOLocalMoveY(this.savePosY, 0.5f, false).SetEase(Ease.OutBack);
	}

	private void onDown()
	{
		base.transform.DOKill(false);
		// The panel is deactivated only when the slide finishes. Killing the tween before it ends,
		// as onUp does, keeps the panel active.
		base.transform.DOLocalMoveY(-4.5f, 0.5f, false).OnComplete(delegate()
		{
			base.gameObject.SetActive(false);
		});
	}

	private void onDownPhoto()
	{
		base.transform.DOKill(false);
		base.transform.DOLocalMoveY(-4.5f, 0.5f, false).OnComplete(delegate()
		{
			base.gameObject.SetActive(false);
		});
	}

	private void onUpPhoto()
	{
		base.transform.DOKill(false);
		base.transform.DOLocalMoveY(this.savePosY, 0.5f, false).SetEase(Ease.OutBack);
	}

	/// <summary>
	/// This defaults to true, so a release with no recorded press on the panel never counts as a
	/// tap.
	/// </summary>
	private bool isScroll = true;

	private Vector2 pressPos;

	/// <summary>
	/// init uses this without a null check, so it must already point at one of the pens when Start
	/// runs.
	/// </summary>
	public GameObject currentButton;

	public GameObject[] buttons;

	public GameObject[] buttons2;

	public GameObject hand;

	private float savePosY;

	public GameObject touchTX;

	public GameObject star;

	/// <summary>
	/// contentL is the width of one copy of the row in local units, and it is also the distance the
	/// copies jump in onLoop.
	/// </summary>
	private float contentL;

	private float screenL;

	public GameObject content1;

	public GameObject content2;

	/// <summary>
	/// scale mirrors the panel's x scale after UIAlignment and converts onLoop's local distances to
	/// world units.
	/// </summary>
	private float scale = 1f;
}
