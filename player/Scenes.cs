// The scenes that the game's code loads by name, built here as Unity's editor would have saved them.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    // Every method named BuildNAME builds the scene NAME.
    public static void Register()
    {
        // Static without Instance finds only static methods, private ones included, so every
        // private Build method counts; Register itself fails the prefix test.
        foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
        {
            if (m.Name.StartsWith("Build"))
            {
                MethodInfo build = m;
                // The key drops the five letters of Build: BuildGame3D becomes Game3D and
                // BuildLoginScreen becomes LoginScreen.
                Engine.Scenes[m.Name.Substring(5)] = () =>
                {
                    // Actions left by the previous scene's build are dropped before the new build
                    // adds its own.
                    Program.ShowExtras.Clear();
                    // Invoke passes no arguments, so a method starting with Build must take none.
                    build.Invoke(null, null);
                };
            }
        }
        // This replaces Engine's default message. LoadScene calls it for any name missing from
        // Engine.Scenes, and Top gets its own wording.
        Engine.UnknownScene = name => Console.WriteLine(name == "Top" ? "scene Top is not part of this code" : "scene " + name + " is not built");
    }

    static GameObject Obj(string name, GameObject parent, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // The parent is set before localPosition, so x, y and z are relative to the parent;
            // with no parent they are world coordinates.
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    // A button: an object with a box collider facing a camera that looks along +z.
    static GameObject Button(string name, GameObject parent, float x, float y, float z)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.15f, 0.05f);
        return go;
    }

    static Camera Cam(string name, float x, float y, float z, float size)
    {
        Camera cam = Obj(name, null, x, y, z).AddComponent<Camera>();
        // orthographicSize is half the view height, so a size of 1 on the 800 by 480 screen shows
        // 2 units high and about 3.33 wide.
        cam.orthographicSize = size;
        return cam;
    }

    // The camera of the menu screens: tagged, so that Camera.main finds it.
    static Camera MainCam()
    {
        Camera cam = Cam("MainCamera", 0, 0, -2, 1);
        cam.tag = "MainCamera";
        return cam;
    }

    static GameObject Loading()
    {
        return Hidden(Text("LoadingMessage", null, "Loading ...").gameObject);
    }

    static exSpriteFont Text(string name, GameObject parent, string text)
    {
        exSpriteFont font = Obj(name, parent, 0, 0, 0).AddComponent<exSpriteFont>();
        font.text = text;
        return font;
    }

    static exSprite Sprite(string name, GameObject parent, exAtlas atlas, int index)
    {
        exSprite sprite = Obj(name, parent, 0, 0, 0).AddComponent<exSprite>();
        // Width and height start as a 1 by 1 default that MenuButton and BuildLevels overwrite
        // afterwards. A null atlas is passed straight to SetSprite for the Logo and LevelPlate
        // sprites.
        sprite.width = 1f;
        sprite.height = 1f;
        sprite.SetSprite(atlas, index);
        return sprite;
    }

    // A menu button: a sprite with a box collider and a GameMenuItem that knows its two frames.
    static GameMenuItem MenuButton(string name, string itemName, GameObject parent, exAtlas atlas, int normal, int pressed, float size)
    {
        exSprite sprite = Sprite(name, parent, atlas, normal);
        sprite.width = size;
        sprite.height = size;
        // The collider matches the drawn square, so the touch area is 0.5 for game menu items and
        // 0.3 for Levels items.
        sprite.gameObject.AddComponent<BoxCollider>().size = new Vector3(size, size, 0.05f);
        GameMenuItem item = sprite.gameObject.AddComponent<GameMenuItem>();
        item.Name = itemName;
        item.atlas = atlas;
        item.normalAtlasIndex = normal;
        item.pressedAtlasIndex = pressed;
        return item;
    }

    static exAtlas Atlas(string name)
    {
        return new exAtlas { name = name };
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static EventListener Listener()
    {
        // Each call makes a new EventListener; a scene calls this once and hands that listener to
        // all its touch listeners.
        return new GameObject("EventListener").AddComponent<EventListener>();
    }

    static ButtonClickSound ClickSound()
    {
        GameObject go = new GameObject("ClickSound");
        go.AddComponent<AudioSource>().clip = Clip("click");
        return go.AddComponent<ButtonClickSound>();
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActiveRecursively(false);
        return go;
    }
}
