/*
 * Turns Unity's per-frame input into C# events: accelerometer samples, Android Menu and Back key
 * presses, one- and two-finger touch phases, taps, pans and pinch zooms. Update polls the three
 * sources in that order every frame, and each handler returns early when its toggle is off. A
 * handler only raises an event that has a subscriber. Touch handling keeps the previous pan and
 * zoom positions in fields from frame to frame, so pan and zoom deltas are always measured against
 * the last frame that touched them. Start also publishes screen size in pixels and in orthographic
 * world units through static fields.
 */
using UnityEngine;

public class EventListener : MonoBehaviour {
    //== Settings ==
    public bool _ControlAcceleration = true;
    public bool _ControlScreenTouch = true;
    public bool _ControlSystemKeysTouch = true; // Hardware Key
	
    //== Screen Metrics ==
    public static int ScreenWidth;
    public static int ScreenHeight;
    public static float ScreenOeWidth;
    public static float ScreenOeHeight;
	
    //== Fields ==
    Vector2 Pan_BeforePosition;
    Vector3 Zoom_BeforePosition1;
    Vector3 Zoom_BeforePosition2;
    /// <summary>
    /// This is true only from a one-finger Began until any Move or any second finger, so a drag or
    /// pinch is never reported as a click.
    /// </summary>
    bool IsClicking;
	
    //== Delegate ==
    public delegate void OneTouchHandler(Touch touch);
    public delegate void TwoTouchHandler(Touch touch1, Touch touch2);
    public delegate void AccelerationHandler(AccelerationEvent aEvent);
    public delegate void ZoomHandler(Vector3 beforeScreenPosition1, Vector3 beforeScreenPosition2, Vector3 thisScreenPosition1, Vector3 thisScreenPosition2);
    public delegate void PanHandler(Vector2 beforeScreenPosition, Vector2 thisScreenPosition);
	
    //== Events ==
    public event OneTouchHandler OnScreenOneTouch_Began = null;
    public event OneTouchHandler OnScreenOneTouch_Stay = null;
    public event OneTouchHandler OnScreenOneTouch_Moved = null;
    public event OneTouchHandler OnScreenOneTouch_Ended = null;
	
    public event TwoTouchHandler OnScreenTwoTouch_Began = null;
    public event TwoTouchHandler OnScreenTwoTouch_Stay = null;
    public event TwoTouchHandler OnScreenTwoTouch_Moved = null;
    public event TwoTouchHandler OnScreenTwoTouch_Ended = null;
	
    public event OneTouchHandler OnScreenClicked = null;
    public event ZoomHandler OnZoom = null;
	public event PanHandler OnPan = null;
    public event AccelerationHandler OnAcceleration = null;
	
    public event System.Action OnAndroidKeyDown_Menu = null;
    public event System.Action OnAndroidKeyDown_Return = null;
    public event System.Action OnAndroidKeyUp_Menu = null;
    public event System.Action OnAndroidKeyUp_Return = null;
	
	#region METHODS
	void Start () {
        ScreenWidth = Screen.width;
        ScreenHeight = Screen.height;
        
        // The visible height is twice the orthographic size, and the width scales it by the aspect
        // ratio. For example, a size of 5 on a 1920x1080 screen gives a height of 10 and a width
        // of 10*1920/1080 ≈ 17.78. Camera.main needs a camera tagged MainCamera.
        ScreenOeHeight = 1f * Camera.main.orthographicSize * 2;
        ScreenOeWidth = ScreenOeHeight * ScreenWidth / ScreenHeight;
	}
	
	void Update () {
        ControlAcceleration();
        SystemMenuTouchControl();
        TouchControl();
	}
	
    void ControlAcceleration () {
        if (false == _ControlAcceleration) return;
        if (null == OnAcceleration) return;
        if (0 == Input.accelerationEvents.Length) return;

        foreach (var var in Input.accelerationEvents) {
            OnAcceleration(var);
        }
    }
	
