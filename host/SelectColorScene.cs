// The picture selection scene: the chooser on panel_bg and the two picture panels
// (PanelSelectColor for 01-24, PanelSelectColorNew for 25-48).
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds one exit prefab and one loading prefab and gives both picture panels the same
        /// pair, then links the chooser and the two panels to each other.
        /// </summary>
        private static void SelectColor()
        {
            MainCamera();
            GameObject exit = ExitPrefab();
            GameObject loading = LoadingPrefab();

            // The chooser sits at z 1; its two buttons send onButtonTrad and onButtonSim to it.
            GameObject bg = Obj("panel_bg", null, 0f, 0f, 1f);
            PanelSelectColorBG chooser = bg.AddComponent<PanelSelectColorBG>();
            Button("buttonTrad", bg, -3f, -1f, bg, "onButtonTrad");
            Button("buttonSim", bg, 3f, -1f, bg, "onButtonSim");
            chooser.roleTrad = Obj("roleTrad", bg, -3f, 1.5f, 0f);
            // PanelSelectColorBG plays "smile" on these roles, so both animators are given that
            // clip.
            Animator(chooser.roleTrad, false, "smile");
            chooser.roleSim = Obj("roleSim", bg, 3f, 1.5f, 0f);
            Animator(chooser.roleSim, false, "smile");

            // The second argument is the number of the first paper: 1 makes paper01 to paper24,
            // and 25 makes paper25 to paper48.
            PanelSelectColor trad = PicturePanel("panel_selectColor", 1).AddComponent<PanelSelectColor>();
            PanelSelectColorNew sim = PicturePanel("panel_selectColorNew", 25).AddComponent<PanelSelectColorNew>();
            chooser.panel_selectColor = trad.gameObject;
            chooser.panel_selectColorNew = sim.gameObject;

            // Each panel holds a reference to the other, as well as the chooser holding both.
            trad.panel_selectColorNew = sim.gameObject;
            sim.panel_selectColor = trad.gameObject;
            Fill(trad, loading, exit, bg, 1);
            Fill(sim, loading, exit, bg, 25);
        }

        /// <summary>
        /// The Inspector fields the two picture panels share.
        /// </summary>
        private static void Fill(dynamic panel, GameObject loading, GameObject exit, GameObject bg, int first)
        {
            // panel is dynamic, so every assignment below is bound at run time by field name and
            // throws if the panel type has no such field.
            GameObject go = ((MonoBehaviour)panel).gameObject;
            panel.panelLoadingInstantiate = loading;
            panel.panelExitInstantiate = exit;
            panel.panel_bg = bg;
            // Find relies on PicturePanel having made hand and content/basePos; if a child is
            // missing, .gameObject throws.
            panel.hand = go.transform.Find("hand").gameObject;
            panel.pen = Pens(go);
            panel.button = Papers(go, first);
            // One entry per paper, matching the 24 that Papers makes.
            panel.loadDone = new int[24];
            panel.basePos = go.transform.Find("content/basePos").gameObject;
        }

        /// <summary>
        /// A panel that scrolls its 24 papers up and down; its tap area covers the list only, so
        /// it is off the screen once slid 9.6 aside.
        /// </summary>
        private static GameObject PicturePanel(string name, int first)
        {
            GameObject panel = Obj(name, null);
            // The 6 x 7.2 tap area matches VisibleAreaLength, so it covers only the visible height
            // of the list.
            Area(panel, 6f, 7.2f, PanelZ);
            panel.AddComponent<tk2dCameraAnchor>();
            GameObject content = Obj("content", panel);
            tk2dUIScrollableArea scroll = panel.AddComponent<tk2dUIScrollableArea>();
            scroll.contentContainer = content;
            // Scrolls on Y only; the papers in content run far below the visible 7.2.
            scroll.scrollAxes = tk2dUIScrollableArea.Axes.YAxis;
            scroll.VisibleAreaLength = 7.2f;
            Obj("basePos", content);
            GameObject hand = Obj("hand", panel, -2f, -3f, 0f);
            hand.SetActive(false);
            Button("buttonPen", panel, -2.5f, -3f, panel, "onPen", PanelZ - 1f);
            Button("buttonBack", panel, 2.5f, 3f, panel, "onHome", PanelZ - 1f);
            return panel;
        }

        private static GameObject[] Pens(GameObject panel)
        {
            GameObject[] pens = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // Pens sit 0.5 apart at x -2, -1.5 and -1, y -3.2, and each has an animated
                // "mouse" child on clip "pt1".
                pens[i] = Obj("pen" + (i + 1), panel, -2f + i * 0.5f, -3.2f, 0f);
                Animator(Obj("mouse", pens[i]), true, "pt1");
            }
            return pens;
        }

        /// <summary>
        /// paperNN buttons in two columns, each with its outline ("line") and a loading marker
        /// ("wait").
        /// </summary>
        private static GameObject[] Papers(GameObject panel, int first)
        {
            GameObject content = panel.transform.Find("content").gameObject;
            GameObject[] papers = new GameObject[24];
            for (int i = 0; i < 24; i++)
            {
                // Two columns at x -1.3 and 1.3, with one row per pair, 1.6 apart from y 2.3: with
                // first 1, i = 0 gives paper01 at (-1.3, 2.3) and i = 23 gives paper24 at (1.3,
                // -15.3).
                GameObject paper = Obj("paper" + (first + i).ToString("d2"), content, i % 2 == 0 ? -1.3f : 1.3f, 2.3f - (i / 2) * 1.6f, 0f);
                paper.tag = "colorButton";
                // Each 2.2 x 1.4 tap area fits inside the 2.6 column spacing and the 1.6 row
                // spacing, so neighbouring areas do not overlap.
                Area(paper, 2.2f, 1.4f, ButtonZ);
                paper.AddComponent<tk2dSprite>();
                Obj("line", paper).AddComponent<SpriteRenderer>();
                Obj("wait", paper);
                papers[i] = paper;
            }
            return papers;
        }
    }
}
