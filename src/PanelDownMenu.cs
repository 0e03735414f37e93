/*
 * Drives a bottom scroll panel of menu buttons. Start scales and parks the panel at y -4.5, finds
 * the button whose id was saved under "paintLineMenu" (Exchange.paintGameNum if none is saved),
 * starts its endless bob and then hides the panel. Update counts a press that starts on the panel
 * and is released within 10 pixels as a tap, and passes the first colorButton under the release to
 * onPress, which broadcasts "menu". The onUp and onDown methods slide the panel between savePosY
 * and -4.5.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PanelDownMenu : MonoBehaviour {
    private Vector2 pressPos;
    public GameObject currentButton;
    private float savePosY;
    private bool isScroll = true;

    // Use this for initialization
    private void Start() {
        UIAlignment();
        init();
        gameObject.SetActive(false);
    }

    private void init() {
        string typeId = PlayerPrefs.GetString("paintLineMenu", Exchange.paintGameNum);
        // Needs a child of the content container named "button" plus the saved id; Transform.Find
        // returns null otherwise, and reading .gameObject then throws.
        currentButton = GetComponent<tk2dUIScrollableArea>().contentContainer.transform.Find("button" + typeId)
            .gameObject;
        // A loop count of -1 makes it yoyo forever between the button's current y and 0.33, until
        // DOKill stops it.
        currentButton.transform.DOLocalMoveY(0.33f, 0.6f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }

    private void UIAlignment() {
        // Both branches store savePosY before parking the panel at -4.5, and both turn off the
        // camera anchor so it stops repositioning the panel. Only when x is at least y is the
        // panel also scaled by getOnly(), and there VisibleAreaLength is divided rather than
        // multiplied.
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y) {
            gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * gameObject.transform.localScale.x,
                UIadaptation.getOnly() * gameObject.transform.localScale.y, 1);
            transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength /= UIadaptation.getOnly();
            savePosY = transform.localPosition.y;
            transform.localPosition = new Vector3(transform.localPosition.x, -4.5f, 0);
            GetComponent<tk2dCameraAnchor>().enabled = false;
        }
        else {
            transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength *= UIadaptation.getOnly();
            savePosY = transform.localPosition.y;
            transform.localPosition = new Vector3(transform.localPosition.x, -4.5f, 0);
            GetComponent<tk2dCameraAnchor>().enabled = false;
        }
    }

    private void Update() {
        if (Input.GetMouseButtonDown(0)) {
            isScroll = true;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                if (hit.transform.gameObject.name.Equals("panel_downMenu")) {
                    isScroll = false;
                    // pressPos is only recorded when the press lands on the panel itself; a press
                    // elsewhere leaves isScroll set, so its release selects nothing.
                    pressPos = Input.mousePosition;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0)) {
            var releasePos = Input.mousePosition;
            if (!isScroll && Vector3.Distance(pressPos, releasePos) <= 10) {
                isScroll = false;
                Ray ray = Camera.main.ScreenPointToRay(releasePos);
                var raycastHits = Physics.RaycastAll(ray);
                foreach (var raycastHit in raycastHits) {
                    if (raycastHit.transform.gameObject.tag.Equals("colorButton")) {
                        onPress(raycastHit.transform.gameObject);
                        break;
                    }
                }
            }
            else {
                isScroll = true;
            }
        }
    }

    private void onPress(GameObject button) {
        if (currentButton != null) {
            if (!currentButton.Equals(button)) {
                AudioManagerScript.getInstance().playPicSelect();
                currentButton.transform.DOKill();
                // Tapping a different button stops the old bob and rests that button at y 0.1. The
                // new button's bob is started by changeMenuDone, not here.
                currentButton.transform.localPosition = new Vector3(currentButton.transform.localPosition.x, 0.1f, -2);
            }
            else {
                return;
            }
        }

        // Takes the two characters after the six-letter "button" prefix, so "button07" gives "07";
        // a name shorter than eight characters throws.
        string newMenu = button.name.Substring(6, 2);
        Messenger.Broadcast("menu", newMenu);
        currentButton = button;
    }

    private void onUp() {
        transform.DOKill();
        transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.OutBack);
    }

    private void onDown() {
        transform.DOKill();
        transform.DOLocalMoveY(-4.5f, 0.5f).OnComplete(() => { gameObject.SetActive(false); });
    }

    private void onDownPhoto() {
        transform.DOKill();
        transform.DOLocalMoveY(-4.5f, 0.5f).OnComplete(() => { gameObject.SetActive(false); });
    }

    private void onUpPhoto() {
        transform.DOKill();
        transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.OutBack);
    }

    private void changeMenuDone() {
        // Resets to y 0.1 first, so every call restarts the yoyo from the same base height.
        currentButton.transform.DOKill();
        currentButton.transform.localPosition = new Vector3(currentButton.transform.localPosition.x, 0.1f, -2);
        currentButton.transform.DOLocalMoveY(0.33f, 0.6f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }
}
