// The Game scene: the board, its in-game menu, the dialogs and the three cameras.
using System;
using UnityEngine;

public static partial class Scenes
{
    static void BuildGame()
    {
        // The board camera stays orthographic here; the returned Game is not kept, because the
        // ShowBoard action added at the end already holds it.
        GameScene(false);
    }

    // Shared with Game3D: a 3D caller gets a perspective game camera and adds fEmpty3D and cubeSide itself.
    // Cameras look along +z: the board at the origin, the menu at y=100, the dialogs are shown at z=-5001.
    static Game GameScene(bool threeD)
    {
        // The background camera sits at z=-5005, 4 units behind the dialogs' z=-5001, so they fall
        // inside its view along +z.
        Camera background = Cam("BackgroundCamera", 0, 0, -5005, 1);
        Camera gameCamera = Cam("GameCamera", 0, 0, -2, 1);
        gameCamera.orthographic = !threeD;
        // A camera with a higher depth draws later in Unity. The game camera at 1 draws over the
        // background, and the menu camera at 2 draws over both, so the menu stays on top of the
        // board.
        gameCamera.depth = 1;
        gameCamera.gameObject.AddComponent<AudioSource>();
        Camera menuCamera = Cam("MenuCamera", 0, 100, -2, 1);
        menuCamera.depth = 2;

        GameObject container = Obj("Container", null, 0, 0, 0);
        TouchControl touch = container.AddComponent<TouchControl>();
        touch.gameCamera = gameCamera;
        touch.menuCamera = menuCamera;
        touch.backgroundCamera = background;
        touch.bcs = ClickSound();

        // Built before Game so that their Start runs first and Game's InitGameMenu places them.
        exAtlas menuAtlas = Atlas("GameMenu");
        GameObject menu = Obj("MenuContainer", null, 0, 100, 0);
        exSprite sound = GameMenuSprite("SoundMenu", "sound", menu, menuAtlas, 0, 1, menuCamera);
        exSprite magnet = GameMenuSprite("MagnetMenu", "magnet", menu, menuAtlas, 2, 3, menuCamera);
        // Back and Time give the same atlas index for both frames (4 and 5), while Sound and
        // Magnet have distinct pressed frames, 1 and 3.
        exSprite back = GameMenuSprite("BackMenu", "back", menu, menuAtlas, 4, 4, menuCamera);
        exSprite time = GameMenuSprite("TimeMenu", "time", menu, menuAtlas, 5, 5, menuCamera);

        GameObject exit = Obj("ConfirmExitDialog", null, -5000, -5000, -5000);
        // The buttons sit at local y=-0.3 and the given x. With colliders 0.3 wide, x=-0.4 and
        // x=0.4 span -0.55 to -0.25 and 0.25 to 0.55, which leaves 0.5 between them.
        DialogButton("YesExitFromGameButton", exit, -0.4f);
        DialogButton("ReturnToGameButton", exit, 0.4f);
        GameObject unfinished = Obj("PlayNotFinishedGameDialog", null, -5000, -5000, -5000);
        DialogButton("YesPlayNotFinishedGameButton", unfinished, -0.4f);
        DialogButton("NoPlayNotFinishedGameButton", unfinished, 0.4f);
        GameObject result = Obj("ResultDialog", null, -5000, -5000, -200);
        DialogButton("NextLevelToPlayButton", result, -0.5f);
        DialogButton("ReplayGameButton", result, 0);
        DialogButton("ReturnToLevelsButton", result, 0.5f);
        GameObject paused = Obj("PausedMessageContainer", null, -5000, -5000, -5000);
        Text("PausedMessage", paused, "Paused. Touch the screen to go on");

        Game game = new GameObject("Game").AddComponent<Game>();
        game.atlasHex = Atlas("Hex");
        game.atlasQuadro = Atlas("Quadro");
        game.fEmptyHex = Tile("fEmptyHex", 0.75f);
        game.fEmpty = Tile("fEmpty", 0.9f);
        game.SoundMenu = sound;
        game.MagnetMenu = magnet;
        game.BackMenu = back;
        game.TimeMenu = time;
        game.TimeDisplay = Text("TimeDisplay", time.gameObject, "00:00:00");
        game.ClicksCountDisplay = Text("ClicksCountDisplay", time.gameObject, "0");
        game.TimeTextYourResult = Text("TimeTextYourResult", result, "");
        game.TimeTextBestResult = Text("TimeTextBestResult", result, "");
        game.ClicksTextYourResult = Text("ClicksTextYourResult", result, "");
        game.ClicksTextBestResult = Text("ClicksTextBestResult", result, "");
        // Each dialog is hidden only after its buttons and texts exist under it, so deactivating
        // it recursively reaches them too. While inactive they get no Awake from LoadScene and no
        // Start or Update from Frame.
        game.ConfirmExitDialog = Hidden(exit);
        game.PlayNotFinishedGameDialog = Hidden(unfinished);
        game.ResultDialog = Hidden(result);
        game.PausedMessageContainer = Hidden(paused);
        game.MenuContainer = menu;
        game.LoadingMessage = Loading();
        game.ClickSound = Clip("click");
        game.ProperConnectionSound = Clip("joined");
        game.SuccessEndedLevelSound = Clip("win");
        game.Mess = Clip("mess");
        game.Container = container;
        game.GameCamera = gameCamera;
        game.MenuCamera = menuCamera;
        game.ReklamaFirstShowDelayTime = 5;
        // Register's wrapper clears this list before each build, so the action refers to the Game
        // of the current load.
        Program.ShowExtras.Add(() => ShowBoard(game));
        return game;
    }

