/*
 * Keeps a text label on a level plate in step with the plate's scale: position and font size are
 * linear in that scale, and the alpha is passed in. Awake hides the text with zero alpha until
 * ControlText is first called.
 */
using UnityEngine;

public class LevelPlateTextPoser : MonoBehaviour {
	
	public exSprite parentLevelPlate;

	public float aX,bX; 
	public float aY,bY;
	public float aScale, bScale;

	private exSpriteFont font;
	/// <summary>
	/// The -1 starting values force the first ControlText call to apply, unless it is actually
	/// given -1.
	/// </summary>
	private float parentLevelPlateScale = -1;
	private float prewAplpha = -1;

	void Awake () {
		font = this.gameObject.GetComponent<exSpriteFont>();

		font.topColor = new Color(255F, 255F, 255F, .0F);
		font.botColor = new Color(255F, 255F, 255F, .0F);
	}

	public void ControlText(float scale, float alpha)
	{
		// Colors change only when alpha changes, and position and size only when scale changes, so
		// calls that repeat a value do no work.
		if(prewAplpha != alpha)
		{
			font.topColor = new Color(255F, 255F, 255F, alpha);
			font.botColor = new Color(255F, 255F, 255F, alpha);
			prewAplpha = alpha;
		}

		if(parentLevelPlateScale == scale)
			return;

		parentLevelPlateScale = scale;

		this.gameObject.transform.localPosition = new Vector3 (getTextX(parentLevelPlateScale), getTextY(parentLevelPlateScale), this.gameObject.transform.localPosition.z);

		float xy = getFontScaleXY(parentLevelPlateScale);

		font.scale = new Vector2(xy, xy);
	}

	private float getTextX(float levelPlateScale)
	{
		// Linear in the plate scale: with bX 2, aX 0.5 and scale 0.8, x = 2.1.
		return bX*levelPlateScale + aX;
	}

	private float getTextY(float levelPlateScale)
	{
		return bY*levelPlateScale + aY;
	}

	private float getFontScaleXY(float levelPlateScale)
	{
		return bScale*levelPlateScale + aScale;
	}
}
