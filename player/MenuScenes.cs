// The Quadrogon game mode window, the Levels screen with its plates and menu, and the About screen.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static void BuildGameMode()
    {
        Camera cam = MainCam();
        EventListener listener = Listener();
        ButtonClickSound bcs = ClickSound();

        GameObject window = Obj("GameModesWindow", null, 0, 0, 0);
        // Buttons at 0.3, 0, -0.25 and -0.5 with colliders 0.15 tall leave gaps of 0.15, 0.1 and
        // 0.1.
        Button("GoSimple", window, 0, 0.3f, 0);
        Button("GoHard", window, 0, 0, 0);
        Button("Go3D", window, 0, -0.25f, 0);
        Button("Back", window, 0, -0.5f, 0);
        GameObject loading = Loading();
        exAtlas arrows = Atlas("Arrows");

        // Both the window listener and ArrowsController sit on the camera's object.
        GameModesWindowTouchLestener modes = cam.gameObject.AddComponent<GameModesWindowTouchLestener>();
        modes.evntListener = listener;
        modes.cam = cam;
        modes.GameModesWindow = window;
        modes.LoadingMessage = loading;
        modes.bcs = bcs;
        ArrowsController blink = cam.gameObject.AddComponent<ArrowsController>();
        blink.ArrowsVertical = Sprite("ArrowsVertical", null, arrows, 0);
        blink.ArrowsHorizontal = Sprite("ArrowsHorizontal", null, arrows, 1);
        // The arrows use frames 0 and 1 of the Arrows atlas, sit at the origin with no parent, and
        // are hidden at load.
        Hidden(blink.ArrowsVertical.gameObject);
        Hidden(blink.ArrowsHorizontal.gameObject);
    }

    // The camera looks down (-y) on the plates, which the code lays in the x-z plane.
    static void BuildLevels()
    {
        // This camera is built with Cam, not MainCam, because it sits at y=1 instead of z=-2; the
        // MainCamera tag is therefore added by hand.
        Camera cam = Cam("LevelsCamera", 0, 1, 0, 1);
        cam.tag = "MainCamera";
        // Rotating 90 about x turns the camera's forward +z into -y.
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        EventListener listener = Listener();
        ButtonClickSound bcs = ClickSound();
        GameObject loading = Loading();

        // MenuButtonsController and the four items are on the camera's object, so the items move
        // with the camera.
        MenuButtonsController menu = cam.gameObject.AddComponent<MenuButtonsController>();
        menu.evntListener = listener;
        exAtlas menuAtlas = Atlas("LevelsMenu");
        // Back, Top and Info use one frame for both states; only Sound has a separate pressed
        // frame, 3.
        MenuItem("Back", cam, menuAtlas, MenuButtonPosition.LeftTop, 0, 0);
        MenuItem("Top", cam, menuAtlas, MenuButtonPosition.RightTop, 1, 1);
        MenuItem("Sound", cam, menuAtlas, MenuButtonPosition.LeftButtom, 2, 3);
        MenuItem("Info", cam, menuAtlas, MenuButtonPosition.RightButtom, 4, 4);

        // A plate is 180 wide at the centre scale 0.0056: about one unit.
        exSprite plateSprite = Sprite("LevelPlate", null, null, 0);
        // Sprite set 1 by 1; these 180s override it and match the bScale of 180 that PlateText
        // gives every text.
        plateSprite.width = 180;
        plateSprite.height = 180;
        LevelPlate plate = plateSprite.gameObject.AddComponent<LevelPlate>();
        plate.levelsPlatesAtlasH = Atlas("LevelPlatesH");
        plate.levelsPlatesAtlasQ = Atlas("LevelPlatesQ");
        // The offsets are in the same 180-wide units: x=±45 is a quarter of the plate width to
        // either side, and y=-20 and -60 are two rows below the centre.
        plate.TimeTextYourResult = PlateText("LastTime", plateSprite, -45, -20);
        plate.TimeTextBestResult = PlateText("BestTime", plateSprite, 45, -20);
        plate.ClicksTextYourResult = PlateText("LastClicks", plateSprite, -45, -60);
        plate.ClicksTextBestResult = PlateText("BestClicks", plateSprite, 45, -60);
        // The plate is made a prefab only after its four texts are children. MakePrefab walks the
        // children present at call time, so children added later would stay scene objects.
        Engine.MakePrefab(plateSprite.gameObject);

        GameObject container = Obj("LevelsPlatesContainer", null, 0, 0, 0);
        GameObject centre = Obj("CenterPlateCollider", container, 0, 0, 0);
        // The collider is 1 by 1, the size of one plate at centre scale.
        centre.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.05f);
        ELTouchControl plates = container.AddComponent<ELTouchControl>();
        plates.evntListener = listener;
        plates.cam = cam;
        plates.LevelPlate = plateSprite.gameObject;
        plates.centerPlatePrefabCollider = centre;
        plates.LevelsPlatesContainer = container;
        plates.Menu = cam.gameObject;
        plates.LoadingMessage = loading;
        plates.ResourceXmlFileNameH = "LevelsHexagon";
        plates.ResourceXmlFileNameQ = "LevelsQuadrogon";

        // Both plate components share the container; LevelsSceneTouchListener gets ELTouchControl
        // and the menu controller by reference.
        LevelsSceneTouchListener touch = container.AddComponent<LevelsSceneTouchListener>();
        touch.elTouchControl = plates;
        touch.mbc = menu;
        touch.LevelsPlatesContainer = container;
        touch.Menu = cam.gameObject;
        touch.LoadingMessage = loading;
        touch.bcs = bcs;

        Program.ShowExtras.Add(() =>
        {
            // Plates are listed by initLevelsPlatesListIndex, not list order: indices 2, 0, 1
            // holding dimentions 5, 3, 4 print "plates 3 4 5".
            var shown = plates.LevelsPlates.Select(p => p.GetComponent<LevelPlate>()).OrderBy(p => p.initLevelsPlatesListIndex);
            Console.WriteLine("plates " + string.Join(" ", shown.Select(p => p.dimention)));
            Console.WriteLine("centre plate " + plates.CenterLevelPlate.GetComponent<LevelPlate>().dimention);
        });
    }

    static void BuildAbout()
    {
        Camera cam = MainCam();
        EventListener listener = Listener();
        ButtonClickSound bcs = ClickSound();

        GameObject window = Obj("AboutWindow", null, 0, 0, 0);
        Button("Back", window, 0, -0.5f, 0);
        GameObject loading = Loading();

        AboutWindowTouchListener about = cam.gameObject.AddComponent<AboutWindowTouchListener>();
        about.evntListener = listener;
        about.cam = cam;
        about.AboutWindow = window;
        about.LoadingMessage = loading;
        about.bcs = bcs;
    }

    // A menu item of the Levels camera, placed by GameMenuItem.Start in a corner of the screen.
    static void MenuItem(string name, Camera cam, exAtlas atlas, MenuButtonPosition position, int normal, int pressed)
    {
        GameMenuItem item = MenuButton(name, name, cam.gameObject, atlas, normal, pressed, 0.3f);
        // Parented to the camera with identity local rotation, the item takes on the camera's 90°
        // rotation and so faces it.
        item.transform.localRotation = Quaternion.identity;
        item.position = position;
        item.Y = 0.5f;
    }

    // A result text on a plate, moved and scaled with the plate's scale by LevelPlateTextPoser.
    static exSpriteFont PlateText(string name, exSprite plate, float bX, float bY)
    {
        exSpriteFont text = Text(name, plate.gameObject, "");
        // The text sits 0.01 along the plate's local -z, off the plate's own plane.
        text.transform.localPosition = new Vector3(0, 0, -0.01f);
        LevelPlateTextPoser poser = text.gameObject.AddComponent<LevelPlateTextPoser>();
        poser.parentLevelPlate = plate;
        poser.bX = bX;
        poser.bY = bY;
        poser.bScale = 180;
        return text;
    }
}
