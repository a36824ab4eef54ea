/*
 * Shows the saved nickname in the sprite font, if one is set.
 */
using UnityEngine;

public class LoginScreenNameText : MonoBehaviour {

	void Start () {
	
		if(!string.IsNullOrEmpty(Global.NickName))
		{
			this.gameObject.GetComponent<exSpriteFont>().text = Global.NickName;
		}
	}
	
	void Update () {
		
	}
}
