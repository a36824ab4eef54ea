using UnityEngine;
using System.Collections;

/// <summary>
/// Needs a Camera and an InternetAvailability component on the same GameObject.
/// </summary>
public class ImageLoaderAdsCamera : MonoBehaviour {

    #region Events and customized delegates
    public delegate void SuccessAdsImageLoaded();
    public event SuccessAdsImageLoaded OnSuccessAdsImageLoaded;

    public delegate void ErrorAdsImageLoaded();
    public event ErrorAdsImageLoaded OnErrorAdsImageLoaded;
    #endregion

    //Link to gameobject on scene that represents ads image container 
    public GameObject ImageContainer;

    //Link to gameobject on scene that represents close ads button
    public GameObject CloseButton;

    //Max and min close ads button scale
    public float MaxCloseButtonScale = 0.02f;
    public float MinCloseButtonScale = 0.005f;

    //ad image container height to fit screen height in percents of screen height,
    //e.g if height of cointainer image fit exactly screen height , value of this field should be 100
    public float ImageContainerHeightToFitScreenHeight;

    //ad image width and heigth will be filled with this percent of screen height and width
    //value should be from 0 to 100
    public float ImageFillPercentsOE;

    public string ServerUrlAdsUrlsToLoadFrom;
    public string AdsUrl;
    public string NextSceneName;
    public string ProductName;
    public GameOrientation gameOrientation;

    //url of ads image
    private string AdsImageUrl;

    //class to check inner connection
    private InternetAvailability iav;

    // Use this for initialization
	void Start () {

      
        //taking ads image url
        AdsImageUrl = "http://www.ads-host.example/Images/Hexagon.jpg";

        //take InternetAvailability componenet
        iav = this.gameObject.GetComponent<InternetAvailability>();

        //if inner connercton is available  - loading ads image
        //if inner connercton is not available  - switching to next scene which specified
        iav.OnInternetAvailable -= new InternetAvailability.DoItIfInternetIsAvailable(OnInternetAvailable);
        iav.OnInternetNotAvailable -= new InternetAvailability.DoItIfInternetIsNotAvailable(OnInternetNotAvailable);

        iav.OnInternetAvailable += new InternetAvailability.DoItIfInternetIsAvailable(OnInternetAvailable);

        iav.OnInternetNotAvailable += new InternetAvailability.DoItIfInternetIsNotAvailable(OnInternetNotAvailable);

        // The result comes back through the events; without a connection, NextSceneName is loaded
        // instead.
        iav.CheckInternetAvailability();
	}

    //downoding image at specific url
    IEnumerator Web(string address)
    {
	
        WWW www = new WWW(address);
        yield return null;
        // Polls once per frame until the download finishes, whether it succeeds or fails.
        while (!www.isDone) { yield return null; }
        
        //if loaded
    if (www.error == null)
        {
            
            //fit image size and scale
            ImageContainer.gameObject.SetActiveRecursively(true);
            ImageContainer.GetComponent<Renderer>().material.mainTexture = www.texture;
            
            // orthographicSize is half the view height in world units, so this gives pixels per
            // world unit, e.g. 1080 px height with size 5 gives 108.
            float InOneOEPixelsCount = Screen.height / (2.0f * this.gameObject.GetComponent<Camera>().orthographicSize);
            float screenHeightOe = Screen.height / InOneOEPixelsCount;
            // Gives the view width in world units, e.g. 1920 / 108 ≈ 17.78 against a height of 10.
            float screenWidthOe = Screen.width / InOneOEPixelsCount;

            // Keeps the screen aspect ratio: 17.78 * 100 / 10 = 177.8 when the height-fit value is
            // 100.
            float width = (screenWidthOe * ImageContainerHeightToFitScreenHeight) / screenHeightOe;
            // x holds the image width and z its height; y stays fixed at 0.2.
            ImageContainer.transform.localScale = new Vector3(width * ImageFillPercentsOE, 0.2f,
                ImageContainerHeightToFitScreenHeight  * ImageFillPercentsOE);

            
            float w = www.texture.width;
            float h = www.texture.height;

           //control final size of image to protect from disformiting
            ControlImageScale(w, h);

            //set position and size of close ads button
            ControlCloseButtobPositionAndScale(w, h);

            // The event is null when nobody has subscribed.
            if (OnSuccessAdsImageLoaded != null)
            {
                OnSuccessAdsImageLoaded();
            }
        }

        //check errors
    else
         {
             
             // On failure the container and button are never activated.
             if (OnErrorAdsImageLoaded != null)
             {
                 OnErrorAdsImageLoaded();
             }
        }
    }