    void SystemMenuTouchControl () {
        if (false == _ControlSystemKeysTouch) return;
        if (Application.platform != RuntimePlatform.Android) {
             return;
        }
		
        // Down and Up sit in if/else, so if both happen in one frame, only the Down event is
        // raised.
        if (Input.GetKeyDown(KeyCode.Menu)) {
            if (null != OnAndroidKeyDown_Menu) OnAndroidKeyDown_Menu();
        }
        else if (Input.GetKeyUp(KeyCode.Menu)) {
            if (null != OnAndroidKeyUp_Menu) OnAndroidKeyUp_Menu();
        }
		
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (null != OnAndroidKeyDown_Return) OnAndroidKeyDown_Return();
        }
        else if (Input.GetKeyUp(KeyCode.Escape)) {
            if (null != OnAndroidKeyUp_Return) OnAndroidKeyUp_Return();
        }
    }
	
    void TouchControl () {
        if (false == _ControlScreenTouch) return;
        if (0 == Input.touchCount) return;
		
        switch (Input.touchCount) {
            case 1:
                if (Input.touches[0].phase == TouchPhase.Began) {
                    IsClicking = true;
                    Pan_BeforePosition = Input.touches[0].position;
					
                    if (null != OnScreenOneTouch_Began) OnScreenOneTouch_Began(Input.touches[0]);
                }
                else if (Input.touches[0].phase == TouchPhase.Moved) {
                    IsClicking = false;
					
                    if (null != OnScreenOneTouch_Moved) OnScreenOneTouch_Moved(Input.touches[0]);
                    // OnPan gets the previous and current positions, then the anchor moves
                    // forward. For example, Began at (100,200) and Moved to (110,205) gives
                    // OnPan((100,200),(110,205)), and the next pan starts from (110,205).
                    if (null != OnPan) OnPan(Pan_BeforePosition, Input.touches[0].position);
					
                    Pan_BeforePosition = Input.touches[0].position;
                }
                else if (Input.touches[0].phase == TouchPhase.Ended) {
                    if (null != OnScreenOneTouch_Ended) OnScreenOneTouch_Ended(Input.touches[0]);
                    if (IsClicking) {
                        if (null != OnScreenClicked) OnScreenClicked(Input.touches[0]);
                        IsClicking = false;
                    }
					
                    Pan_BeforePosition = Vector2.zero;
                }
                else if (Input.touches[0].phase != TouchPhase.Moved) {
                    if (null != OnScreenOneTouch_Stay) OnScreenOneTouch_Stay(Input.touches[0]);
                    Pan_BeforePosition = Input.touches[0].position;
                }
                    
                break;
                
            case 2:
                // More than two touches fall to the default case and raise nothing.
                IsClicking = false;
				
                // A new finger resets the zoom baseline, so the first OnZoom measures from the
                // positions at which the pinch began.
                if (Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began) {
                    if (null != OnScreenTwoTouch_Began) OnScreenTwoTouch_Began(Input.touches[0], Input.touches[1]);
					
                    ZoomRememberBeforePositions();
                }
                else if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[1].phase == TouchPhase.Ended) {
                    if (null != OnScreenTwoTouch_Ended) OnScreenTwoTouch_Ended(Input.touches[0], Input.touches[1]);
                    ZoomClearPositions();
					
                    // The finger still down becomes the pan anchor for the one-touch phase that
                    // follows.
                    if (Input.touches[0].phase == TouchPhase.Ended) Pan_BeforePosition = Input.touches[1].position;
                    if (Input.touches[1].phase == TouchPhase.Ended) Pan_BeforePosition = Input.touches[0].position;
                }
                else if (Input.touches[0].phase != TouchPhase.Moved && Input.touches[1].phase != TouchPhase.Moved) {
                    if (null != OnScreenTwoTouch_Stay) OnScreenTwoTouch_Stay(Input.touches[0], Input.touches[1]);
                    ZoomRememberBeforePositions();
                }
                else {
                    if (null != OnScreenTwoTouch_Moved) OnScreenTwoTouch_Moved(Input.touches[0], Input.touches[1]);
                    if (null != OnZoom) OnZoom(Zoom_BeforePosition1, Zoom_BeforePosition2, Input.touches[0].position, Input.touches[1].position);
					
                    ZoomRememberBeforePositions();
                }
                break;
				
            default: break;
        }
    }
	
    /// <summary>
    /// Touches 0 and 1 must both exist, and only the two-touch branch calls this.
    /// </summary>
    void ZoomRememberBeforePositions () {
        Zoom_BeforePosition1 = Input.touches[0].position;
        Zoom_BeforePosition2 = Input.touches[1].position;
    }
	
    void ZoomClearPositions () {
		
    }
	#endregion
}
