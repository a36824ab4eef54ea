using UnityEngine;


//This class fit sprite scale not to be distorted
public class BackgroundSizeController : MonoBehaviour {

    exSprite sprite;

	// Use this for initialization
	void Awake () {
	    sprite = gameObject.GetComponent<exSprite>();
	    ControlScale();
	}
	
    private void ControlScale ( )
    {
        float idealWH = 1.6666666f;
        float curWH = (float) Screen.width / (float) Screen.height;
        float wh =  curWH / idealWH;
        
      

     
        
        if ( wh != 1 )
        {
              sprite.scale = new Vector2 (sprite.scale.x *wh , sprite.scale.y );
              
        }
       
    }
}
