// Stand-in for 2D Toolkit (tk2d): sprites that keep their sprite name and colour, an animator that
// plays the clips its scene gives it, a button that sends its message when its collider is tapped,
// a scrollable area that moves its content when dragged, and the camera anchor (enabled only).
using System;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSprite : MonoBehaviour
{
    [SerializeField]
    private string spriteName = string.Empty;
    [SerializeField]
    private Color spriteColor = Color.white;

    public Color color
    {
        get { return spriteColor; }
        set { spriteColor = value; }
    }

    public tk2dSpriteDefinition CurrentSprite
    {
        get
        {
            tk2dSpriteDefinition d = new tk2dSpriteDefinition();
            d.name = spriteName;
            return d;
        }
    }

    public void SetSprite(string name)
    {
        spriteName = name;
    }
}

/// <summary>
/// One clip: a name, a number of frames, frames a second, and whether it loops.
/// </summary>
[Serializable]
public class tk2dSpriteAnimationClip
{
    public string name;
    public int frames = 1;
    public float fps = 30f;
    public bool loop = true;

    public tk2dSpriteAnimationClip(string name, int frames, float fps, bool loop)
    {
        this.name = name;
        this.frames = frames;
        this.fps = fps;
        this.loop = loop;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
    public int defaultClipId;

    /// <summary>
    /// Raised when a clip that does not loop reaches its end.
    /// </summary>
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    private tk2dSpriteAnimationClip current;
    private float clipTime;
    private bool playing;
    private bool paused;

    public tk2dSpriteAnimationClip CurrentClip
    {
        get { return current; }
    }

    private tk2dSpriteAnimationClip Clip(string name)
    {
        foreach (tk2dSpriteAnimationClip c in clips)
        {
            if (c.name == name)
            {
                return c;
            }
        }
        Debug.LogError("Unable to find clip named '" + name + "' in library");
        return null;
    }

    private tk2dSpriteAnimationClip DefaultClip
    {
        get { return defaultClipId >= 0 && defaultClipId < clips.Length ? clips[defaultClipId] : null; }
    }

    private void PlayClip(tk2dSpriteAnimationClip clip, int frame)
    {
        if (clip == null)
        {
            return;
        }
        current = clip;
        clipTime = (frame % Math.Max(clip.frames, 1)) / clip.fps;
        playing = true;
        paused = false;
    }

    public void Play(string name)
    {
        PlayClip(Clip(name), 0);
    }

    public void PlayFromFrame(string name, int frame)
    {
        PlayClip(Clip(name), frame);
    }

    public void PlayFromFrame(int frame)
    {
        PlayClip(current ?? DefaultClip, frame);
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public void Stop()
    {
        playing = false;
    }

    public void SetFrame(int frame)
    {
        if (current == null)
        {
            current = DefaultClip;
        }
        if (current != null)
        {
            clipTime = (frame % Math.Max(current.frames, 1)) / current.fps;
        }
    }

    void Update()
    {
        if (!playing || paused || current == null)
        {
            return;
        }
        clipTime += Time.deltaTime;
        float length = current.frames / current.fps;
        if (clipTime < length)
        {
            return;
        }
        if (current.loop)
        {
            clipTime %= length;
            return;
        }
        clipTime = length;
        playing = false;
        if (AnimationCompleted != null)
        {
            AnimationCompleted(this, current);
        }
    }
}

public class tk2dCameraAnchor : MonoBehaviour
{
}

/// <summary>
/// Sends messageName to targetObject when a press and release both land on this object's collider
/// (the nearest one under the pointer).
/// </summary>
public class tk2dButton : MonoBehaviour
{
    public GameObject targetObject;
    public string messageName = string.Empty;
    private bool pressed;

    private bool Hit()
    {
        Camera cam = Camera.main;
        RaycastHit hit;
        return cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject == gameObject;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pressed = Hit();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (pressed && Hit() && targetObject != null && messageName.Length > 0)
            {
                targetObject.SendMessage(messageName);
            }
            pressed = false;
        }
    }
}

/// <summary>
/// While a press that began on this object's collider is held, the content container follows the
/// pointer along the scroll axis.
/// </summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes
    {
        XAxis,
        YAxis
    }

    public GameObject contentContainer;
    public Axes scrollAxes = Axes.XAxis;
    public float VisibleAreaLength = 1f;
    private bool dragging;
    private Vector3 last;

    void Update()
    {
        Camera cam = Camera.main;
        if (cam == null || contentContainer == null)
        {
            return;
        }
        Vector3 now = cam.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            dragging = Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject == gameObject;
        }
        else if (dragging)
        {
            Transform content = contentContainer.transform;
            Vector3 scale = content.parent == null ? Vector3.one : content.parent.lossyScale;
            Vector3 p = content.localPosition;
            if (scrollAxes == Axes.XAxis)
            {
                p.x += (now.x - last.x) / scale.x;
            }
            else
            {
                p.y += (now.y - last.y) / scale.y;
            }
            content.localPosition = p;
            if (Input.GetMouseButtonUp(0))
            {
                dragging = false;
            }
        }
        last = now;
    }
}
