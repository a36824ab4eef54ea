using UnityEngine; 
using System.Collections; 
using System.Collections.Generic;
using System.Xml;
using System;

/// <summary>
/// Scene controller for a single game screen. Awake publishes it as GFigure.game, so tile code and
/// static helpers here reach the live instance through that field.
/// </summary>
public class Game : MonoBehaviour {

	public static float InitDelayTime = 2.0f;
	/// <summary>
	/// Speed value handed to iTween for the intro spin; the 3D board passes twice this value.
	/// </summary>
	public float InitRotationSpeed = 1000;		
	/// <summary>
	/// Bounds for System.Random.Next, whose upper bound is exclusive, so 7 and 15 give 7 to 14
	/// steps of 60 or 90 degrees.
	/// </summary>
	public int InitRotationMinRotationSteps = 7;		
	public int InitRotationMaxRotationSteps = 15;		
	/// <summary>
	/// StartGame overwrites this with 1 second, so the initializer only holds until the first game
	/// starts; DestroyFigures waits this long.
	/// </summary>
	public static float DestroyDelayTime = 0.1f;

	/// <summary>
	/// StartGame resets this to 0.1; OnGameIsOverDelay waits until GameIsOverTime reaches it before
	/// marking the level finished.
	/// </summary>
	public static float GameIsOverDelayTime = 0.05f;		
	
	/// <summary>
	/// Seconds StartReklama waits before creating the banner.
	/// </summary>
	public float ReklamaFirstShowDelayTime = 20f;		
	public float ReklamaShowTime = 20f;
	public float ReklamaPauseTime = 20f;
	public float ReklamaRefreshTime = 30f;
	/// <summary>
	/// Extra size factor for the hexagon camera, applied only while ads are on. The Q factor is
	/// applied to square boards whether or not ads are on.
	/// </summary>
	public static float ReklamaSizeCorretionCoef = 1.48f;	
	public static float ReklamaSizeCorretionCoefQ = 1.48f;	

	/// <summary>
	/// False while a freshly generated level plays its intro. While false the clock stands still,
	/// InitializeControl runs and OnApplicationPause ignores pauses. InitMenuShowHideComplete sets
	/// it back to true.
	/// </summary>
	public static bool Initialized = true;
	
	/// <summary>
	/// StartGame resets both to 1.25, and SetCameraMaxOrtoSize then recomputes the maximum from
	/// dimension.
	/// </summary>
	public static float minCamOrtoSize = 1.25f;
	public static float maxCamOrtoSize = 1.25f;
	/// <summary>
	/// Sum of frame times spent in the intro, accumulated by InitializeControl and zeroed when a
	/// level is generated.
	/// </summary>
	public static float TotalTime;
	public static float DestroyTime;
	public static float GameIsOverTime;
	
	/// <summary>
	/// atlasQuadro supplies square tile sprites and atlasHex hexagon ones; the code lookup tables
	/// assign one of them to each figure.
	/// </summary>
	public exAtlas atlasQuadro;
	public exAtlas atlasHex;
	/// <summary>
	/// Tile prefabs: fEmpty for the flat square grid, fEmpty3D for cube faces and fEmptyHex for the
	/// hexagon board. cubeSide is instantiated once per cube face.
	/// </summary>
	public GameObject fEmpty;
	public GameObject fEmpty3D;
	public GameObject fEmptyHex;
	public GameObject cubeSide;
	
	/// <summary>
	/// Corner menu items. Magnet sits top right, Sound bottom right, Back top left and Time bottom
	/// left, as placed by InitGameMenu.
	/// </summary>
	public exSprite SoundMenu;
	public exSprite MagnetMenu;
	public exSprite BackMenu;
	public exSprite TimeMenu;
	public exSpriteFont TimeDisplay;
	public exSpriteFont ClicksCountDisplay;
	
	public exSpriteFont TimeTextYourResult;
	public exSpriteFont TimeTextBestResult;
	public exSpriteFont ClicksTextYourResult;
	public exSpriteFont ClicksTextBestResult;

	/// <summary>
	/// Dialogs are hidden by moving them to -5000 and deactivating them, and shown by reactivating
	/// them and placing them at z -5001.
	/// </summary>
	public GameObject ConfirmExitDialog;
	public GameObject PlayNotFinishedGameDialog;
	public GameObject ResultDialog;
	public GameObject PausedMessageContainer;
	public GameObject MenuContainer;
	public GameObject LoadingMessage;

	/// <summary>
	/// MenuShown tracks whether the corner items are on screen. MenuBlocked is true while a slide
	/// tween runs and is cleared by the tween's completion callback.
	/// </summary>
	public bool MenuShown = false;
	public bool MenuBlocked = false;
	
	/// <summary>
	/// Static copy of Container, set in Awake. It is the parent of every tile and is the object the
	/// intro spin and the saved angles rotate.
	/// </summary>
	public static GameObject FiguresContainer;
	private static List<MyTexture> structures;
	
	/// <summary>
	/// Last entry of GFigure.Figures. Its InitRotated flag tells InitializeControl that the
	/// per-tile intro is done.
	/// </summary>
	public GFigure LastFigure;
	
	public static bool Replay = false;
	
	/// <summary>
	/// Set by GameIsOver and consumed on the next frame by DestroyControl.
	/// </summary>
	public static bool NeedToDestroy = false;
	/// <summary>
	/// Consumed by OnGameIsOverDelay, which counts GameIsOverTime up to GameIsOverDelayTime before
	/// finishing the level.
	/// </summary>
	public static bool NeedGameIsOverDelay = false;

	/// <summary>
	/// Board size. A square board is dimension by dimension, the cube has six such faces, and the
	/// hexagon board has 2*dimension-1 rows of dimension up to 2*dimension-1 cells.
	/// </summary>
	public static int dimension;

	/// <summary>
	/// BanerDeleted makes DeleteBannerAndStopBanerCoroutine run once per game and stops
	/// StartReklama from creating a banner after deletion.
	/// </summary>
	private bool BanerDeleted;
	public AudioClip ClickSound;
	public AudioClip ProperConnectionSound;
	public AudioClip SuccessEndedLevelSound;
	public AudioClip Mess;

	public bool IsShowHideMode = false;
	public bool GameFullFinished = false;
	/// <summary>
	/// hideWidth is the scaled width of a menu item and the distance each slide moves it. cZ1 is
	/// the vertical position of the top items; the bottom items use -cZ1.
	/// </summary>
	private float hideWidth = 0;
	private float cZ1 = 0;
	public Camera GameCamera;
	public Camera MenuCamera;
	
	/// <summary>
	/// Cleared in StartGame.
	/// </summary>
	public List<GFigure> LoadingFiguresArray = new List<GFigure>();
	
	/// <summary>
	/// Move counter shown in ClicksCountDisplay, saved as the "hodes" attribute and passed to
	/// Global.RememberGameResult.
	/// </summary>
	public static int HodesCount = 0;
	
	/// <summary>
	/// The clock reads elapsed time as DateTime.Now minus this value. Pauses and the exit dialog
	/// move it forward by their length, and OpenGame sets it back by the saved time.
	/// </summary>
	private static DateTime GameStartTime;
	public static TimeSpan GameTime;
	private string timeVal;
	/// <summary>
	/// Latest elapsed span, refreshed only while the clock runs, so after the level ends it keeps
	/// the final time that SaveGameTime copies.
	/// </summary>
	public TimeSpan thisTSP;
	
	/// <summary>
	/// PauseStartTime and ExitDialogStartTime record when the app was paused or the exit dialog
	/// opened, so their durations can be added to GameStartTime.
	/// </summary>
	private DateTime PauseStartTime;
	private DateTime ExitDialogStartTime;
	
	public bool IsGamePaused = false;
	public bool IsExitDialog = false;
	public bool IsResultDialog = false;
	public bool IsPlayNotFinishedGameDialog = false;
	
	/// <summary>
	/// Set when the app resumes from a pause. TouchedAfterPause clears it and shows the game again.
	/// </summary>
	public bool IsWaitingForTouch = false;
	
	/// <summary>
	/// Guards InitializeControl so the container spin coroutine starts only once per level.
	/// </summary>
	private bool RotationFiguresContainerStarted = false;
	public static bool NeedToStart = false;
	
	/// <summary>
	/// Screen width measured in MenuCamera world units, computed in Awake and used to park menu
	/// items just off screen.
	/// </summary>
	float scWidthOe;
	bool GameIsOpenedFromSavedGame;

	/// <summary>
	/// Total angle of the intro spin. It is saved as cAngle so a restored game gets the same
	/// container rotation; it is reset to 0 when the container rotation is reset to identity.
	/// </summary>
	private float ContainerAngle = 0.0f;
	
	public GameObject Container;
	
	private bool BanerCreated;
	
	/// <summary>
	/// When true the clock stops updating; StartGame clears it.
	/// </summary>
	public bool freezeScore = false;
	public MobclixAndroidAdapter Baner;

	/// <summary>
	/// Runs before Start, so GFigure.game and FiguresContainer are set before StartGame builds any
	/// tiles.
	/// </summary>
	void Awake() {
		GFigure.game = this;
		FiguresContainer = Container;
		
		// Pixels per world unit of the menu camera. For example, a 480-pixel-high screen with
		// orthographic size 1.25 gives 480/2.5 = 192, so an 800-pixel width becomes about 4.17
		// units.
		float cY = Screen.height/(2f * MenuCamera.orthographicSize);
		
		scWidthOe = Screen.width/cY;
	}
	
	/// <summary>
	/// Unity calls this once, after Awake. Replays call StartGame directly instead.
	/// </summary>
	void Start() {

		StartGame();
	}
	
	// Update is called once per frame
	public void Update () {
		GameUpdate();
	}
	
	/// <summary>
	/// Unity calls this with true when the app goes to the background and false when it returns.
	/// </summary>
	public void OnApplicationPause(bool pause) {
		
		// While Initialized is false a new level's intro is still running, and pausing then has no
		// effect here.
		if(!Initialized) {
			return;
		}
		
		// With the level finished or the resume or result dialog up, there is no clock to hold, so
		// nothing is hidden and no touch is required on return. The non-short-circuit | gives the
		// same result as || for these booleans.
		if(GameFullFinished | IsPlayNotFinishedGameDialog | IsResultDialog) {
			IsWaitingForTouch = false;
			return;
		}
		if(pause) {
			// The exit dialog already tracks its own start time for the clock, so only the screen
			// is hidden and IsGamePaused stays false. That keeps TouchedAfterPause from adding the
			// same pause twice.
			if(IsExitDialog) {
				HideGame();
			} else {
				if(!IsGamePaused) {
					IsGamePaused = true;
					PauseStartTime = DateTime.Now;
					HideGame();
				}
			}
		} else {
			// Resuming does not show the game directly; a touch must reach TouchedAfterPause
			// first.
			IsWaitingForTouch = true;
		}
	}
	
