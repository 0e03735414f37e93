/*
 * Hides or shows a full-screen blocker object tagged "masker" by switching its MeshRenderer,
 * through one shared instance created when the class is first used.
 */
using UnityEngine;

public class PanelMask
{
    /// <summary>
    /// Created eagerly, so the tag lookup runs once; a masker object loaded later is never picked
    /// up.
    /// </summary>
    private static PanelMask pm = new PanelMask();
    private GameObject masker = null;

    private PanelMask()
    {
        masker = GameObject.FindGameObjectWithTag("masker"); //最古层的遮罩
    }

    public static PanelMask getInstance()
    {
        return pm;
    }

    public void maskAll()//将屏幕变成不可用
    {
        if (masker != null)
        {
            // If no object carried the tag at that moment, both methods do nothing.
            masker.GetComponent<MeshRenderer>().enabled = true;
        }
    }
    public void unMaskAll()//将屏幕变成可用
    {
        if (masker != null)
        {
            masker.GetComponent<MeshRenderer>().enabled = false;
        }
    }
}
