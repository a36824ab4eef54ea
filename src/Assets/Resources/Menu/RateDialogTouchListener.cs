/*
 * On wake, shows a rate dialog over the menu when NeedToShowRateDialog finds the game is not
 * unlimited, not rated, and has a level result for the configured dimension of the current game
 * type and mode. Only in that case does it subscribe to taps, which are raycast and routed by
 * object name to rate or cancel. It also listens to the ads loader: it hides the menu when an ad
 * image loads and restores it when the ad closes. When a dialog covers an open exit confirmation,
 * IsExitDialog makes the close path reopen that confirmation instead of the menu.
 */
using UnityEngine;

public class RateDialogTouchListener : MonoBehaviour
{
    public EventListener evntListener;
    public Camera cam;
    public float rayLength;
    public GameObject RateDialog;
    public GameObject ControlPanel;
    public GameObject ConfirmDialog;
    /// <summary>
    /// Per game type and mode thresholds passed to Global.GetLevelResultsMoreEqualsThisDimention;
    /// Hexagon is always checked against Simple-mode results.
    /// </summary>
    public int LevelDimentionPlayedAfterRateDialogIsShowing_Hexagon;
    public int LevelDimentionPlayedAfterRateDialogIsShowing_QSimple;
    public int LevelDimentionPlayedAfterRateDialogIsShowing_QHard;
    public int LevelDimentionPlayedAfterRateDialogIsShowing_Q3D;
    public Camera FmcAdsCamera;
    public GameObject AdsLoader;
    public ButtonClickSound bcs;
    public GameObject RemoveAds;

    private Ray ray;
    private RaycastHit hit;
    private InternetAvailability iav;
    /// <summary>
    /// Set when the exit confirmation was open as the rate dialog or an ad took over; each close
    /// path clears it and reopens the confirmation.
    /// </summary>
    private bool IsExitDialog;

    // Use this for initialization
    void Awake()
    {
        iav = base.gameObject.GetComponent<InternetAvailability>();
        // Ad callbacks are wired on every wake, whether or not the rate dialog is needed.
        AdsLoader.GetComponent<ImageLoaderAdsCamera>().OnSuccessAdsImageLoaded += new ImageLoaderAdsCamera.SuccessAdsImageLoaded(OnSuccessAdsImageLoaded);
        AdsLoader.GetComponent<AdsLoaderTouchListener>().OnCancelViewAdsPressed += new AdsLoaderTouchListener.CancelViewAdsPressed(OnCancelViewAdsPressed);
        AdsLoader.GetComponent<AdsLoaderTouchListener>().OnAfterViewAds += new AdsLoaderTouchListener.AfterViewAds(OnAfterViewAds);

        // OnInternetAvailable is called directly here; it is what subscribes to taps and shows the
        // dialog.
        if (NeedToShowRateDialog())
        {
            OnInternetAvailable();
        }
    }

    public void OnScreenOneTouch_Ended(Touch touch)
    {
        ControlRateHit(touch);
    }

