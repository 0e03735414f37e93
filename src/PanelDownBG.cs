/*
 * Background picker panel that slides up from below the screen. A short tap on the panel raycasts
 * for a "colorButton" and makes it current: the button bobs, and its two-character id is broadcast
 * as "bg". The onUp and onDown methods animate the panel between its saved Y and -4.5.
 */
using UnityEngine;
using DG.Tweening;

public class PanelDownBG : MonoBehaviour
{
    public GameObject currentButton;

    /// <summary>
    /// Anchored Y, captured in UIAlignment before the panel is parked at -4.5. onUp and onUpPhoto
    /// slide back to it.
    /// </summary>
    private float savePosY;
    /// <summary>
    /// True unless the current press began on the panel itself. Only then can the release count as
    /// a tap.
    /// </summary>
    private bool isScroll = true;
    public GameObject content;
    private Vector2 pressPos;

    // Use this for initialization
    void Start()
    {
        // UIAlignment runs before the panel is hidden, so savePosY holds the anchored position.
        UIAlignment();
        init();
        gameObject.SetActive(false);
    }

    private void init()
    {
        string picPath = PlayerPrefs.GetString("paintFreeBG", "00");
        // The saved id is appended to "button", so the default "00" selects "button00". A missing
        // child makes Find return null and throws here.
        currentButton = (GetComponent<tk2dUIScrollableArea>().contentContainer.transform.Find("button" + picPath)).gameObject;
        currentButton.transform.DOLocalMoveY(0.33f, 0.6f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }

    private void UIAlignment()
    {
        // Scales the panel and its visible scroll length by the factor from UIadaptation, choosing
        // the branch by comparing getXY's x with its y. Both branches then store the Y position
        // and move the panel off-screen.
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
        {
            gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * gameObject.transform.localScale.x, UIadaptation.getOnly() * gameObject.transform.localScale.y, 1);
            transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength /= UIadaptation.getOnly();
            savePosY = transform.localPosition.y;
            transform.localPosition = new Vector3(transform.localPosition.x, -4.5f, 0.0f);
            // Disabled so that the camera anchor no longer positions the panel and the tweens
            // control its Y.
            GetComponent<tk2dCameraAnchor>().enabled = false;
        }
        else
        {
            transform.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength *= UIadaptation.getOnly();
            savePosY = transform.localPosition.y;
            transform.localPosition = new Vector3(transform.localPosition.x, -4.5f, 0.0f);
            GetComponent<tk2dCameraAnchor>().enabled = false;
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isScroll = true;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit outHit;
            if (Physics.Raycast(ray, out outHit) && outHit.transform.gameObject.name.Equals("panel_downBG"))
            {
                isScroll = false;
                pressPos = Input.mousePosition;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Vector3 releasePos = Input.mousePosition;
            // A release within 10 pixels of a press on the panel counts as a tap; anything further,
            // or a press elsewhere, counts as a scroll and selects nothing.
            if (!isScroll && Vector3.Distance(pressPos, releasePos) <= 10)
            {
                isScroll = false;
                Ray ray = Camera.main.ScreenPointToRay(releasePos);
                RaycastHit[] hits = Physics.RaycastAll(ray);
                // RaycastAll results are not ordered by distance, so the first "colorButton" found
                // in the array wins.
                foreach (RaycastHit rh in hits)
                {
                    if (rh.transform.gameObject.tag.Equals("colorButton"))
                    {
                        onPress(rh.transform.gameObject);
                        break;
                    }
                }
            }
            else
            {
                isScroll = true;
            }
        }
    }

    void onPress(GameObject button)
    {
        if (currentButton != null)
        {
            if (!currentButton.Equals(button))
            {
                AudioManagerScript.getInstance().playPicSelect();
                currentButton.transform.DOKill();
                currentButton.transform.DOLocalMoveY(0.1f, 0.2f);
            }
            else
                return;
        }
        // Skips the six characters of "button", so "button07" broadcasts "07".
        string name = button.name.Substring(6, 2);
        Messenger.Broadcast<string>("bg", name);
        button.transform.DOKill();
        button.transform.localPosition = new Vector3(button.transform.localPosition.x, 0.1f, -2);
        button.transform.DOLocalMoveY(0.33f, 0.6f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        currentButton = button;
    }

    private void onUp()
    {
        transform.DOKill();
        transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.OutBack);
    }

    private void onDown()
    {
        transform.DOKill();
        // The panel is deactivated only after the slide finishes. A DOKill from onUp before then
        // cancels the deactivation.
        transform.DOLocalMoveY(-4.5f, 0.5f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    private void onDownPhoto()
    {
        transform.DOKill();
        transform.DOLocalMoveY(-4.5f, 0.5f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    private void onUpPhoto()
    {
        transform.DOKill();
        transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.OutBack);
    }

    private void onSet(string str)
    {
        // Changes the selection without playing a sound or broadcasting. It relies on
        // currentButton having been set by init.
        GameObject button = content.transform.Find("button" + str).gameObject;
        if (!currentButton.Equals(button))
        {
            currentButton.transform.DOKill();
            currentButton.transform.DOLocalMoveY(0.1f, 0.2f);
        }
        else
            return;
        button.transform.DOKill();
        button.transform.localPosition = new Vector3(button.transform.localPosition.x, 0.1f, -2);
        button.transform.DOLocalMoveY(0.33f, 0.6f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        currentButton = button;
    }
}