    static exSprite GameMenuSprite(string name, string itemName, GameObject parent, exAtlas atlas, int normal, int pressed, Camera cam)
    {
        GameMenuItem item = MenuButton(name, itemName, parent, atlas, normal, pressed, 0.5f);
        item.tag = "Menu";
        item.mc = cam;
        return item.GetComponent<exSprite>();
    }

    static void DialogButton(string name, GameObject dialog, float x)
    {
        Button(name, dialog, x, -0.3f, 0).tag = "Background";
    }

    // A tile prefab: a GFigure with its sprite and a box collider a little smaller than the tile.
    static GameObject Tile(string name, float size)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<exSprite>();
        // The collider is 0.1 deep along z, the axis the game camera looks along. The hex tile
        // uses 0.75 and the square ones 0.9.
        go.AddComponent<BoxCollider>().size = new Vector3(size, size, 0.1f);
        go.AddComponent<GFigure>();
        // As a prefab the tile is skipped by SceneObjects and AwakeObject, so it is never awoken,
        // started or updated itself.
        Engine.MakePrefab(go);
        return go;
    }

    static void ShowBoard(Game game)
    {
        if (!game.GameCamera.gameObject.active)
        {
            Console.WriteLine("board hidden");
        }
        Transform board = game.Container.transform;
        Console.WriteLine("camera size " + game.GameCamera.orthographicSize.ToString("0.##"));
        // Unity reports euler angles from 0 to 360. A z of 359.6 rounds to 360 and % 360 turns it
        // into 0, the same as a z of 0.2.
        Console.WriteLine("board at " + board.localPosition.x.ToString("0.##") + " " + board.localPosition.y.ToString("0.##") + " angle " + Mathf.RoundToInt(board.localEulerAngles.z) % 360);
        foreach (GFigure f in GFigure.Figures)
        {
            // A tile prints joined when its sprite's atlas index equals its C value: index 3 with
            // C 3 prints joined, and index 2 with C 3 prints apart.
            Console.WriteLine("tile " + f.Index + " code " + f.GetCode() + (f.GetComponent<exSprite>().index == f.C ? " joined" : " apart"));
        }
    }
}
