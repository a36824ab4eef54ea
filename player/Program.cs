// The example player: plays Unity's part for the game's scripts. It builds each scene the code loads,
// runs the frames in real time and reads commands from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Extra frames that each input command runs after its touches or key, so that what the input
    /// set off has happened before the next command is read or `show` prints.
    /// </summary>
    const int SettleFrames = 5;

    // Extra lines of `show` that a scene adds (the board, the plates).
    public static readonly List<Action> ShowExtras = new List<Action>();

    public static int Main(string[] args)
    {
        // Invariant culture makes float.TryParse in `tap` and every ToString("0.##") output use a
        // dot as the decimal point, whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // An optional first argument names a GameType member, matched without regard to case; a
        // name that is not a member makes Enum.Parse throw before any scene loads.
        if (args.Length > 0)
        {
            Global.type = (GameType)Enum.Parse(typeof(GameType), args[0], true);
        }
        Scenes.Register();
        // Registration comes before the first LoadScene, and Engine.Run(0.3f) advances the loaded
        // scene before the first command is read.
        Engine.LoadScene("FirstSceneLoader");
        Engine.Run(0.3f);
        string line;
        // QuitRequested is checked before each read, so a command that quits ends the loop without
        // waiting for more input; end of input also ends it.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length > 0)
            {
                Execute(line);
            }
        }
        return 0;
    }

    /// <summary>
    /// The first word picks the command, and rest is the text after it, trimmed, so "type hello
    /// world" types "hello world". Main passes only non-empty trimmed lines, so words[0] exists.
    /// Commands that take numbers read their words by position, and a missing word throws.
    /// </summary>
    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "tap":
                // Exactly two numbers tap that screen point; any other argument is taken as an
                // object name, so "tap 120 40" taps a point while "tap Play" taps the active
                // object named Play.
                if (words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
                {
                    Tap(new Vector2(x, y));
                }
                else
                {
                    TapObject(Active(rest));
                }
                break;
            case "swipe":
                Swipe(new Vector2(F(words[1]), F(words[2])), new Vector2(F(words[3]), F(words[4])));
                break;
            case "pinch":
                Pinch(F(words[1]));
                break;
            case "figure":
                int index = int.Parse(words[1]);
                // Figures are found by their Index rather than by name, and are tapped only
                // through the game camera, so a figure covered by another object prints "nothing
                // to tap".
                GFigure figure = GFigure.Figures.FirstOrDefault(f => f.Index == index);
                TapObject(figure == null ? null : figure.gameObject, GFigure.game.GameCamera);
                break;
            case "type":
                TouchScreenKeyboard.Type(rest);
                Settle();
                break;
            case "key":
                // Any word other than menu presses Escape.
                Input.PressKey(words[1] == "menu" ? KeyCode.Menu : KeyCode.Escape);
                Settle();
                break;
            case "pause":
            case "resume":
                // Both commands share this branch; the flag is true only for pause.
                Engine.Pause(words[0] == "pause");
                Settle();
                break;
            case "wait":
                Engine.Run(F(words[1]));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// Uses the invariant culture explicitly, and throws on text that is not a number.
    /// </summary>
    static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static void Settle()
    {
        for (int i = 0; i < SettleFrames; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Only objects with a collider count, since only those can be hit by the raycast in
    /// ScreenPointOf; of several matches, the first in scene order is used.
    /// </summary>
    static GameObject Active(string name)
    {
        return Engine.SceneObjects().FirstOrDefault(go => go.active && go.name == name && go.GetComponent<Collider>() != null);
    }

    static IEnumerable<Camera> Cameras()
    {
        // Highest depth first, so ScreenPointOf tries the camera drawn on top before the ones
        // under it.
        return Engine.SceneObjects().Where(go => go.active).Select(go => go.GetComponent<Camera>()).Where(c => c != null).OrderByDescending(c => c.depth);
    }

    // The screen point where the camera that sees the object shows its collider's centre.
    public static Vector2? ScreenPointOf(GameObject go, Camera only)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        // An object without a BoxCollider is aimed at through its own origin.
        Vector3 centre = go.transform.TransformPoint(box == null ? Vector3.zero : box.center);
        Vector2? seen = null;
        foreach (Camera cam in only != null ? new[] { only } : Cameras())
        {
            Vector3 p = cam.WorldToScreenPoint(centre);
            // A point behind this camera (z not positive) or off the screen is skipped for this
            // camera.
            if (p.z <= 0 || p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height)
            {
                continue;
            }
            // A first hit on the object itself means nothing covers it from this camera, so that
            // point is returned at once. For example, a tile on a cube face turned away is hit
            // first by the front face and fails here.
            if (Physics.Raycast(cam.ScreenPointToRay(p), out RaycastHit hit, float.MaxValue) && hit.collider.gameObject == go)
            {
                return new Vector2(p.x, p.y);
            }
            // The first on-screen but covered point is kept as a fallback. It is returned only
            // when no camera was forced, so with a given camera a covered object gives null.
            seen = seen ?? new Vector2(p.x, p.y);
        }
        return only != null ? null : seen;
    }

    // A tile is tapped only where the game camera's ray meets it first (on the cube, a face turned away is not).
    static void TapObject(GameObject go, Camera only = null)
    {
        Vector2? p = go == null ? null : ScreenPointOf(go, only);
        if (p == null)
        {
            Console.WriteLine("nothing to tap");
            return;
        }
        Tap(p.Value);
    }

    static Touch Finger(int id, Vector2 position, TouchPhase phase)
    {
        return new Touch { fingerId = id, position = position, phase = phase };
    }

    static void Tap(Vector2 p)
    {
        // Began and Ended go on separate frames, because Input drops touches at the end of each
        // frame; scripts therefore see each phase once.
        Input.SetTouches(Finger(0, p, TouchPhase.Began));
        Engine.Frame();
        Input.SetTouches(Finger(0, p, TouchPhase.Ended));
        Engine.Frame();
        Settle();
    }

    static void Swipe(Vector2 from, Vector2 to)
    {
        const int steps = 10;
        Input.SetTouches(Finger(0, from, TouchPhase.Began));
        Engine.Frame();
        for (int i = 1; i <= steps; i++)
        {
            // There are ten evenly spaced Moved steps, the last at the end point: from (0,0) to
            // (100,0), step 3 is at (30,0) and step 10 is at (100,0).
            Input.SetTouches(Finger(0, from + (to - from) * ((float)i / steps), TouchPhase.Moved));
            Engine.Frame();
        }
        Input.SetTouches(Finger(0, to, TouchPhase.Ended));
        Engine.Frame();
        Settle();
    }

    static void Pinch(float factor)
    {
        const int steps = 10;
        // Two fingers start 100 pixels apart, level about the screen centre, and their distance
        // changes linearly to factor times that.
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector2 half = new Vector2(50f, 0f);
        Input.SetTouches(Finger(0, centre - half, TouchPhase.Began), Finger(1, centre + half, TouchPhase.Began));
        Engine.Frame();
        Vector2 spread = half;
        for (int i = 1; i <= steps; i++)
        {
            // With factor 2, step 5 gives a half of 50 × 1.5 = 75, so the fingers are 150 apart;
            // step 10 puts them 200 apart. A factor below 1 brings them together.
            spread = half * (1f + (factor - 1f) * i / steps);
            Input.SetTouches(Finger(0, centre - spread, TouchPhase.Moved), Finger(1, centre + spread, TouchPhase.Moved));
            Engine.Frame();
        }
        // The fingers lift where the last step left them.
        Input.SetTouches(Finger(0, centre - spread, TouchPhase.Ended), Finger(1, centre + spread, TouchPhase.Ended));
        Engine.Frame();
        Settle();
    }

    /// <summary>
    /// Prints the scene name, then up to five kinds of line for each active object, then each line
    /// that a scene added through ShowExtras. Figures are left out of the object and sprite lines.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("screen " + Engine.SceneName);
        foreach (GameObject go in Engine.SceneObjects().Where(o => o.active))
        {
            if (go.GetComponent<Collider>() != null && go.GetComponent<GFigure>() == null)
            {
                Console.WriteLine("object " + go.name);
            }
            exSprite sprite = go.GetComponent<exSprite>();
            if (sprite != null && sprite.atlas != null && go.GetComponent<GFigure>() == null)
            {
                Console.WriteLine("sprite " + go.name + ": " + sprite.atlas.name + " " + sprite.index);
            }
            exSpriteFont font = go.GetComponent<exSpriteFont>();
            if (font != null && !string.IsNullOrEmpty(font.text))
            {
                Console.WriteLine("text " + go.name + ": " + font.text);
            }
            GameMenuItem item = go.GetComponent<GameMenuItem>();
            if (item != null && item.IsPressed())
            {
                Console.WriteLine("pressed " + item.Name);
            }
            AudioSource audio = go.GetComponent<AudioSource>();
            if (audio != null && audio.isPlaying)
            {
                Console.WriteLine("audio " + go.name + (audio.clip == null ? "" : " " + audio.clip.name) + " volume " + audio.volume.ToString("0.##"));
            }
        }
        foreach (Action extra in ShowExtras)
        {
            extra();
        }
    }
}
