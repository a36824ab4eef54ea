/*
 * Turns taps into menu-item clicks. Each touch end from EventListener is raycast through the
 * camera on this GameObject. When the hit collider carries a GameMenuItem, OnGameMenuItemClicked
 * is raised with that item.
 */
using UnityEngine;

public class MenuButtonsController : MonoBehaviour
{
    public EventListener evntListener;

    private Ray ray;
    private RaycastHit hit;


    private Camera cam;

    public delegate void GameMenuItemClicked(GameMenuItem gmi);

    public event GameMenuItemClicked OnGameMenuItemClicked;

    // Use this for initialization
    void Awake()
    {
        cam = base.gameObject.GetComponent<Camera>();
        evntListener.OnScreenOneTouch_Ended += new EventListener.OneTouchHandler(OnScreenOneTouch_Ended);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnScreenOneTouch_Ended(Touch touch)
    {
        ControlHit(touch);
    }

    private void ControlHit(Touch touch)
    {
        // A missing camera, a miss within 2 units, a hit without GameMenuItem, or an event with no
        // subscriber each end the tap silently.
        if (cam == null)
        {
            return;
        }

        ray = cam.ScreenPointToRay(touch.position);

        if (!Physics.Raycast(ray, out hit, 2f))
        {
            return;
        }

        GameMenuItem gmi = hit.collider.gameObject.GetComponent<GameMenuItem>();

        if (gmi == null)
        {
            return;
        }

        if (OnGameMenuItemClicked != null)
        {
            OnGameMenuItemClicked(gmi);
        }
    }
}
