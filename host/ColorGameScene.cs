// The colouring scene: PanelColorControl with its canvas, tool panels, eraser slider and effects,
// and the bottom panels (colours, patterns, stamps).
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the colouring scene: a camera, a root object with a camera anchor and
        /// PanelColorControl, then every object the controller's fields point to. Tap areas are
        /// placed with Area while each object's parent chain is already set, because Area reads the
        /// object's world z at that moment.
        /// </summary>
        private static void ColorGame()
        {
            MainCamera();
            GameObject root = Obj("panel_color", null);
            root.AddComponent<tk2dCameraAnchor>();
            PanelColorControl pcc = root.AddComponent<PanelColorControl>();

            // The canvas: 1080x720 layers at 100 px a unit, shown at 0.93.
            pcc.baseGO = Obj("baseGO", root);
            // The 0.93 scale applies to every child layer. A 1080x720 texture at Unity's default
            // 100 pixels a unit is 10.8 by 7.2 units, so it is shown at about 10.04 by 6.70.
            pcc.baseGO.transform.localScale = new Vector3(0.93f, 0.93f, 1f);
            pcc.draw = Obj("draw", pcc.baseGO);
            Picture(pcc.draw, Plain(1080, 720, Color.white));
            // At z -0.1 this transparent layer sits just in front of the white draw layer, because
            // the camera looks along +z and smaller z is nearer. The white layer shows through
            // wherever nothing has been drawn.
            pcc.drawPic = Obj("drawPic", pcc.baseGO, 0f, 0f, -0.1f);
            Picture(pcc.drawPic, Plain(1080, 720, Color.clear));
            pcc.line = Obj("line", pcc.baseGO);
            pcc.line.SetActive(false);
            pcc.normal = Obj("normal", pcc.baseGO);
            pcc.normal.SetActive(false);
            Obj("htt_kuang", pcc.baseGO).SetActive(false);
            // Box rather than Area, so this collider stays at the object's own depth inside
            // baseGO. Its 10.8 by 7.2 size matches the canvas in unscaled units and shrinks with
            // the 0.93 scale.
            Box(Obj("base", pcc.baseGO), 10.8f, 7.2f);
            pcc.eraserWhite = Obj("eraserWhite", pcc.baseGO, 0f, 6.3f, -0.2f);
            pcc.eraserTX = Obj("eraserTX", pcc.baseGO, 0f, 2.88f, -2f);
            pcc.eraserTX.AddComponent<SpriteRenderer>().enabled = false;
            pcc.eraserTX.AddComponent<EraserPar>();

            // Half the canvas size after scaling: 5.4 * 0.93 = 5.022 and 3.6 * 0.93 = 3.348.
            // p1..p4 and viewP1..viewP4 are therefore the canvas corners in root space, in the
            // order top-left, top-right, bottom-left, bottom-right.
            float w = 5.4f * 0.93f;
            float h = 3.6f * 0.93f;
            pcc.p1 = Obj("p1", root, -w, h, 0f);
            pcc.p2 = Obj("p2", root, w, h, 0f);
            pcc.p3 = Obj("p3", root, -w, -h, 0f);
            pcc.p4 = Obj("p4", root, w, -h, 0f);
            pcc.viewP1 = Obj("viewP1", root, -w, h, 0f);
            pcc.viewP2 = Obj("viewP2", root, w, h, 0f);
            pcc.viewP3 = Obj("viewP3", root, -w, -h, 0f);
            pcc.viewP4 = Obj("viewP4", root, w, -h, 0f);

            // At z -6 this sits nearer than the buttons at -5. Its renderer starts disabled, and
            // the same object is handed to the colour panel as its touchTx.
            pcc.touchTX = Obj("touchTX", root, 0f, 0f, -6f);
            pcc.touchTX.AddComponent<SpriteRenderer>().enabled = false;
            pcc.touchTX.AddComponent<SortOrderPar>();

            // Tool buttons; the panels slide in to these places.
            GameObject left = pcc.panel_left = Obj("panel_left", root, -4.911f, 0f, 0f);
            // Each tool button sends its message to root, where PanelColorControl lives. The
            // buttons are spaced one unit apart from 2.4 down to -1.6. Their world z is 0, so Area
            // puts each collider centre at ButtonZ.
            pcc.buttonColor = Button("buttonColor", left, 0f, 2.4f, root, "onColor");
            Sprite2d(pcc.buttonColor, "09");
            pcc.buttonHand = Button("buttonHand", left, 0f, 1.4f, root, "onHand");
            Sprite2d(pcc.buttonHand, "10");
            pcc.buttonFen = Button("buttonFen", left, 0f, 0.4f, root, "onFen");
            Sprite2d(pcc.buttonFen, "fen");
            pcc.buttonPic = Button("buttonPic", left, 0f, -0.6f, root, "onPic");
            Obj("circle", pcc.buttonPic);
            pcc.buttonEraser = Button("buttonEraser", left, 0f, -1.6f, root, "onEraser");
            Obj("circle", pcc.buttonEraser).SetActive(false);
            Obj("flash", pcc.buttonEraser).SetActive(false);
            // The slider has only a tap area and no tk2dButton, so no message is sent when it is
            // tapped. sliderTop and sliderDown share its x and mark y 3 and -3 in panel_left's
            // space, and the slider starts at sliderTop's place.
            pcc.slider = Obj("buttonMove", left, -1f, 3f, 0f);
            Area(pcc.slider, 0.8f, 0.8f, ButtonZ);
            pcc.sliderTop = Obj("sliderTop", left, -1f, 3f, 0f);
            pcc.sliderDown = Obj("sliderDown", left, -1f, -3f, 0f);

            GameObject right = pcc.panel_right = Obj("panel_right", root, 4.911f, 0f, 0f);
            pcc.buttonEye = Button("buttonEye", right, 0f, 2.4f, root, "onEye");
            Sprite2d(Obj("pic", pcc.buttonEye), "xxhjy03");
            Obj("circle", pcc.buttonEye);
            pcc.buttonLine = Button("buttonLine", right, 0f, 1.6f, root, "onLine");
            // These buttons are not kept in any field; the controller only hears from them through
            // the messages they send to root.
            Button("buttonUndo", right, 0f, 0.8f, root, "onUndo");
            Button("buttonShare", right, 0f, 0f, root, "onShare");
            Button("buttonMenu", right, 0f, -0.8f, root, "onMenu");
            Button("buttonPush", right, 0f, -1.6f, root, "onButtonPush");
            // A second column one unit further out, at world x 5.911.
            Button("buttonWeChat", right, 1f, 2.4f, root, "onWeChat");
            Button("buttonQQ", right, 1f, 1.6f, root, "onQQ");
            Button("buttonFriend", right, 1f, 0.8f, root, "onFriend");
            Button("buttonFaceBook", right, 1f, 0f, root, "onFaceBook");

            // At z -12 the flash is in front of the bottom panels (-8) and the buttons (-5) but
            // behind dialogs (-14). At z 1 the backgrounds are behind the canvas.
            pcc.flash = Obj("flash", root, 0f, 0f, -12f);
            Sprite2d(pcc.flash, "flash");
            pcc.flash.SetActive(false);
            pcc.bgSprite = Obj("bgSprite", root, 0f, 0f, 1f);
            Sprite2d(pcc.bgSprite, "bg");
            pcc.bgSpriteDown = Obj("bgSpriteDown", root, 0f, -3.3f, 1f);

            pcc.picAnInstantiate1 = StampAnimation("picAnInstantiate1", "01", "05", "06");
            pcc.picAnInstantiate2 = StampAnimation("picAnInstantiate2", "03", "10");
            // Each PushPrefab call makes its own prefab, so the two push fields hold separate
            // objects.
            pcc.panelExitInstantiate = ExitPrefab();
            pcc.panelPushInstantiate = PushPrefab();
            pcc.panelPushInstantiate2 = PushPrefab();

            // All three bottom panels hang under this one object, and each of them sits at y -3.
            pcc.panel_downAll = Obj("panel_downAll", root);
            pcc.panel_down = ColourPanel(pcc.panel_downAll, root, pcc.touchTX);
            pcc.panel_downFen = PatternPanel(pcc.panel_downAll);
            pcc.panel_downPic = StampPanel(pcc.panel_downAll);
        }

        /// <summary>
        /// A non-looping animator at z -6, passed through Player.MakePrefab. The result of that
        /// call, not the scene object, is what the controller receives.
        /// </summary>
        private static GameObject StampAnimation(string name, params string[] clips)
        {
            GameObject go = Obj(name, null, 0f, 0f, -6f);
            Animator(go, false, clips);
            return Player.MakePrefab(go);
        }

        /// <summary>
        /// A bottom panel: its tap area, camera anchor, and a scroll area with its content.
        /// </summary>
        private static GameObject DownPanel(string name, GameObject parent)
        {
            // The panel's world z is 0 here, so the tap-area centre lands at PanelZ (-8). The
            // visible scroll length equals the 12.8-unit width of the area.
            GameObject panel = Obj(name, parent, 0f, -3f, 0f);
            Area(panel, 12.8f, 1.2f, PanelZ);
            panel.AddComponent<tk2dCameraAnchor>();
            tk2dUIScrollableArea scroll = panel.AddComponent<tk2dUIScrollableArea>();
            scroll.contentContainer = Obj("content", panel);
            scroll.VisibleAreaLength = 12.8f;
            return panel;
        }

        /// <summary>
        /// A pen: colorButton with its face and mouth animations and the "s" mark.
        /// </summary>
        public static GameObject Pen(string name, GameObject parent, Color color)
        {
            // The collider's depth offset is worked out from the pen's world z at creation, so a
            // later change to the pen's z moves the collider off ButtonZ. The face gets eight
            // looping clips, and the mouth gets the last four of those same clips.
            GameObject pen = Obj(name, parent);
            pen.tag = "colorButton";
            Area(pen, 0.4f, 0.8f, ButtonZ);
            Sprite2d(pen, "pen").color = color;
            Animator(Obj("face", pen), true, "an1", "an2", "an3", "an4", "pt1", "pt2", "pt3", "xz");
            Animator(Obj("mouse", pen), true, "pt1", "pt2", "pt3", "xz");
            Sprite2d(Obj("s", pen), "pen1_1");
            return pen;
        }

        /// <summary>
        /// The two copies of a row of pens (content1 and content2) that the panels loop. The
        /// scenes use rows of 20: a row loops only when it is at least as long as the screen is
        /// wide (0.65 a pen, 12.8 wide).
        /// </summary>
        public static GameObject[][] PenRows(GameObject panel, int count, Func<int, string> name, Func<int, Color> color)
        {
            // The panel must already carry a tk2dUIScrollableArea, as DownPanel gives it. Every
            // pen is left at its row's origin, because no layout positions are set here.
            GameObject content = panel.GetComponent<tk2dUIScrollableArea>().contentContainer;
            GameObject[][] rows = new GameObject[2][];
            for (int r = 0; r < 2; r++)
            {
                GameObject row = Obj("content" + (r + 1), content);
                rows[r] = new GameObject[count];
                // Both rows call name(i) and color(i) with the same i, so pen i has the same name
                // and colour in content1 and content2. A count of 0 leaves the rows empty, and the
                // callers' rows[0][0] would then throw.
                for (int i = 0; i < count; i++)
                {
                    rows[r][i] = Pen(name(i), row, color(i));
                }
            }
            return rows;
        }

        public static GameObject Effect(string name)
        {
            // A SpriteRenderer with no sprite set, passed through Player.MakePrefab.
            GameObject go = Obj(name, null);
            go.AddComponent<SpriteRenderer>();
            return Player.MakePrefab(go);
        }

        private static GameObject ColourPanel(GameObject parent, GameObject control, GameObject touch)
        {
            GameObject panel = DownPanel("panel_down", parent);
            PanelColorDown down = panel.AddComponent<PanelColorDown>();
            // "d2" pads the number: i = 0 gives pen01 and i = 19 gives pen20. All twenty pens
            // start white.
            GameObject[][] rows = PenRows(panel, 20, i => "pen" + (i + 1).ToString("d2"), i => Color.white);
            down.buttons = rows[0];
            down.buttons2 = rows[1];
            down.content1 = rows[0][0].transform.parent.gameObject;
            down.content2 = rows[1][0].transform.parent.gameObject;
            // An extra pen is added to each row after the twenty. It is a child of content1 and
            // content2 but not an entry in buttons or buttons2.
            down.buttoncolor = Pen("buttonColor", down.content1, Color.white);
            down.buttoncolor2 = Pen("buttonColor", down.content2, Color.white);
            down.currentButton = down.buttons[0];
            down.hand = Obj("hand", panel);
            down.star = Obj("star", panel);
            // touchTX gets a fresh effect prefab, while touchTx (differing only in case) gets the
            // scene's own touch object.
            down.touchTX = Effect("touch");
            down.touchTx = touch;
            down.panelColorControl = control;
            down.colorInstantiate = Palettes();
            return panel;
        }

        /// <summary>
        /// One PenColor prefab per picture, from Assets/Prefabs/palettes.json (an array of 48
        /// lists of "#RRGGBB" colours).
        /// </summary>
        private static GameObject[] Palettes()
        {
            // The file is read while the scene is built. If it is missing or holds invalid JSON,
            // the build throws here, and the number of prefabs equals the length of the top-level
            // array.
            JsonData all = JsonMapper.ToObject(File.ReadAllText(Path.Combine(Application.dataPath, "Prefabs", "palettes.json")));
            GameObject[] prefabs = new GameObject[all.Count];
            for (int i = 0; i < all.Count; i++)
            {
                // Named penColor01, penColor02 and so on, following the array order.
                GameObject go = Obj("penColor" + (i + 1).ToString("d2"), null);
                List<Color> colors = new List<Color>();
                foreach (JsonData c in all[i])
                {
                    // Each pair of hex digits becomes a channel divided by 255; for example "80"
                    // gives 128/255 ≈ 0.502. The three-argument Color sets alpha to 1. A string
                    // shorter than six digits after the '#' makes Substring throw.
                    string hex = ((string)c).TrimStart('#');
                    colors.Add(new Color(Convert.ToInt32(hex.Substring(0, 2), 16) / 255f, Convert.ToInt32(hex.Substring(2, 2), 16) / 255f,
                        Convert.ToInt32(hex.Substring(4, 2), 16) / 255f));
                }
                go.AddComponent<PenColor>().colors = colors.ToArray();
                prefabs[i] = Player.MakePrefab(go);
            }
            return prefabs;
        }

        /// <summary>
        /// Pattern pens button1..button20, one for each fen2/jf0001..jf0020.
        /// </summary>
        private static GameObject PatternPanel(GameObject parent)
        {
            GameObject panel = DownPanel("panel_downFen", parent);
            PanelDownFen fen = panel.AddComponent<PanelDownFen>();
            // The names carry no padding (button1 to button20), unlike pen01 or the stamps'
            // button01. The colour moves from white at i = 0 to (0.2, 0.4, 0.9) at i = 19. At i =
            // 10, t is 10/19 ≈ 0.526, so red is 1 - 0.8 * 0.526 ≈ 0.58.
            GameObject[][] rows = PenRows(panel, 20, i => "button" + (i + 1), i => Color.Lerp(Color.white, new Color(0.2f, 0.4f, 0.9f), i / 19f));
            fen.buttons = rows[0];
            fen.buttons2 = rows[1];
            fen.content1 = rows[0][0].transform.parent.gameObject;
            fen.content2 = rows[1][0].transform.parent.gameObject;
            fen.currentButton = fen.buttons[0];
            fen.hand = Obj("hand", panel);
            fen.star = Obj("star", panel);
            // Unlike the colour panel, this panel gets no touchTx and no panelColorControl.
            fen.touchTX = Effect("touch");
            return panel;
        }

        /// <summary>
        /// Stamps button01..button10, one for each Resources/stamp/01..10.
        /// </summary>
        private static GameObject StampPanel(GameObject parent)
        {
            // Built without DownPanel, so this panel has no scroll area; the stamps are children
            // of the panel itself.
            GameObject panel = Obj("panel_downPic", parent, 0f, -3f, 0f);
            Area(panel, 12.8f, 1.2f, PanelZ);
            panel.AddComponent<tk2dCameraAnchor>();
            PanelDownPic pic = panel.AddComponent<PanelDownPic>();
            for (int i = 1; i <= 10; i++)
            {
                // x = -5 + (i - 1) * 1.1, so button01 is at -5 and button10 at 4.9. The stamps get
                // a tag and a tap area but no sprite.
                GameObject stamp = Obj("button" + i.ToString("d2"), panel, -5f + (i - 1) * 1.1f, 0.1f, 0f);
                stamp.tag = "colorButton";
                Area(stamp, 0.8f, 0.8f, ButtonZ);
                if (i == 1)
                {
                    pic.currentButton = stamp;
                }
            }
            return panel;
        }
    }
}
