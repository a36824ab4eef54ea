/*
 * Describes one level plate: its position in the plate list, its dimention and the four text fonts
 * for its results. Awake picks the Quadrogon or Hexagon atlas from Global.type.
 */
using UnityEngine;

public class LevelPlate : MonoBehaviour {

	public int initLevelsPlatesListIndex = 0;
	public int dimention = 0;

	public exSpriteFont TimeTextYourResult, TimeTextBestResult, ClicksTextYourResult, ClicksTextBestResult;

	private int _atlasImageIndex = 0;

	public exAtlas levelsPlatesAtlasH, levelsPlatesAtlasQ;
	private exAtlas levelsPlatesAtlas;
	private exSprite sprite;

	public int atlasImageIndex
	{
		get {
			return _atlasImageIndex;
		}
		set {
			// Setting the index swaps the sprite frame at once, so Awake must have run first.
			_atlasImageIndex = value;
			sprite.SetSprite(levelsPlatesAtlas, _atlasImageIndex, false);
		}
	}

	public float oeWidth
	{
		get{
			GameObject go = this.gameObject;
			exSprite sprite = go.GetComponent<exSprite>();
			// The world width is sprite width × sprite scale × local scale, recomputed on every
			// read.
			return  sprite.width * sprite.scale.x * go.transform.localScale.x;
		}
	}

	void Awake () {
		sprite = this.gameObject.GetComponent<exSprite>();

		if(Global.type == GameType.Quadrogon) {
			levelsPlatesAtlas = levelsPlatesAtlasQ;		
		} else {
			levelsPlatesAtlas = levelsPlatesAtlasH;	
		}
	}

	void Update () {
		
	}

}
