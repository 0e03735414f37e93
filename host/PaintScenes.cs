// The free-paint and line-paint scenes. Their controllers are not part of the game's scripts, so
// these scenes hold only the paint panels; `send OBJECT onUp` / `onDown` plays the controller's part.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        // Twenty pens: a row loops only when it is at least as long as the screen is wide (0.65 a
        // pen, 12.8 wide).
        private static readonly Color[] penColors =
        {
            new Color(0.9f, 0.1f, 0.1f), new Color(1f, 0.5f, 0f), new Color(1f, 0.85f, 0f), new Color(0.3f, 0.75f, 0.2f),
            new Color(0f, 0.6f, 0.6f), new Color(0.1f, 0.4f, 0.9f), new Color(0.5f, 0.2f, 0.8f), new Color(0.95f, 0.5f, 0.7f),
            new Color(0.5f, 0.3f, 0.1f), new Color(0.1f, 0.1f, 0.1f), new Color(1f, 0.6f, 0.6f), new Color(1f, 0.75f, 0.5f),
            new Color(1f, 1f, 0.6f), new Color(0.6f, 0.9f, 0.5f), new Color(0.5f, 0.85f, 0.85f), new Color(0.55f, 0.7f, 1f),
            new Color(0.75f, 0.6f, 0.9f), new Color(0.7f, 0.1f, 0.4f), new Color(0.6f, 0.6f, 0.6f), new Color(1f, 1f, 1f)
        };

        private static void PaintGameFree()
        {
            MainCamera();
            GameObject root = Obj("panel_paintFree", null);
            Pens(PenPanel(root, "panel_downPen", -3f).AddComponent<PanelDownPen>());
            Pens(PenPanel(root, "panel_downPen1", -1.6f).AddComponent<PanelDownPen1>());
            Pens(PenPanel(root, "panel_downPen2", -3f).AddComponent<PanelDownPen2>());
            PanelDownBG bg = PickPanel(root, "panel_downBG", 0, 10).AddComponent<PanelDownBG>();
            bg.content = bg.GetComponent<tk2dUIScrollableArea>().contentContainer;
            PickPanel(root, "panel_downKuang", 0, 6).AddComponent<PanelDownKuang>();
        }

        private static void PaintGameLine()
        {
            MainCamera();
            GameObject root = Obj("panel_paintLine", null);
            PickPanel(root, "panel_downMenu", 25, 48).AddComponent<PanelDownMenu>();
        }

        /// <summary>
        /// The Inspector fields the three pen panels share.
        /// </summary>
        private static void Pens(dynamic pens)
        {
            GameObject panel = ((MonoBehaviour)pens).gameObject;
            GameObject[][] rows = PenRows(panel, penColors.Length, i => "pen" + (i + 1).ToString("d2"), i => penColors[i]);
            pens.buttons = rows[0];
            pens.buttons2 = rows[1];
            pens.content1 = rows[0][0].transform.parent.gameObject;
            pens.content2 = rows[1][0].transform.parent.gameObject;
            pens.currentButton = rows[0][0];
            pens.hand = Obj("hand", panel);
            pens.star = Obj("star", panel);
            pens.touchTX = Effect("touch");
        }

        private static GameObject PenPanel(GameObject root, string name, float y)
        {
            GameObject panel = DownPanel(name, root);
            panel.transform.localPosition = new Vector3(0f, y, 0f);
            return panel;
        }

        /// <summary>
        /// A scrolling row of buttonNN pictures (backgrounds, frames or categories).
        /// </summary>
        private static GameObject PickPanel(GameObject root, string name, int first, int last)
        {
            GameObject panel = DownPanel(name, root);
            GameObject content = panel.GetComponent<tk2dUIScrollableArea>().contentContainer;
            for (int id = first; id <= last; id++)
            {
                GameObject button = Obj("button" + id.ToString("d2"), content, -5.5f + (id - first) * 1.1f, 0.1f, 0f);
                button.tag = "colorButton";
                Area(button, 1f, 0.9f, ButtonZ);
            }
            return panel;
        }
    }
}