	/// <summary>
	/// Resets all per-game state, menus and dialogs, sizes the camera, syncs the magnet and sound
	/// toggles with stored settings, then either offers to resume a saved game or builds a new
	/// level. Replay and Next Level also go through it.
	/// </summary>
	private void StartGame() {
		TouchControl.ControlInitTargetAngle();
		RotationFiguresContainerStarted = false;
		freezeScore = false;
		IsGamePaused = false;
		IsWaitingForTouch = false;
		IsExitDialog = false;
		IsPlayNotFinishedGameDialog = false;
		GameIsOpenedFromSavedGame = false;
		Global.GAMING = true;
		TouchControl.TOUCH_BLOCKED = false;
		GameFullFinished = false;
		BanerDeleted = false;
		BanerCreated = false;
		TimeDisplay.text = "00:00:00";
		ClicksCountDisplay.text = "0";
		
		InitGameMenu();
		
		// Dialogs left visible by a previous game are moved off screen and deactivated before the
		// new one starts.
		if(PlayNotFinishedGameDialog.active) {
			PlayNotFinishedGameDialog.transform.position = new Vector3(-5000, -5000, -5000);
			PlayNotFinishedGameDialog.SetActiveRecursively(false);
		}
		if(ConfirmExitDialog.active) {
			ConfirmExitDialog.transform.position = new Vector3(-5000, -5000, -5000);
			ConfirmExitDialog.SetActiveRecursively(false);
		}
		if(ResultDialog.active) {
			ResultDialog.transform.position = new Vector3(-5000, -5000, -200);
			ResultDialog.SetActiveRecursively(false);
		}
		if(PausedMessageContainer.active) {
			PausedMessageContainer.SetActiveRecursively(false);
		}
		
		// Global.LevelToStart of -1 means no level was chosen, and the board falls back to size 3.
		if(Global.LevelToStart != -1) {
			dimension = Global.LevelToStart;
		} else {
			dimension = 3;
		}
		
		LoadingFiguresArray.Clear();
		HodesCount = 0;
		GameStartTime = DateTime.Now;
		GameTime = new TimeSpan();
		TotalTime = 0f;
		InitDelayTime = 2f;
		DestroyTime = 0f;
		DestroyDelayTime = 1f;
		GameIsOverTime = 0f;
		GameIsOverDelayTime = 0.1f;
		minCamOrtoSize = 1.25f;
		maxCamOrtoSize = 1.25f;
		Initialized = true;
		NeedGameIsOverDelay = false;
		NeedToDestroy = false;
		
		// Falls back to looking the camera up by name when the inspector field is empty.
		if(GameCamera == null) {
			GameCamera = GameObject.Find("GameCamera").camera;
		}
		
		// Flat boards get an orthographic size from dimension. The cube hands camera setup to its
		// TouchControl.
		if(Global.gType != GameMode.Quadrogon3D) {
			SetCameraMaxOrtoSize();
		} else {
			FiguresContainer.GetComponent<TouchControl>().ControlGameCameraParameters3D(dimension);
		}
		
		// The "magnet" preference holds a TouchRotationMode stored as an integer string.
		// PressButton toggles the item, so it is called only when the item's state differs from
		// the stored mode.
		if(PlayerPrefs.HasKey("magnet")) {
			GFigure.rotationMode = (TouchRotationMode)int.Parse(PlayerPrefs.GetString("magnet"));
			GameMenuItem magnetItem = MagnetMenu.GetComponent<GameMenuItem>();
			if(GFigure.rotationMode == TouchRotationMode.ByConnection) {
				if(!magnetItem.IsPressed()) {
					magnetItem.PressButton();
				}
			} else if(magnetItem.IsPressed()) {
				magnetItem.PressButton();
			}
		}
		
		// The same toggle rule as for the magnet item, driven by Global.SoundOn; the camera's
		// audio volume is then set to 1 or 0.
		GameMenuItem soundItem = SoundMenu.GetComponent<GameMenuItem>();
		if(soundItem.IsPressed() != Global.SoundOn) {
			soundItem.PressButton();
		}
		GameCamera.audio.volume = Global.SoundOn ? 1 : 0;
		
		// Undoes the previous game's intro spin so the new tiles are created in an unrotated
		// container.
		if(ContainerAngle != 0) {
			FiguresContainer.transform.rotation = Quaternion.identity;
			ContainerAngle = 0.0f;
		}
		
		// A non-empty save under this size and mode makes StartGame stop here. The dialog buttons
		// then build the level, restored or fresh.
		if(IsThereNotFinishedGame()) {
			ShowPlayNotFinishedGameDialog();
			return;
		}
		
		CreateGameLevel(false);
		StartMobclixReklama();
	}
	
	/// <summary>
	/// Hides the board, the menu and any open exit dialog, and shows the paused message instead.
	/// </summary>
	private void HideGame() {
		MenuContainer.SetActiveRecursively(false);
		GameCamera.gameObject.SetActiveRecursively(false);
		if(IsExitDialog) {
			ConfirmExitDialog.transform.position = new Vector3(-5000, -5000, -5000);
			ConfirmExitDialog.SetActiveRecursively(false);
		}
		
		PausedMessageContainer.SetActiveRecursively(true);
		PausedMessageContainer.transform.position = new Vector3(0, 0, -5001);
	}
	
