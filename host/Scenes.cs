// The scene builders: each makes only the objects, names, tags, colliders, components and Inspector
// fields that the scripts look up. This file: the first scene, home, and the dialogs.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The tag of AndroidUnityInteraction.go: the game XORs its packs with it.
        /// </summary>
        public const string KeyTag = "colouringPackKey";

        /// <summary>
        /// Maps each of the eight scene names to its builder through Player.RegisterScene.
        /// </summary>
        public static void Register()
        {
            Player.RegisterScene("start", First);
            Player.RegisterScene("home", Home);
            Player.RegisterScene("selectColor", SelectColor);
            Player.RegisterScene("colorGame", ColorGame);
            Player.RegisterScene("paintGameFree", PaintGameFree);
            Player.RegisterScene("paintGameLine", PaintGameLine);
            Player.RegisterScene("selectPaintMap", SelectPaintMap);
            Player.RegisterScene("inventory", Inventory);
        }

        /// <summary>
        /// Builds the objects the scripts find by tag: the Android bridge with its key child, the
        /// audio object, the locker and masker overlays, then the key monitor and the preloader.
        /// </summary>
        private static void First()
        {
            MainCamera();
            GameObject android = Obj("AndroidAndUnity", null);
            android.tag = "Android";
            // The key is a child of the bridge and carries KeyTag as its tag; aui.go is set to
            // this child.
            GameObject key = Obj("key", android);
            key.tag = KeyTag;
            AndroidUnityInteraction aui = android.AddComponent<AndroidUnityInteraction>();
            aui.go = key;
            aui.isSDK = true;

            GameObject audio = Obj("audio", null);
            audio.tag = "audio";
            audio.AddComponent<ItselfAudio>();
            audio.AddComponent<Itself>();

            GameObject locker = Obj("locker", null);
            locker.tag = "locker";
            // The locker gets a 30 x 20 tap area at LockerZ that is switched off at once, so it
            // catches no taps until something enables it.
            Area(locker, 30f, 20f, LockerZ).enabled = false;
            locker.AddComponent<ItselfMask>();

            GameObject masker = Obj("masker", null);
            masker.tag = "masker";
            // The masker's MeshRenderer is added but disabled, so it draws nothing at first.
            masker.AddComponent<MeshRenderer>().enabled = false;
            masker.AddComponent<ItselfMask>();

            Obj("keyMonitor", null).AddComponent<ItselfKeyMonitor>();
            Obj("preLoad", null).AddComponent<PreLoad>();
        }

        /// <summary>
        /// Builds one panel whose PanelHomeNew gets a fresh exit prefab and a fresh loading prefab;
        /// every button names that panel as the object its message goes to.
        /// </summary>
        private static void Home()
        {
            MainCamera();
            GameObject panel = Obj("panel_home", null);
            PanelHomeNew home = panel.AddComponent<PanelHomeNew>();
            home.panelExitInstantiate = ExitPrefab();
            home.panelLoadingInstantiate = LoadingPrefab();
            // The three numbered buttons sit 3 units apart on y 0 and are not stored; the other
            // buttons are kept in PanelHomeNew fields.
            Button("button1", panel, -3f, 0f, panel, "onButton1");
            Button("button2", panel, 0f, 0f, panel, "onButton2");
            Button("button3", panel, 3f, 0f, panel, "onButton3");
            home.buttonBG = Button("buttonBG", panel, -5.5f, -3f, panel, "onButtonBg");
            Sprite2d(home.buttonBG, "ck_button_music");
            home.buttonEffect = Button("buttonEffect", panel, -4.5f, -3f, panel, "onButtonEffect");
            Sprite2d(home.buttonEffect, "ck_button_effect");
            // Corner buttons sit at x ±5.5, y ±3; buttonIcon shares the bottom row with buttonBG
            // and buttonEffect.
            home.buttonParent = Button("buttonParent", panel, -5.5f, 3f, panel, "showParentsCenter");
            home.buttonOma = Button("buttonOma", panel, 5.5f, 3f, panel, "showGameCenter");
            home.buttonApps = Button("buttonApps", panel, 5.5f, -3f, panel, "showGameRecommend");
            home.buttonIcon = Button("buttonIcon", panel, -3.5f, -3f, panel, "showIconAD");
            // buttonIcon gets a child named "sprite" with an empty SpriteRenderer; no sprite is
            // set here.
            Obj("sprite", home.buttonIcon).AddComponent<SpriteRenderer>();
        }

        private static void SelectPaintMap()
        {
            // Only a camera: this builder adds nothing that the scripts look up.
            MainCamera();
        }

        /// <summary>
        /// The exit, back and rest dialog (PanelExit).
        /// </summary>
        public static GameObject ExitPrefab()
        {
            // Builds the dialog as a scene object, fills PanelExit's fields, then passes it to
            // Player.MakePrefab, whose result the caller stores.
            GameObject root = Obj("PanelExit", null);
            PanelExit exit = root.AddComponent<PanelExit>();
            Mask(root);
            exit.bg = Obj("bg", root);
            Sprite2d(exit.bg, "exit_tuichu");
            // The buttons sit at DialogZ - 1f, one unit below the dialog depth.
            exit.buttonClose = Button("buttonClose", root, -1.5f, -2f, root, "onButtonClose", DialogZ - 1f);
            exit.buttonQuit = Button("buttonQuit", root, 1.5f, -2f, root, "onButtonQuit", DialogZ - 1f);
            exit.cover = Button("cover", root, 0f, 0.5f, root, "onButtonScene", DialogZ - 1f);
            Sprite2d(exit.cover, "01");
            exit.image = NativeImage(root, "onButtonImage");
            // pLeft and pTop mark opposite corners of a 5.6 x 3.15 box centred on the dialog.
            exit.pLeft = Obj("pLeft", root, -2.8f, -1.575f, 0f);
            exit.pTop = Obj("pTop", root, 2.8f, 1.575f, 0f);
            exit.ad = Badge(root);
            return Player.MakePrefab(root);
        }

        /// <summary>
        /// The loading dialog (PanelLoading), which closes itself after 3 s.
        /// </summary>
        public static GameObject LoadingPrefab()
        {
            GameObject root = Obj("PanelLoading", null);
            PanelLoading loading = root.AddComponent<PanelLoading>();
            Mask(root);
            // These corners span 7.35 x 4.13, wider than the exit dialog's 5.6 x 3.15.
            loading.pLeft = Obj("pLeft", root, -3.675f, -2.065f, 0f);
            loading.pTop = Obj("pTop", root, 3.675f, 2.065f, 0f);
            loading.image = NativeImage(root, "onButtonImage");
            loading.ad = Badge(root);
            loading.ad_kuang = Obj("ad_kuang", root);
            // ad_kuang is an empty child that is inactive from the start.
            loading.ad_kuang.SetActive(false);
            return Player.MakePrefab(root);
        }

        /// <summary>
        /// The menu ("fanhui") or promotion ("push") panel of the colouring screen (PanelPush).
        /// </summary>
        public static GameObject PushPrefab()
        {
            // Same layout as ExitPrefab, but without the image, corners or badge; bg starts as
            // "push_fanhui", the sprite matching PanelPush's default type, and initDelegate
            // replaces it with "push_" plus the type passed in.
            GameObject root = Obj("PanelPush", null);
            PanelPush push = root.AddComponent<PanelPush>();
            Mask(root);
            push.bg = Obj("bg", root);
            Sprite2d(push.bg, "push_fanhui");
            push.buttonClose = Button("buttonClose", root, -1.5f, -2f, root, "onButtonClose", DialogZ - 1f);
            push.buttonQuit = Button("buttonQuit", root, 1.5f, -2f, root, "onButtonQuit", DialogZ - 1f);
            push.cover = Button("cover", root, 0f, 0.5f, root, "onButtonScene", DialogZ - 1f);
            Sprite2d(push.cover, "01");
            return Player.MakePrefab(root);
        }

        private static GameObject NativeImage(GameObject root, string message)
        {
            // A tap target at the dialog centre, at DialogZ - 1f, that sends message to root; it
            // gets an empty SpriteRenderer and stays inactive until a script turns it on.
            GameObject image = Button("image", root, 0f, 0f, root, message, DialogZ - 1f);
            image.AddComponent<SpriteRenderer>();
            image.SetActive(false);
            return image;
        }

        private static GameObject Badge(GameObject root)
        {
            // A 40 x 20 plain white picture that stays inactive until it is shown.
            GameObject ad = Obj("ad", root);
            Picture(ad, Plain(40, 20, Color.white));
            ad.SetActive(false);
            return ad;
        }
    }
}