    public void OnRateRateDialogPressed()
    {
        bcs.Play();
        HideRateDialog();
        // Pressing rate counts as rated even on a platform with no page below, because these flags
        // are saved before the platform switch.
        Global.SetWasRated();
        Global.SetKey(Global.JustRated, "true");

        // Unlimited games open the _Unlim pages and others the regular ones. Each branch picks by
        // game type and then by platform, and any other platform opens nothing.
        if (!Global.GameIsUnlim)
        {
            if (Global.type == GameType.Hexagon)
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:

                        Application.OpenURL(Global.ANDROID_GameRateHttp_Hexagon);

                        break;
                    case RuntimePlatform.IPhonePlayer:

                        Application.OpenURL(Global.IOS_GameRateHttp_Hexagon);

                        break;
                    case RuntimePlatform.WindowsPlayer:

                        Application.OpenURL(Global.WINDOWS_GameRateHttp_Hexagon);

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

                        Application.OpenURL(Global.ANDROID_GameRateHttp_Quadrogon);

                        break;
                    case RuntimePlatform.IPhonePlayer:

                        Application.OpenURL(Global.IOS_GameRateHttp_Quadrogon);

                        break;
                    case RuntimePlatform.WindowsPlayer:

                        Application.OpenURL(Global.WINDOWS_GameRateHttp_Quadrogon);

                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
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

        // Returns to the exit confirmation if the dialog had covered it, otherwise to the menu.
        if (IsExitDialog)
        {
            IsExitDialog = false;
            ConfirmDialog.SetActiveRecursively(true);
        }
        else
        {
            SetGameElementsActivityTo(true);
        }
    }

    public void OnCancelRateDialogPressed()
    {
        bcs.Play();
        HideRateDialog();
        if (IsExitDialog)
        {
            IsExitDialog = false;
            ConfirmDialog.SetActiveRecursively(true);
        }
        else
        {
            SetGameElementsActivityTo(true);
        }
    }

    private void ControlRateHit(Touch touch)
    {
        Ray _ray2 = cam.ScreenPointToRay(touch.position);

        if (Physics.Raycast(_ray2, out hit, this.rayLength))
        {
            string hitObjName = hit.collider.gameObject.name;

            // Names must match the dialog's button objects; any other hit is ignored.
            switch (hitObjName)
            {
                case "RateGameButton":
                    OnRateRateDialogPressed();

                    break;
                case "CancelRateGameButton":
                    OnCancelRateDialogPressed();

                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Hides the rate dialog.
    /// </summary>
    private void HideRateDialog()
    {
        // Moves the dialog far from the view, then deactivates it. ShowRateDialog reverses both:
        // it activates first, then places the dialog at (0, 0.2, 0).
        RateDialog.transform.position = new Vector3(-5000, -5000, -5000);
        RateDialog.SetActiveRecursively(false);
    }

    private void ShowRateDialog()
    {
        RateDialog.SetActiveRecursively(true);
        RateDialog.transform.position = new Vector3(0, 0.2f, 0);
    }

    /// <summary>
    /// Needs to show rate dialog.
    /// </summary>
    /// <returns><c>true</c>, if show rate dialog was needed, <c>false</c> otherwise.</returns>
    private bool NeedToShowRateDialog()
    {
        // Unlimited or already-rated games never see the dialog, whatever their results.
        if(Global.GameIsUnlim)
        {
            return false;
        }

        if (Global.GameWasRated)
        {
            return false;
        }

        // Hexagon checks Simple-mode results against its own threshold, while Quadrogon takes the
        // threshold and mode from Global.gType. Any other type or mode returns false; a non-null
        // result means the dialog is shown.
        if (Global.type == GameType.Hexagon)
        {
            LevelResults lr =
                Global.GetLevelResultsMoreEqualsThisDimention(LevelDimentionPlayedAfterRateDialogIsShowing_Hexagon,
                    GameMode.Simple);

            if (lr != null)
            {
                return true;
            }

            return false;
        }
        else if (Global.type == GameType.Quadrogon)
        {
            if (Global.gType == GameMode.Simple)
            {
                LevelResults lr =
                    Global.GetLevelResultsMoreEqualsThisDimention(LevelDimentionPlayedAfterRateDialogIsShowing_QSimple,
                        GameMode.Simple);

                if (lr != null)
                {
                    return true;
                }

                return false;
            }
            else if (Global.gType == GameMode.Hard)
            {
                LevelResults lr =
                    Global.GetLevelResultsMoreEqualsThisDimention(LevelDimentionPlayedAfterRateDialogIsShowing_QHard,
                        GameMode.Hard);

                if (lr != null)
                {
                    return true;
                }

                return false;
            }
            else if (Global.gType == GameMode.Quadrogon3D)
            {
                LevelResults lr =
                    Global.GetLevelResultsMoreEqualsThisDimention(LevelDimentionPlayedAfterRateDialogIsShowing_Q3D,
                        GameMode.Quadrogon3D);

                if (lr != null)
                {
                    return true;
                }

                return false;
            }
        }

        return false;
    }

    private void OnInternetAvailable()
    {
        // The tap handler is added only on this path, so when the dialog is not needed this
        // component ignores taps; nothing here unsubscribes it.
        evntListener.OnScreenOneTouch_Ended += new EventListener.OneTouchHandler(OnScreenOneTouch_Ended);

        // An open exit confirmation is hidden and remembered so the close handlers can bring it
        // back.
        if (ConfirmDialog.active)
        {
            IsExitDialog = true;
            ConfirmDialog.SetActiveRecursively(false);
        }

        SetGameElementsActivityTo(false);
        ShowRateDialog();
    }

    private void OnInternetNotAvailable()
    {
        SetGameElementsActivityTo(true);
    }

    private void SetGameElementsActivityTo(bool val)
    {
        // Enabling re-hides RemoveAds afterwards when ads are off or the game is unlimited;
        // disabling leaves RemoveAds as it was.
        ControlPanel.SetActiveRecursively(val);

        if (val && (Global.GameWithoutAds || Global.GameIsUnlim))
        {
            RemoveAds.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Same cover logic as OnInternetAvailable, but it does not show the rate dialog; it stores
    /// GameAdsShown as the string "true".
    /// </summary>
    private void OnSuccessAdsImageLoaded()
    {
        if (ConfirmDialog.active)
        {
            IsExitDialog = true;
            ConfirmDialog.SetActiveRecursively(false);
        }

        SetGameElementsActivityTo(false);
        Global.SetKey(Global.GameAdsShown, "true");
    }

    /// <summary>
    /// Restores the confirmation or the menu the same way the rate dialog's close paths do, then
    /// deactivates the whole AdsLoader.
    /// </summary>
    private void OnCancelViewAdsPressed()
    {
        if (IsExitDialog)
        {
            IsExitDialog = false;
            ConfirmDialog.SetActiveRecursively(true);
        }
        else
        {
            SetGameElementsActivityTo(true);
        }

        AdsLoader.SetActiveRecursively(false);
    }

    /// <summary>
    /// Same restore-then-deactivate sequence as OnCancelViewAdsPressed, run for the AfterViewAds
    /// event.
    /// </summary>
    private void OnAfterViewAds()
    {
        if (IsExitDialog)
        {
            IsExitDialog = false;
            ConfirmDialog.SetActiveRecursively(true);
        }
        else
        {
            SetGameElementsActivityTo(true);
        }

        AdsLoader.SetActiveRecursively(false);
    }
}
