using UnityEngine;

public class AboutWindowTouchListener : MonoBehaviour {

    public EventListener evntListener;
    public Camera cam;

    public GameObject LoadingMessage;
    public GameObject AboutWindow;

    public ButtonClickSound bcs;

    //Ray : Used to cast the ray and find where we touch.
    private Ray ray;
    private RaycastHit hit;

    private void Awake()
    {
        evntListener.OnScreenOneTouch_Ended += new EventListener.OneTouchHandler(OnScreenOneTouch_Ended);
    }
    private void Start()
    {

    }

    private void Update()
    {


    }

    public void OnScreenOneTouch_Ended(Touch touch)
    {
       
         ControlHit_TouchEnded(touch);
    }

    //For check collider at touch point
    private void ControlHit_TouchEnded(Touch touch)
    {
        //If touch at the hit position
        ray = cam.ScreenPointToRay(touch.position);
        if (Physics.Raycast(ray, out hit, cam.orthographicSize + 1.0f))
        {

            switch (hit.collider.gameObject.name)
            {

                //Back
                case "Back":

                    bcs.Play();

                    AboutWindow.SetActiveRecursively(false);
                    LoadingMessage.SetActiveRecursively(true);

                    Application.LoadLevel("Levels");

                    break;

                //Go to developer site
                case "GoToSite":

                    break;

                //Our other games
                case "OtherGames":

                    break;

                default:
                    break;
            }

         }

     
    }
}
