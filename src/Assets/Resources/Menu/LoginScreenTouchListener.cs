/*
 * Drives the start menu. On wake it picks the title label frame for the current game type and
 * shifts the label left when it is wider than the camera view. It also shows or hides the
 * remove-ads button from the global ad flags. Taps come from EventListener's one-touch-ended
 * event. Each tap is raycast through the camera and dispatched by the hit object's name to play,
 * exit confirmation, name entry or page-opening actions. Name entry and the ad-flag watch run as
 * coroutines, so they finish on later frames than the tap or wake that started them.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class LoginScreenTouchListener : MonoBehaviour
{
    public EventListener evntListener;
    public Camera cam;
    public GameObject NameText;
    public GameObject RemoveAdds;
    public GameObject ControlPanel;
    public GameObject ConfirmExit;
    public GameObject LoadingMessage;
    /// <summary>
    /// Atlas frame indices used by Awake: LableIndexQ for Quadrogon, LableIndexH for any other game
    /// type.
    /// </summary>
    public int LableIndexH;
    public int LableIndexQ;
    public exAtlas LablesAtlas;
    /// <summary>
    /// Replaced in Awake by the exSprite on this same GameObject, so any inspector assignment is
    /// overwritten.
    /// </summary>
    public exSprite sprite;

    public ButtonClickSound bcs;

    private exSpriteFont espNameText;

    /// <summary>
    /// Reused by every tap rather than created per call; only the latest tap's ray and hit are
    /// held.
    /// </summary>
    private Ray ray;
    private RaycastHit hit;

    void Awake()
    {
        espNameText = NameText.GetComponent<exSpriteFont>();

        // The handler is subscribed on wake and nothing in this class removes it.
        evntListener.OnScreenOneTouch_Ended += new EventListener.OneTouchHandler(OnScreenOneTouch_Ended);

        sprite = base.gameObject.GetComponent<exSprite>();

        if (Global.type == GameType.Quadrogon)
        {
            sprite.SetSprite(LablesAtlas, LableIndexQ);
        }
        else
        {
            sprite.SetSprite(LablesAtlas, LableIndexH);
        }

        ControlElementsX();

        // When ads are already off or the game is unlimited, RemoveAdds starts hidden. Otherwise
        // it is shown, and a watcher coroutine hides it once GameWithoutAds becomes true later.
        if (Global.GameWithoutAds || Global.GameIsUnlim)
        {
            RemoveAdds.SetActiveRecursively(false);
        }
        else
        {
            RemoveAdds.SetActiveRecursively(true);
        }

        if (!Global.GameWithoutAds && !Global.GameIsUnlim)
        {
            StartCoroutine(ControlWithoutAds());
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    public void OnScreenOneTouch_Ended(Touch touch)
    {
        ControlHit_TouchEnded(touch);
    }

    private void ControlHit_TouchEnded(Touch touch)
    {
        // A hit counts only within 3 world units of the camera; taps on anything farther, or on
        // nothing, are ignored.
        ray = cam.ScreenPointToRay(touch.position);

        if (Physics.Raycast(ray, out hit, 3f))
        {
            GameObject hitObj = hit.collider.gameObject;

            // Dispatch is by GameObject name, so renaming a button in the scene leaves its case
            // unreachable and the tap does nothing.
            switch (hitObj.name)
            {
                case "PlayBtn":
                    ControlPanel.SetActiveRecursively(false);
                    LoadingMessage.SetActiveRecursively(true);
                    bcs.Play();

                    // Quadrogon loads the "GameMode" scene; every other game type loads "Levels".
                    if (Global.type == GameType.Quadrogon)
                    {
                        Application.LoadLevel("GameMode");
                    }
                    else
                    {
                        Application.LoadLevel("Levels");
                    }
                    break;
                case "ExitBtn":
                    ControlPanel.SetActiveRecursively(false);
                    ConfirmExit.SetActiveRecursively(true);
                    bcs.Play();

                    break;
                case "EnterNameBtn":
                    // The coroutine only opens the keyboard here; the name is read and saved on
                    // later frames, once the keyboard closes.
                    StartCoroutine(TextInput());
                    bcs.Play();
                    break;
                case "YesExitGame":
                    bcs.Play();
                    

                    Global.StopAudioPlayerSound();
                    Application.Quit();
                    break;
                case "NoExitGame":
                    bcs.Play();
                    ControlPanel.SetActiveRecursively(true);

                    // After the panel is reactivated, RemoveAdds is forced hidden again when ads
                    // are off or the game is unlimited; CancelExitGame below does the same.
                    if (Global.GameWithoutAds || Global.GameIsUnlim)
                    {
                        RemoveAdds.SetActiveRecursively(false);
                    }

                    ConfirmExit.SetActiveRecursively(false);
                    break;
                case "CancelExitGame":
                    bcs.Play();
                    ControlPanel.SetActiveRecursively(true);

                    if (Global.GameWithoutAds || Global.GameIsUnlim)
                    {
                        RemoveAdds.SetActiveRecursively(false);
                    }

                    ConfirmExit.SetActiveRecursively(false);
                    break;
                case "RemoveAddsBtn":
                    bcs.Play();
                    OpenUnlimLink();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Opens the unlim link.
    /// </summary>
    private void OpenUnlimLink()
    {

        // Picks a page by game type, then platform. Platforms other than Android, iPhone and
        // Windows open nothing, and so does a game type that is neither Hexagon nor Quadrogon.
        if (Global.type == GameType.Hexagon)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:

                    Application.OpenURL(Global.ANDROID_GameRateHttp_Hexagon_Unlim);

                    break;
                case RuntimePlatform.IPhonePlayer:

                    Application.OpenURL(Global.IOS_GameRateHttp_Hexagon_Unlim);

                    break;
                case RuntimePlatform.WindowsPlayer:

                    Application.OpenURL(Global.WINDOWS_GameRateHttp_Hexagon_Unlim);

                    break;
                default:
                    break;
            }
        }
        else if (Global.type == GameType.Quadrogon)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:

                    Application.OpenURL(Global.ANDROID_GameRateHttp_Quadrogon_Unlim);

                    break;
                case RuntimePlatform.IPhonePlayer:

                    Application.OpenURL(Global.IOS_GameRateHttp_Quadrogon_Unlim);

                    break;
                case RuntimePlatform.WindowsPlayer:

                    Application.OpenURL(Global.WINDOWS_GameRateHttp_Quadrogon_Unlim);

                    break;
                default:
                    break;
            }
        }
    }

    /**
     * Контролирует положение текста и логотипа по горизонтали.
     * 
     */
    private void ControlElementsX()
    {
        // An orthographic camera's size is half the view height, so this is half the view width in
        // world units; the sprite's width times its x scale, halved, is its half-width. If the
        // sprite's half-width is larger, it is moved left by the overflow. For example, a 480x800
        // screen with size 1 gives a half view width of 0.6; a 2-unit sprite has a half-width of
        // 1, so x becomes -0.4.
        float _cameraWidth = (Screen.width * cam.orthographicSize) / Screen.height;
        exSprite mySprite = base.gameObject.GetComponent<exSprite>();
        float _itemScreenWidth = (mySprite.width * mySprite.scale.x) / 2;

        if (_itemScreenWidth > _cameraWidth)
        {
            base.gameObject.transform.localPosition =
                new Vector3(-(_itemScreenWidth - _cameraWidth),
                    base.gameObject.transform.localPosition.y,
                    base.gameObject.transform.localPosition.z);

            // RemoveAdds moves only in the overflow case, to a fixed x, keeping its y and z.
            RemoveAdds.transform.localPosition =
                new Vector3(-0.812934f,
                    RemoveAdds.transform.localPosition.y,
                    RemoveAdds.transform.localPosition.z);
        }
    }

    private IEnumerator TextInput()
    {
        // The keyboard opens with the current nickname and is polled once per frame until it
        // closes.
        TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(Global.NickName);
        while (keyboard.active)
        {
            yield return null;
        }

        // An empty result leaves both the label and the stored nickname unchanged.
        if (!String.IsNullOrEmpty(keyboard.text))
        {
            String nick = keyboard.text;

            // Strips everything except ASCII letters, digits, dots, underscores and whitespace, so
            // "Jo#hn_1!" becomes "John_1".
            nick = Regex.Replace(nick, @"[^A-Za-z\d\._\s]", String.Empty);

	        if (String.IsNullOrEmpty(nick)){
		        // Input made only of disallowed characters shows the placeholder and is not saved.
		        espNameText.text = "Type your name here ...";
	        } else {
		        // The cut happens after filtering, so with a limit of 5, "Player_One" is saved as
		        // "Playe".
		        if (nick.Length > Global.MaxNickNameSymbolsCount){
			        nick = nick.Substring(0, Global.MaxNickNameSymbolsCount);
		        }
		
		        espNameText.text = nick;

		        Global.SetNickName(nick);
	        }
        }
    }

    private IEnumerator ControlWithoutAds()
    {
        while (true)
        {
            // Checks the flag every 0.2 seconds and stops after hiding the button once; if
            // GameWithoutAds never becomes true, polling lasts as long as this component runs.
            yield return new WaitForSeconds(0.2F);

            if (Global.GameWithoutAds)
            {
                RemoveAdds.SetActiveRecursively(false);
                break;
            }
        }
    }
}
