/*
 * Gives the game one shared entry point for sound. A single instance, created when the class is
 * first used, looks up the GameObject tagged "audio" and sends every call to its ItselfAudio
 * component. The play methods do nothing unless Exchange.effectSound equals 1. setEffect, playBG,
 * and the stop and mute methods skip that check, so clips still load, background music still plays
 * and sounds can still be silenced when effects are off.
 */
using UnityEngine;

public class AudioManagerScript
{
    //1.私有静态字段，保存要实例化的对象
    private static AudioManagerScript am = new AudioManagerScript();

    //2..私有构造函数防止被new
    private AudioManagerScript() {
        // If no object is tagged "audio", GetComponent is called on null. The static initializer
        // then throws, and the class cannot be used for the rest of the run.
        mainAudioScript = GameObject.FindGameObjectWithTag("audio").GetComponent<ItselfAudio>();
    }

    //3.对外提供一个静态的共有方法可以让外部访问到当前实例化的对象
    public static AudioManagerScript getInstance() {
        return am;
    }



    /// <summary>
    /// Captured once in the constructor and never looked up again.
    /// </summary>
    public ItselfAudio mainAudioScript;

    //设置效果音
    public void setEffect(AudioClip[] p1, AudioClip[] p2) {
        // Receives the 24 main clips and 12 extra clips that the sound pack loader reads from its
        // bundle.
        mainAudioScript.setEffect(p1, p2);
    }



    //相机拍照
    public void playCamera() {
        // Every play method uses this same check: 1 plays the sound and any other value silently
        // does nothing.
        if (Exchange.effectSound == 1)
            mainAudioScript.playCamera();
    }

    //播放背景音乐
    public void playBG(bool b) {
        // Background music skips the effect check, so effectSound has no effect on it.
        mainAudioScript.playBG(b);
    }

    //涂鸦画选择图片
    public void playPicPaint(string n) {
        if(Exchange.effectSound==1)
            mainAudioScript.playPicPaint(n);
    }

    //选择图片效果音
    public void playPicSelect() {
        if (Exchange.effectSound == 1)
            mainAudioScript.playPicSelect();
    }

    //摇动摇椅
    public void playRock() {
        if (Exchange.effectSound == 1)
            mainAudioScript.playRock();
    }

    //按钮
    public void playButton() {
        if (Exchange.effectSound == 1)
            mainAudioScript.playButton();
    }

    //蜗牛
    public void playWoNiu(int i) {
        if (Exchange.effectSound == 1)
            mainAudioScript.playWoNiu(i);
    }

    //螃蟹
    public void playPangxie()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playPangxie();
    }
    //鱼
    public void playFish()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playFish();
    }

    //涂色取色纸
    public void playSelectColorPaper()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playSelectColorPaper();
    }

    //选择按钮点击
    public void playSelectButton()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playSelectButton();
    }

    //画笔
    public void playPen()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playPen();
    }

    //取色笔
    public void playSelectColorPen()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playSelectColorPen();
    }

    //颜料纸
    public void playSelectColorPaperSelect()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playSelectColorPaperSelect();
    }

    //树
    public void playTree()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playTree();
    }

    //Bee1
    public void playBee1()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playBee1();
    }

    //Bee2
    public void playBee2()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playBee2();
    }

    //BeeDown
    public void playBeeDown()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playBeeDown();
    }

    //角色微笑
    public void playRoleSmile(int i)
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playRoleSmile(i);
    }

    //涂色选择画纸
    public void playSelectPaintPaper()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playSelectPaintPaper();
    }

    //涂色选择画笔
    public void playSelectPaintRope()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playSelectPaintRope();
    }

    //主界面
    public void playHome(int i)
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playHome(i);
    }
    //照片生成
    public void playPhoto()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playPhoto();
    }

    //橡皮移动
    public void playEraserBar(bool isPlay)
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playEraserBar(isPlay);
    }

    //手移动
    public void playHand(bool isPlay,int t)
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playHand(isPlay,t);
    }

    //触摸
    public void playTouch(int t)
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playTouch(t);
    }

    //笔移动
    public void playPenBar(bool isPlay)
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playPenBar(isPlay);
    }

    //特效
    public void playEffect(int i)
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playEffect(i);
    }

    //特效
    public void stopEffect(int i)
    {
        // Stopping has no check, so a running effect can be stopped after effects are switched
        // off.
        mainAudioScript.stopEffect(i);
    }

    //主页爆开
    public void stopHaha()
    {
        mainAudioScript.stopHaha();
    }

    public void playHaha()
    {
        if (Exchange.effectSound == 1)
            mainAudioScript.playHaha();
    }

    public void muteHaha()
    {
        // Also unconditional, like stopHaha.
        mainAudioScript.muteHaha();
    }

    public void playPaintFreePen2(bool isPlay)
    {
        // Passes isPlay on unchanged, so the ItselfAudio component decides whether to start or
        // stop the second pen sound.
        if (Exchange.effectSound == 1)
            mainAudioScript.playPaintFreePen2(isPlay);
    }
}
