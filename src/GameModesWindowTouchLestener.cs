/*
 * Handles the end of a one-finger touch in the game modes window. A ray is cast from the touch
 * point, and the name of the object hit picks the action: return to LoginScreen, or set
 * Global.gType, reset the centered plate to 0 and load Levels. The 3D choice is ignored unless
 * Global.GameWith3DMode is set.
 */
using UnityEngine;

public class GameModesWindowTouchLestener : MonoBehaviour {
	public EventListener evntListener;
	public Camera cam;
	public GameObject LoadingMessage;
	public GameObject GameModesWindow;
	public ButtonClickSound bcs;

	private Ray ray;
	private RaycastHit hit;

	void Awake () {
		this.evntListener.OnScreenOneTouch_Ended += new EventListener.OneTouchHandler(OnScreenOneTouch_Ended);
	}
	

	void Start () {
		
	}

	void Update () {
		
	}

	public void OnScreenOneTouch_Ended (Touch touch)
	{
		ControlHit_TouchEnded(touch);
	}

	void ControlHit_TouchEnded (Touch touch)
	{
		ray = cam.ScreenPointToRay(touch.position);
		
		// The ray length is orthographicSize + 1, so only colliders within that distance of the
		// camera respond.
		if (Physics.Raycast (ray, out hit, cam.orthographicSize + 1)) {	
			switch (hit.collider.gameObject.name){
				case "Back":
					bcs.Play();
					ShowLoading();
					Application.LoadLevel("LoginScreen");
				break;
				case "GoSimple":
					bcs.Play();
					ShowLoading();
					Global.gType = GameMode.Simple;
					Global.CenterLevelPlateIndex = 0;
					Application.LoadLevel("Levels");
				break;
				case "GoHard":
					bcs.Play();
					ShowLoading();
					Global.gType = GameMode.Hard;
					Global.CenterLevelPlateIndex = 0;
					Application.LoadLevel("Levels");
				break;
				case "Go3D":
					if (!Global.GameWith3DMode)
						break;
					bcs.Play();
					ShowLoading();
					Global.gType = GameMode.Quadrogon3D;
					Global.CenterLevelPlateIndex = 0;
					Application.LoadLevel("Levels");
				break;
			}
		}
	}
	
	void ShowLoading ()
	{
		GameModesWindow.SetActiveRecursively(false);
		
		LoadingMessage.SetActiveRecursively(true);

		// An ArrowsController on this same GameObject is required; its coroutines are stopped and
		// both arrow sets are hidden.
		ArrowsController ac = this.gameObject.GetComponent<ArrowsController>();
		ac.StopAllCoroutines();
		ac.ArrowsHorizontal.gameObject.SetActiveRecursively(false);
		ac.ArrowsVertical.gameObject.SetActiveRecursively(false);
	}
}
