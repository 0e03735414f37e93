using UnityEngine;
using DG.Tweening;

/// <summary>
/// Bottom panel of stamps on the colouring screen. It starts hidden; onUp slides it in, onDown slides
/// it out and hides it. A tap on a stamp broadcasts "pic" with the stamp's name.
/// </summary>
public class PanelDownPic : MonoBehaviour
{
    public GameObject currentButton;
    private float savePosY;
    private Vector2 pressPos;
    private bool isScroll = true;

    void Start()
    {
        UIAlignment();
        gameObject.SetActive(false);
    }

    private void UIAlignment()
    {
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)
        {
            gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * gameObject.transform.localScale.x, UIadaptation.getOnly() * gameObject.transform.localScale.y, 1);
        }
        savePosY = transform.localPosition.y;
        transform.localPosition = new Vector3(transform.localPosition.x, -4.5f, 0);
        GetComponent<tk2dCameraAnchor>().enabled = false;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isScroll = true;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit) && hit.transform.gameObject.name.Equals("panel_downPic"))
            {
                isScroll = false;
                pressPos = Input.mousePosition;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Released within 10 pixels of a press on the panel: a tap on the stamp under it.
            if (!isScroll && Vector2.Distance(pressPos, Input.mousePosition) <= 10)
            {
                RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
                foreach (RaycastHit hit in hits)
                {
                    if (hit.transform.gameObject.tag.Equals("colorButton"))
                    {
                        onPress(hit.transform.gameObject);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stamp buttons are named "button" plus the stamp's name, e.g. "button05".
    /// </summary>
    private void onPress(GameObject button)
    {
        if (currentButton != null)
        {
            if (currentButton.Equals(button))
            {
                return;
            }
            currentButton.transform.DOKill();
            currentButton.transform.DOLocalMoveY(0.1f, 0.2f);
        }
        AudioManagerScript.getInstance().playPicSelect();
        Messenger.Broadcast<string>("pic", button.name.Substring(6));
        button.transform.DOKill();
        button.transform.DOLocalMoveY(0.33f, 0.2f).SetEase(Ease.OutBack);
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
        transform.DOLocalMoveY(-4.5f, 0.5f).OnComplete(() => { gameObject.SetActive(false); });
    }
}
