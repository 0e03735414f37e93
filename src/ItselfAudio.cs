using UnityEngine;

/// <summary>
/// Plays the game's sounds on the persistent "audio" object. Each sound plays on its own channel, a
/// child object with an AudioSource named after it (bg, haha, hand, effect10, ...), so a loop can be
/// stopped or muted without cutting the others.
/// Clips "1".."24" (p1): 1 music, 2 colouring loop, 3 brush, 4 eraser, 5 eraser bar, 7 pen bar,
/// 9 free-paint pen, 11 camera, 15/16 touch, 17/18 stamp (animated/plain), 22/24 role smile, and the
/// effect voices 6 8 10 12 13 14 19 20 21 23 (10, the home ambience, loops).
/// Clips "100".."111" (p2): 100 button, 101 photo, 102 picture select, 103 pen, 104 select-colour pen,
/// 105 select-colour paper, 106 paper select, 107 select button, 108 select-paint paper,
/// 109 select-paint rope, 110 the home scene's characters, 111 bee down.
/// </summary>
public class ItselfAudio : MonoBehaviour
{
    private AudioClip[] p1 = new AudioClip[24];
    private AudioClip[] p2 = new AudioClip[12];

    public void setEffect(AudioClip[] p1, AudioClip[] p2)
    {
        this.p1 = p1;
        this.p2 = p2;
    }

    private AudioSource channel(string key)
    {
        Transform t = transform.Find(key);
        if (t == null)
        {
            GameObject go = new GameObject(key);
            go.transform.parent = transform;
            go.AddComponent<AudioSource>();
            t = go.transform;
        }
        return t.GetComponent<AudioSource>();
    }

    private void play(string key, AudioClip clip, bool loop)
    {
        AudioSource s = channel(key);
        s.clip = clip;
        s.loop = loop;
        s.mute = false;
        s.Play();
    }

    private void playLoop(string key, AudioClip clip, bool isPlay)
    {
        if (isPlay)
        {
            play(key, clip, true);
        }
        else
        {
            channel(key).Stop();
        }
    }

    private void playOne(int id)
    {
        play("one", id >= 100 ? p2[id - 100] : p1[id - 1], false);
    }

    public void playBG(bool b)
    {
        playLoop("bg", p1[0], b);
    }

    public void playEffect(int i)
    {
        play("effect" + i, p1[i - 1], i == 10);
    }

    public void stopEffect(int i)
    {
        channel("effect" + i).Stop();
    }

    public void playHaha()
    {
        AudioSource s = channel("haha");
        s.mute = false;
        if (!s.isPlaying)
        {
            play("haha", p1[1], true);
        }
    }

    public void stopHaha()
    {
        channel("haha").Stop();
    }

    public void muteHaha()
    {
        channel("haha").mute = true;
    }

    public void playHand(bool isPlay, int t)
    {
        playLoop("hand", t == 1 ? p1[2] : p1[3], isPlay);
    }

    public void playEraserBar(bool isPlay)
    {
        playLoop("eraserBar", p1[4], isPlay);
    }

    public void playPenBar(bool isPlay)
    {
        playLoop("penBar", p1[6], isPlay);
    }

    public void playPaintFreePen2(bool isPlay)
    {
        playLoop("paintFreePen2", p1[8], isPlay);
    }

    public void playTouch(int t)
    {
        playOne(t == 1 ? 15 : 16);
    }

    public void playPicPaint(string n)
    {
        bool animated = n == "01" || n == "03" || n == "05" || n == "06" || n == "10";
        playOne(animated ? 17 : 18);
    }

    public void playRoleSmile(int i)
    {
        playOne(i == 1 ? 22 : 24);
    }

    public void playHome(int i)
    {
        playOne(110);
    }

    public void playWoNiu(int i)
    {
        playOne(110);
    }

    public void playCamera()
    {
        playOne(11);
    }

    public void playPhoto()
    {
        playOne(101);
    }

    public void playButton()
    {
        playOne(100);
    }

    public void playPicSelect()
    {
        playOne(102);
    }

    public void playPen()
    {
        playOne(103);
    }

    public void playSelectColorPen()
    {
        playOne(104);
    }

    public void playSelectColorPaper()
    {
        playOne(105);
    }

    public void playSelectColorPaperSelect()
    {
        playOne(106);
    }

    public void playSelectButton()
    {
        playOne(107);
    }

    public void playSelectPaintPaper()
    {
        playOne(108);
    }

    public void playSelectPaintRope()
    {
        playOne(109);
    }

    public void playRock()
    {
        playOne(110);
    }

    public void playPangxie()
    {
        playOne(110);
    }

    public void playFish()
    {
        playOne(110);
    }

    public void playTree()
    {
        playOne(110);
    }

    public void playBee1()
    {
        playOne(110);
    }

    public void playBee2()
    {
        playOne(110);
    }

    public void playBeeDown()
    {
        playOne(111);
    }
}
