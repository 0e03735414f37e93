// Small helpers the scene builders use to make objects, colliders, sprites, buttons and prefabs.
using System;
using UnityEngine;

namespace Host
{
    public static class Build
    {
        // Depths (world z; the camera looks along +z from -20): the locker in front of all, then
        // dialogs, the panels' own tap areas, their buttons, and the canvas at 0.
        public const float LockerZ = -19f;
        public const float DialogZ = -14f;
        public const float PanelZ = -8f;
        public const float ButtonZ = -5f;

        public static GameObject Obj(string name, GameObject parent, float x, float y, float z)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent.transform;
            }
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        public static GameObject Obj(string name, GameObject parent)
        {
            return Obj(name, parent, 0f, 0f, 0f);
        }

        public static BoxCollider Box(GameObject go, float width, float height)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(width, height, 0f);
            return box;
        }

        /// <summary>
        /// A tap area whose collider sits at the given world depth, whatever the object's own z.
        /// </summary>
        public static BoxCollider Area(GameObject go, float width, float height, float worldZ)
        {
            BoxCollider box = Box(go, width, height);
            box.center = new Vector3(0f, 0f, worldZ - go.transform.position.z);
            return box;
        }

        public static tk2dSprite Sprite2d(GameObject go, string spriteName)
        {
            tk2dSprite s = go.AddComponent<tk2dSprite>();
            s.SetSprite(spriteName);
            return s;
        }

        /// <summary>
        /// A tk2d button on its own object: a tap on it sends message to target.
        /// </summary>
        public static GameObject Button(string name, GameObject parent, float x, float y, GameObject target, string message)
        {
            return Button(name, parent, x, y, target, message, ButtonZ);
        }

        public static GameObject Button(string name, GameObject parent, float x, float y, GameObject target, string message, float worldZ)
        {
            GameObject go = Obj(name, parent, x, y, 0f);
            Area(go, 0.8f, 0.8f, worldZ);
            tk2dButton b = go.AddComponent<tk2dButton>();
            b.targetObject = target;
            b.messageName = message;
            return go;
        }

        public static tk2dSpriteAnimator Animator(GameObject go, bool loop, params string[] clips)
        {
            tk2dSpriteAnimator a = go.AddComponent<tk2dSpriteAnimator>();
            a.clips = Array.ConvertAll(clips, c => new tk2dSpriteAnimationClip(c, 30, 30f, loop));
            return a;
        }

        public static Texture2D Plain(int width, int height, Color color)
        {
            Texture2D t = new Texture2D(width, height);
            Color[] pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = color;
            }
            t.SetPixels(0, 0, width, height, pixels);
            return t;
        }

        public static SpriteRenderer Picture(GameObject go, Texture2D texture)
        {
            SpriteRenderer r = go.AddComponent<SpriteRenderer>();
            r.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            return r;
        }

        public static GameObject MainCamera()
        {
            GameObject cam = Obj("Main Camera", null, 0f, 0f, -20f);
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            return cam;
        }

        /// <summary>
        /// A full-screen collider that keeps taps from reaching what is behind a dialog.
        /// </summary>
        public static void Mask(GameObject dialog)
        {
            GameObject mask = Obj("mask", dialog);
            Area(mask, 30f, 20f, DialogZ);
        }
    }
}
