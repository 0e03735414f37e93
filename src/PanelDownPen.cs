/*
 * Runs a bottom panel of pen buttons that is laid out twice, under content1 and content2, so that
 * onLoop can wrap the two copies each frame into an endless horizontal scroll. Start calls
 * UIAlignment first, which scales the panel, starts the content container's entrance tween and
 * shifts it to x -50000. It then calls init, which gives each button pair random face and mouse
 * animations, lays the pairs out, marks currentButton with the star and hand, and places the two
 * copies side by side. Update counts a press on panel_downPen that is released within 10 pixels as
 * a tap and sends the first colorButton hit to onPress. onPress broadcasts "colorS2" with that
 * button's sprite color and moves the selection markers.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class PanelDownPen : MonoBehaviour {
    private Vector2 pressPos;

    public GameObject[] buttons;
    public GameObject[] buttons2;
    public GameObject hand;
    public GameObject currentButton;
    private float savePosY;
    public GameObject touchTX;
    public GameObject star;

    public GameObject content1;
    public GameObject content2;
    /// <summary>
    /// Width of one copy of the row in panel units; onLoop compares it with screenL to decide when
    /// a copy wraps.
    /// </summary>
    private float contentL;
    private float screenL;

    private bool isScroll = true;
    /// <summary>
    /// Panel x scale read after UIAlignment. onLoop multiplies its local-unit threshold by this
    /// value because it compares against world x.
    /// </summary>
    private float scale = 1;

    // Use this for initialization
    private void Start() {
        UIAlignment();
        init();
    }

    private void init() {
        int count = buttons.Length;
        // Each button is 0.4 wide with 0.25 gaps, plus one extra 0.25. For example, 10 buttons
        // give 4 + 2.25 + 0.25 = 6.5.
        contentL = (count * 0.4f + (count - 1) * 0.25f) + 0.25f;
        //屏幕宽度是以像素为单位的
        screenL = Screen.width / 100f;
        screenL = 11.52f * UIadaptation.getXY().x;

        // With 10 buttons this is -5*0.4 - 5*0.25 = -3.25. The loop then puts button i at -3.25 +
        // 0.65*(i+1), which runs from -2.6 to 3.25 in steps of one button plus one gap.
        float firstPosX = -count / 2f * 0.4f - (count / 2f + 1 - 1) * 0.25f;
        string animationName = "an";
        int currentAni = 0;
        for (int i = 0; i <= count - 1; ++i) {
            // Integer Random.Range excludes its upper bound, so this picks 1 to 11, and values 5
            // to 11 take the paused branch. With isChen, both branches end up on an1 to an4:
            // paused on a random frame here, and left playing in the else branch.
            currentAni = Random.Range(1, 12);
            animationName = "an" + currentAni;
            if (currentAni >= 5) {
                if (Exchange.isChen) {
                    animationName = "an" + Random.Range(1, 5);
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .PlayFromFrame(animationName, Random.Range(1, 20));
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .SetFrame(Random.Range(1, 20));
                    // buttons and buttons2 receive the same animation and position at every index, so
                    // the two rows look alike.
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .PlayFromFrame(animationName, Random.Range(1, 20));
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .SetFrame(Random.Range(1, 20));
                }
                else {
                    // Without isChen every button gets a pt1 to pt3 animation. In this branch the
                    // face is paused on a random frame while the mouse keeps playing.
                    animationName = "pt" + Random.Range(1, 4);
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .PlayFromFrame(animationName, Random.Range(1, 18));
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .SetFrame(Random.Range(1, 12));
                    buttons[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>()
                        .Play("pt" + Random.Range(1, 4));
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .PlayFromFrame(animationName, Random.Range(1, 18));
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>().Pause();
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .SetFrame(Random.Range(1, 12));
                    buttons2[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>()
                        .Play("pt" + Random.Range(1, 4));
                }
            }
            else {
                if (Exchange.isChen) {
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .PlayFromFrame(animationName, Random.Range(1, 20));
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .PlayFromFrame(animationName, Random.Range(1, 20));
                }
                else {
                    animationName = "pt" + Random.Range(1, 4);
                    buttons[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .PlayFromFrame(animationName, Random.Range(1, 25));
                    buttons2[i].transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .PlayFromFrame(animationName, Random.Range(1, 25));
                }
            }

            buttons[i].transform.localPosition =
                new Vector3(firstPosX + 0.65f * (i + 1), -0.07f, -2);
            buttons[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>()
                .SetFrame(Random.Range(1, 31));
            buttons2[i].transform.Find("mouse").GetComponent<tk2dSpriteAnimator>()
                .SetFrame(Random.Range(1, 31));
            buttons2[i].transform.localPosition =
                new Vector3(firstPosX + 0.65f * (i + 1), -0.07f, -2);
            // Without isChen the s child is hidden on every button, so the star is what marks the
            // selection.
            if (!Exchange.isChen) {
                buttons[i].transform.Find("s").gameObject.SetActive(false);
                buttons2[i].transform.Find("s").gameObject.SetActive(false);
            }
        }


        // currentButton must be assigned before Start, since init uses it directly to attach the
        // star, hand and raised height.
        if (!Exchange.isChen) {
            star.transform.parent = currentButton.transform.Find("face");
            star.transform.localPosition = new Vector3(0, 0, 0);
            star.transform.localScale = new Vector3(1, 1, 1);
            star.SetActive(true);
        }

        // Raised to 0.2, the same height onPress tweens to; unselected buttons sit at -0.07.
        currentButton.transform.localPosition =
            new Vector3(currentButton.transform.localPosition.x, 0.2f, -2);
        currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator>()
            .PlayFromFrame(Random.Range(1, 31));
        currentButton.transform.Find("s").GetComponent<tk2dSprite>().SetSprite("pen1_2");
        hand.transform.parent = currentButton.transform;
        hand.transform.localPosition = new Vector3(0.147f, 0, 0);

        // The container already sits at -50000, so content1 ends at +contentL/2 and content2 at
        // -contentL/2. With contentL 6.5, the local values 50003.25 and 49996.75 come out at 3.25
        // and -3.25.
        content1.transform.localPosition =
            new Vector3(50000 + contentL / 2, content1.transform.localPosition.y, content1.transform.localPosition.z);
        content2.transform.localPosition = new Vector3(content1.transform.localPosition.x - contentL,
            content2.transform.localPosition.y, content2.transform.localPosition.z);
    }

    private void UIAlignment() {
        // Both branches drop the content container by 2, tween it back to y 0 over one second with
        // OutBack, and store savePosY for onUp. Only when x is at least y is the panel also scaled
        // by getOnly(). Unlike the menu panel, the panel is not moved to -4.5 here.
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y) {
            gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * gameObject.transform.localScale.x,
                UIadaptation.getOnly() * gameObject.transform.localScale.y, 1);
            transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition -=
                new Vector3(0, 2f, 0);
            transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.DOLocalMoveY(0, 1).SetEase(Ease.OutBack);
            savePosY = transform.localPosition.y;
            GetComponent<tk2dCameraAnchor>().enabled = false;
        }
        else {
            transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition -=
                new Vector3(0, 2f, 0);
            transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.DOLocalMoveY(0, 1).SetEase(Ease.OutBack);
            savePosY = transform.localPosition.y;
            GetComponent<tk2dCameraAnchor>().enabled = false;
        }

        scale = gameObject.transform.localScale.x;
        // The container is moved far away and each copy carries the opposite offset. Its y is
        // kept, so the entrance tween still starts 2 units low.
        transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition =
            new Vector3(-50000f, transform.GetComponent<tk2dUIScrollableArea>().contentContainer.transform.localPosition.y, 0);
    }

    private void onLoop() {
        // The threshold is T = (contentL/2 - screenL/2 + contentL) * scale; contentL 6.5, screenL
        // 11.52 and scale 1 give 3.25 - 5.76 + 6.5 = 3.99. A copy whose world x passes -T is
        // placed one contentL right of the other copy, and one that passes +T is placed one
        // contentL left, so the two stay edge to edge.
        if (content1.transform.position.x < -(contentL / 2 - screenL / 2 + contentL) * scale) {
            content1.transform.localPosition = new Vector3(content2.transform.localPosition.x + contentL,
                content1.transform.localPosition.y, content1.transform.localPosition.z);
        }

        if (content2.transform.position.x < -(contentL / 2 - screenL / 2 + contentL) * scale) {
            content2.transform.localPosition = new Vector3(content1.transform.localPosition.x + contentL,
                content2.transform.localPosition.y, content2.transform.localPosition.z);
        }

        if (content1.transform.position.x > (contentL / 2 - screenL / 2 + contentL) * scale) {
            content1.transform.localPosition = new Vector3(content2.transform.localPosition.x - contentL,
                content1.transform.localPosition.y, content1.transform.localPosition.z);
        }

        if (content2.transform.position.x > (contentL / 2 - screenL / 2 + contentL) * scale) {
            content2.transform.localPosition = new Vector3(content1.transform.localPosition.x - contentL,
                content2.transform.localPosition.y, content2.transform.localPosition.z);
        }
    }

    private void Update() {
        // Wrapping is checked every frame before any input handling.
        onLoop();
        if (Input.GetMouseButtonDown(0)) {
            isScroll = true;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                if (hit.transform.gameObject.name.Equals("panel_downPen")) {
                    isScroll = false;
                    pressPos = Input.mousePosition;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0)) {
            var releasePos = Input.mousePosition;
            // Nothing is selected if the press started off the panel, which keeps isScroll true,
            // or if the pointer moved more than 10 screen pixels, which counts as a scroll.
            if (!isScroll && Vector3.Distance(pressPos, releasePos) <= 10) {
                isScroll = false;
                Ray ray = Camera.main.ScreenPointToRay(releasePos);
                var raycastHits = Physics.RaycastAll(ray);
                // RaycastAll results are not sorted by distance, so if several colorButton
                // colliders lie on the ray, the first one in the array wins.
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
            // Tapping the current pen again only rebroadcasts its color, with no sound and no
            // animation.
            if (currentButton.Equals(button)) {
                Color color = currentButton.GetComponent<tk2dSprite>().color;
                Messenger.Broadcast("colorS2", color, 1);
                return;
            }
            else {
                AudioManagerScript.getInstance().playPen();
                currentButton.transform.DOKill();
                // The previous pen drops back to the row height -0.07 set in init, and loses its
                // mouse animation and its pen1_2 sprite.
                currentButton.transform.DOLocalMoveY(-0.07f, 0.2f);
                currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Stop();
                currentButton.transform.Find("s").GetComponent<tk2dSprite>().SetSprite("pen1_1");
                if (!Exchange.isChen) {
                    string animationName = "pt" + Random.Range(1, 4);
                    // Resume comes first because init may have paused this face animator.
                    currentButton.transform.Find("face").GetComponent<tk2dSpriteAnimator>().Resume();
                    currentButton.transform.Find("face").GetComponent<tk2dSpriteAnimator>()
                        .PlayFromFrame(animationName, Random.Range(1, 25));
                    currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator>()
                        .Play("pt" + Random.Range(1, 4));
                }
            }
        }

        // This point is also reached when currentButton is null, so a first selection broadcasts
        // its color without the sound or the reset.
        Color color2 = button.GetComponent<tk2dSprite>().color;
        Messenger.Broadcast("colorS2", color2, 1);

        button.transform.DOKill();
        button.transform.DOLocalMoveY(0.2f, 0.2f).SetEase(Ease.OutBack);
        currentButton = button;
        currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator>()
            .PlayFromFrame(Random.Range(1, 31));
        currentButton.transform.Find("s").GetComponent<tk2dSprite>().SetSprite("pen1_2");
        hand.transform.parent = currentButton.transform;
        hand.transform.localPosition = new Vector3(0.147f, 0, 0);

        // The touch effect spawns 0.7 above the button and is destroyed after one second.
        GameObject touch =
            Instantiate(touchTX, button.transform.position + new Vector3(0, 0.7f, 0),
                button.transform.localRotation);
        Destroy(touch, 1f);

        if (!Exchange.isChen) {
            star.transform.parent = currentButton.transform.Find("face");
            star.transform.localPosition = new Vector3(0, 0, 0);
            star.transform.localScale = new Vector3(1, 1, 1);
            star.SetActive(true);
            // The xz animations play on the newly selected pen only without isChen, alongside the
            // star.
            currentButton.transform.Find("face").GetComponent<tk2dSpriteAnimator>().PlayFromFrame("xz", 1);
            currentButton.transform.Find("mouse").GetComponent<tk2dSpriteAnimator>().Play("xz");
        }
    }

    private void onUp() {
        transform.DOKill();
        transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.OutBack);
    }

    private void onDown() {
        transform.DOKill();
        // onDown deactivates the panel once it reaches -4.5, while onDownPhoto slides it the same
        // way but leaves it active.
        transform.DOLocalMoveY(-4.5f, 0.5f).OnComplete(() => { gameObject.SetActive(false); });
    }

    private void onDownPhoto() {
        transform.DOKill();
        transform.DOLocalMoveY(-4.5f, 0.5f).OnComplete(() => { });
    }

    private void onUpPhoto() {
        transform.DOKill();
        transform.DOLocalMoveY(savePosY, 0.5f).SetEase(Ease.OutBack);
    }
}