	/// <summary>
	/// Reverses HideGame. When the exit dialog was open it is brought back instead of the board and
	/// menu.
	/// </summary>
	private void ShowGame() {
		PausedMessageContainer.transform.position = new Vector3(-5000, -5000, -5000);
		PausedMessageContainer.SetActiveRecursively(false);
		if(IsExitDialog) {
			ConfirmExitDialog.SetActiveRecursively(true);
			ConfirmExitDialog.transform.position = new Vector3(0, 0, -5001);
		} else {
			GameCamera.gameObject.SetActiveRecursively(true);
			MenuContainer.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Ends the wait after a resume. For an ordinary pause the clock start moves forward by the
	/// paused length, for example 30 seconds in the background moves GameStartTime 30 seconds
	/// later, so the shown time continues from where it stopped.
	/// </summary>
	public void TouchedAfterPause() {
		IsWaitingForTouch = false;
		if(IsGamePaused) {
			if(!IsExitDialog) {
				GameStartTime = GameStartTime.Add((DateTime.Now - PauseStartTime));
				IsGamePaused = false;
			}
		}
		ShowGame();
	}
	
	/// <summary>
	/// Stops clock updates through NeedToDestroy, which DestroyControl handles on the next frame,
	/// and clears the last clicked figure.
	/// </summary>
	public static void GameIsOver() {
		NeedToDestroy = true;
		DestroyTime = 0.0f;
		GFigure.LastClickedFigure = null;
	}
	
	/// <summary>
	/// Coroutine form of DestroyControl that first waits DestroyDelayTime.
	/// </summary>
	IEnumerator DestroyFigures() {
		while(true) {
			yield return new WaitForSeconds(DestroyDelayTime);
			DestroyTime = 0.0f;
			NeedToDestroy = false;
			GFigure.game.SetCameraOrtoSizeAtEnd();
			break; 
		}
		yield return 0;
	}
	
	/// <summary>
	/// Shifts the "Name" object horizontally by 100 - width/8 pixels: 0 at 800 pixels wide, +40 at
	/// 480 and -60 at 1280. "NoADS" moves 25 units right on screens narrower than 800 pixels, and
	/// only while ads are shown.
	/// </summary>
	public static void ControlLoginScreenPosition() {
		float tX = -0.125f * Screen.width + 100f;
		GameObject.Find("Name").transform.Translate(new Vector3(tX, 0f, 0f));
		
		if(Global.GameWithoutAds) {
			return;
		}
		
		if(Screen.width < 800) {
			GameObject.Find("NoADS").transform.Translate(new Vector3(25f, 0f, 0f));
		}
	}
	
	/// <summary>
	/// Parks the four menu items just outside the left and right screen edges and resets the
	/// counters and menu flags. This hidden layout is what ShowMenu and HideMenu slide from and
	/// back to.
	/// </summary>
	void InitGameMenu() {
		
		hideWidth = MagnetMenu.width * MagnetMenu.scale.x;
		
		// Top edge of the menu camera minus half the item's scaled height and its yOffset, so the
		// item's top sits yOffset below the edge. The bottom items mirror this at -cZ1.
		cZ1 = MenuCamera.orthographicSize - MagnetMenu.height * MagnetMenu.scale.y * (MagnetMenu).gameObject.transform.localScale.y/2 - MagnetMenu.gameObject.GetComponent<GameMenuItem>().yOffset;
		
		// Each item's centre is half its width past the screen edge. Example: with scWidthOe 4.17
		// and hideWidth 0.5 it sits at x 2.335, and after ShowMenu moves it by -0.5 it spans 1.585
		// to 2.085, flush with the edge.
		MagnetMenu.transform.localPosition = new Vector3(scWidthOe/2 + hideWidth/2, cZ1, 0f);
		SoundMenu.transform.localPosition = new Vector3(scWidthOe/2 + hideWidth/2, -cZ1, 0f);
		BackMenu.transform.localPosition = new Vector3(-scWidthOe/2 - hideWidth/2, cZ1, 0f);
		TimeMenu.transform.localPosition = new Vector3(-scWidthOe/2 - hideWidth/2, -cZ1, 0f);

		TimeDisplay.text = "00:00:00";
		ClicksCountDisplay.text = "0";
		MenuBlocked = false;
		MenuShown = false;
	}
	
	/// <summary>
	/// Slides the right items left and the left items right by hideWidth over 0.3 seconds.
	/// MenuBlocked stays true until a tween's completion callback clears it.
	/// </summary>
	public void ShowMenu() {
		if(!MenuContainer.active) {
			MenuContainer.SetActiveRecursively(true);
		}
		iTween.MoveAdd(SoundMenu.gameObject, iTween.Hash("x", -hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "MenuShowHideComplete", "onCompleteTarget", gameObject));
		iTween.MoveAdd(MagnetMenu.gameObject, iTween.Hash("x", -hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "MenuShowHideComplete", "onCompleteTarget", gameObject));
		iTween.MoveAdd(BackMenu.gameObject, iTween.Hash("x", hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "MenuShowHideComplete", "onCompleteTarget", gameObject));
		iTween.MoveAdd(TimeMenu.gameObject, iTween.Hash("x", hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "MenuShowHideComplete", "onCompleteTarget", gameObject));
		MenuShown = true;
		MenuBlocked = true;
	}
	/// <summary>
	/// Same slide as ShowMenu, used once per level. Its callback also sets Initialized, which
	/// starts the clock.
	/// </summary>
	public void InitShowMenu() {
			if(!MenuContainer.active) {
				MenuContainer.SetActiveRecursively(true);
			}
			iTween.MoveAdd(SoundMenu.gameObject, iTween.Hash("x", -hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "InitMenuShowHideComplete", "onCompleteTarget", gameObject));
			iTween.MoveAdd(MagnetMenu.gameObject, iTween.Hash("x", -hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "InitMenuShowHideComplete", "onCompleteTarget", gameObject));
			iTween.MoveAdd(BackMenu.gameObject, iTween.Hash("x", hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "InitMenuShowHideComplete", "onCompleteTarget", gameObject));
			iTween.MoveAdd(TimeMenu.gameObject, iTween.Hash("x", hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "InitMenuShowHideComplete", "onCompleteTarget", gameObject));
			MenuShown = true;
			MenuBlocked = true;
	}
	
	/// <summary>
	/// Called by each of the four tweens from InitShowMenu. Repeated calls set the same values.
	/// </summary>
	void InitMenuShowHideComplete() {
		Initialized = true;
		MenuBlocked = false;
	}
	
	/// <summary>
	/// Moves every item back by hideWidth to the parked positions from InitGameMenu.
	/// </summary>
	public void HideMenu() {
		iTween.MoveAdd(SoundMenu.gameObject, iTween.Hash("x", hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "MenuShowHideComplete", "onCompleteTarget", gameObject));
		iTween.MoveAdd(MagnetMenu.gameObject, iTween.Hash("x", hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "MenuShowHideComplete", "onCompleteTarget", gameObject));
		iTween.MoveAdd(BackMenu.gameObject, iTween.Hash("x", -hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "MenuShowHideComplete", "onCompleteTarget", gameObject));
		iTween.MoveAdd(TimeMenu.gameObject, iTween.Hash("x", -hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "MenuShowHideComplete", "onCompleteTarget", gameObject));
		MenuShown = false;
		MenuBlocked = true;
	}
	
	/// <summary>
	/// Puts the items at the parked positions without animation and leaves the menu unblocked.
	/// </summary>
	public void HideMenuImmediately() {
		SoundMenu.transform.localPosition = new Vector3(scWidthOe/2 + hideWidth/2, -cZ1, 0f);
		MagnetMenu.transform.localPosition = new Vector3(scWidthOe/2 + hideWidth/2, cZ1, 0f);
		BackMenu.transform.localPosition = new Vector3(-scWidthOe/2 - hideWidth/2, cZ1, 0f);
		TimeMenu.transform.localPosition = new Vector3(-scWidthOe/2 - hideWidth/2, -cZ1, 0f);
		MenuShown = false;
		MenuBlocked = false;
	}
	
	/// <summary>
	/// At the end of a level only Back stays visible. If the menu is open, Sound, Magnet and Time
	/// slide out; if it is closed, only Back slides in. Either way MenuShown ends up true.
	/// </summary>
	public void HideMenusShowBackMenuAtEnd() {
		if(MenuShown) { 
			iTween.MoveAdd(SoundMenu.gameObject, iTween.Hash("x", hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f));
			iTween.MoveAdd(MagnetMenu.gameObject, iTween.Hash("x", hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f));
			iTween.MoveAdd(TimeMenu.gameObject, iTween.Hash("x", -hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "MenuHideWithoutBackComplete", "onCompleteTarget", gameObject));
		} else {
			iTween.MoveAdd(BackMenu.gameObject, iTween.Hash("x", hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "MenuHideWithoutBackComplete", "onCompleteTarget", gameObject));
		}
		MenuShown = true;
		MenuBlocked = true;
	}
	
	/// <summary>
	/// Named as the oncomplete target in HideMenusShowBackMenuAtEnd; iTween looks it up by this
	/// string, so the two must be renamed together.
	/// </summary>
	private void MenuHideWithoutBackComplete() {
	}
	
	/// <summary>
	/// Target of the ShowMenu and HideMenu tweens. The four tweens share one duration, so their
	/// callbacks arrive together.
	/// </summary>
	private void MenuShowHideComplete() {
		MenuBlocked = false;
	}
	
	/// <summary>
	/// Resume chosen: builds the level with the saved layout, then starts the banner countdown.
	/// </summary>
	public void OnPlayNotFinishedGamePressed() {
		HidePlayNotFinishedGameDialog();
		CreateGameLevel(true);
		StartMobclixReklama();
	}
	
	/// <summary>
	/// Resume declined: deletes the save for this size and mode and builds a fresh level.
	/// </summary>
	public void OnCancelPlayNotFinishedGamePressed() {
		HidePlayNotFinishedGameDialog();
		string xmlDim = dimension.ToString() + ":" + Global.gType.ToString();
		RemoveKey(xmlDim);
		CreateGameLevel(false);
		StartMobclixReklama();
	}
	
	private void HidePlayNotFinishedGameDialog() {
		IsPlayNotFinishedGameDialog = false;
		PlayNotFinishedGameDialog.transform.position = new Vector3(-5000, -5000, -5000);
		PlayNotFinishedGameDialog.SetActiveRecursively(false);
		GameCamera.gameObject.SetActiveRecursively(true);
	}
	
	private void ShowPlayNotFinishedGameDialog() {
		IsPlayNotFinishedGameDialog = true;
		PlayNotFinishedGameDialog.SetActiveRecursively(true);
		PlayNotFinishedGameDialog.transform.position = new Vector3(0, 0, -5001);
		GameCamera.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// HideExitGameDialog clears IsExitDialog before ExitGameComplete saves the game. When the
	/// level is already finished, ExitGameComplete opens the result dialog and the scene is not
	/// changed.
	/// </summary>
	public void OnExitGamePressed() {
		HideExitGameDialog();
		ExitGameComplete();
		if(!GameFullFinished) {
			LoadingMessage.SetActiveRecursively(true);
			Application.LoadLevel("Levels");
		}
	}
	
	public void OnCancelExitGamePressed() {
		if(IsExitDialog) {
			// The clock start moves forward by the whole time the dialog was open. Any app pause
			// in that time is counted here, which is why TouchedAfterPause skips it.
			GameStartTime = GameStartTime.Add(DateTime.Now.Subtract(ExitDialogStartTime));
		}
		HideExitGameDialog();
		ShowMenu();
	}
	
	private void HideExitGameDialog() {
		ConfirmExitDialog.transform.position = new Vector3(-5000, -5000, -5000);
		ConfirmExitDialog.SetActiveRecursively(false);
		GameCamera.gameObject.SetActiveRecursively(true);
		IsExitDialog = false;
	}
	
	/// <summary>
	/// Hides the board and records when the dialog opened so OnCancelExitGamePressed can remove
	/// that time from the clock.
	/// </summary>
	private void ShowExitGameDialog() {
		GameCamera.gameObject.SetActiveRecursively(false);
		ConfirmExitDialog.SetActiveRecursively(true);
		ConfirmExitDialog.transform.position = new Vector3(0, 0, -5001);
		IsExitDialog = true;
		ExitDialogStartTime = DateTime.Now;
	}
	
	/// <summary>
	/// Clears the finished board and starts the same level again through StartGame.
	/// </summary>
	public void OnReplayGameResultDialogPressed() {
		HideResultDialog();
		ExitAndResultDialogSupportOnExit();
		StartGame();
	}
	
	public void OnPlayNextLevelGameResultDialogPressed() {
		HideResultDialog();
		ExitAndResultDialogSupportOnExit();
		// The next level comes from the level list position in Global. With no next level the game
		// returns to the "Levels" scene.
		LevelShortInfo nextLevel = Global.GetNextLevelPlateInfo(Global.CenterLevelPlateIndex);
		if(nextLevel == null) {
			LoadingMessage.SetActiveRecursively(true);
			Application.LoadLevel("Levels");
		} else {
			Global.CenterLevelPlateIndex = nextLevel.index;
			Global.LevelToStart = nextLevel.dimention;
			StartGame();
		}
	}
	
	public void OnCancelResultDialogPressed() {
		HideResultDialog();
		ExitAndResultDialogSupportOnExit();
		LoadingMessage.SetActiveRecursively(true);
		Application.LoadLevel("Levels");
	}
	
	private void HideResultDialog() {
		ResultDialog.transform.position = new Vector3(-5000, -5000, -5000);
		ResultDialog.SetActiveRecursively(false);
		GameCamera.gameObject.SetActiveRecursively(true);
		IsResultDialog = false;
	}
	
	/// <summary>
	/// Fills the four result texts from Global.GetLevelResults for this size and mode. With no
	/// stored results they keep their previous text.
	/// </summary>
	private void ShowResultDialog() {
		GameCamera.gameObject.SetActiveRecursively(false);
		ResultDialog.SetActiveRecursively(true);
		ResultDialog.transform.position = new Vector3(0, 0, -5001);
		LevelResults results = Global.GetLevelResults(dimension, Global.gType);
		if(results != null) {
			TimeTextYourResult.text = Global.GetTimeAsString(results.time);
			TimeTextBestResult.text = Global.GetTimeAsString(results.bestTime);
			ClicksTextYourResult.text = results.extraClicksCount.ToString();
			ClicksTextBestResult.text = results.bestExtraClicksCount.ToString();
		}
		IsResultDialog = true;
	}
	
	/// <summary>
	/// Spins the container by a random number of 60 degree steps for hexagons or 90 degree steps
	/// otherwise, so the board ends on one of its own orientations. For example 9 steps gives 540
	/// degrees on a hexagon board.
	/// </summary>
	private void RotateFiguresContainer() {
		ContainerAngle = 0.0f;
		// Seeded from the current millisecond, so at most 1000 different sequences occur.
		System.Random rnd = new System.Random(DateTime.Now.Millisecond);
		int nextFigIndex = 0;
		if(Global.type == GameType.Hexagon) {
			nextFigIndex = rnd.Next(InitRotationMinRotationSteps, InitRotationMaxRotationSteps);
			ContainerAngle = 60.0f * nextFigIndex;
		} else {
			nextFigIndex = rnd.Next(InitRotationMinRotationSteps, InitRotationMaxRotationSteps);
			ContainerAngle = 90.0f * nextFigIndex;
		}
		iTween.RotateAdd(GameObject.Find("Container"), iTween.Hash("z", -ContainerAngle, "speed", InitRotationSpeed, "easetype", iTween.EaseType.linear, "delay", 0.2f, "oncomplete", "InitContainerRotationComplete", "onCompleteTarget", gameObject));
	}
	
	/// <summary>
	/// Intro spin started by InitializeControl after all tiles have turned. It waits one frame and
	/// 0.1 seconds, then adds the spin through iTween, whose completion calls
	/// InitContainerRotationComplete.
	/// </summary>
	IEnumerator RotateGameContainer() { 
		yield return null;
		yield return new WaitForSeconds(0.1f);
		ContainerAngle = 0.0f;
		System.Random rnd = new System.Random(DateTime.Now.Millisecond);
		int nextFigIndex = 0;
		
		if(Global.type == GameType.Hexagon) {
			nextFigIndex = rnd.Next(InitRotationMinRotationSteps, InitRotationMaxRotationSteps);
			ContainerAngle = 60.0f * nextFigIndex;
		} else if (Global.type == GameType.Quadrogon) {
			if(Global.gType == GameMode.Quadrogon3D) {
				// The cube does not use a random count: 3 * 180 = 540 degrees, one and a half
				// turns about the y axis, spun at double speed.
				nextFigIndex = 180;
				ContainerAngle = 3.0f * nextFigIndex;
			} else {
				nextFigIndex = rnd.Next(InitRotationMinRotationSteps, InitRotationMaxRotationSteps);
				ContainerAngle = 90.0f * nextFigIndex;
			}
		}
		// Flat boards rotate about z by the negative angle. The cube rotates about y by the
		// positive angle.
		if(Global.gType != GameMode.Quadrogon3D) {
			iTween.RotateAdd(GameObject.Find("Container"), iTween.Hash("z", -ContainerAngle, "speed", InitRotationSpeed, "easetype", iTween.EaseType.linear, "delay", 0.1f, "oncomplete", "InitContainerRotationComplete", "onCompleteTarget", gameObject));
		} else {
			iTween.RotateAdd(GameObject.Find("Container"), iTween.Hash("y", ContainerAngle, "speed", InitRotationSpeed * 2f, "easetype", iTween.EaseType.linear, "delay", 0.1f, "oncomplete", "InitContainerRotationComplete", "onCompleteTarget", gameObject));
        }
	}
	
	/// <summary>
	/// Restarts the move counter and the clock once the spin ends, so intro time is not counted,
	/// then slides the menu in.
	/// </summary>
	private void InitContainerRotationComplete() {
		HodesCount = 0;
		GameStartTime = DateTime.Now;
		GameTime = new TimeSpan();
		GFigure.LastClickedFigure = null;
		
		InitShowMenu();
	}
		
	/// <summary>
	/// Leaves the board. A finished level deletes its save and shows the results. An unfinished one
	/// is saved if at least one move was made, otherwise its save is deleted, and the board is then
	/// torn down.
	/// </summary>
	private void ExitGameComplete() {
		TouchControl.TOUCH_BLOCKED = false;
		MenuBlocked = false;
		MenuShown = false;
		((TouchControl)FiguresContainer.GetComponent("TouchControl")).SetToInitial();
		
		string xmlDim = dimension.ToString() + ":" + Global.gType.ToString();
		
		if(GameFullFinished) {
			RemoveKey(xmlDim);
			ShowResultDialog();
		} else {
            if(HodesCount > 0) {
            	SaveGame();
            } else {
                RemoveKey(xmlDim);
			}
			ExitAndResultDialogSupportOnExit();
		}
	}
	
	/// <summary>
	/// Shared teardown for leaving the board: destroys the tiles through GFigure, resets the
	/// container rotation, ends Global.GAMING, clears the displays and removes the banner when ads
	/// are on.
	/// </summary>
	private void ExitAndResultDialogSupportOnExit() {
		GameFullFinished = false;
		GFigure.DestroyFigures();
		
		if(ContainerAngle != 0) {
			FiguresContainer.transform.rotation = Quaternion.identity;
			ContainerAngle = 0.0f;
		}
		Global.GAMING = false;
		TimeDisplay.text = "00:00:00";
		ClicksCountDisplay.text = "0";
		
		if(!Global.GameWithoutAds) {
			DeleteBannerAndStopBanerCoroutine();
        }

		if(PlayNotFinishedGameDialog.active) {
			HidePlayNotFinishedGameDialog();
			PlayNotFinishedGameDialog.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Writes the board under the PlayerPrefs key "dimension:mode", for example "4:Quadrogon3D".
	/// The layout is a game element with cAngle, a score element with time and hodes, a specific3D
	/// element for the cube, and one f element per figure in GFigure.Figures order holding its
	/// code.
	/// </summary>
	private void SaveGame() {
		XmlDocument document = new XmlDocument();
		XmlNode gameNode = document.CreateElement("game");
		XmlNode scoreNode = document.CreateElement("score");
		XmlAttribute timeAttr = document.CreateAttribute("time");
		// Elapsed milliseconds at the moment of saving. OpenGame turns this back into
		// GameStartTime.
		timeAttr.Value = (DateTime.Now - GameStartTime).TotalMilliseconds.ToString();
		XmlAttribute hodesAttr = document.CreateAttribute("hodes");
		hodesAttr.Value = HodesCount.ToString();
		XmlAttribute angleAttr = document.CreateAttribute("cAngle");
		angleAttr.Value = ContainerAngle.ToString();
		scoreNode.Attributes.Append(timeAttr);
		scoreNode.Attributes.Append(hodesAttr);
		gameNode.Attributes.Append(angleAttr);
		gameNode.AppendChild(scoreNode);
		
		// The cube also stores the TouchControl angles and the camera position, because OpenGame
		// restores them directly.
		if(Global.gType == GameMode.Quadrogon3D) {
			XmlNode specificNode = document.CreateElement("specific3D");
			TouchControl tc = FiguresContainer.GetComponent<TouchControl>();
			XmlAttribute angleXAttr = document.CreateAttribute("angleX");
			angleXAttr.Value = tc.angleX3D.ToString();
			XmlAttribute angleYAttr = document.CreateAttribute("angleY");
			angleYAttr.Value = tc.angleY3D.ToString();
			XmlAttribute angleZAttr = document.CreateAttribute("angleZ");
			angleZAttr.Value = tc.angleZ3D.ToString();
			Vector3 camPosition = GameCamera.transform.position;
			XmlAttribute posXAttr = document.CreateAttribute("posX");
			posXAttr.Value = camPosition.x.ToString();
			XmlAttribute posYAttr = document.CreateAttribute("posY");
			posYAttr.Value = camPosition.y.ToString();
			XmlAttribute posZAttr = document.CreateAttribute("posZ");
			posZAttr.Value = camPosition.z.ToString();
			specificNode.Attributes.Append(angleXAttr);
			specificNode.Attributes.Append(angleYAttr);
			specificNode.Attributes.Append(angleZAttr);
			specificNode.Attributes.Append(posXAttr);
			specificNode.Attributes.Append(posYAttr);
			specificNode.Attributes.Append(posZAttr);
			gameNode.AppendChild(specificNode);
		}
		
		XmlNode figuresNode = document.CreateElement("fs");
		gameNode.AppendChild(figuresNode);
		// OpenGame applies the codes back by position, so this order has to match the order in
		// which the level builders fill GFigure.Figures.
		for(int i = 0; i < GFigure.Figures.Count; i++) {
			GFigure f = GFigure.Figures[i];
			string code = f.GetCode();
			XmlNode figureNode = document.CreateElement("f");
			XmlAttribute codeAttr = document.CreateAttribute("c");
			codeAttr.Value = code;
			figureNode.Attributes.Append(codeAttr);
			figuresNode.AppendChild(figureNode);
		}
		document.AppendChild(gameNode);
		
		string xmlDim = dimension.ToString() + ":" + Global.gType.ToString();
		PlayerPrefs.SetString(xmlDim, document.InnerXml);
	}
	
	/// <summary>
	/// Deletes the key only when it exists.
	/// </summary>
	public void RemoveKey(string dim) {
		if(PlayerPrefs.HasKey(dim)) {
			PlayerPrefs.DeleteKey(dim);
		}
	}
	
	/// <summary>
	/// Copies the last clock value, which stopped updating when the level ended.
	/// </summary>
	public static void SaveGameTime() {
		GameTime = GFigure.game.thisTSP;
	}
	
	/// <summary>
	/// Waits four frames, then stores moves and time split into seconds, minutes, hours and days
	/// through Global.RememberGameResult.
	/// </summary>
	private IEnumerator SaveGameResult() {
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		Global.RememberGameResult(dimension, Global.gType, HodesCount, GameTime.Seconds, GameTime.Minutes, GameTime.Hours, GameTime.Days, this);
	}
	
	/// <summary>
	/// On a finished level Back slides out and ExitGameComplete, as its completion callback, shows
	/// the results; touches and the menu stay blocked until then. Otherwise the menu hides and the
	/// exit dialog opens.
	/// </summary>
	public void OnBackPressed() {
		if(GameFullFinished) {
			TouchControl.TOUCH_BLOCKED = true;
			MenuBlocked = true;
			iTween.MoveAdd(BackMenu.gameObject, iTween.Hash("x", -hideWidth, "time", 0.3, "easetype", iTween.EaseType.linear, "delay", 0.01f, "oncomplete", "ExitGameComplete", "onCompleteTarget", gameObject));
		} else {
			HideMenu();
			ShowExitGameDialog();
			if(!IsExitDialog) {
				IsExitDialog = true;
				ExitDialogStartTime = DateTime.Now;
			}
		}
	}
	
	/// <summary>
	/// True when the save key for this size and mode holds a non-empty string. The XML is not
	/// parsed here.
	/// </summary>
	private bool IsThereNotFinishedGame() {
		string xmlDim = dimension.ToString() + ":" + Global.gType.ToString();
		if(!PlayerPrefs.HasKey(xmlDim)) {
			return false;
		}
		
		string fXml = PlayerPrefs.GetString(xmlDim);
		if(string.IsNullOrEmpty(fXml)) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Applies a save to already-created figures. It returns false, leaving them untouched, when no
	/// save exists or the saved figure count differs from figures.Count; the caller then generates
	/// a fresh level.
	/// </summary>
	private bool OpenGame(List<GFigure> figures) { 
		string xmlDim = dimension.ToString() + ":" + Global.gType.ToString();
		if(!PlayerPrefs.HasKey(xmlDim)) {
			return false;
		}
		
		string fXml = PlayerPrefs.GetString(xmlDim);
		if(string.IsNullOrEmpty(fXml)) {
			return false;
		}
		
		XmlDocument document = new XmlDocument();
		// With no resolver, LoadXml does not fetch external DTDs or entities.
		document.XmlResolver = null;
		document.LoadXml(fXml);

		XmlNodeList fList = document.GetElementsByTagName("f");
		if(figures.Count != fList.Count) {
			return false;
		}
		
		string code = string.Empty;
		int i = 0;

		// Figures are matched to f elements by position. Each one gets its connection data, atlas,
		// sprite and rotation from its code.
		foreach(XmlNode node in fList) {
			code = node.Attributes.GetNamedItem("c").Value;
			GFigure f = figures[i];
			GFigure.SetBusyIndexesByCode(f, code);

			float idleRotateExtraAngle;
			if(Global.type == GameType.Quadrogon) {
				SetFigureAtlasPropertiesByCodeQ(code, f);
				idleRotateExtraAngle = 90f;
			} else {
				SetFigureAtlasPropertiesByCode(code, f);
				idleRotateExtraAngle = 60f;
			}
			
			exSprite sprite = f.gameObject.GetComponent<exSprite>();
			sprite.SetSprite(f.atlas, f.N, false);
			if(Global.type == GameType.Quadrogon) {
				// Square tiles turn -90 degrees per step. Hexagon tiles turn -60 per step plus
				// 180, so step 2 gives -120 + 180 = 60 degrees.
				f.transform.Rotate(new Vector3(0, 0, -f.TextureStep * idleRotateExtraAngle));
			} else {
				f.transform.Rotate(new Vector3(0, 0, -f.TextureStep * idleRotateExtraAngle + 180));
			}
			i++;
		}
		
		XmlNode gameScoreValues = document.GetElementsByTagName("game")[0];
		// Older saves without cAngle leave the container unrotated.
		if(gameScoreValues.Attributes.GetNamedItem("cAngle") != null) {
			string cAng = gameScoreValues.Attributes.GetNamedItem("cAngle").Value;
			ContainerAngle = float.Parse(cAng);
			FiguresContainer.transform.Rotate(new Vector3(0, 0, -ContainerAngle));
		}

		XmlNode scoreValues = document.GetElementsByTagName("score")[0];
		string hodes = scoreValues.Attributes.GetNamedItem("hodes").Value;
		int iHodes = int.Parse(hodes);
		HodesCount = iHodes; ClicksCountDisplay.text = HodesCount.ToString();
		string time = scoreValues.Attributes.GetNamedItem("time").Value;
		double dTime = double.Parse(time);
		// Milliseconds are truncated to int. Setting GameStartTime to Now minus this span makes
		// the clock resume from the saved value.
		GameTime = new TimeSpan(0, 0, 0, 0, (int)dTime);
		GameStartTime = DateTime.Now.Subtract(GameTime);
		// Recomputes which tiles are correctly joined, starting the recursion at
		// GFigure.Figures[0].
		GFigure.ControlFiguresProperConnectionsRecurs(GFigure.Figures[0], null);

		// The cube overwrites the container angles, the TouchControl angles and the camera
		// position with the saved ones.
		if(Global.gType == GameMode.Quadrogon3D) {
			XmlNode score3DValues = document.GetElementsByTagName("specific3D")[0];
			float angleX3D = float.Parse(score3DValues.Attributes.GetNamedItem("angleX").Value);
			float angleY3D = float.Parse(score3DValues.Attributes.GetNamedItem("angleY").Value);
			float angleZ3D = float.Parse(score3DValues.Attributes.GetNamedItem("angleZ").Value);
			float posX3D = float.Parse(score3DValues.Attributes.GetNamedItem("posX").Value);
			float posY3D = float.Parse(score3DValues.Attributes.GetNamedItem("posY").Value);
			float posZ3D = float.Parse(score3DValues.Attributes.GetNamedItem("posZ").Value);
			
			FiguresContainer.transform.localEulerAngles = new Vector3(angleX3D, angleY3D, angleZ3D);

			TouchControl tc = FiguresContainer.GetComponent<TouchControl>();
			tc.angleX3D = angleX3D;
			tc.angleY3D = angleY3D;
			tc.angleZ3D = angleZ3D;

			GameCamera.transform.position = new Vector3(posX3D, posY3D, posZ3D);
		}
		
		// A restored game skips the intro, so the menu slides in here and its callback sets
		// Initialized.
		InitShowMenu();
		
		return true;
	}
	
	/// <summary>
	/// Hexagon: 1.25 * (d + 0.5 * (d - 1)) / 2.5, which is 2.0 for d = 3, multiplied by 1.48 to
	/// 2.96 when ads are on. Square: 1.25 * d * 1.48 / 2.5 = 0.74 * d, 2.22 for d = 3, with or
	/// without ads.
	/// </summary>
	public void SetCameraMaxOrtoSize() {
		if(Global.type == GameType.Hexagon) {
			if(Global.GameWithoutAds) {
				maxCamOrtoSize = 1.25f * (dimension + (dimension-1) * 0.5f) / 2.5f;
				GameCamera.orthographicSize = maxCamOrtoSize;
			} else {
				maxCamOrtoSize = 1.25f * (dimension + (dimension-1) * 0.5f) * ReklamaSizeCorretionCoef / 2.5f;
				GameCamera.orthographicSize = maxCamOrtoSize;
			}
		} else {
			if(Global.GameWithoutAds) {
				maxCamOrtoSize = 1.25f * dimension * ReklamaSizeCorretionCoefQ / 2.5f;
				GameCamera.orthographicSize = maxCamOrtoSize;
			} else {
				maxCamOrtoSize = 1.25f * dimension * ReklamaSizeCorretionCoefQ / 2.5f;
				GameCamera.orthographicSize = maxCamOrtoSize;
			}
		}
	}
	
	/// <summary>
	/// Like SetCameraMaxOrtoSize, except that a hexagon board with ads stores the ad-corrected
	/// maximum but gives the camera the uncorrected size, 2.0 rather than 2.96 for d = 3.
	/// </summary>
	public void SetCameraMaxOrtoSizeAtStart() {
		if(Global.type == GameType.Hexagon) {
			if(Global.GameWithoutAds) {
				maxCamOrtoSize = 1.25f * (dimension + (dimension-1) * 0.5f) / 2.5f;
				GameCamera.orthographicSize = maxCamOrtoSize;
			} else {
				maxCamOrtoSize = 1.25f * (dimension + (dimension-1) * 0.5f) * ReklamaSizeCorretionCoef / 2.5f;
				GameCamera.orthographicSize = 1.25f * (dimension + (dimension-1) * 0.5f) / 2.5f;
			}
		} else {
			if(Global.GameWithoutAds) {
				maxCamOrtoSize = 1.25f * dimension * ReklamaSizeCorretionCoefQ / 2.5f;
				GameCamera.orthographicSize = maxCamOrtoSize;
			} else {
				maxCamOrtoSize = 1.25f * dimension * ReklamaSizeCorretionCoefQ / 2.5f;
				GameCamera.orthographicSize = maxCamOrtoSize;
			}
		}
	}
	
	/// <summary>
	/// Sets the final camera size: the hexagon board drops the ad factor, while the square size is
	/// the same as its maximum.
	/// </summary>
	public void SetCameraOrtoSizeAtEnd() {
		if(Global.type == GameType.Hexagon) {
			GameCamera.orthographicSize = 1.25f * (dimension + (dimension-1) * 0.5f) / 2.5f;
		} else {
			GameCamera.orthographicSize = 1.25f * dimension * ReklamaSizeCorretionCoefQ / 2.5f;
		}
	}
	
	/// <summary>
	/// Turns each hexagon figure's code into its sprite and turns it relative to its current
	/// rotation by -60 degrees per step plus 180.
	/// </summary>
	void SetRealFigures() {
		foreach(GFigure f in GFigure.Figures) {
			string code = f.GetCode();
			SetFigureAtlasPropertiesByCode(code, f);
			exSprite sprite = f.gameObject.GetComponent<exSprite>();
			sprite.SetSprite(f.atlas, f.N, false);
			f.transform.Rotate(new Vector3(0, 0, -f.TextureStep * 60 + 180));
		}
	}
	
	/// <summary>
	/// Square version. It sets local Euler angles absolutely to -90 degrees per step instead of
	/// rotating relative to the current pose.
	/// </summary>
	void SetRealFiguresQ() {
		foreach(GFigure f in GFigure.Figures) {
			string code = f.GetCode();
			SetFigureAtlasPropertiesByCodeQ(code, f);
			exSprite sprite = f.gameObject.GetComponent<exSprite>();
			sprite.SetSprite(f.atlas, f.N, false);
			f.gameObject.transform.localEulerAngles = new Vector3(0, 0, -f.TextureStep * 90f);
		}
	}
	
	/// <summary>
	/// Linear search of structures by exact code; null when no entry matches.
	/// </summary>
	MyTexture GetTexturesByCode(string Code) {
		foreach(MyTexture t in structures) {
			if(t.Code == Code) {
				return t;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Each square code is a sorted digit set 0 to 3. Codes that are the same set shifted by k,
	/// modulo 4, share one sprite index N and get TextureStep k. For example "023" is {0,1,2} + 2
	/// and "013" is {0,1,2} + 3. N is the index later passed to SetSprite.
	/// </summary>
	void SetFigureAtlasPropertiesByCodeQ(string code, GFigure f) {
		int step = 0;
		switch(code) {
			case "0":
				step = 0;
				f.atlas = atlasQuadro;
				f.N = 1;
				f.C = 0;
				break;
			case "1":
				step = 1;		
				f.atlas = atlasQuadro;
				f.N = 1;
				f.C = 0;
				break;
			case "2":
				step = 2;		
				f.atlas = atlasQuadro;
				f.N = 1;
				f.C = 0;
				break;
			case "3":
				step = 3;		
				f.atlas = atlasQuadro;
				f.N = 1;
				f.C = 0;
				break;
			case "01":
				step = 0;		
				f.atlas = atlasQuadro;
				f.N = 3;
				f.C = 2;
				break;
			case "12":
				step = 1;		
				f.atlas = atlasQuadro;
				f.N = 3;
				f.C = 2;
				break;
			case "23":
				step = 2;		
				f.atlas = atlasQuadro;
				f.N = 3;
				f.C = 2;
				break;
			case "03":
				step = 3;		
				f.atlas = atlasQuadro;
				f.N = 3;
				f.C = 2;
				break;
			case "02":
				step = 0;		
				f.atlas = atlasQuadro;
				f.N = 7;
				f.C = 6;
				break;
			case "13":
				step = 1;		
				f.atlas = atlasQuadro;
				f.N = 7;
				f.C = 6;
				break;
			case "012":
				step = 0;		
				f.atlas = atlasQuadro;
				f.N = 5;
				f.C = 4;
				break;
			case "123":
				step = 1;		
				f.atlas = atlasQuadro;
				f.N = 5;
				f.C = 4;
				break;
			case "023":
				step = 2;		
				f.atlas = atlasQuadro;
				f.N = 5;
				f.C = 4;
				break;
			case "013":
				step = 3;		
				f.atlas = atlasQuadro;
				f.N = 5;
				f.C = 4;
				break;
				
			// Unknown codes leave the atlas, N and C as they were and set the step to 0.
			default:
				break;
		}	
		f.TextureStep = step;
	}
	
	/// <summary>
	/// Replaces each missing neighbour with the opposite-edge figure recorded by FormRoundFiguresQ,
	/// so edges wrap around. For d = 3 the top-left figure's top neighbour becomes the bottom-left
	/// one and its left neighbour the top-right one.
	/// </summary>
	void SetNullRoundFiguresValues() {
		foreach(GFigure f in GFigure.Figures) {
			for(int i = 0; i < f.RoundFigures.Count; i++) {
				GFigure round = f.RoundFigures[i];
				if(round == null) {
					switch(i) {
						case 0:
							f.RoundFigures[i] = f.nullTopFigure;
							break;
						case 1:
							f.RoundFigures[i] = f.nullRightFigure;
							break;
						case 2:
							f.RoundFigures[i] = f.nullBottomFigure;
							break;
						case 3:
							f.RoundFigures[i] = f.nullLeftFigure;
							break;
						default:
							break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Hexagon version of the same table, with digits 0 to 5 and steps modulo 6. For example "045"
	/// is {0,1,2} + 4 and "15" is {0,2} + 5. Sets with fewer distinct rotations have fewer rows,
	/// such as "024" and "135" with steps 0 and 1 only.
	/// </summary>
	void SetFigureAtlasPropertiesByCode(string code, GFigure f) {
		int step = 0;
		switch(code) {
			case "0":
				step = 0;
				f.atlas = atlasHex;
				f.N = 1;
				f.C = 0;
				break;
			case "1":
				step = 1;		
				f.atlas = atlasHex;
				f.N = 1;
				f.C = 0;
				break;
			case "2":
				step = 2;		
				f.atlas = atlasHex;
				f.N = 1;
				f.C = 0;
				break;
			case "3":
				step = 3;		
				f.atlas = atlasHex;
				f.N = 1;
				f.C = 0;
				break;
			case "4":
				step = 4;		
				f.atlas = atlasHex;
				f.N = 1;
				f.C = 0;
				break;
			case "5":
				step = 5;		
				f.atlas = atlasHex;
				f.N = 1;
				f.C = 0;
				break;
			case "01":
				step = 0;		
				f.atlas = atlasHex;
				f.N = 3;
				f.C = 2;
				break;
			case "12":
				step = 1;		
				f.atlas = atlasHex;
				f.N = 3;
				f.C = 2;
				break;
			case "23":
				step = 2;		
				f.atlas = atlasHex;
				f.N = 3;
				f.C = 2;
				break;
			case "34":
				step = 3;		
				f.atlas = atlasHex;
				f.N = 3;
				f.C = 2;
				break;
			case "45":
				step = 4;		
				f.atlas = atlasHex;
				f.N = 3;
				f.C = 2;
				break;
			case "05":
				step = 5;		
				f.atlas = atlasHex;
				f.N = 3;
				f.C = 2;
				break;
			case "02":
				step = 0;		
				f.atlas = atlasHex;
				f.N = 19;
				f.C = 18;
				break;
			case "13":
				step = 1;		
				f.atlas = atlasHex;
				f.N = 19;
				f.C = 18;
				break;
			case "24":
				step = 2;		
				f.atlas = atlasHex;
				f.N = 19;
				f.C = 18;
				break;
			case "35":
				step = 3;		
				f.atlas = atlasHex;
				f.N = 19;
				f.C = 18;
				break;
			case "04":
				step = 4;		
				f.atlas = atlasHex;
				f.N = 19;
				f.C = 18;
				break;
			case "15":
				step = 5;		
				f.atlas = atlasHex;
				f.N = 19;
				f.C = 18;
				break;
			case "03":
				step = 0;		
				f.atlas = atlasHex;
				f.N = 23;
				f.C = 22;
				break;
			case "14":
				step = 1;		
				f.atlas = atlasHex;
				f.N = 23;
				f.C = 22;
				break;
			case "25":
				step = 2;		
				f.atlas = atlasHex;
				f.N = 23;
				f.C = 22;
				break;
			case "012":
				step = 0;		
				f.atlas = atlasHex;
				f.N = 5;
				f.C = 4;
				break;
			case "123":
				step = 1;		
				f.atlas = atlasHex;
				f.N = 5;
				f.C = 4;
				break;
			case "234":
				step = 2;		
				f.atlas = atlasHex;
				f.N = 5;
				f.C = 4;
				break;
			case "345":
				step = 3;		
				f.atlas = atlasHex;
				f.N = 5;
				f.C = 4;
				break;
			case "045":
				step = 4;		
				f.atlas = atlasHex;
				f.N = 5;
				f.C = 4;
				break;
			case "015":
				step = 5;		
				f.atlas = atlasHex;
				f.N = 5;
				f.C = 4;
				break;
			case "013":
				step = 0;		
				f.atlas = atlasHex;
				f.N = 13;
				f.C = 12;
				break;
			case "124":
				step = 1;		
				f.atlas = atlasHex;
				f.N = 13;
				f.C = 12;
				break;
			case "235":
				step = 2;		
				f.atlas = atlasHex;
				f.N = 13;
				f.C = 12;
				break;
			case "034":
				step = 3;		
				f.atlas = atlasHex;
				f.N = 13;
				f.C = 12;
				break;
			case "145":
				step = 4;		
				f.atlas = atlasHex;
				f.N = 13;
				f.C = 12;
				break;
			case "025":
				step = 5;		
				f.atlas = atlasHex;
				f.N = 13;
				f.C = 12;
				break;
			case "014":
				step = 0;		
				f.atlas = atlasHex;
				f.N = 17;
				f.C = 16;
				break;
			case "125":
				step = 1;		
				f.atlas = atlasHex;
				f.N = 17;
				f.C = 16;
				break;
			case "023":
				step = 2;		
				f.atlas = atlasHex;
				f.N = 17;
				f.C = 16;
				break;
			case "134":
				step = 3;		
				f.atlas = atlasHex;
				f.N = 17;
				f.C = 16;
				break;
			case "245":
				step = 4;		
				f.atlas = atlasHex;
				f.N = 17;
				f.C = 16;
				break;
			case "035":
				step = 5;		
				f.atlas = atlasHex;
				f.N = 17;
				f.C = 16;
				break;
			case "024":
				step = 0;		
				f.atlas = atlasHex;
				f.N = 21;
				f.C = 20;
				break;
			case "135":
				step = 1;		
				f.atlas = atlasHex;
				f.N = 21;
				f.C = 20;
				break;
			case "0123":
				step = 0;		
				f.atlas = atlasHex;
				f.N = 7;
				f.C = 6;
				break;
			case "1234":
				step = 1;		
				f.atlas = atlasHex;
				f.N = 7;
				f.C = 6;
				break;
			case "2345":
				step = 2;		
				f.atlas = atlasHex;
				f.N = 7;
				f.C = 6;
				break;
			case "0345":
				step = 3;		
				f.atlas = atlasHex;
				f.N = 7;
				f.C = 6;
				break;
			case "0145":
				step = 4;		
				f.atlas = atlasHex;
				f.N = 7;
				f.C = 6;
				break;
			case "0125":
				step = 5;		
				f.atlas = atlasHex;
				f.N = 7;
				f.C = 6;
				break;
			case "0124":
				step = 0;		
				f.atlas = atlasHex;
				f.N = 11;
				f.C = 10;
				break;
			case "1235":
				step = 1;		
				f.atlas = atlasHex;
				f.N = 11;
				f.C = 10;
				break;
			case "0234":
				step = 2;		
				f.atlas = atlasHex;
				f.N = 11;
				f.C = 10;
				break;
			case "1345":
				step = 3;		
				f.atlas = atlasHex;
				f.N = 11;
				f.C = 10;
				break;
			case "0245":
				step = 4;		
				f.atlas = atlasHex;
				f.N = 11;
				f.C = 10;
				break;
			case "0135":
				step = 5;		
				f.atlas = atlasHex;
				f.N = 11;
				f.C = 10;
				break;
			case "0134":
				step = 0;		
				f.atlas = atlasHex;
				f.N = 15;
				f.C = 14;
				break;
			case "1245":
				step = 1;		
				f.atlas = atlasHex;
				f.N = 15;
				f.C = 14;
				break;
			case "0235":
				step = 2;		
				f.atlas = atlasHex;
				f.N = 15;
				f.C = 14;
				break;
			case "01234":
				step = 0;		
				f.atlas = atlasHex;
				f.N = 9;
				f.C = 8;
				break;
			case "12345":
				step = 1;		
				f.atlas = atlasHex;
				f.N = 9;
				f.C = 8;
				break;
			case "02345":
				step = 2;		
				f.atlas = atlasHex;
				f.N = 9;
				f.C = 8;
				break;
			case "01345":
				step = 3;		
				f.atlas = atlasHex;
				f.N = 9;
				f.C = 8;
				break;
			case "01245":
				step = 4;		
				f.atlas = atlasHex;
				f.N = 9;
				f.C = 8;
				break;
			case "01235":
				step = 5;		
				f.atlas = atlasHex;
				f.N = 9;
				f.C = 8;
				break;
				
			default:
				break;
		}	
		f.TextureStep = step;
	}
	
	/// <summary>
	/// Maps a hexagon code to the structures entry of its base shape and writes the rotation step
	/// onto it. Codes of the same shape return the same MyTexture instance, so each call overwrites
	/// Step for every earlier holder of that instance.
	/// </summary>
	MyTexture GetTextureByCode(string code) {
		
		MyTexture Text = null;
		
		switch(code) {
			case "0":
				int step = 0;		
				Text = GetTexturesByCode("0");
				Text.Step = step;
				break;
			case "1":
				step = 1;
				Text = GetTexturesByCode("0");
				Text.Step = step;
				break;
			case "2":
				step = 2;
				Text = GetTexturesByCode("0");
				Text.Step = step;
				break;
			case "3":
				step = 3;
				Text = GetTexturesByCode("0");
				Text.Step = step;
				break;
			case "4":
				step = 4;
				Text = GetTexturesByCode("0");
				Text.Step = step;
				break;
			case "5":
				step = 5;
				Text = GetTexturesByCode("0");
				Text.Step = step;
				break;
			case "01":
				step = 0;
				Text = GetTexturesByCode("01");
				Text.Step = step;
				break;
			case "12":
				step = 1;
				Text = GetTexturesByCode("01");
				Text.Step = step;
				break;
			case "23":
				step = 2;
				Text = GetTexturesByCode("01");
				Text.Step = step;
				break;
			case "34":
				step = 3;
				Text = GetTexturesByCode("01");
				Text.Step = step;
				break;
			case "45":
				step = 4;
				Text = GetTexturesByCode("01");
				Text.Step = step;
				break;
			case "05":
				step = 5;
				Text = GetTexturesByCode("01");
				Text.Step = step;
				break;
			case "02":
				step = 0;
				Text = GetTexturesByCode("02");
				Text.Step = step;
				break;
			case "13":
				step = 1;
				Text = GetTexturesByCode("02");
				Text.Step = step;
				break;
			case "24":
				step = 2;
				Text = GetTexturesByCode("02");
				Text.Step = step;
				break;
			case "35":
				step = 3;
				Text = GetTexturesByCode("02");
				Text.Step = step;
				break;
			case "04":
				step = 4;
				Text = GetTexturesByCode("02");
				Text.Step = step;
				break;
			case "15":
				step = 5;
				Text = GetTexturesByCode("02");
				Text.Step = step;
				break;
			case "03":
				step = 0;
				Text = GetTexturesByCode("03");
				Text.Step = step;
				break;
			case "14":
				step = 1;
				Text = GetTexturesByCode("03");
				Text.Step = step;
				break;
			case "25":
				step = 2;
				Text = GetTexturesByCode("03");
				Text.Step = step;
				break;
			case "012":
				step = 0;
				Text = GetTexturesByCode("012");
				Text.Step = step;
				break;
			case "123":
				step = 1;
				Text = GetTexturesByCode("012");
				Text.Step = step;
				break;
			case "234":
				step = 2;
				Text = GetTexturesByCode("012");
				Text.Step = step;
				break;
			case "345":
				step = 3;
				Text = GetTexturesByCode("012");
				Text.Step = step;
				break;
			case "045":
				step = 4;
				Text = GetTexturesByCode("012");
				Text.Step = step;
				break;
			case "015":
				step = 5;
				Text = GetTexturesByCode("012");
				Text.Step = step;
				break;
			case "013":
				step = 0;
				Text = GetTexturesByCode("013");
				Text.Step = step;
				break;
			case "124":
				step = 1;
				Text = GetTexturesByCode("013");
				Text.Step = step;
				break;
			case "235":
				step = 2;
				Text = GetTexturesByCode("013");
				Text.Step = step;
				break;
			case "034":
				step = 3;
				Text = GetTexturesByCode("013");
				Text.Step = step;
				break;
			case "145":
				step = 4;
				Text = GetTexturesByCode("013");
				Text.Step = step;
				break;
			case "025":
				step = 5;
				Text = GetTexturesByCode("013");
				Text.Step = step;
				break;
			case "014":
				step = 0;
				Text = GetTexturesByCode("014");
				Text.Step = step;
				break;
			case "125":
				step = 1;
				Text = GetTexturesByCode("014");
				Text.Step = step;
				break;
			case "023":
				step = 2;
				Text = GetTexturesByCode("014");
				Text.Step = step;
				break;
			case "134":
				step = 3;
				Text = GetTexturesByCode("014");
				Text.Step = step;
				break;
			case "245":
				step = 4;
				Text = GetTexturesByCode("014");
				Text.Step = step;
				break;
			case "035":
				step = 5;
				Text = GetTexturesByCode("014");
				Text.Step = step;
				break;
			case "024":
				step = 0;
				Text = GetTexturesByCode("024");
				Text.Step = step;
				break;
			case "135":
				step = 1;
				Text = GetTexturesByCode("024");
				Text.Step = step;
				break;
			case "0123":
				step = 0;
				Text = GetTexturesByCode("0123");
				Text.Step = step;
				break;
			case "1234":
				step = 1;
				Text = GetTexturesByCode("0123");
				Text.Step = step;
				break;
			case "2345":
				step = 2;
				Text = GetTexturesByCode("0123");
				Text.Step = step;
				break;
			case "0345":
				step = 3;
				Text = GetTexturesByCode("0123");
				Text.Step = step;
				break;
			case "0145":
				step = 4;
				Text = GetTexturesByCode("0123");
				Text.Step = step;
				break;
			case "0125":
				step = 5;
				Text = GetTexturesByCode("0123");
				Text.Step = step;
				break;
			case "0124":
				step = 0;
				Text = GetTexturesByCode("0124");
				Text.Step = step;
				break;
			case "1235":
				step = 1;
				Text = GetTexturesByCode("0124");
				Text.Step = step;
				break;
			case "0234":
				step = 2;
				Text = GetTexturesByCode("0124");
				Text.Step = step;
				break;
			case "1345":
				step = 3;
				Text = GetTexturesByCode("0124");
				Text.Step = step;
				break;
			case "0245":
				step = 4;
				Text = GetTexturesByCode("0124");
				Text.Step = step;
				break;
			case "0135":
				step = 5;
				Text = GetTexturesByCode("0124");
				Text.Step = step;
				break;
			case "0134":
				step = 0;
				Text = GetTexturesByCode("0134");
				Text.Step = step;
				break;
			case "1245":
				step = 1;
				Text = GetTexturesByCode("0134");
				Text.Step = step;
				break;
			case "0235":
				step = 2;
				Text = GetTexturesByCode("0134");
				Text.Step = step;
				break;
			case "01234":
				step = 0;
				Text = GetTexturesByCode("01234");
				Text.Step = step;
				break;
			case "12345":
				step = 1;
				Text = GetTexturesByCode("01234");
				Text.Step = step;
				break;
			case "02345":
				step = 2;
				Text = GetTexturesByCode("01234");
				Text.Step = step;
				break;
			case "01345":
				step = 3;
				Text = GetTexturesByCode("01234");
				Text.Step = step;
				break;
			case "01245":
				step = 4;
				Text = GetTexturesByCode("01234");
				Text.Step = step;
				break;
			case "01235":
				step = 5;
				Text = GetTexturesByCode("01234");
				Text.Step = step;
				break;
			default:
				break;
		}
		
		return Text;
	}
	
	/// <summary>
	/// Picks the builder for the board type: hexagon, flat square, or cube when the mode is
	/// Quadrogon3D.
	/// </summary>
	void CreateGameLevel(bool PlaySaved) {
		if(Global.type == GameType.Hexagon) {
			CreateGameLevelH(PlaySaved);
		} else if(Global.type == GameType.Quadrogon) {
			if(Global.gType == GameMode.Quadrogon3D) {
				CreateGameLevelQ_3D(PlaySaved);
			} else {
				CreateGameLevelQ(PlaySaved);
			}
		}
	}
	
	/// <summary>
	/// Builds hexagon tiles, links their six neighbours, orders them into GFigure.Figures, then
	/// restores a save or fills a new layout and starts the intro by clearing Initialized.
	/// </summary>
	void CreateGameLevelH(bool PlaySaved) {
		
		List<List<GFigure>> rows = CreateFigures();
		FormRoundFigures(rows);
		
		List<GFigure> figures = new List<GFigure>();
		FormFigures(rows, figures);  
		
		SortDownToUp(figures);
		
		if(!PlaySaved) {
			GameIsOpenedFromSavedGame = false;
		} else {
			GameIsOpenedFromSavedGame = OpenGame(GFigure.Figures);
		}
		
		if(!GameIsOpenedFromSavedGame) {
			int i = 0;
			// GFigure.FillLevelQ is retried while GFigure.AreEmptyFigures reports empty tiles,
			// clearing before each retry, for at most 100 attempts.
			while(true) {
				GFigure.FillLevelQ(0, -1);
				if(GFigure.AreEmptyFigures()) {
					GFigure.ClearFiguresToEmpty();
					i++;
					if(i == 100) {
						break;
					}
				} else {
					break;
				}
			}
			SetRealFigures();
			TotalTime = 0f;
			Initialized = false;
		}
		
		// The last figure in the list is the one whose intro turn InitializeControl watches.
		if(GFigure.Figures.Count > 0) {
			LastFigure = GFigure.Figures[GFigure.Figures.Count - 1];
		}
		GFigure.SelectedFigure = null;
	}
	
	/// <summary>
	/// Square version of CreateGameLevelH, with four neighbours per tile.
	/// </summary>
	void CreateGameLevelQ(bool PlaySaved) {
		
		List<List<GFigure>> rows = CreateFiguresQ();
		FormRoundFiguresQ(rows);
		
		List<GFigure> figures = new List<GFigure>();
		FormFiguresQ(rows, figures);  
		
		SortDownToUpQ(figures);

		// Only Hard mode turns missing edge neighbours into wrap-around links.
		if(Global.gType == GameMode.Hard) {
			SetNullRoundFiguresValues();
		}
		
		if(!PlaySaved) {
			GameIsOpenedFromSavedGame = false;
		} else {
			GameIsOpenedFromSavedGame = OpenGame(GFigure.Figures);
		}
		
		if(!GameIsOpenedFromSavedGame) {
			int i = 0;
			while(true) {
				GFigure.FillLevelQuadro(0, -1);
				if(GFigure.AreEmptyFigures()) {
					GFigure.ClearFiguresToEmpty();
					i++;
					if(i == 100) {
						break;
					}
				} else {
					break;
				}
			}
			SetRealFiguresQ();
			TotalTime = 0f;
			Initialized = false;
		}
		
		if(GFigure.Figures.Count > 0) {
			LastFigure = GFigure.Figures[GFigure.Figures.Count - 1];
		}
		GFigure.SelectedFigure = null;
	}
	
	/// <summary>
	/// Cube version: builds all six faces, then restores or fills as the flat builders do.
	/// </summary>
	void CreateGameLevelQ_3D(bool PlaySaved) {
		
		CreateFiguresQ_3D();

		if(!PlaySaved) {
			GameIsOpenedFromSavedGame = false;
		} else {
			GameIsOpenedFromSavedGame = OpenGame(GFigure.Figures);
		}
		
		if(!GameIsOpenedFromSavedGame) {
			int i = 0;
			while(true) {
				GFigure.FillLevelQuadro(0, -1);
				if(GFigure.AreEmptyFigures()) {
					GFigure.ClearFiguresToEmpty();
					i++;
					if(i == 100) {
						break;
					}
				} else {
					break;
				}
			}
			SetRealFiguresQ();
			TotalTime = 0f;
			Initialized = false;
		}
		
		if(GFigure.Figures.Count > 0) {
			LastFigure = GFigure.Figures[GFigure.Figures.Count - 1];
		}
		GFigure.SelectedFigure = null;
		
		// A new cube starts in a fixed tilted pose, and the TouchControl angles are set to match.
		// A restored cube already got its saved pose in OpenGame.
		if(!GameIsOpenedFromSavedGame) {
			FiguresContainer.transform.localEulerAngles = new Vector3(15, 135, -15);
			TouchControl tc = FiguresContainer.GetComponent<TouchControl>();
			tc.angleX3D = -15;
			tc.angleY3D = 315;
			tc.angleZ3D = 15;
		}
	}
	
	/// <summary>
	/// Builds six dimension by dimension faces, each a CubeSide holding its rows, links neighbours
	/// within each face, then stitches the twelve edges across faces. It fills GFigure.Figures with
	/// all 6 * d * d tiles and renumbers Index to match list positions.
	/// </summary>
	void CreateFiguresQ_3D() {
		float cW = 1;
		float cOx = dimension;
		float cOy = dimension;
		
		List<List<GFigure>> rows = null;
		CubeSide side;
		List<CubeSide> sides = new List<CubeSide>();
		for(int i = 0; i < 6; i++) {
			GameObject go = (GameObject)Instantiate(cubeSide, new Vector3(0, 0, 0), Quaternion.identity);
			go.transform.parent = FiguresContainer.transform;
			rows = new List<List<GFigure>>();
			for(int j = 0; j < dimension; j++) {
				rows.Add(new List<GFigure>());
			}
			
			float cX;
			float cY;
			float cZ;
			List<GFigure> row;
			for(int j = 0; j < dimension; j++) {
				for(int k = 0; k < dimension; k++) {
					// Same centred unit grid as CreateFiguresQ, built in the face's local space
					// before the face is moved.
					cX = cW * k - cOx/2 + cW/2;
					cZ = 0;
					cY = -(j + cW/2 - cOy/2);
					GameObject fem = (GameObject)Instantiate(fEmpty3D, new Vector3(cX, cY, cZ), Quaternion.identity);
					GFigure f = (GFigure)fem.GetComponent("GFigure");
					f.NullBusyIndexes();
					f.transform.parent = go.transform;
					f.X = cX; f.Y = cY; f.Z = cZ;
					f.ParentObj = fem;
					f.CubeSideIndex = i + 1;
					row = rows[j];
					row.Add(f);
				}
			}
			
			// In-face links leave nulls at face edges; the seam loops below replace them with
			// tiles on the adjacent face.
			FormRoundFiguresQ(rows);

			side = (CubeSide)go.GetComponent<CubeSide>();
			side.SideNumber = i + 1;
			side.rows = rows;
			sides.Add(side);
			// Faces sit half a board width from the centre: 0 at -z, 2 at +z turned 180 degrees
			// about x, 1 and 3 below and above, and 4 and 5 on the -x and +x sides.
			switch(i) {
				case 0:
					go.transform.position = new Vector3(0, 0, -cOx/2);
					break;
				case 1:
					go.transform.position = new Vector3(0, -cOx/2, 0);
					go.transform.Rotate(-90, 0, 0);
					break;
				case 2:
					go.transform.position = new Vector3(0, 0, cOx/2);
					go.transform.Rotate(-180, 0, 0);
					break;
				case 3:
					go.transform.position = new Vector3(0, cOx/2, 0);
					go.transform.Rotate(90, 0, 0);
					break;
				case 4:
					go.transform.position = new Vector3(-cOx/2, 0, 0);
					go.transform.Rotate(0, 90, 0);
					break;
				case 5:
					go.transform.position = new Vector3(cOx/2, 0, 0);
					go.transform.Rotate(0, -90, 0);
					break;
				default:
					break;
			}
		}
		
		// Neighbour slots are 0 top, 1 right, 2 bottom, 3 left. Each seam writes both directions,
		// so the links on the two faces stay symmetric.
		List<GFigure> figs = sides[0].getUpFigures(); 
		List<GFigure> figsDown = sides[3].getDownFigures(); 
		for(int k = 0; k < figs.Count; k++) {
			figs[k].RoundFigures[0] = figsDown[k];
			figsDown[k].RoundFigures[2] = figs[k];
		}
		
		figs = sides[0].getDownFigures(); 
		figsDown = sides[1].getUpFigures(); 
		for(int k = 0; k < figs.Count; k++) {
			figs[k].RoundFigures[2] = figsDown[k];
			figsDown[k].RoundFigures[0] = figs[k];
		}
		
		figs = sides[0].getLeftFigures(); 
		figsDown = sides[4].getRightFigures(); 
		for(int k = 0; k < figs.Count; k++) {
			figs[k].RoundFigures[3] = figsDown[k];
			figsDown[k].RoundFigures[1] = figs[k];
		}
		
		figs = sides[0].getRightFigures(); 
		figsDown = sides[5].getLeftFigures(); 
		for(int k = 0; k < figs.Count; k++) {
			figs[k].RoundFigures[1] = figsDown[k];
			figsDown[k].RoundFigures[3] = figs[k];
		}
		
		// On some seams the two edges run in opposite directions, so tile k pairs with tile Count
		// - 1 - k. For d = 3, tile 0 pairs with tile 2.
		figs = sides[1].getLeftFigures(); 
		figsDown = sides[4].getDownFigures(); 
		for(int k = 0; k < figs.Count; k++) {
			figs[k].RoundFigures[3] = figsDown[figsDown.Count - 1 - k];
			figsDown[figsDown.Count - 1 - k].RoundFigures[2] = figs[k];
		}
		
		figs = sides[1].getRightFigures(); 
		figsDown = sides[5].getDownFigures(); 
		for(int k = 0; k < figs.Count; k++) {
			figs[k].RoundFigures[1] = figsDown[k];
			figsDown[k].RoundFigures[2] = figs[k];
		}
		
		figs = sides[1].getDownFigures(); 
		figsDown = sides[2].getUpFigures(); 
		for(int k = 0; k < figs.Count; k++) {
			figs[k].RoundFigures[2] = figsDown[k];
			figsDown[k].RoundFigures[0] = figs[k];
		}
		
		figs = sides[2].getLeftFigures(); 
		figsDown = sides[4].getLeftFigures(); 
		for(int k = 0; k < figs.Count; k++) {
			figs[k].RoundFigures[3] = figsDown[figsDown.Count - 1 - k];
			figsDown[figsDown.Count - 1 - k].RoundFigures[3] = figs[k];
		}
		
		figs = sides[2].getRightFigures(); 
		figsDown = sides[5].getRightFigures(); 
		for(int k = 0; k < figs.Count; k++) {
			figs[k].RoundFigures[1] = figsDown[figsDown.Count - 1 - k];
			figsDown[figsDown.Count - 1 - k].RoundFigures[1] = figs[k];
		}
		
		figs = sides[2].getDownFigures(); 
		figsDown = sides[3].getUpFigures(); 
		for(int k = 0; k < figs.Count; k++) {
			figs[k].RoundFigures[2] = figsDown[k];
			figsDown[k].RoundFigures[0] = figs[k];
		}
		
		figs = sides[4].getUpFigures(); 
		figsDown = sides[3].getLeftFigures(); 
		for(int k = 0; k < figs.Count; k++) {
			figs[k].RoundFigures[0] = figsDown[k];
			figsDown[k].RoundFigures[3] = figs[k];
		}
		
		figs = sides[5].getUpFigures(); 
		figsDown = sides[3].getRightFigures(); 
		for(int k = 0; k < figs.Count; k++) {
			figs[k].RoundFigures[0] = figsDown[figsDown.Count - 1 - k];
			figsDown[figsDown.Count - 1 - k].RoundFigures[1] = figs[k];
		}
		
		// FormFiguresQ empties sides[0].rows. Face 0 enters the list first, centre tile first,
		// since SortDownToUpQ clears GFigure.Figures and reverses the spiral.
		List<GFigure> figuresA = new List<GFigure>();
		FormFiguresQ(sides[0].rows, figuresA);
		SortDownToUpQ(figuresA);
		
		// Each pass j appends one d-tile band from faces 4, 1 and 5, then d tiles from face 3, so
		// four faces contribute d*d tiles each.
		for(int j = 0; j < dimension; j++) {
			figs = sides[4].getColumnFigures(dimension - 1 - j); 
			for(int k = 0; k < figs.Count; k++) {
				GFigure.Figures.Add(figs[k]);
			}
			
			figs = sides[1].getRowFigures(j); 
			for(int k = 0; k < figs.Count; k++) {
				GFigure.Figures.Add(figs[k]);
			}
			
			figs = sides[5].getColumnFigures(j); 
			for(int k = figs.Count - 1; k >= 0; k--) {
				GFigure.Figures.Add(figs[k]);
			}
			
			// Face 3 is split across two rows per pass. For d = 3: pass 0 takes row 2 cells 2..0
			// and row 1 cell 0, pass 1 takes row 1 cells 2..1 and row 0 cells 1..0, pass 2 takes
			// row 0 cell 2, giving 9 tiles with none repeated.
			figs = sides[3].getRowFigures(dimension - 1 - j); 
			for(int k = figs.Count - 1; k >= j; k--) {
				GFigure.Figures.Add(figs[k]);
			}
			
			if(dimension - 1 - j - 1 >= 0) {
				figs = sides[3].getRowFigures(dimension - 1 - j - 1); 
				for(int k = j; k >= 0; k--) {
					GFigure.Figures.Add(figs[k]);
				}
			}
		}
		
		// Face 2 goes last, in the order produced by FormFiguresForThirdSide_3D, without
		// reversing.
		figuresA.Clear();
		FormFiguresForThirdSide_3D(sides[2].rows, figuresA);
		foreach(GFigure f in figuresA) {
			GFigure.Figures.Add(f);
		}
		
		// Index is reassigned here because the indices SortDownToUpQ gave face 0 hold only within
		// that face.
		for(int i = 0; i < GFigure.Figures.Count; i++) {
			GFigure.Figures[i].Index = i;
		}
	}
	
	/// <summary>
	/// Consumes rows while listing one ring per call. For rows abc/def/ghi the order is i h g, d, a
	/// b c, f, then e on the next call, so each ring starts at the bottom-right corner and ends at
	/// the tile right of the top-right corner.
	/// </summary>
	void FormFiguresForThirdSide_3D(List<List<GFigure>> rows, List<GFigure> figures) {
		if(rows.Count == 0) {
			return; 
		}
		List<GFigure> row = rows[rows.Count - 1];
		rows.Remove(row);
		for(int i = row.Count - 1; i >= 0; i--) {
			figures.Add(row[i]);
		}

		List<GFigure> last = null; 
		if(rows.Count > 0) {
			last = rows[0];
			rows.Remove(last);
		}
		
		if(rows.Count == 0) {
			if(last != null) {
				for(int i = 0; i < last.Count; i++) {
					figures.Add(last[i]);
				}
			}
			return; 
		}
		
		for(int i = rows.Count - 1; i >= 0; i--) {
			figures.Add(rows[i][0]);
		}
		

		for(int i = 0; i < last.Count; i++) {
			figures.Add(last[i]);
		}
		
		for(int i = 0; i < rows.Count; i++) {
			figures.Add(rows[i][rows[i].Count-1]);
		}

		for(int i = 0; i < rows.Count; i++) {
			rows[i].RemoveAt(0);
			rows[i].RemoveAt(rows[i].Count - 1);
		}
		
		FormFiguresForThirdSide_3D(rows, figures);
	}
	
	/// <summary>
	/// Centred square grid of unit cells. For d = 3, columns sit at x -1, 0 and 1 and rows at y 1,
	/// 0 and -1, top row first.
	/// </summary>
	List<List<GFigure>> CreateFiguresQ() { 
		float cW = 1;
		float cOx = dimension;
		float cOy = dimension;
		float cX;
		float cY;
		float cZ;
		
		List<List<GFigure>> rows = new List<List<GFigure>>();
		for(int i = 0; i < dimension; i++) {
			rows.Add(new List<GFigure>());
		}

		List<GFigure> row;
		for(int i = 0; i < dimension; i++) {
			for(int j = 0; j < dimension; j++) {
				cX = cW * j - cOx/2 + cW/2;
				cZ = 0;
				cY = -(i + cW/2 - cOy/2);
				GameObject fem = (GameObject)Instantiate(fEmpty, new Vector3(cX, cY, cZ), Quaternion.identity);
				GFigure f = fem.GetComponent<GFigure>();
				f.NullBusyIndexes();
				f.transform.parent = FiguresContainer.transform;
				f.X = cX; f.Y = cY; f.Z = cZ;
				f.ParentObj = fem;
				row = rows[i];
				row.Add(f);
			}
		}
		
		return rows;
	}
	
	/// <summary>
	/// Adds exactly four entries per tile: top, right, bottom, left. Edge slots get null, and the
	/// tile on the opposite edge is kept in the matching null...Figure field for
	/// SetNullRoundFiguresValues.
	/// </summary>
	void FormRoundFiguresQ(List<List<GFigure>> rows) {
		List<GFigure> row;
		List<GFigure> rowNext;
		List<GFigure> rowPrev;
		GFigure f;
		GFigure f1;
		for(int i = 0; i < rows.Count; i++) {
			row = rows[i];
			for(int j = 0; j < row.Count; j++) {
				f = row[j];
								
				if(i == 0) { //TOP
					f.RoundFigures.Add(null);
					f.nullTopFigure = rows[rows.Count - 1][j];
				} else {
					rowPrev = rows[i-1];
					f1 = rowPrev[j];
					f.RoundFigures.Add(f1);
				}
				
				if(j == row.Count - 1) { //RIGHT
					f.RoundFigures.Add(null);
					f.nullRightFigure = row[0];
				} else {
					f.RoundFigures.Add(row[j + 1]);
				}

				if(i == rows.Count - 1) { //BOTTOM
					f.RoundFigures.Add(null);
					f.nullBottomFigure = rows[0][j];
				} else {
					rowNext = rows[i+1];
					f1 = rowNext[j];
					f.RoundFigures.Add(f1);
				}
				
				if(j == 0) { //LEFT
					f.RoundFigures.Add(null);
					f.nullLeftFigure = row[row.Count - 1];
				} else {
					f.RoundFigures.Add(row[j - 1]);
				}
			}
		}
	}
	
	/// <summary>
	/// Consumes rows while listing tiles as a clockwise spiral from the outer ring inward. For
	/// abc/def/ghi it yields a b c f i h g d, then e on the next call.
	/// </summary>
	void FormFiguresQ(List<List<GFigure>> rows, List<GFigure> figures) {
		if(rows.Count == 0) {
			return;
		}
		List<GFigure> firstRow = rows[0]; //TOP
		rows.Remove(firstRow);
		List<GFigure> lastRow = null;
		if(rows.Count > 0) {
			lastRow = rows[rows.Count - 1];
			rows.Remove(lastRow);
		}
		for(int i = 0; i < firstRow.Count; i++) {
			figures.Add(firstRow[i]);
		}
		if(rows.Count == 0) {
			if(lastRow != null) {
				for(int i = 0; i < lastRow.Count; i++) {
					figures.Add(lastRow[lastRow.Count - 1 - i]);
				}
			}
			return;
		}
		for(int i = 0; i < rows.Count; i++) {//RIGHT - right column from top to bottom
			figures.Add(rows[i][rows[i].Count - 1]);
		}
		
		for(int i = 0; i < lastRow.Count; i++) {//BOTTOM by back -by bottom row from right to left
			figures.Add(lastRow[lastRow.Count - 1 - i]);
		}
		for(int i = 0; i < rows.Count; i++) {//LEFT - left column from bottom to top
			figures.Add(rows[rows.Count - 1 - i][0]);
		}
		// Drops each middle row's outer columns, already listed, so the next call sees only the
		// inner ring.
		for(int i = 0; i < rows.Count; i++) {
			rows[i].RemoveAt(0);
			rows[i].RemoveAt(rows[i].Count - 1);
		}
		FormFiguresQ(rows, figures);
	}
	
	/// <summary>
	/// Index-based spiral walk that reads rows without removing anything; level counts the rings
	/// already taken from the outside.
	/// </summary>
	void FormFiguresQ(int level, List<List<GFigure>> rows, List<GFigure> figures) {
		if(rows.Count - 1 - level*2  < 0) {
			return;
		}
		List<GFigure> firstRow = rows[0 + level]; //TOP
		List<GFigure> lastRow = null;
		if(rows.Count - 1 - level  > 0) {
			lastRow = rows[rows.Count - 1 - level];
		}
		for(int i = 0 + level; i < firstRow.Count - level; i++) {
			figures.Add(firstRow[i]);
		}
		if(rows.Count - 1 - level*2  <= 0) {
			return;
		}
		for(int i = 1 + level; i <= rows.Count - 2 - level; i++) {//RIGHT - right column from top to bottom
			figures.Add(rows[i][rows[i].Count - 1]);
		}
		
		for(int i = lastRow.Count - 1 - level; i >= 0 + level; i--) {//BOTTOM by back -by bottom row from right to left
			figures.Add(lastRow[i]);
		}
		for(int i = rows.Count - 2 - level; i >= 1 + level; i--) {//LEFT - left column from bottom to top
			figures.Add(rows[i][0]);
		}
		
		FormFiguresQ(level + 1, rows, figures);
	}
	
	/// <summary>
	/// Replaces GFigure.Figures with the spiral reversed and numbers Index from 0. For d = 3 the
	/// centre e gets 0 and the corner a gets 8, becoming LastFigure.
	/// </summary>
	void SortDownToUpQ(List<GFigure> figures) {
		GFigure.Figures.Clear();
		GFigure f;
		int j = 0;
		for(int i = figures.Count - 1; i >= 0; i--) {
			f = figures[i];
			f.Index = j; j++;
			GFigure.Figures.Add(f);
		}
		figures.Clear();
	}
	
	/// <summary>
	/// Rows grow by one cell down to the middle row and then shrink. For d = 3: 3, 4, 5, 4, 3
	/// cells.
	/// </summary>
	List<List<GFigure>> CreateFigures() {
		float cW = 0.86603f;
		float extraCount = 0f;
		float cSpaceX = 0f;
		float cSpaceY = 0f;
		float cHalfW = cW / 2f;
		float cOverlapY = 0.25f;
		float cDirection = -1f;
		float cShift = 0f;
		float cHeight = dimension * 1f + (dimension - 1f) * 0.5f;
		float cX;
		float cY;
		float cZ;
		
		List<List<GFigure>> rows = new List<List<GFigure>>();
		for(int i = 0; i < dimension * 2 - 1; i++) {
			rows.Add(new List<GFigure>());
		}
		
		for(int i = 0; i < dimension * 2 - 1; i++) {
			for(int j = 0; j < dimension + extraCount; j++) {
				// Each added cell moves the row start left by half a cell (cShift times cHalfW),
				// which centres rows of different lengths.
				cX = cW * j + j * cSpaceX + cDirection * (cHalfW + cSpaceX/2f) * cShift - (dimension - 1) * cHalfW;
				cZ = 0f;
				// Rows step down by 0.75 and start at half the board height minus 0.5. With d = 3
				// the height is 4, giving y 1.5, 0.75, 0, -0.75 and -1.5.
				cY = -i - i * cSpaceY + i * cOverlapY + (cHeight/2f - 0.5f);
				GameObject fem = (GameObject)Instantiate(fEmptyHex, new Vector3(cX, cY, cZ), Quaternion.identity);
				GFigure f = (GFigure)fem.GetComponent("GFigure");
				f.NullBusyIndexes();
				f.transform.parent = FiguresContainer.transform;
				f.X = cX; f.Y = cY; f.Z = cZ;
				f.ParentObj = fem;
				rows[i].Add(f);
			}
			// Through row d-2, cShift and extraCount grow, so the next row is wider. From the
			// middle row on, both shrink.
			if(i < dimension - 1) {
				cShift = i + 1;
				extraCount++;
				cDirection = -1f;
			} else {
				cShift--;
				extraCount--;
				cDirection = -1f;
			}
		}
		
		return rows;
	}
	
	/// <summary>
	/// Adds six entries per tile, clockwise: up-left, up-right, right, down-right, down-left, left,
	/// with null off the board. A longer row is shifted half a cell left, so in the upper half
	/// up-left is prev[j-1], while in the lower half it is prev[j].
	/// </summary>
	void FormRoundFigures(List<List<GFigure>> rows) { 
		List<GFigure> rowCur;
		List<GFigure> rowNext;
		List<GFigure> rowPrev;
		GFigure f;
		GFigure f1;
		for(int i = 0; i < rows.Count; i++) {
			rowCur = rows[i];
			for(int j = 0; j < rowCur.Count; j++) {
				f = rowCur[j];
				
				if(i == 0) {// TOP
					f.RoundFigures.Add(null);
					f.RoundFigures.Add(null);
				} else {
					rowPrev = rows[i-1];
					if(rowPrev.Count < rowCur.Count) {
						if(j - 1  >= 0) {
							f1 = rowPrev[j - 1];
							f.RoundFigures.Add(f1);
						} else {
							f.RoundFigures.Add(null);
						}
						
						if(j <= rowPrev.Count - 1) {
							f1 = rowPrev[j];
							f.RoundFigures.Add(f1);
						} else {
							f.RoundFigures.Add(null);
						}
					} else {
						f1 = rowPrev[j];
						f.RoundFigures.Add(f1);
						if(j + 1  <= rowPrev.Count - 1) {
							f1 = rowPrev[j + 1];
							f.RoundFigures.Add(f1);
						} else {
							f.RoundFigures.Add(null);
						}
					}
				}
				
				if(j == rowCur.Count - 1) { // RIGHT
					f.RoundFigures.Add(null);
				} else {
					f.RoundFigures.Add(rowCur[j + 1]);
				}

				if(i == rows.Count - 1) { // BOTTOM
					f.RoundFigures.Add(null);
					f.RoundFigures.Add(null);
				}  else {
					rowNext = rows[i+1];
					if(rowNext.Count > rowCur.Count) {
						if(j + 1  <= rowNext.Count - 1) {
							f1 = rowNext[j + 1];
							f.RoundFigures.Add(f1);
						} else {
							f.RoundFigures.Add(null);
						}
						
						f1 = rowNext[j];
						f.RoundFigures.Add(f1);
						
					} else {
						if(j <= rowNext.Count - 1) {
							f1 = rowNext[j];
							f.RoundFigures.Add(f1);
						} else {
							f.RoundFigures.Add(null);
						}
						
						if(j - 1 >= 0) {
							f1 = rowNext[j - 1];
							f.RoundFigures.Add(f1);
						} else {
							f.RoundFigures.Add(null);
						}
					}
				}
				
				if(j == 0) { // LEFT
					f.RoundFigures.Add(null);
				} else {
					f.RoundFigures.Add(rowCur[j - 1]);
				}
			}
		}
	}
	
	/// <summary>
	/// Hexagon version of the spiral. It lists the top row, the right ends, the bottom row
	/// reversed, then the left ends from the bottom up to the second row. For d = 2 (ab/cde/fg) it
	/// yields a b e g f, then c d, where c closes the ring and d is the centre.
	/// </summary>
	void FormFigures(List<List<GFigure>> rows, List<GFigure> figures) {
		if(rows.Count == 0) {
			return;
		}
		List<GFigure> firstRow = rows[0];
		rows.Remove(firstRow);
		List<GFigure> lastRow = null;
		if(rows.Count > 0) {
			lastRow = rows[rows.Count - 1];
			rows.Remove(lastRow);
		}
		for(int i = 0; i < firstRow.Count; i++) {
			figures.Add(firstRow[i]);
		}
		
		if(rows.Count == 0) {
			return;
		}

		for(int i = 0; i < rows.Count; i++) {
			figures.Add(rows[i][rows[i].Count - 1]);
			rows[i].RemoveAt(rows[i].Count - 1);
		}
		for(int i = lastRow.Count - 1; i >= 0; i--) {
			figures.Add(lastRow[i]);
		}
		for(int i = rows.Count - 1; i >= 1; i--) {
			figures.Add(rows[i][0]);
			rows[i].RemoveAt(0);
		}
		
		FormFigures(rows, figures);
	}
	
	/// <summary>
	/// Reverses into GFigure.Figures, emptying figures and numbering Index from 0. It appends
	/// without clearing GFigure.Figures, unlike SortDownToUpQ.
	/// </summary>
	void SortDownToUp(List<GFigure> figures) {
		GFigure f;
		int j = 0;
		for(int i = figures.Count - 1; i >= 0; i--) {
			f = figures[i];
			f.Index = j; j++;
			GFigure.Figures.Add(f);
			figures.RemoveAt(i);
		}
	}
	
	/// <summary>
	/// Pairs GFigure.Figures and cloned by position and rebuilds the clone's neighbours from each
	/// original. It stops at the first position where both lists hold the same object; cloned must
	/// be at least as long as GFigure.Figures.
	/// </summary>
	void SetToClonedFigureRoundFigures(List<GFigure> cloned) {
		for(int i = 0; i < GFigure.Figures.Count; i++) {
			GFigure fC = GFigure.Figures[i];
			GFigure f = cloned[i];
			if (fC == f) {
				return;
			}
			f.RoundFigures.Clear();
			f.SetRoundFigures(cloned, fC);
		}
	}
	
	void CopyClonedFiguresToFiguresList(List<GFigure> cloned) {
		foreach (GFigure f in cloned) {
			GFigure.Figures.Add(f);
		}
	}

	/// <summary>
	/// Per-frame work while Global.GAMING is set: the clock, the end-of-level steps and the intro.
	/// </summary>
	public void GameUpdate() {
		
		if(!Global.GAMING) {
			return;
		}

		UpdateGameTime();
		DestroyControl();
		InitializeControl();
		OnGameIsOverDelay();
	}
	
	/// <summary>
	/// Runs only after the intro, before the end, and while freezeScore is false. The text is
	/// reassigned only when the string changes, at most once per second.
	/// </summary>
	private void UpdateGameTime() {
		if(Initialized & !NeedGameIsOverDelay & !NeedToDestroy & !GameFullFinished & !freezeScore) {
			thisTSP = DateTime.Now - GameStartTime;
			// Under a day the format is HH:MM:SS; past that a day field is put in front.
			if(thisTSP.Days == 0) {
				timeVal = Global.FormatDateValueToTwoDigitString(thisTSP.Hours.ToString()) + ":" + Global.FormatDateValueToTwoDigitString(thisTSP.Minutes.ToString()) + ":" + Global.FormatDateValueToTwoDigitString(thisTSP.Seconds.ToString());
			} else {
				timeVal = Global.FormatDateValueToTwoDigitString(thisTSP.Days.ToString()) + ":" + Global.FormatDateValueToTwoDigitString(thisTSP.Hours.ToString()) + ":" + Global.FormatDateValueToTwoDigitString(thisTSP.Minutes.ToString()) + ":" + Global.FormatDateValueToTwoDigitString(thisTSP.Seconds.ToString());
			}
			if(timeVal != TimeDisplay.text) {
				TimeDisplay.text = timeVal;
			}
		}
	}
	
	/// <summary>
	/// Handles the NeedToDestroy set by GameIsOver and sets the final camera size.
	/// </summary>
	private void DestroyControl() {
		if(!NeedToDestroy) {
			return;
		}
		DestroyTime = 0.0f;
		NeedToDestroy = false;
		GFigure.game.SetCameraOrtoSizeAtEnd();
	}
	
	/// <summary>
	/// During the intro, each figure advances its own turn every frame. When LastFigure reports its
	/// turn done, the container spin starts once.
	/// </summary>
	private void InitializeControl() {
		if(Initialized) {
			return;
		}
		TotalTime += Time.deltaTime;

		if(LastFigure != null) {
			for(int i = 0; i < GFigure.Figures.Count; i++) {
				GFigure f = GFigure.Figures[i];
				f.ControlInitRotation();
			}
			if(LastFigure.InitRotated && !Initialized && !RotationFiguresContainerStarted) {
				RotationFiguresContainerStarted = true;
				StartCoroutine(RotateGameContainer());
			}
		}
	}
	
	/// <summary>
	/// After GameIsOverDelayTime has passed since NeedGameIsOverDelay was set, the level becomes
	/// finished: the camera takes its final size, only Back stays shown, the clock stops through
	/// GameIsOver, and the banner is removed.
	/// </summary>
	private void OnGameIsOverDelay() {
		if(!NeedGameIsOverDelay) {
			return;
		}
		GameIsOverTime += Time.deltaTime;
		
		if(GameIsOverTime >= GameIsOverDelayTime) {
			GameIsOverTime = 0.0f;
			NeedGameIsOverDelay = false;
			GFigure.game.SetCameraOrtoSizeAtEnd();
			GameFullFinished = true;
			
			HideMenusShowBackMenuAtEnd();
			GameIsOver();
			
			if(!Global.GameWithoutAds) {
				DeleteBannerAndStopBanerCoroutine();
			}
		}
	}
	
	/// <summary>
	/// Started by name, and only when ads are on.
	/// </summary>
	private void StartMobclixReklama() {
		if(!Global.GameWithoutAds) {
			StartCoroutine("StartReklama");
		}
	}
	
	private IEnumerator ControlReklamaTime() { 
		yield return 0;
	}

	/// <summary>
	/// Waits ReklamaFirstShowDelayTime, then creates the banner once unless
	/// DeleteBannerAndStopBanerCoroutine ran in the meantime.
	/// </summary>
	IEnumerator StartReklama() { 
		while (!BanerCreated) {
			yield return new WaitForSeconds(ReklamaFirstShowDelayTime);
			if(BanerDeleted) {
				break;	
			}
			MobclixAndroidAdapter.CreateBaner();
			BanerCreated = true;
			break;
		}
		yield return 0;
	}	
	
	private void adDidLoadEvent() {
		
		if(IsShowHideMode) {
			StartCoroutine(ControlReklamaTime());
		}
	}
	
	private void adDidFailEvent( string error ) {
	}

	private void fullScreenAdShownEvent() {
	}

	private void openAllocationLoadedEvent() {
	}

	private void fullScreenAdDidLoadEvent() {
	}
	
	/// <summary>
	/// Runs once per game. StopAllCoroutines stops every coroutine on this behaviour, including a
	/// pending StartReklama.
	/// </summary>
	private void DeleteBannerAndStopBanerCoroutine()  {
		if(BanerDeleted) {
			return;	
		}
		BanerDeleted = true;
		if(!BanerCreated) {
			StopAllCoroutines();
			return;	
		}
		MobclixAndroid.destroyBanner();
		StopAllCoroutines();
	}
	
	void PlayMess() {
		GFigure.StartMessSound();
	}
}