    // the image will look ugly if width and height of image have drastic differents
    //this method helps to control this
    private void ControlImageScale(float w , float h)
    {
      
            if (w < h)
            {
                // Portrait image: narrows x so that z / x matches h / w. E.g. w = 500, h = 1000, x
                // = 177.8, z = 100 gives a divisor of 3.56, so x becomes 50 and z / x = 2.
                float originPropoption = h / w;
               
                float currPropoprion = ImageContainer.transform.localScale.z / ImageContainer.transform.localScale.x;
                float propotionsDiv = originPropoption / currPropoprion;

                ImageContainer.transform.localScale = new Vector3(ImageContainer.transform.localScale.x / propotionsDiv ,
                 ImageContainer.transform.localScale.y, ImageContainer.transform.localScale.z);
            }
            else if (w > h)
            {
                // Landscape image: shrinks z instead. A square image (w == h) keeps the scale set
                // in Web.
                float originPropoption = w / h;

                float currPropoprion = ImageContainer.transform.localScale.x / ImageContainer.transform.localScale.z;
                float propotionsDiv =  originPropoption / currPropoprion;

                ImageContainer.transform.localScale = new Vector3(ImageContainer.transform.localScale.x ,
                  ImageContainer.transform.localScale.y, ImageContainer.transform.localScale.z / propotionsDiv);
            }
        
    }

     private void ControlCloseButtobPositionAndScale(float w, float h)
     {

        Vector3 imgScale =  ImageContainer.transform.localScale;
         CloseButton.gameObject.SetActiveRecursively(true);
            
         float cameraSize =  this.gameObject.GetComponent<Camera>().orthographicSize;
         // Converts container scale into world units; size 5 with a fit value of 100 gives 0.1 per
         // scale unit.
         float InOneOEPixelsCount = (2.0f * cameraSize  )  / ImageContainerHeightToFitScreenHeight;
         float x = imgScale.x * InOneOEPixelsCount;
         float y = imgScale.z * InOneOEPixelsCount ;

         // Half the width and half the height put the button at the image's top-right corner,
         // measured from the world origin.
         CloseButton.transform.position = new Vector3(x / 2.0f , y / 2.0f , CloseButton.transform.position.z);
         
         Vector3 closeButtonScale =    CloseButton.transform.localScale;

         if (w < h)
         {

             // Button size follows the image's narrower side, then is clamped to the range
             // MinCloseButtonScale to MaxCloseButtonScale.
             float scale = (imgScale.x * closeButtonScale.y) / 0.1529948f;
             if (scale > MaxCloseButtonScale) { scale = MaxCloseButtonScale; }
             if (scale < MinCloseButtonScale) { scale = MinCloseButtonScale; }
             CloseButton.transform.localScale = new Vector3(scale, scale, scale);
         }
         else if (w > h)
         {
             float  scale = (imgScale.z * closeButtonScale.y) / 0.1529948f;
             if ( scale > MaxCloseButtonScale ) { scale = MaxCloseButtonScale; }
             if ( scale < MinCloseButtonScale ) { scale = MinCloseButtonScale; }
             CloseButton.transform.localScale = new Vector3(scale , scale, scale );

            
         }
         
     }

     private void LoadAdsImage ()
     {
   
            //start load image image
           
            StartCoroutine(Web(AdsImageUrl));
         
     }

     private void OnInternetAvailable ( )
     {
         //start load image image
         
         StartCoroutine( Web(AdsImageUrl) );
     
     }
    //switch scene when Inner connection is not available
     private void OnInternetNotAvailable()
     {
         Application.LoadLevel(NextSceneName);
     }


}
