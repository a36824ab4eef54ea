using System;
using UnityEngine;


public class AdsLoaderTouchListener : MonoBehaviour
{
    #region Events and customized delegates
    public delegate void ViewAdsPressed();

    public event ViewAdsPressed OnViewAdsPressed;

    public delegate void CancelViewAdsPressed();

    public event CancelViewAdsPressed OnCancelViewAdsPressed;

    public delegate void AfterViewAds();

    public event AfterViewAds OnAfterViewAds;
    #endregion

    public EventListener evntListener;
    public Camera cam;
    public float RayLength;
    public ButtonClickSound bcs;

    //Ray : Used to cast the ray and find where we touch.
    private Ray ray;
    private RaycastHit hit;

    private bool TryiedToLoadAds = false;

    private void Awake()
    {
        evntListener.OnScreenOneTouch_Ended += new EventListener.OneTouchHandler(OnScreenOneTouch_Ended);
    }
    private void Start()
    {

    }

    public void OnApplicationPause (bool pause)
    {
        if (!pause && TryiedToLoadAds)
        {
            if ( OnAfterViewAds != null)
            {
                OnAfterViewAds();
            }

            ImageLoaderAdsCamera iac = gameObject.GetComponent<ImageLoaderAdsCamera>();
            string nextSceneName = iac.NextSceneName;
            if (!String.IsNullOrEmpty(nextSceneName))
            {
                Application.LoadLevel(nextSceneName);
            }
        }
    }

    public void OnScreenOneTouch_Ended(Touch touch)
    {
       
        ControlHit_TouchEnded(touch);
    }

    private void ControlHit_TouchEnded(Touch touch)
    {
        //Get ads url and next scene in witch player will be switched
        //if close ads buttob clicked or not ads available
        ImageLoaderAdsCamera iac = gameObject.GetComponent<ImageLoaderAdsCamera>();
        string adsUrl = iac.AdsUrl;
        string nextSceneName = iac.NextSceneName;

        //cast ray in point of screen touch
        ray = cam.ScreenPointToRay(touch.position);
        if (Physics.Raycast(ray, out hit, RayLength))
        {
            switch (hit.collider.gameObject.name)
            {
               

                case "CloseAdsButton":

                    bcs.Play();
                    //close ads button touch listener

                     if (OnCancelViewAdsPressed != null)
                        {
                            OnCancelViewAdsPressed();
                        }

                    //switch to next scene
                    if (!String.IsNullOrEmpty(nextSceneName))
                    {
                        Application.LoadLevel(nextSceneName);
                    }
                    break;
                case "EvlafenAdsImage":

                    bcs.Play();

                    // ads image touch listener
                    TryiedToLoadAds = true;
                    if (OnViewAdsPressed != null)
                    {
                        OnViewAdsPressed();
                    }

                    // if url exists try open it in default browser
                    if (!String.IsNullOrEmpty(adsUrl))
                    {
                        Application.OpenURL(adsUrl);
                    }
            
                    //or switch to next scene
                    else if (!String.IsNullOrEmpty(nextSceneName))
                    {
                        Application.LoadLevel(nextSceneName);
                    }

                    break;

                default:
                    break;
            }
        }
    }
}
