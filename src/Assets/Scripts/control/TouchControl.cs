/*
 * Turns each frame's touch input into board control: panning, pinch zoom, tapping a figure to
 * rotate it, and taps on menu and dialog buttons. Update sends 2D modes and the Quadrogon3D mode
 * down separate but parallel paths. Each path first handles pause, open dialogs and the menu, then
 * advances any running figure rotation, then tries pan, then zoom, and only in state None lets a
 * finger release start a new rotation. The state field carries the gesture mode between frames, so
 * the release that ends a pan or pinch is not taken as a rotation tap. A rotation is started by
 * PrepareRotation or PrepareRotation3D and finished over several frames by Rotate or Rotate3D,
 * which share the figure, Angle and targetAngle fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gesture mode remembered between frames; a release starts a figure rotation only in None.
/// </summary>
public enum States {
    None,
    Paning,
    Zooming
}

/// <summary>
/// Panning moves or turns this component's own transform, while zooming changes the game camera's
/// orthographic size in 2D or its z position in 3D.
/// </summary>
public class TouchControl : MonoBehaviour {
    public Camera gameCamera;
    public Camera menuCamera;
    public Camera backgroundCamera;

    /// <summary>
    /// Set when a release lands on a menu item and cleared whenever there is not exactly one touch;
    /// while set, the update methods skip every board gesture.
    /// </summary>
    private bool MenuButtonsClicked = false;

    private States state;
    /// <summary>
    /// World point under the panning finger in the previous frame; each pan step moves the board by
    /// the difference from it.
    /// </summary>
    private Vector3 beforeLocation;
    /// <summary>
    /// World point where the current single touch began; the accuracy threshold is measured from
    /// here.
    /// </summary>
    private Vector3 InitPanLocation;

    /// <summary>
    /// A finger must move this far in world units from its start before the move counts as a pan;
    /// shorter moves keep state None so the release can still act as a tap.
    /// </summary>
    public float accuracy = 0.05f;
    /// <summary>
    /// True while a figure rotation animation runs; pan, zoom, figure taps and button handling all
    /// return early while it is set.
    /// </summary>
    public static bool IsFaceRotating = false;

    private Vector2 initTouchPoint;
    private Vector3 pnt;
    

    private Ray ray;
    private Touch touch;
    private RaycastHit hit;

    private float beforeMagnitude;

    /// <summary>
    /// Screen positions of the two fingers in the previous pinch frame, used as the baseline for
    /// the next zoom step.
    /// </summary>
    private Vector3 beforeLocation1;
    private Vector3 beforeLocation2;


    private Ray ray1;
    private Ray ray2;
    /// <summary>
    /// Figure hit by the last tap; it stays set until its rotation finishes.
    /// </summary>
    private GFigure figure;

    /// <summary>
    /// Degrees per rotation step: 60 on hexagon boards and 90 otherwise, once
    /// ControlInitTargetAngle has run.
    /// </summary>
    private static float angleToRotate = 60;
    /// <summary>
    /// Starts true; while set, figure taps and every button except back are ignored.
    /// </summary>
    public static bool TOUCH_BLOCKED = true;
    /// <summary>
    /// Degrees per second for a single-step rotation; multi-step rotations turn proportionally
    /// faster.
    /// </summary>
    public static float RotationSpeed = 300;

    /// <summary>
    /// Total degrees for the running rotation, set to nextRotationStep * angleToRotate when a
    /// rotation starts.
    /// </summary>
    public static float targetAngle = 60;
    /// <summary>
    /// Degrees turned so far in the running rotation.
    /// </summary>
    private float Angle;

    private GameMenuItem menuItem;

    /// <summary>
    /// Farthest allowed camera z in 3D. It is negative, so it is numerically the lower bound, while
    /// minCamZDistance3D is the upper bound.
    /// </summary>
    public float maxCamZDistance3D;
    public float minCamZDistance3D = 0.3f;
    /// <summary>
    /// Multiplies the world-space finger movement (measured one unit in front of the camera) to
    /// give the angle the board turns in 3D.
    /// </summary>
    public float rotationSensitivity3D = 10;
    /// <summary>
    /// Last local Euler angles of the board after a 3D pan, kept for outside reading.
    /// </summary>
    public float angleX3D = 0;
    public float angleY3D = 0;
    public float angleZ3D = 0;
    public ButtonClickSound bcs;

    void Awake()
    {
        // Each camera is looked up by object name only when the inspector left it unassigned.
        if (gameCamera == null )
        {
            gameCamera = GameObject.Find("GameCamera").camera;
        }
        if (menuCamera == null)
        {
            menuCamera = GameObject.Find("MenuCamera").camera;
        }
        if (backgroundCamera == null)
        {
            backgroundCamera = GameObject.Find("BackgroundCamera").camera;
        }        
    }
    
    void Start () {
        state = States.None;
        // Sets angleToRotate for the current board type before any figure can be tapped.
        ControlInitTargetAngle();
    }    

    // Update is called once per frame
    void Update () {
        // Only Quadrogon3D takes the 3D path; every other mode is handled as 2D.
        if (Global.gType != GameMode.Quadrogon3D)
        {
            Update2D();
        }
        else {
            Update3D();
        }
     }

    /// <summary>
    /// Static, so it can be called without an instance. It also raises RotationSpeed to 400 from
    /// its 300 default for both board types.
    /// </summary>
    public static void ControlInitTargetAngle() {
        if (Global.type == GameType.Hexagon)
        {
            targetAngle = 60f;
            angleToRotate = 60f;
            RotationSpeed = 400;
        }
        else
        {
            targetAngle = 90f;
            angleToRotate = 90f;
            RotationSpeed = 400;
        }
    }
       

    /// <summary>
    /// Resets scale, rotation and position of the board; the next method keeps the rotation.
    /// </summary>
    public void SetToInitial() {      
        this.transform.localScale = new Vector3(1, 1, 1);
        this.transform.localRotation = Quaternion.identity;
        this.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void SetToInitialScaleAndPosition() {       
        this.transform.localScale = new Vector3(1, 1, 1);
        this.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void SetToInitialSettingFiguresContainer3D()
    {
        this.transform.localScale = new Vector3(1, 1, 1);
        this.transform.localPosition = new Vector3(0, 0, 0);
        // In 3D the figures container is put back to a fixed tilted view instead of facing the
        // camera.
        Game.FiguresContainer.transform.localEulerAngles = new Vector3(-15, -45, 15);
    }

    private void Update2D() {
        if (GFigure.game == null) {
            return ;
        }
        if (!Global.GAMING)
        {
            return ;
        }
        if (!Game.Initialized) {
            return;
        }
        // While the game waits for a touch, only a single-finger release is used, to resume; every
        // other input is dropped for the frame.
        if (GFigure.game.IsWaitingForTouch)
        {
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended)
            {
                GFigure.game.TouchedAfterPause();
                return;
            }
            return;
        }

        // Any open dialog takes all input; the board does not react until it closes.
        if ( GFigure.game.IsExitDialog | GFigure.game.IsResultDialog | GFigure.game.IsPlayNotFinishedGameDialog)
        {
            ControlDialogsButtonsTouched();
            return;
        }

        // The Android menu key toggles the in-game menu unless the game has blocked it.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown("menu") && !GFigure.game.MenuBlocked) {
            if (GFigure.game.MenuShown)
            {
                GFigure.game.HideMenu();
                
            }
            else
            {
                GFigure.game.ShowMenu();
            }
        }

        if (ControlMenuTouched())
        {
            return;
        }
        if (MenuButtonsClicked) {
            return;
        }

        // Rotation is advanced before the gesture checks, so an animation keeps running; those
        // checks return false while it runs.
        Rotate();

        if (ControlPan2D())
        {
            state = States.Paning;
            
            return;
        }
        if (ControlZoom2D())
        {
            state = States.Zooming;
            
            return;
        }
        
        // Pan and zoom return before this point and leave state set until ControlNoneState clears
        // it on release. So after a drag, state is still Paning on the release frame, and that
        // release does not rotate a figure.
        if (state == States.None)//in next frame after paning and zooming
        {
            ControlRotateFaces();
        }
        ControlNoneState();
    }

    /// <summary>
    /// A finger's world point is the point on its camera ray at a distance equal to the
    /// orthographic size. The change in that point between frames moves the board. Returns true
    /// only when a move was applied or the pan had already started.
    /// </summary>
    private bool ControlPan2D()
    {
        if (IsFaceRotating)
        {
            return false;
        }
        if (!gameCamera.gameObject.active) {
            return false;
        }
        // When one of two fingers lifts, the remaining finger's point becomes the baseline.
        // Without this, the first single-finger move after a pinch would measure from a stale
        // point and make the board jump.
        if (Input.touchCount == 2 && Input.touches[0].phase == TouchPhase.Ended | Input.touches[1].phase == TouchPhase.Ended) {//one of touches finished - we need to prepare recalculation in next frame
            if (Input.touches[0].phase == TouchPhase.Ended) {
                ray = gameCamera.ScreenPointToRay(Input.touches[1].position);
            }
            if (Input.touches[1].phase == TouchPhase.Ended) {
                ray = gameCamera.ScreenPointToRay(Input.touches[0].position);
            }
            
            pnt = ray.GetPoint(gameCamera.orthographicSize);
            beforeLocation = pnt;
        }
        
        // Any touch count other than one never pans.
        if (Input.touchCount != 1)
        {
            initTouchPoint = new Vector2();
            return false;
        }
        // A new touch records its start points and then returns below, because Began is not Moved.
        if (Input.touches[0].phase == TouchPhase.Began) {
            ray = gameCamera.ScreenPointToRay(Input.touches[0].position);
            pnt = ray.GetPoint(gameCamera.orthographicSize);
            initTouchPoint = Input.touches[0].position;
            beforeLocation = pnt;
            InitPanLocation = pnt;

        }
        // Releasing clears the baseline so the next touch starts fresh.
        if (Input.touches[0].phase == TouchPhase.Ended) {
            beforeLocation = new Vector3();
            initTouchPoint = new Vector2();
            return false;
        }
        if (Input.touches[0].phase != TouchPhase.Moved)
        {
            return false;
        }
      
        ray = gameCamera.ScreenPointToRay(Input.touches[0].position);
        pnt = ray.GetPoint(gameCamera.orthographicSize);
        
        Vector3 delta = (pnt - beforeLocation);
        delta.z = this.transform.localPosition.z;
        // The threshold applies only before panning starts; once state is Paning every move
        // counts. The baseline keeps following the finger meanwhile, so the first applied step is
        // only the last frame's movement, not the whole distance moved so far.
        if (state != States.Paning)
        {
            if ((pnt - InitPanLocation).magnitude < accuracy)
            {
                state = States.None;
                beforeLocation = pnt;
                return false;
            }
        }

        //if camera zoom can be changed - unblock it
        float zoom = Game.maxCamOrtoSize - gameCamera.orthographicSize;
        if (Global.type == GameType.Hexagon)
        {
            if (!Global.GameWithoutAds)
            {
                zoom /= Game.ReklamaSizeCorretionCoef;
            }            
        }
        else {
            zoom /= Game.ReklamaSizeCorretionCoefQ;
        }
        
        float x = (this.transform.localPosition + delta).x;
        float y = (this.transform.localPosition + delta).y;

        // An axis is frozen only if its new position would be past the bound and farther from the
        // centre than now. Moves back toward the centre are always allowed, so a board left
        // outside after zooming out can still be dragged back.
        if (Math.Abs(x) > zoom & Math.Abs((this.transform.localPosition + delta).x) > Math.Abs(this.transform.localPosition.x))
        {
            delta.x = 0;            
        }
        if (Math.Abs(y) > zoom & Math.Abs((this.transform.localPosition + delta).y) > Math.Abs(this.transform.localPosition.y))
        {                       
            delta.y = 0;
        }

        this.transform.localPosition = this.transform.localPosition + delta;
        beforeLocation = pnt;
        return true;
    }

    /// <summary>
    /// Multiplies the orthographic size by the previous finger distance divided by the current one.
    /// For example, fingers going from 200 to 250 pixels apart give 0.8, so a size of 5 becomes 4
    /// (zoom in). The result is clamped to the game's minimum and maximum sizes.
    /// </summary>
    private bool ControlZoom2D() {
        if (IsFaceRotating) {
            return false;
        }
        if (!gameCamera.gameObject.active) {
            return false;
        }
        
        if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began) {// if we started to zoom and between two taches  
            beforeLocation1 = Input.touches[0].position;
        }
        
        if (Input.touchCount != 2) {
            return false;
        }
        // A newly placed finger resets the baseline, so the ratio is not taken against positions
        // from an earlier gesture.
        if (Input.touches[0].phase == TouchPhase.Began | Input.touches[1].phase == TouchPhase.Began) {//need to remember 
            rememberBeforePositions();
        }
        // If neither finger moved, only the baseline is refreshed.
        if (Input.touches[0].phase != TouchPhase.Moved & Input.touches[1].phase != TouchPhase.Moved) {
            
            rememberBeforePositions();
            return false;
        }
        
        Vector2 touch1 = Input.touches[0].position;
        Vector2 touch2 = Input.touches[1].position;

        float prop =  (beforeLocation2-beforeLocation1).magnitude/ (touch2 - touch1).magnitude;
        
        beforeLocation1 = touch1;
        beforeLocation2 = touch2;
             
        float newSize = gameCamera.orthographicSize * prop;
        // An unchanged size still returns true, so the frame counts as zooming and no tap is read
        // from it.
        if (gameCamera.orthographicSize == newSize) {
            return true;
        }
        if (newSize <= Game.minCamOrtoSize) {
            newSize = Game.minCamOrtoSize;
        }
        if (newSize >= Game.maxCamOrtoSize) {
            newSize = Game.maxCamOrtoSize;
        }
        gameCamera.orthographicSize = newSize;
        
        return true;
    }
        
    /// <summary>
    /// Same order of checks as Update2D, but dragging turns the board and pinching moves the camera
    /// along z.
    /// </summary>
    private void Update3D()
    {
        if (GFigure.game == null)
        {
            return;
        }
        if (!Global.GAMING)
        {
            return;
        }
        if (!Game.Initialized)
        {
            return;
        }
        if (GFigure.game.IsWaitingForTouch)
        {
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended)
            {
                GFigure.game.TouchedAfterPause();
                return;
            }
            return;
        }

        if (GFigure.game.IsExitDialog | GFigure.game.IsResultDialog | GFigure.game.IsPlayNotFinishedGameDialog)
        {
            ControlDialogsButtonsTouched();
            return;
        }

        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown("menu") && !GFigure.game.MenuBlocked)
        {
            if (GFigure.game.MenuShown)
            {
                GFigure.game.HideMenu();

            }
            else
            {
                GFigure.game.ShowMenu();
            }
        }

        if (ControlMenuTouched())
        {
            return;
        }
        if (MenuButtonsClicked)
        {
            return;
        }

        Rotate3D();
        

        if (ControlPan3D())
        {
            state = States.Paning;

            return;
        }
        if (ControlZoom3D())
        {
            state = States.Zooming;

            return;
        }

        if (state == States.None)//in next frame after paning and zooming
        {
            ControlRotateFaces3D();
        }
        ControlNoneState();
    }
    
    /// <summary>
    /// Works like the 2D pan, but it reads finger points one unit along the camera ray and turns
    /// the board instead of moving it.
    /// </summary>
    private bool ControlPan3D()
    {
        if (IsFaceRotating)
        {
            return false;
        }
        if (!gameCamera.gameObject.active)
        {
            return false;
        }
        if (Input.touchCount == 2 && Input.touches[0].phase == TouchPhase.Ended | Input.touches[1].phase == TouchPhase.Ended)
        {//one of touches finished - we need to prepare recalculation in next frame
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                ray = gameCamera.ScreenPointToRay(Input.touches[1].position);
            }
            if (Input.touches[1].phase == TouchPhase.Ended)
            {
                ray = gameCamera.ScreenPointToRay(Input.touches[0].position);
            }

            pnt = ray.GetPoint(1);
            beforeLocation = pnt;
        }

        if (Input.touchCount != 1)
        {
            initTouchPoint = new Vector2();
            return false;
        }
        if (Input.touches[0].phase == TouchPhase.Began)
        {
            ray = gameCamera.ScreenPointToRay(Input.touches[0].position);
            pnt = ray.GetPoint(1);
            initTouchPoint = Input.touches[0].position;
            beforeLocation = pnt;
            InitPanLocation = pnt;

        }
        if (Input.touches[0].phase == TouchPhase.Ended)
        {
            beforeLocation = new Vector3();
            initTouchPoint = new Vector2();
            return false;
        }
        if (Input.touches[0].phase != TouchPhase.Moved)
        {
            return false;
        }

        ray = gameCamera.ScreenPointToRay(Input.touches[0].position);
        pnt = ray.GetPoint(1);

        Vector3 delta = (pnt - beforeLocation);
        delta.z = this.transform.localPosition.z;

        if (state != States.Paning)
        {
            if ((pnt - InitPanLocation).magnitude < accuracy)
            {
                state = States.None;
                beforeLocation = pnt;
                return false;
            }
        }

        beforeLocation = pnt;

        // Vertical finger movement turns the board around its local X axis and horizontal movement
        // around its local Y axis, with no limit. For example, delta.y of 0.1 with sensitivity 10
        // passes an angle of 1.
        this.transform.RotateAroundLocal(new Vector3(1, 0, 0), delta.y * rotationSensitivity3D);
        this.transform.RotateAroundLocal(new Vector3(0, 1, 0), -delta.x * rotationSensitivity3D);
        
        angleX3D = this.transform.localEulerAngles.x;
        angleY3D = this.transform.localEulerAngles.y;
        angleZ3D = this.transform.localEulerAngles.z;
        
        return true;
    }

    /// <summary>
    /// Spreading the fingers gives a positive pixel change that moves the camera toward +z, nearer
    /// the board. The step is scaled by Game.dimension*0.05/6.5; for example, dimension 4 and a
    /// 130-pixel spread give 4 units.
    /// </summary>
    private bool ControlZoom3D()
    {
        if (IsFaceRotating)
        {
            return false;
        }
        if (!gameCamera.gameObject.active)
        {
            return false;
        }

        if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
        {// if we started to zoom and between two taches  
            beforeLocation1 = Input.touches[0].position;
        }

        if (Input.touchCount != 2)
        {
            return false;
        }
        if (Input.touches[0].phase == TouchPhase.Began | Input.touches[1].phase == TouchPhase.Began)
        {//need to remember 
            rememberBeforePositions();
        }
        if (Input.touches[0].phase != TouchPhase.Moved & Input.touches[1].phase != TouchPhase.Moved)
        {
            rememberBeforePositions();
            return false;
        }

        Vector2 touch1 = Input.touches[0].position;
        Vector2 touch2 = Input.touches[1].position;
        // Change in finger distance in pixels since the last frame: positive when spreading,
        // negative when pinching.
        float incMagnitude = (touch2 - touch1).magnitude - (beforeLocation2 - beforeLocation1).magnitude;

        beforeLocation1 = touch1;
        beforeLocation2 = touch2;

        // Despite its name, newSize is a camera z position, not an orthographic size.
        float newSize = gameCamera.transform.position.z + incMagnitude*(Game.dimension*0.05f)/6.5f; 
        // A step that would leave the allowed z range is dropped instead of clamped and returns
        // false, but the baseline above has already moved with the fingers.
        if (newSize < maxCamZDistance3D)
        {
            return false;
        }
        if (newSize > minCamZDistance3D)
        {
            return false;
        }
        
        gameCamera.transform.position = new Vector3(gameCamera.transform.position.x, gameCamera.transform.position.y, newSize);
        return true;
    }

    /// <summary>
    /// Points the camera down the z axis at its farthest allowed position, for example z = -9.9 for
    /// dimension 3. Until this runs, maxCamZDistance3D is 0, so 3D zoom accepts only z between 0
    /// and 0.3.
    /// </summary>
    public void ControlGameCameraParameters3D(int GameDimension) {
        if (gameCamera == null)
        {
            return ;
        }
        gameCamera.fieldOfView=40;
        maxCamZDistance3D = -GameDimension * 3.3f;
        gameCamera.transform.position = new Vector3(0, 0, maxCamZDistance3D);
    }

    private void ControlRotateFaces3D() {
        if (TOUCH_BLOCKED)
        {
            return;
        }
        if (IsFaceRotating)
        {
            return;
        }

        if (!gameCamera.gameObject.active)
        {
            return;
        }

        // Acts on the release of a single finger. The ray reaches |maxCamZDistance3D|+5, so the
        // board can still be hit from the farthest camera position.
        if (Input.touchCount == 1 && !IsFaceRotating) {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Ended) {
                ray = gameCamera.ScreenPointToRay(touch.position);
                if (Physics.Raycast(ray, out hit, Math.Abs(maxCamZDistance3D)+5))
                {
                    figure = hit.collider.gameObject.GetComponent<GFigure>();
                    if (figure != null) {
                        PrepareRotation3D();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each frame turns the figure by deltaTime*RotationSpeed*step. Because targetAngle also scales
    /// with step, every rotation takes angleToRotate/RotationSpeed seconds, for example 90/400 =
    /// 0.225 s.
    /// </summary>
    private void Rotate3D() {
        if (IsFaceRotating) {
            if (figure == null) {
                return;
            }
            float angle = Time.deltaTime * RotationSpeed * figure.nextRotationStep;
            Angle += angle;
            figure.gameObject.transform.Rotate(new Vector3(0, 0, 1), -angle);            
            // The overshoot is undone: if Angle reaches 95 with a target of 90, angle becomes -5,
            // and the reverse turn leaves the net rotation at exactly 90. The z shift undoes the
            // lift applied in PrepareRotation3D.
            if (Angle >= targetAngle) {
                angle = targetAngle - Angle;
                figure.gameObject.transform.localPosition = new Vector3(figure.transform.localPosition.x, figure.transform.localPosition.y, figure.transform.localPosition.z+0.01f);
                figure.gameObject.transform.Rotate(new Vector3(0, 0, 1), -angle);
                IsFaceRotating = false;
                figure.OnRotated();
                figure = null;
                Angle = 0;
                targetAngle = 90;
            }
        }
    }

    private IEnumerator RaiseOnRotatedEvent3D()
    {
        yield return null;        
        IsFaceRotating = false;
        figure.OnRotated();
        figure = null;
        Angle = 0;
        targetAngle = 90;
    }

    /// <summary>
    /// Asks the figure how many steps to turn; two steps on a square board give a 180-degree
    /// target. The figure is lifted 0.01 toward the camera while it turns, and Rotate3D puts it
    /// back.
    /// </summary>
    private void PrepareRotation3D() {
        if (IsFaceRotating) {
            return;
        }
        if (figure == null) {
            return;
        }
        figure.nextRotationStep = figure.GetNextRotationStep();
        targetAngle = figure.nextRotationStep * angleToRotate;        
        Angle = 0;
        figure.transform.localPosition = new Vector3(figure.transform.localPosition.x, figure.transform.localPosition.y, figure.transform.localPosition.z - 0.01f);
        IsFaceRotating = true;
    }      

    /// <summary>
    /// 2D counterpart of PrepareRotation3D; it lifts the figure by a full unit, which Rotate
    /// reverses when the turn ends.
    /// </summary>
    private void PrepareRotation() {
        if (figure == null) {
            return;
        }
        if (IsFaceRotating) {
            return;
        }
        figure.nextRotationStep = figure.GetNextRotationStep();
        targetAngle = figure.nextRotationStep * angleToRotate;        
        Angle = 0;
        figure.transform.localPosition = new Vector3(figure.transform.localPosition.x, figure.transform.localPosition.y, figure.transform.localPosition.z-1);
        IsFaceRotating = true;
    }
        
    private void ControlRotateFaces() {
        if (TOUCH_BLOCKED)
        {
            return;
        }
        if (IsFaceRotating) {
            return;
        }
       
        if (!gameCamera.gameObject.active) {
            return;
        }

        // Only a single-finger release is used; the ray reaches 5 units from the game camera.
        if (Input.touchCount == 1 && !IsFaceRotating) {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Ended) {
                ray = gameCamera.ScreenPointToRay(touch.position);                
                if (Physics.Raycast(ray, out hit, 5)) {
                    figure = (GFigure)hit.collider.gameObject.GetComponent("GFigure");
                    if (figure != null) {
                        PrepareRotation();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same stepping and overshoot correction as Rotate3D. Both reset targetAngle when they finish,
    /// but PrepareRotation sets it again before the next turn.
    /// </summary>
    private void Rotate() {
        if (IsFaceRotating) {
            if (figure == null) {
                return;
            }
            float angle = Time.deltaTime * RotationSpeed * figure.nextRotationStep;
            Angle += angle;
            figure.gameObject.transform.Rotate(new Vector3(0, 0, 1), -angle);
            //If angle > targetAngle - find angle for target - and rotate only to target - and set all stuff to end of rotation
            if (Angle >= targetAngle) {
                angle = targetAngle - Angle;
                // The +1 reverses the z offset applied in PrepareRotation.
                figure.gameObject.transform.localPosition = new Vector3(figure.transform.localPosition.x, figure.transform.localPosition.y, figure.transform.localPosition.z+1);
                figure.gameObject.transform.Rotate(new Vector3(0, 0, 1), -angle);
                IsFaceRotating = false;
                figure.OnRotated();
                figure = null;
                Angle = 0;
                if (Global.type == GameType.Hexagon)
                {
                    targetAngle = 30;
                }
                else {
                    targetAngle = 90;
                }
            }
        }
    }

    private IEnumerator RaiseOnRotatedEvent()
    {
        yield return null;        
        IsFaceRotating = false;
        figure.OnRotated();
        figure = null;
        Angle = 0;
        if (Global.type == GameType.Hexagon)
        {
            targetAngle = 30;
        }
        else {
            targetAngle = 90;
        }
    }


    

    /// <summary>
    /// Returns true only when a menu button acted. The ray comes from the menu camera and counts
    /// only objects tagged Menu, and buttons act on release. Back is refused while the exit
    /// confirmation is visible; magnet and sound are also refused while TOUCH_BLOCKED.
    /// </summary>
    private bool ControlMenuTouched() {
        if (IsFaceRotating) {
            return false;
        }
        
        if (Input.touchCount != 1) {
            MenuButtonsClicked = false;
            return false;
        }        
        touch = Input.GetTouch(0);
        // The flag is cleared on every release and set again below only if that release lands on a
        // menu item. That keeps board gestures off for the rest of the frame, and the next frame
        // without exactly one touch clears it.
        if (touch.phase == TouchPhase.Ended) {
            MenuButtonsClicked = false;            
        }
        ray = menuCamera.ScreenPointToRay(touch.position);        

        if (Physics.Raycast(ray, out hit, 5)) {
            if (hit.collider.gameObject.tag != "Menu") {
                return false;
            }
            
            if (touch.phase == TouchPhase.Ended) {                  
                menuItem = hit.collider.gameObject.GetComponent<GameMenuItem>();
                if (menuItem != null) {   
                    MenuButtonsClicked = true;                    
                    switch (menuItem.Name) {
                        case "back":    //back pressed   
                            if (GFigure.game.ConfirmExitDialog.active) {
                                return false;
                            }
                            bcs.Play();                            
                            GFigure.game.OnBackPressed();                                
                            return true;                            
                        case "magnet":
                            if (TOUCH_BLOCKED){
                                return false;
                            }
                            if (GFigure.game.ConfirmExitDialog.active) {
                                return false;
                            }
                            bcs.Play();                                                      
                            menuItem.PressButton();
                            // The button's pressed state selects the rotation mode: connected
                            // figures when pressed, one step otherwise. The choice is saved under
                            // the magnet key.
                            if (menuItem.IsPressed()) {
                                GFigure.rotationMode = TouchRotationMode.ByConnection;
                            }
                            else {
                                GFigure.rotationMode = TouchRotationMode.ByOneStep;
                            }
                            Global.RemoveKey("magnet");
                            PlayerPrefs.SetString("magnet", GFigure.rotationMode.GetHashCode().ToString());
                            return true;
                        case "sound":                            
                            if (TOUCH_BLOCKED) {
                                return false;
                            }
                            if (GFigure.game.ConfirmExitDialog.active)
                            {
                                return false;
                            }
                            bcs.Play();                            
                            menuItem.PressButton();
                            // Sound is switched by the game camera's audio volume and
                            // Global.SoundOn. The choice is saved as the text of the bool.
                            if (menuItem.IsPressed())
                            {
                                gameCamera.audio.volume = 1;
                                Global.SoundOn = true;
                            }
                            else
                            {
                                gameCamera.audio.volume = 0;
                                Global.SoundOn = false;
                            }
                            Global.RemoveKey("sound");
                            PlayerPrefs.SetString("sound", Global.SoundOn.ToString());
                            return true;
                        
                    }


                }
            }
            
        }
        return false;
    }

    /// <summary>
    /// Buttons act only on a single-finger release. The ray comes from the background camera with a
    /// reach of 10 and counts only objects tagged Background, matched by object name. Every dialog
    /// button is ignored while TOUCH_BLOCKED.
    /// </summary>
    private bool ControlDialogsButtonsTouched() {
        if (IsFaceRotating) {
            return false;
        }
        if (Input.touchCount != 1) {
            return false;
        }        
        touch = Input.GetTouch(0);
        if (touch.phase != TouchPhase.Ended)
        {
            return false;
        }
        ray = backgroundCamera.ScreenPointToRay(touch.position);

        if (Physics.Raycast(ray, out hit, 10))
        {
            if (hit.collider.gameObject.tag != "Background")
            {                
                return false;
            }

            if (touch.phase == TouchPhase.Ended)
            {                                
                switch (hit.collider.gameObject.name)
                {                    
                    case "YesPlayNotFinishedGameButton":    //Yes pressed                        
                        if (TOUCH_BLOCKED)
                        {
                            return false;
                        }
                        bcs.Play();
                        GFigure.game.OnPlayNotFinishedGamePressed();                        
                        return true;                        
                    case "NoPlayNotFinishedGameButton": //No pressed
                        if (TOUCH_BLOCKED)
                        {
                            return false;
                        }
                        bcs.Play();
                        GFigure.game.OnCancelPlayNotFinishedGamePressed();                        
                        return true;                        
                    case "YesExitFromGameButton": //Yes pressed
                        if (TOUCH_BLOCKED)
                        {
                            return false;
                        }
                        bcs.Play();
                        GFigure.game.OnExitGamePressed();                        
                        return true;                        
                    case "ReturnToGameButton":  //No pressed
                        if (TOUCH_BLOCKED)
                        {
                            return false;
                        }
                        bcs.Play();
                        GFigure.game.OnCancelExitGamePressed();                        
                        return true;                        
                        

                    case "NextLevelToPlayButton":   //Next level button pressed                        
                        if (TOUCH_BLOCKED)
                        {
                            return false;
                        }
                        bcs.Play();
                        GFigure.game.OnPlayNextLevelGameResultDialogPressed();                        
                        return true;                        
                    case "ReplayGameButton":    //Replay gane pressed                        
                        if (TOUCH_BLOCKED)
                        {
                            return false;
                        }
                        bcs.Play();
                        GFigure.game.OnReplayGameResultDialogPressed();                        
                        return true;                        
                    case "ReturnToLevelsButton": //Do not playpressed
                        if (TOUCH_BLOCKED)
                        {
                            return false;
                        }
                        bcs.Play();
                        GFigure.game.OnCancelResultDialogPressed();                        
                        return true;                        
                }



            }

        }
        return false;
    }

    /// <summary>
    /// Reads two touches, so callers use it only when touchCount is 2.
    /// </summary>
    private void rememberBeforePositions() {                 
            beforeLocation1 = Input.touches[0].position;
            beforeLocation2 = Input.touches[1].position;        
    }

    /// <summary>
    /// Clears the gesture mode once no finger is left down: no touches, a lone finger ending, or
    /// both of two ending. After that, the next tap can rotate a figure.
    /// </summary>
    private void ControlNoneState()  {
        if (Input.touchCount == 0) {
            state = States.None;
        }
        if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended) {
            state = States.None;
        }
        if (Input.touchCount == 2 && Input.touches[0].phase == TouchPhase.Ended & Input.touches[1].phase == TouchPhase.Ended) {
            state = States.None;
        }        
    }
    
    

}
