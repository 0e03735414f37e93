/*
 * Shows a scrolling strip of frame buttons and reports which one is tapped. init restores the
 * choice stored under "paintFreeKuang" (default "00") and sets that button bobbing. Update treats
 * a release within 10 pixels of a press that began on the panel as a tap and passes the first
 * "colorButton" hit to onPress. onPress stops the old button, broadcasts "kuang" with two
 * characters of the new button's name and bobs that button instead. onUp and onDown slide the
 * panel between its saved height and -4.5.
 */
using UnityEngine;
using DG.Tweening;

public class PanelDownKuang : MonoBehaviour {

	private Vector2 pressPos;
	public GameObject currentButton;
	private float savePosY;
	private bool isScroll = true;

	void Start () {
		UIAlignment ();
		init();
		gameObject.SetActive (false);
	}

	private void init(){
		string name = PlayerPrefs.GetString("paintFreeKuang", "00");
		// Transform.Find returns null when no "button"+name child exists, so a stored value
		// without a matching button throws here.
		currentButton = GetComponent<tk2dUIScrollableArea> ().contentContainer.transform.Find ("button"+name).gameObject;
		// The selected button bobs between its current y and 0.35 every 0.6 seconds, forever.
		currentButton.transform.DOLocalMoveY(0.35f,0.6f).SetEase(Ease.InOutQuad).SetLoops(-1,LoopType.Yoyo);
	}

	private void UIAlignment(){
		if (UIadaptation.getXY ().x >= UIadaptation.getXY ().y) {
			gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * gameObject.transform.localScale.x,UIadaptation.getOnly() * gameObject.transform.localScale.y, 1);
			// The scroll length is divided by the scale factor on wide aspects and multiplied by
			// it otherwise.
			GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength /= UIadaptation.getOnly();
			savePosY = transform.localPosition.y;
			transform.localPosition = new Vector3(transform.localPosition.x,-4.5f,0);
			GetComponent<tk2dCameraAnchor> ().enabled = false;
		} else {
			GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength *= UIadaptation.getOnly();
			savePosY = transform.localPosition.y;
			transform.localPosition = new Vector3(transform.localPosition.x,-4.5f,0);
			GetComponent<tk2dCameraAnchor> ().enabled = false;
		}
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			isScroll = true;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray,out hit)){
				if(hit.transform.gameObject.name.Equals("panel_downKuang")){
					isScroll = false;
					pressPos = Input.mousePosition;
				}
			}
		}
		else if(Input.GetMouseButtonUp(0)){
			Vector3 releasePos = Input.mousePosition;
			if(!isScroll && Vector3.Distance(pressPos,releasePos) <= 10){
				isScroll = false;

				Ray ray = Camera.main.ScreenPointToRay(releasePos);
				RaycastHit[] hitAll = Physics.RaycastAll(ray);
				foreach(RaycastHit hit in hitAll){
					if(hit.transform.gameObject.tag.Equals("colorButton")){
						onPress(hit.transform.gameObject);
						break;
					}
				}


			}
			else{
				isScroll = true;
			}
		}
	}

	private void onPress(GameObject button){
		if (currentButton != null) {
			if(!currentButton.Equals(button)){
				AudioManagerScript.getInstance().playPicSelect();
				currentButton.transform.DOKill(false);
				// The old button stops bobbing and settles at 0.1, the base height of the bob.
				currentButton.transform.DOLocalMoveY(0.1f,0.2f);
			}
			else
			{
				return;
			}
		}

		// Characters 6 and 7 of the name, so "button03" sends "03"; names shorter than eight
		// characters throw. This is the same suffix that init looks up.
		string str = button.name.Substring (6, 2);
		Messenger.Broadcast<string>("kuang",str);
		button.transform.DOKill (false);
		// Snapping to 0.1 first makes every bob start from the same base.
		button.transform.localPosition = new Vector3 (button.transform.localPosition.x, 0.1f, -2);
		button.transform.DOLocalMoveY (0.35f, 0.6f).SetEase (Ease.InOutQuad).SetLoops (-1, LoopType.Yoyo);
		currentButton = button;
	}

	private void onUp(){
		transform.DOKill (false);
		transform.DOLocalMoveY (savePosY, 0.5f).SetEase(Ease.OutBack);
	}
	
	private void onDown(){
		transform.DOKill (false);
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
