/*
 * Places a menu button sprite in one corner of the screen and swaps its atlas frame between a
 * normal and a pressed image. Start finds the visible width in world units from the orthographic
 * camera and the sprite's world size, then calls SetPosition. The pressed flag is kept apart from
 * the image, so toggling works even when no swap is set up.
 */
using UnityEngine;

public class GameMenuItem : MonoBehaviour {
	public float yOffset = 0.2f;
	public exAtlas atlas;
	public int normalAtlasIndex = -1, pressedAtlasIndex = -1;
	public MenuButtonPosition position;
	public string Name;
	public float Y;
	public Camera mc;

	private float scWidthOe;
	private bool _pressed;
	private exSprite sprite;
	private float widthOe, heightOe;

	void Awake () {
		sprite = this.gameObject.GetComponent<exSprite>();
	}

	void Start () {
		// Without a parent, Start returns here, so the button is never positioned.
		if(this.gameObject.transform.parent == null)
			return;

		if(mc == null)
		{
			mc = this.gameObject.GetComponent<exSprite>().camera;
			
			if(mc == null)
				mc = this.gameObject.transform.parent.GetComponent<Camera>();
		}

		// f is pixels per world unit: a 1280x720 screen with orthographicSize 5 gives f = 72 and a
		// visible width of 1280/72 ≈ 17.8 units.
		float f = Screen.height/(2*mc.orthographicSize);
		scWidthOe = Screen.width / f;

		heightOe = sprite.height * sprite.scale.y * this.gameObject.transform.localScale.y; 
		widthOe =  sprite.width * sprite.scale.x * this.gameObject.transform.localScale.x;

		SetPosition();
	}

	public void SetPosition(){ 
		switch (position){
			// x sits against the left or right edge, offset by half the sprite width, and world z
			// holds the vertical position, inset by yOffset. mc and the sizes must already be set
			// by Start.
			case MenuButtonPosition.LeftTop: this.gameObject.transform.position = new Vector3 (-scWidthOe/2 + widthOe/2, Y, mc.orthographicSize - heightOe/2 - yOffset);
				break;
			case MenuButtonPosition.LeftButtom: this.gameObject.transform.position = new Vector3 (-scWidthOe/2 + widthOe/2, Y, -mc.orthographicSize + heightOe/2 + yOffset);
				break;
			case MenuButtonPosition.RightTop: this.gameObject.transform.position = new Vector3 (scWidthOe/2 - widthOe/2, Y, mc.orthographicSize - heightOe/2 - yOffset);
				break;
			case MenuButtonPosition.RightButtom: this.gameObject.transform.position = new Vector3 (scWidthOe/2 - widthOe/2, Y, -mc.orthographicSize + heightOe/2 + yOffset);
				break;
		}	
	}

	public void SetPressedValue (bool val)
	{
		// The flag is stored before the early returns, so IsPressed stays right even when the
		// image can't change.
		this._pressed = val;

		if(pressedAtlasIndex == normalAtlasIndex)
			return;
			
		if(atlas == null)
			return;

		if(sprite == null)
			return;

		if(val)
			sprite.SetSprite(atlas, pressedAtlasIndex, false);
		else
			sprite.SetSprite(atlas, normalAtlasIndex, false);
	}

	public void PressButton()
	{
		SetPressedValue(!this._pressed);
	}

	public bool IsPressed()
	{
		return this._pressed;
	}
}
