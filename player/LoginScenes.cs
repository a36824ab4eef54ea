// The first scene, the StartupLoader and the LoginScreen with its rate dialog and ads loader.
using UnityEngine;

public static partial class Scenes
{
    static void BuildFirstSceneLoader()
    {
        new GameObject("FirstSceneLoader").AddComponent<FirstSceneLoader>();
    }

    static void BuildStartupLoader()
    {
        GameObject player = new GameObject("AudioPlayer");
        AudioSource music = player.AddComponent<AudioSource>();
        music.clip = Clip("music");
        music.loop = true;
        new GameObject("StartupLoader").AddComponent<GlobalStartupSettingsReader>();
    }

    static void BuildLoginScreen()
    {
        // The camera, listener and click sound are made once here and shared by the login, ads and
        // rate listeners below.
        Camera cam = MainCam();
        EventListener listener = Listener();
        ButtonClickSound bcs = ClickSound();
        exAtlas labels = Atlas("Labels");

        Sprite("Background", null, Atlas("Backgrounds"), 0).gameObject.AddComponent<BackgroundSizeController>();
        // The logo is built with no atlas; the Logos atlas and its two indexes go to
        // LogoGameTypeController instead.
        LogoGameTypeController logo = Sprite("Logo", null, null, 0).gameObject.AddComponent<LogoGameTypeController>();
        logo.LogoAtlas = Atlas("Logos");
        logo.HexagonLogoAtlasIndex = 0;
        logo.QuadrogonLogoAtlasIndex = 1;
        exSpriteFont nameText = Text("NameText", null, "Type your name here ...");
        nameText.gameObject.AddComponent<LoginScreenNameText>();

        GameObject panel = Obj("ControlPanel", null, 0, 0, 0);
        // The buttons are 0.3 apart with colliders 0.15 tall, leaving 0.15 between them: 0.5, 0.2
        // and -0.1, then the ads button at -0.4.
        Button("EnterNameBtn", panel, 0, 0.5f, 0);
        Button("PlayBtn", panel, 0, 0.2f, 0);
        Button("ExitBtn", panel, 0, -0.1f, 0);
        // RemoveAds is a parent holding its own button, so the listeners get that group as one
        // object apart from the rest of the panel.
        GameObject removeAds = Obj("RemoveAds", panel, 0, -0.4f, 0);
        Button("RemoveAddsBtn", removeAds, 0, 0, 0);
        GameObject confirm = Obj("ConfirmExit", null, 0, 0, 0);
        Button("YesExitGame", confirm, -0.5f, 0, 0);
        Button("NoExitGame", confirm, 0, 0, 0);
        Button("CancelExitGame", confirm, 0.5f, 0, 0);
        // The dialog is hidden after its three buttons exist, so they start inactive with it.
        Hidden(confirm);
        GameObject loading = Loading();

        GameObject label = Sprite("Label", null, labels, 0).gameObject;
        LoginScreenTouchListener login = label.AddComponent<LoginScreenTouchListener>();
        login.evntListener = listener;
        login.cam = cam;
        login.NameText = nameText.gameObject;
        login.RemoveAdds = removeAds;
        login.ControlPanel = panel;
        login.ConfirmExit = confirm;
        login.LoadingMessage = loading;
        login.LableIndexH = 0;
        login.LableIndexQ = 1;
        login.LablesAtlas = labels;
        login.bcs = bcs;

        // The ads camera has the same position as the main camera, at depth 1. All the ads objects
        // hang under this camera's object.
        Camera adsCam = Cam("FmcAdsCamera", 0, 0, -2, 1);
        adsCam.depth = 1;
        GameObject ads = adsCam.gameObject;
        GameObject image = Obj("EvlafenAdsImage", ads, 0, 0, 1.5f);
        // Rotating -90 about x turns the collider's thin 0.01 axis onto the camera's view axis, so
        // its 10 by 10 face fronts the camera.
        image.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        image.AddComponent<Renderer>();
        image.AddComponent<BoxCollider>().size = new Vector3(10, 0.01f, 10);
        // Scaled by 0.01, the close collider is 0.1 by 0.1 by 0.01 at z=1.4, in front of the image
        // at 1.5, so a ray through it meets it first. A RayLength of 3 reaches both.
        GameObject close = Obj("CloseAdsButton", ads, 0, 0, 1.4f);
        close.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        close.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        Hidden(image);
        Hidden(close);
        ads.AddComponent<InternetAvailability>().IpForPing = "127.0.0.1";
        ImageLoaderAdsCamera loader = ads.AddComponent<ImageLoaderAdsCamera>();
        loader.ImageContainer = image;
        loader.CloseButton = close;
        loader.ImageContainerHeightToFitScreenHeight = 0.2f;
        loader.ImageFillPercentsOE = 0.8f;
        loader.AdsUrl = "http://www.ads-host.example/";
        loader.NextSceneName = "";
        AdsLoaderTouchListener adsTouch = ads.AddComponent<AdsLoaderTouchListener>();
        adsTouch.evntListener = listener;
        adsTouch.cam = adsCam;
        adsTouch.RayLength = 3;
        adsTouch.bcs = bcs;

        GameObject rateDialog = Obj("RateDialog", null, -5000, -5000, -5000);
        // The collider edges at -0.45 to -0.15 and 0.15 to 0.45 leave 0.3 between the two buttons.
        Button("RateGameButton", rateDialog, -0.3f, 0, 0);
        Button("CancelRateGameButton", rateDialog, 0.3f, 0, 0);
        Hidden(rateDialog);
        // The rate listener has its own object with its own InternetAvailability. It uses the main
        // camera but also holds the ads camera and loader.
        GameObject rate = new GameObject("RateDialogListener");
        rate.AddComponent<InternetAvailability>().IpForPing = "127.0.0.1";
        RateDialogTouchListener rateTouch = rate.AddComponent<RateDialogTouchListener>();
        rateTouch.evntListener = listener;
        rateTouch.cam = cam;
        rateTouch.rayLength = 3;
        rateTouch.RateDialog = rateDialog;
        rateTouch.ControlPanel = panel;
        rateTouch.RemoveAds = removeAds;
        rateTouch.ConfirmDialog = confirm;
        rateTouch.LevelDimentionPlayedAfterRateDialogIsShowing_Hexagon = 4;
        rateTouch.LevelDimentionPlayedAfterRateDialogIsShowing_QSimple = 4;
        rateTouch.LevelDimentionPlayedAfterRateDialogIsShowing_QHard = 4;
        rateTouch.LevelDimentionPlayedAfterRateDialogIsShowing_Q3D = 3;
        rateTouch.FmcAdsCamera = adsCam;
        rateTouch.AdsLoader = ads;
        rateTouch.bcs = bcs;
    }
}
