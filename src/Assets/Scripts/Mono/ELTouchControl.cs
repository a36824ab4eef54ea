/*
 * Builds a horizontal, wrap-around strip of level plates from an XML resource and lets one-finger
 * swipes slide it, with a tap on the centered plate raising OnLevelPlateClicked. Awake subscribes
 * to the EventListener touch events and creates the plates. Each pan step moves the centered plate
 * and re-lays the others edge to edge around it, with scale and alpha falling linearly with
 * distance from x = 0. When a neighbour grows to the center's scale it becomes the center and the
 * list rotates by one, so the center keeps its list index. On release a coroutine slides the
 * nearest plate to x = 0, and IsMovingByDirection blocks touch input while it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ELTouchControl : MonoBehaviour
{
	public EventListener evntListener;

	/// <summary>
	/// World-space distance from the touch-start point within which a pan still counts as a tap;
	/// OnPan ignores movement inside it while IsClicking holds.
	/// </summary>
	public float ClickAccuracy = 0.05f;

	/// <summary>
	/// ray1/point1 hold the previous pan position and ray2/point2 the current one; ray3/point3 hold
	/// the touch start and are reused by ControlHit.
	/// </summary>
	private Ray ray1;

	private Ray ray2;

	private Ray ray3;

	private Vector3 point1;

	private Vector3 point2;

	private Vector3 point3;

	private RaycastHit hit;

	/// <summary>
	/// Every plate is placed at this y and at LevelPlateZ; only x changes while sliding.
	/// </summary>
	public float LevelPlateY = 0.1f;

	/// <summary>
	/// Set from the sign of the latest pan step and read by the snap coroutine to choose which way
	/// to slide; reset to none once a snap ends.
	/// </summary>
	private ELTouchControl.PanDirection PanMoveDirection = ELTouchControl.PanDirection.none;

	public float LevelPlateZ;

	/// <summary>
	/// Sprite scale of the centered plate; other plates get this times LessLevelPlateScale, e.g.
	/// 0.0056 * 0.8 = 0.00448.
	/// </summary>
	public float CentralLevelPlateScale = 0.0056f;

	public float LessLevelPlateScale = 0.8f;

	public GameObject CenterLevelPlate;

	public string ResourceXmlFileNameH;

	public string ResourceXmlFileNameQ;

	public Camera cam;

	public GameObject LevelPlate;

	/// <summary>
	/// Order is the on-screen left-to-right order, treated as a ring: plates that leave one end are
	/// moved to the other.
	/// </summary>
	public List<GameObject> LevelsPlates;

	/// <summary>
	/// Gap between the edges of neighbouring plates; centers are spaced by the half oeWidths of
	/// both plates plus this gap.
	/// </summary>
	public float BetweenPlatesDistance = 0.01f;

	/// <summary>
	/// Alpha reaches zero at |x| = AlphaVisibilityDistance * DeltaScaleX (see alphaSlope).
	/// </summary>
	public float AlphaVisibilityDistance = 1.43f;

	public float MinAlpha = 0.5f;

	private Vector2 startPanTouch;

	/// <summary>
	/// Center-to-center distance from the centered plate to its first neighbour; scale falls from
	/// central to small over it, and ControlDeltaValue keeps the center plate inside it.
	/// </summary>
	private float DeltaScaleX;

	private float SmallPlatesScale;

	/// <summary>
	/// List position of CenterLevelPlate; after ControlNotCenterInitLevelPlatesValues it is the
	/// middle index and pan steps keep it there.
	/// </summary>
	private int CenterPlateIndex;

	public GameObject centerPlatePrefabCollider;

	public GameObject LevelsPlatesContainer;

	public GameObject LoadingMessage;

	public GameObject Menu;

	/// <summary>
	/// Scale = scaleBase + scaleSlope * |x|. With DeltaScaleX 0.5: slope = (0.00448 - 0.0056) / 0.5
	/// = -0.00224, so at |x| = 0.25 the scale is 0.00504.
	/// </summary>
	private float scaleBase;

	private float scaleSlope;

	private float alphaBase = 1f;

	/// <summary>
	/// Alpha = alphaBase + alphaSlope * |x|. With DeltaScaleX 0.5: slope = -1 / (1.43 * 0.5) ≈
	/// -1.40, so a plate at |x| = 0.5 gets about 0.30; the value is not clamped.
	/// </summary>
	private float alphaSlope;

	/// <summary>
	/// True while the snap coroutine is sliding plates; touch handlers return early so input cannot
	/// fight the animation.
	/// </summary>
	private bool IsMovingByDirection;

	/// <summary>
	/// True from touch start until the finger moves beyond ClickAccuracy or the touch ends; only
	/// then can ControlHit report a tap.
	/// </summary>
	private bool IsClicking;

	public event ELTouchControl.LevelPlateClicked OnLevelPlateClicked;

	private void Awake()
	{
		// Handlers are attached before the plates exist; the events only call back after Awake.
		this.evntListener.OnScreenOneTouch_Began += new EventListener.OneTouchHandler(this.OnScreenOneTouch_Began);
		this.evntListener.OnPan += new EventListener.PanHandler(this.OnPan);
		this.evntListener.OnScreenOneTouch_Ended += new EventListener.OneTouchHandler(this.OnScreenOneTouch_Ended);
		this.LevelsPlates = new List<GameObject>();
		this.CreatePlates();
	}

	private void Start()
	{
		// Pushes each plate's initial scale and alpha into its text labels once plates are laid
		// out.
		this.ControlLevelPlatesText();
	}

	private void ShowLoading()
	{
		// Hides the plates and menu and shows the loading message.
		this.LevelsPlatesContainer.SetActiveRecursively(false);
		this.Menu.SetActiveRecursively(false);
		this.LoadingMessage.SetActiveRecursively(true);
	}

	private void CreatePlates()
	{
		// Global.levelsInfo is filled after creation, so it follows the list order as already
		// rotated around the center, not the XML order.
		this.CreateLevelsPlates(Global.CenterLevelPlateIndex);
		this.CreateLevelsPlatesInfoForGlobal();
	}

	public void OnScreenOneTouch_Began(Touch touch)
	{
		if (this.IsMovingByDirection)
		{
			return;
		}
		this.PanMoveDirection = ELTouchControl.PanDirection.none;
		this.SetToZeroAllPanVars();
		// point3 is taken at distance orthographicSize along the ray, the same distance OnPan
		// uses, so the two points can be compared for the tap test.
		this.startPanTouch = touch.position;
		this.ray3 = this.cam.ScreenPointToRay(this.startPanTouch);
		this.point3 = this.ray3.GetPoint(this.cam.orthographicSize);
		this.IsClicking = true;
	}

	public void OnScreenOneTouch_Ended(Touch touch)
	{
		if (this.IsMovingByDirection)
		{
			return;
		}
		// The snap starts before the hit test; StartCoroutine runs the routine up to its first
		// yield at once.
		this.ControlMoveByDirection();
		this.SetToZeroAllPanVars();
		this.ControlHit(touch);
	}

	private void ControlHit(Touch touch)
	{
		// Reports at most one tap per touch, and only if no pan moved past ClickAccuracy.
		if (this.IsClicking)
		{
			this.IsClicking = false;
			this.ray3 = this.cam.ScreenPointToRay(touch.position);
			// The ray reaches only 2 units and must hit exactly the centerPlatePrefabCollider
			// object; the listener receives the current center plate's LevelPlate.
			if (Physics.Raycast(this.ray3, out this.hit, 2f) && this.hit.collider.gameObject == this.centerPlatePrefabCollider && this.OnLevelPlateClicked != null)
			{
				this.OnLevelPlateClicked(this.CenterLevelPlate.GetComponent<LevelPlate>());
			}
		}
	}

	public void OnPan(Vector2 beforeScreenPosition, Vector2 thisScreenPosition)
	{
		// Points are refreshed even while a snap runs, before the early return.
		this.ray1 = this.cam.ScreenPointToRay(beforeScreenPosition);
		this.ray2 = this.cam.ScreenPointToRay(thisScreenPosition);
		this.point1 = this.ray1.GetPoint(this.cam.orthographicSize);
		this.point2 = this.ray2.GetPoint(this.cam.orthographicSize);
		if (this.IsMovingByDirection)
		{
			return;
		}
		Vector3 vector = this.point2 - this.point1;
		// Small jitter near the touch start is swallowed; once exceeded, IsClicking stays false
		// for the rest of the touch.
		if (this.IsClicking && (this.point2 - this.point3).magnitude < this.ClickAccuracy)
		{
			return;
		}
		this.IsClicking = false;
		this.ControlPanDirection(vector);
		// Only the horizontal part of the world-space drag moves the plates.
		this.ControlLevelsPlatesMoving(new Vector3(vector.x, 0f, 0f));
	}

	private void ControlPanDirection(Vector3 delta)
	{
		// A zero x step yields none, which makes the release snap use the fallback branch.
		this.PanMoveDirection = ELTouchControl.PanDirection.none;
		if (delta.x < 0f)
		{
			this.PanMoveDirection = ELTouchControl.PanDirection.left;
		}
		else if (delta.x > 0f)
		{
			this.PanMoveDirection = ELTouchControl.PanDirection.right;
		}
	}

	private void SetToZeroAllPanVars()
	{
		// point3 is kept, as the tap test still needs the touch-start point.
		this.point1 = Vector3.zero;
		this.point2 = Vector3.zero;
	}

	/// <summary>
	/// InitLevelPlateIndex is the XML child index stored in initLevelsPlatesListIndex, not the
	/// plate's current list position. Does nothing for a single plate, an index above Count - 1, or
	/// no matching plate.
	/// </summary>
	public void SetLevelPlateToCenter(int InitLevelPlateIndex)
	{
		if (this.LevelsPlates.Count == 1)
		{
			return;
		}
		if (InitLevelPlateIndex > this.LevelsPlates.Count - 1)
		{
			return;
		}
		this.SmallPlatesScale = this.CentralLevelPlateScale * this.LessLevelPlateScale;
		GameObject targetPlate = null;
		// If several plates matched, the last one would win.
		foreach (GameObject plate in this.LevelsPlates)
		{
			LevelPlate levelPlate = plate.GetComponent<LevelPlate>();
			if (levelPlate.initLevelsPlatesListIndex == InitLevelPlateIndex)
			{
				targetPlate = plate;
			}
		}
		if (targetPlate == null)
		{
			return;
		}
		foreach (GameObject plate in this.LevelsPlates)
		{
			LevelPlate levelPlate = plate.GetComponent<LevelPlate>();
			exSprite sprite = plate.GetComponent<exSprite>();
			if (levelPlate.initLevelsPlatesListIndex == InitLevelPlateIndex)
			{
				// The chosen plate gets full scale and every other plate the small scale before
				// layout.
				sprite.scale = new Vector2(this.CentralLevelPlateScale, this.CentralLevelPlateScale);
			}
			else
			{
				sprite.scale = new Vector2(this.SmallPlatesScale, this.SmallPlatesScale);
			}
		}
		this.CenterPlateIndex = this.LevelsPlates.IndexOf(targetPlate);
		this.CenterLevelPlate = this.LevelsPlates[this.CenterPlateIndex];
		// The new center sits at x = 0 and the rest are re-laid around it.
		this.CenterLevelPlate.transform.position = new Vector3(0f, this.LevelPlateY, this.LevelPlateZ);
		this.ControlNotCenterInitLevelPlatesValues();
	}

	private void ControlTwoCountListLevelsPlates()
	{
		// Two plates with the second one centered: plate 0 goes left of it without reordering.
		// With widths 0.4 and gap 0.01 it lands at x = -0.2 - 0.01 - 0.2 = -0.41, which also
		// becomes DeltaScaleX.
		GameObject gameObject = this.LevelsPlates[0];
		gameObject.transform.position = new Vector3(-this.CenterLevelPlate.GetComponent<LevelPlate>().oeWidth / 2f - this.BetweenPlatesDistance - gameObject.GetComponent<LevelPlate>().oeWidth / 2f, this.LevelPlateY, this.LevelPlateZ);
		this.DeltaScaleX = this.CenterLevelPlate.GetComponent<LevelPlate>().oeWidth / 2f + this.BetweenPlatesDistance + gameObject.GetComponent<LevelPlate>().oeWidth / 2f;
		this.scaleBase = this.CentralLevelPlateScale;
		this.scaleSlope = (this.CentralLevelPlateScale * this.LessLevelPlateScale - this.CentralLevelPlateScale) / this.DeltaScaleX;
		this.alphaSlope = (0f - this.alphaBase) / (this.AlphaVisibilityDistance * this.DeltaScaleX);
		this.SetLPAlpha();
	}

	private void ControlNotCenterInitLevelPlatesValues()
	{
		// Lays the plates out around the center. The list is rotated so the center is first, the
		// nearer half is placed to the right and the rest to the left, then the left plates are
		// rotated back in front. Example: 5 plates, center 3: [3,4,0,1,2], leftCount 2, plates 4
		// and 0 go right, 2 and 1 go left, the list ends as [1,2,3,4,0] with center index 2.
		if (this.LevelsPlates.Count == 1)
		{
			return;
		}
		// The generic path would place plate 0 to the right of plate 1, so this case is laid out
		// separately.
		if (this.LevelsPlates.Count == 2 && this.CenterPlateIndex == 1)
		{
			this.ControlTwoCountListLevelsPlates();
			return;
		}
		for (int i = 0; i < this.CenterPlateIndex; i++)
		{
			GameObject plate = this.LevelsPlates[0];
			this.LevelsPlates.Remove(plate);
			this.LevelsPlates.Add(plate);
		}
		// Left side gets the smaller half when the rest is odd: 3 other plates give leftCount 1
		// and 2 plates on the right.
		int leftCount = (int)((this.LevelsPlates.Count - 1) / 2f);
		float posX = this.CenterLevelPlate.GetComponent<LevelPlate>().oeWidth / 2f + this.BetweenPlatesDistance;
		for (int j = 1; j <= this.LevelsPlates.Count - 1 - leftCount; j++)
		{
			GameObject gameObject = this.LevelsPlates[j];
			posX += gameObject.GetComponent<LevelPlate>().oeWidth / 2f;
			if (j == 1)
			{
				// The first right neighbour's center x sets DeltaScaleX, e.g. 0.2 + 0.01 + 0.2 =
				// 0.41 for 0.4-wide plates.
				this.DeltaScaleX = posX;
			}
			gameObject = this.LevelsPlates[j];
			gameObject.transform.position = new Vector3(posX, this.LevelPlateY, this.LevelPlateZ);
			posX = posX + gameObject.GetComponent<LevelPlate>().oeWidth / 2f + this.BetweenPlatesDistance;
		}
		posX = -this.CenterLevelPlate.GetComponent<LevelPlate>().oeWidth / 2f - this.BetweenPlatesDistance;
		// Walks backwards from the list end, so the last plate ends up nearest the center on the
		// left.
		for (int k = this.LevelsPlates.Count - 1; k > this.LevelsPlates.Count - 1 - leftCount; k--)
		{
			GameObject gameObject = this.LevelsPlates[k];
			posX -= gameObject.GetComponent<LevelPlate>().oeWidth / 2f;
			gameObject.transform.position = new Vector3(posX, this.LevelPlateY, this.LevelPlateZ);
			posX = posX - gameObject.GetComponent<LevelPlate>().oeWidth / 2f - this.BetweenPlatesDistance;
		}
		for (int l = 0; l < leftCount; l++)
		{
			GameObject plate = this.LevelsPlates[this.LevelsPlates.Count - 1];
			this.LevelsPlates.Remove(plate);
			this.LevelsPlates.Insert(0, plate);
		}
		this.scaleBase = this.CentralLevelPlateScale;
		this.scaleSlope = (this.CentralLevelPlateScale * this.LessLevelPlateScale - this.CentralLevelPlateScale) / this.DeltaScaleX;
		// The rotations shifted positions, so the center's index is looked up again.
		this.CenterPlateIndex = this.LevelsPlates.IndexOf(this.CenterLevelPlate);
		this.alphaSlope = (0f - this.alphaBase) / (this.AlphaVisibilityDistance * this.DeltaScaleX);
		this.SetLPAlpha();
	}

	public void CreateLevelsPlates(int CenterPlateIndex)
	{
		// Needs ResourceXmlFileNameH set even when the Quadrogon path is loaded.
		if (string.IsNullOrEmpty(this.ResourceXmlFileNameH))
		{
			return;
		}
		string path = string.Empty;
		if (Global.type == GameType.Quadrogon)
		{
			path = this.ResourceXmlFileNameQ;
		}
		else
		{
			path = this.ResourceXmlFileNameH;
		}
		// Returns without building any plates if the resource is missing.
		TextAsset textAsset = (TextAsset)Resources.Load(path);
		if (textAsset == null)
		{
			return;
		}
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(textAsset.ToString());
		XmlNodeList elementsByTagName = null;
		// Only simple, hard and q3D modes pick an element; the first matching element is used and
		// each of its children becomes one level. Another mode or a missing element fails at the
		// access below.
		if (Global.gType == GameMode.Simple)
		{
			elementsByTagName = xmlDocument.GetElementsByTagName("simple");
		}
		else if (Global.gType == GameMode.Hard)
		{
			elementsByTagName = xmlDocument.GetElementsByTagName("hard");
		}
		else if (Global.gType == GameMode.Quadrogon3D)
		{
			elementsByTagName = xmlDocument.GetElementsByTagName("q3D");
		}
		XmlNode modeNode = elementsByTagName[0];
		XmlNodeList childNodes = modeNode.ChildNodes;
		int count = childNodes.Count;
		this.SmallPlatesScale = this.CentralLevelPlateScale * this.LessLevelPlateScale;
		// MaxLevelToStart is reset and raised to the largest dimention, while MinLevelToStart is
		// only lowered here.
		Global.MaxLevelToStart = 0;
		for (int i = 0; i < count; i++)
		{
			XmlNode levelNode = childNodes.Item(i);
			// Every child needs these three attributes; a missing one gives a null node, and text
			// Convert cannot parse throws.
			bool onlyAfterRated = Convert.ToBoolean(levelNode.Attributes.GetNamedItem("visible_only_after_game_was_rated").Value);
			// Levels flagged visible only after rating are skipped until Global.GameWasRated is
			// set; skipped levels still use up an XML index i.
			if (!onlyAfterRated || Global.GameWasRated)
			{
				int atlasImageIndex = Convert.ToInt32(levelNode.Attributes.GetNamedItem("atlas_image_index").Value);
				int dimention = Convert.ToInt32(levelNode.Attributes.GetNamedItem("dimention").Value);
				if (dimention > Global.MaxLevelToStart)
				{
					Global.MaxLevelToStart = dimention;
				}
				if (dimention < Global.MinLevelToStart)
				{
					Global.MinLevelToStart = dimention;
				}
				float plateScale;
				// Scale is chosen by comparing CenterPlateIndex with the XML index i.
				if (i == CenterPlateIndex)
				{
					plateScale = this.CentralLevelPlateScale;
				}
				else
				{
					plateScale = this.SmallPlatesScale;
				}
				// Each plate is a copy of the LevelPlate prefab, turned 90 degrees about x and
				// parented under this object.
				GameObject plate = (GameObject)UnityEngine.Object.Instantiate(this.LevelPlate, default(Vector3), Quaternion.identity);
				LevelPlate levelPlate = plate.GetComponent<LevelPlate>();
				levelPlate.dimention = dimention;
				levelPlate.atlasImageIndex = atlasImageIndex;
				levelPlate.initLevelsPlatesListIndex = i;
				plate.transform.Rotate(new Vector3(90f, 0f, 0f));
				plate.transform.parent = base.gameObject.transform;
				exSprite sprite = plate.GetComponent<exSprite>();
				sprite.scale = new Vector2(plateScale, plateScale);
				this.LevelsPlates.Add(plate);
				// Result texts are filled only when saved results exist for this dimention and
				// mode.
				LevelResults levelResults = Global.GetLevelResults(dimention, Global.gType);
				if (levelResults != null)
				{
					levelPlate.TimeTextYourResult.text = Global.GetTimeAsString(levelResults.time);
					levelPlate.TimeTextBestResult.text = Global.GetTimeAsString(levelResults.bestTime);
					levelPlate.ClicksTextYourResult.text = levelResults.extraClicksCount.ToString();
					levelPlate.ClicksTextBestResult.text = levelResults.bestExtraClicksCount.ToString();
				}
			}
		}
		this.CenterPlateIndex = CenterPlateIndex;
		// CenterPlateIndex is used here as a list index, so it must be below the number of plates
		// created.
		this.CenterLevelPlate = this.LevelsPlates[this.CenterPlateIndex];
		this.CenterLevelPlate.transform.position = new Vector3(0f, this.LevelPlateY, this.LevelPlateZ);
		this.ControlNotCenterInitLevelPlatesValues();
		this.SetCenterPlateColliderParams();
		Global.LevelPlatesCount = this.LevelsPlates.Count;
		// The JustRated key is consumed once and the last plate is moved to the center.
		if (Global.KeyExists(Global.JustRated))
		{
			Global.RemoveKey(Global.JustRated);
			this.SetLevelPlateToCenter(this.LevelsPlates.Count - 1);
		}
	}

	private void SetCenterPlateColliderParams()
	{
		if (this.CenterLevelPlate == null)
		{
			return;
		}
		if (this.centerPlatePrefabCollider == null)
		{
			return;
		}
		exSprite sprite = this.CenterLevelPlate.GetComponent<exSprite>();
		// Collider size is the sprite's drawn size: transform scale times sprite scale times
		// sprite width or height.
		float x = sprite.gameObject.transform.localScale.x * sprite.scale.x * sprite.width;
		float y = sprite.gameObject.transform.localScale.y * sprite.scale.y * sprite.height;
		// Position and rotation are copied from the center plate. In this class it is called only
		// from CreateLevelsPlates, so the collider keeps the pose the center had then.
		this.centerPlatePrefabCollider.transform.position = new Vector3(this.CenterLevelPlate.transform.position.x, this.CenterLevelPlate.transform.position.y, this.CenterLevelPlate.transform.position.z);
		this.centerPlatePrefabCollider.transform.rotation = new Quaternion(this.CenterLevelPlate.transform.rotation.x, this.CenterLevelPlate.transform.rotation.y, this.CenterLevelPlate.transform.rotation.z, this.CenterLevelPlate.transform.rotation.w);
		this.centerPlatePrefabCollider.transform.localScale = new Vector3(x, y, 1f);
	}

	private void SetLPAlpha()
	{
		for (int i = 0; i < this.LevelsPlates.Count; i++)
		{
			GameObject plate = this.LevelsPlates[i];
			exSprite sprite = plate.GetComponent<exSprite>();
			// Alpha depends only on |x|: with slope -1.40 a plate at x = -0.9 gets about -0.26,
			// since the value is not clamped.
			float alpha = this.alphaBase + this.alphaSlope * Mathf.Abs(plate.transform.position.x);
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
	}

	private Vector3 ControlTwoLevelsMoveStop(Vector3 delta)
	{
		// Only two plates need this; the list then cannot rotate, so sliding is clamped instead.
		if (this.LevelsPlates.Count != 2)
		{
			return delta;
		}
		exSprite firstSprite = this.LevelsPlates[0].GetComponent<exSprite>();
		exSprite secondSprite = this.LevelsPlates[1].GetComponent<exSprite>();
		// The larger plate becomes the center; equal scales keep the current choice.
		if (firstSprite.scale.x > secondSprite.scale.x)
		{
			this.CenterLevelPlate = this.LevelsPlates[0];
			this.CenterPlateIndex = 0;
		}
		else if (firstSprite.scale.x < secondSprite.scale.x)
		{
			this.CenterLevelPlate = this.LevelsPlates[1];
			this.CenterPlateIndex = 1;
		}
		// Pulling left only moves plate 1 as far as x = 0; with plate 0 as center it moves freely
		// so plate 1 can come in.
		if (this.PanMoveDirection == ELTouchControl.PanDirection.left)
		{
			if (this.CenterPlateIndex != 0)
			{
				if (this.CenterLevelPlate.transform.position.x + delta.x < 0f)
				{
					delta = new Vector3(-this.CenterLevelPlate.transform.position.x, 0f, 0f);
				}
				if (this.CenterLevelPlate.transform.position.x <= 0f)
				{
					return delta;
				}
			}
		}
		else if (this.CenterPlateIndex != 1)
		{
			if (this.CenterLevelPlate.transform.position.x + delta.x > 0f)
			{
				delta = new Vector3(-this.CenterLevelPlate.transform.position.x, 0f, 0f);
			}
			if (this.CenterLevelPlate.transform.position.x >= 0f)
			{
				return delta;
			}
		}
		// The delta is returned as well, so the caller's neighbour step uses the clamped amount.
		this.MoveCenterLevelPlate(delta);
		return delta;
	}

	private Vector3 ControlDeltaValue(Vector3 delta)
	{
		// If a step would carry the center plate DeltaScaleX or more from x = 0, it is divided by
		// 3 until it fits. Example: x = 0.4, DeltaScaleX 0.41, step 0.03 → 0.01 (still 0.41) →
		// 0.0033, giving x ≈ 0.403.
		if (Mathf.Abs(this.CenterLevelPlate.transform.position.x + delta.x) >= this.DeltaScaleX)
		{
			float reducedX = delta.x / 3f;
			while (Mathf.Abs(this.CenterLevelPlate.transform.position.x + reducedX) >= this.DeltaScaleX)
			{
				reducedX /= 3f;
			}
			delta = new Vector3(reducedX, 0f, 0f);
		}
		return delta;
	}

	/// <summary>
	/// Translates the center plate and reapplies the |x|-based scale and alpha; used for the
	/// two-plate case.
	/// </summary>
	private void MoveCenterLevelPlate(Vector3 delta)
	{
		this.CenterLevelPlate.transform.Translate(delta);
		float scale = this.scaleBase + this.scaleSlope * Mathf.Abs(this.CenterLevelPlate.transform.position.x);
		float alpha = this.alphaBase + this.alphaSlope * Mathf.Abs(this.CenterLevelPlate.transform.position.x);
		exSprite sprite = this.CenterLevelPlate.GetComponent<exSprite>();
		sprite.scale = new Vector2(scale, scale);
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	}

	private void ControlLevelsPlatesMoving(Vector3 delta)
	{
		if (delta.x == 0f && delta.y == 0f && delta.z == 0f)
		{
			return;
		}
		// A single plate never moves; its labels are only refreshed.
		if (this.LevelsPlates.Count <= 1)
		{
			this.ControlLevelPlatesText();
			return;
		}
		delta = this.ControlDeltaValue(delta);
		delta = this.ControlTwoLevelsMoveStop(delta);
		float centerScale = 0f;
		float alpha = 0f;
		// With two plates the center was already moved inside ControlTwoLevelsMoveStop.
		if (this.LevelsPlates.Count != 2)
		{
			this.CenterLevelPlate.transform.Translate(delta);
			centerScale = this.scaleBase + this.scaleSlope * Mathf.Abs(this.CenterLevelPlate.transform.position.x);
			alpha = this.alphaBase + this.alphaSlope * Mathf.Abs(this.CenterLevelPlate.transform.position.x);
			exSprite sprite = this.CenterLevelPlate.GetComponent<exSprite>();
			sprite.scale = new Vector2(centerScale, centerScale);
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
		GameObject rightPlate = null;
		if (this.CenterPlateIndex + 1 <= this.LevelsPlates.Count - 1)
		{
			rightPlate = this.LevelsPlates[this.CenterPlateIndex + 1];
		}
		float rightScale = this.SmallPlatesScale;
		if (rightPlate != null)
		{
			// The neighbour is translated first so its scale and alpha come from the stepped
			// position, then it is re-placed edge to edge against the center.
			rightPlate.transform.Translate(delta);
			rightScale = this.scaleBase + this.scaleSlope * Mathf.Abs(rightPlate.transform.position.x);
			// Past DeltaScaleX the linear scale would drop below the small scale, so it is floored
			// there.
			if (rightScale < this.SmallPlatesScale)
			{
				rightScale = this.SmallPlatesScale;
			}
			alpha = this.alphaBase + this.alphaSlope * Mathf.Abs(rightPlate.transform.position.x);
			exSprite sprite = rightPlate.GetComponent<exSprite>();
			sprite.scale = new Vector2(rightScale, rightScale);
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
			rightPlate.transform.position = new Vector3(this.CenterLevelPlate.transform.position.x + this.CenterLevelPlate.GetComponent<LevelPlate>().oeWidth / 2f + this.BetweenPlatesDistance + rightPlate.GetComponent<LevelPlate>().oeWidth / 2f, this.LevelPlateY, this.LevelPlateZ);
		}
		GameObject leftPlate = null;
		if (this.CenterPlateIndex - 1 >= 0)
		{
			leftPlate = this.LevelsPlates[this.CenterPlateIndex - 1];
		}
		float leftScale = this.SmallPlatesScale;
		if (leftPlate != null)
		{
			leftPlate.transform.Translate(delta);
			leftScale = this.scaleBase + this.scaleSlope * Mathf.Abs(leftPlate.transform.position.x);
			if (leftScale < this.SmallPlatesScale)
			{
				leftScale = this.SmallPlatesScale;
			}
			alpha = this.alphaBase + this.alphaSlope * Mathf.Abs(leftPlate.transform.position.x);
			exSprite sprite = leftPlate.GetComponent<exSprite>();
			sprite.scale = new Vector2(leftScale, leftScale);
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
			leftPlate.transform.position = new Vector3(this.CenterLevelPlate.transform.position.x - this.CenterLevelPlate.GetComponent<LevelPlate>().oeWidth / 2f - this.BetweenPlatesDistance - leftPlate.GetComponent<LevelPlate>().oeWidth / 2f, this.LevelPlateY, this.LevelPlateZ);
		}
		// Two plates have no further plates to lay out and never rotate.
		if (this.LevelsPlates.Count == 2)
		{
			this.ControlLevelPlatesText();
			return;
		}
		float posX = 0f;
		if (rightPlate != null)
		{
			posX = rightPlate.transform.position.x + rightPlate.GetComponent<LevelPlate>().oeWidth / 2f + this.BetweenPlatesDistance;
		}
		// Plates beyond the right neighbour are packed edge to edge at the small scale, fading
		// with distance.
		for (int i = this.CenterPlateIndex + 2; i < this.LevelsPlates.Count; i++)
		{
			GameObject plate = this.LevelsPlates[i];
			posX += plate.GetComponent<LevelPlate>().oeWidth / 2f;
			plate.transform.position = new Vector3(posX, this.LevelPlateY, this.LevelPlateZ);
			alpha = this.alphaBase + this.alphaSlope * Mathf.Abs(plate.transform.position.x);
			exSprite sprite = plate.GetComponent<exSprite>();
			sprite.scale = new Vector2(this.SmallPlatesScale, this.SmallPlatesScale);
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
			posX = posX + plate.GetComponent<LevelPlate>().oeWidth / 2f + this.BetweenPlatesDistance;
		}
		if (leftPlate != null)
		{
			posX = leftPlate.transform.position.x - leftPlate.GetComponent<LevelPlate>().oeWidth / 2f - this.BetweenPlatesDistance;
		}
		// The same packing runs leftwards from the left neighbour.
		for (int j = this.CenterPlateIndex - 2; j >= 0; j--)
		{
			GameObject plate = this.LevelsPlates[j];
			posX -= plate.GetComponent<LevelPlate>().oeWidth / 2f;
			plate = this.LevelsPlates[j];
			plate.transform.position = new Vector3(posX, this.LevelPlateY, this.LevelPlateZ);
			alpha = this.alphaBase + this.alphaSlope * Mathf.Abs(plate.transform.position.x);
			exSprite sprite = plate.GetComponent<exSprite>();
			sprite.scale = new Vector2(this.SmallPlatesScale, this.SmallPlatesScale);
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
			posX = posX - plate.GetComponent<LevelPlate>().oeWidth / 2f - this.BetweenPlatesDistance;
		}
		// Both scales come from the same linear rule, so this fires once the neighbour is at least
		// as close to x = 0. It becomes the center and the list rotates by one to keep
		// CenterPlateIndex in the middle: [1,2,3,4,0] → [2,3,4,0,1].
		if (centerScale <= rightScale)
		{
			this.CenterLevelPlate = rightPlate;
			GameObject plate = this.LevelsPlates[0];
			this.LevelsPlates.Remove(plate);
			this.LevelsPlates.Add(plate);
		}
		else if (centerScale <= leftScale)
		{
			this.CenterLevelPlate = leftPlate;
			GameObject plate = this.LevelsPlates[this.LevelsPlates.Count - 1];
			this.LevelsPlates.Remove(plate);
			this.LevelsPlates.Insert(0, plate);
		}
		this.ControlLevelPlatesText();
	}

	private void ControlLevelPlatesText()
	{
		// Passes each plate's sprite scale and alpha to its four text posers so the labels follow
		// the plate.
		for (int i = 0; i < this.LevelsPlates.Count; i++)
		{
			exSprite sprite = this.LevelsPlates[i].GetComponent<exSprite>();
			LevelPlate levelPlate = sprite.gameObject.GetComponent<LevelPlate>();
			levelPlate.TimeTextBestResult.gameObject.GetComponent<LevelPlateTextPoser>().ControlText(sprite.scale.x, sprite.color.a);
			levelPlate.TimeTextYourResult.gameObject.GetComponent<LevelPlateTextPoser>().ControlText(sprite.scale.x, sprite.color.a);
			levelPlate.ClicksTextBestResult.gameObject.GetComponent<LevelPlateTextPoser>().ControlText(sprite.scale.x, sprite.color.a);
			levelPlate.ClicksTextYourResult.gameObject.GetComponent<LevelPlateTextPoser>().ControlText(sprite.scale.x, sprite.color.a);
		}
	}

	private void ControlMoveByDirection()
	{
		if (this.LevelsPlates.Count <= 1)
		{
			return;
		}
		// Takes the plate nearest x = 0 and the next nearest. A left pan snaps whichever of the
		// two is later in the list and a right pan the earlier one.
		GameObject centerLevelPlate = this.GetCenterLevelPlate();
		int centerIndex = this.LevelsPlates.IndexOf(centerLevelPlate);
		GameObject nearestOtherPlate = this.GetCenterLevelPlateExept(centerLevelPlate);
		int nearestOtherIndex = this.LevelsPlates.IndexOf(nearestOtherPlate);
		if (this.PanMoveDirection == ELTouchControl.PanDirection.left)
		{
			if (nearestOtherIndex > centerIndex)
			{
				base.StartCoroutine(this.MoveByDirectionAllLevelsPLanes(nearestOtherIndex));
			}
			else
			{
				base.StartCoroutine(this.MoveByDirectionAllLevelsPLanes(centerIndex));
			}
		}
		else if (this.PanMoveDirection == ELTouchControl.PanDirection.right)
		{
			if (nearestOtherIndex > centerIndex)
			{
				base.StartCoroutine(this.MoveByDirectionAllLevelsPLanes(centerIndex));
			}
			else
			{
				base.StartCoroutine(this.MoveByDirectionAllLevelsPLanes(nearestOtherIndex));
			}
		}
		// A routine that entered its slide loop has already set IsMovingByDirection; otherwise the
		// plate at CenterPlateIndex is snapped back to x = 0.
		if (!this.IsMovingByDirection)
		{
			base.StartCoroutine(this.MoveByDirectionAllLevelsPLanes(this.CenterPlateIndex));
		}
	}

	private IEnumerator MoveByDirectionAllLevelsPLanes(int ind)
	{
		// This yield only waits a frame; the routine then continues.
		if (this.PanMoveDirection == ELTouchControl.PanDirection.none)
		{
			yield return null;
		}
		if (this.LevelsPlates.Count == 0)
		{
			yield return null;
		}
		// The target object is fixed here, so list rotation during the slide does not change it.
		GameObject targetLP = this.LevelsPlates[ind];
		// Steps of 0.1 each yield, stopping before the next step would cross x = 0. From x = 0.35
		// a left slide passes 0.25, 0.15 and 0.05, then the final exact step covers the rest.
		float dX = 0.1f;
		if (this.PanMoveDirection == ELTouchControl.PanDirection.left)
		{
			while (targetLP.transform.position.x > 0f)
			{
				this.IsMovingByDirection = true;
				if (targetLP.transform.position.x - dX <= 0f)
				{
					break;
				}
				this.ControlLevelsPlatesMoving(new Vector3(-dX, 0f, 0f));
				yield return new WaitForSeconds(1E-05f);
			}
		}
		else if (this.PanMoveDirection == ELTouchControl.PanDirection.right)
		{
			while (targetLP.transform.position.x < 0f)
			{
				this.IsMovingByDirection = true;
				if (targetLP.transform.position.x + dX > 0f)
				{
					break;
				}
				this.ControlLevelsPlatesMoving(new Vector3(dX, 0f, 0f));
				yield return new WaitForSeconds(1E-05f);
			}
		}
		if (targetLP != null)
		{
			// The remaining offset is applied to the center plate in one step so the layout ends
			// with the target at x = 0.
			this.ControlLevelsPlatesMoving(new Vector3(-targetLP.transform.position.x, 0f, 0f));
		}
		this.PanMoveDirection = ELTouchControl.PanDirection.none;
		this.IsMovingByDirection = false;
		yield return null;
	}

	private GameObject GetCenterLevelPlate()
	{
		// Returns the plate with the smallest |x|; ties keep the earlier one, and an empty list
		// gives null.
		float minDistance = 1E+08f;
		GameObject result = null;
		for (int i = 0; i < this.LevelsPlates.Count; i++)
		{
			float distance = Mathf.Abs(this.LevelsPlates[i].transform.position.x);
			if (distance < minDistance)
			{
				minDistance = distance;
				result = this.LevelsPlates[i];
			}
		}
		return result;
	}

	private GameObject GetCenterLevelPlateExept(GameObject lp)
	{
		// Same search with one plate left out, giving the second nearest plate to x = 0.
		float minDistance = 1E+08f;
		GameObject result = null;
		foreach (GameObject plate in this.LevelsPlates)
		{
			if (!(plate == lp))
			{
				float distance = Mathf.Abs(plate.transform.position.x);
				if (distance < minDistance)
				{
					minDistance = distance;
					result = plate;
				}
			}
		}
		return result;
	}

	private void CreateLevelsPlatesInfoForGlobal()
	{
		// Rebuilds Global.levelsInfo with one entry per plate in the current list order.
		Global.levelsInfo.Clear();
		foreach (GameObject plate in this.LevelsPlates)
		{
			LevelPlate levelPlate = plate.GetComponent<LevelPlate>();
			Global.createLevelInfo(levelPlate);
		}
	}

	/// <summary>
	/// none is the resting value; neither slide loop runs for it.
	/// </summary>
	private enum PanDirection
	{
		left,
		right,
		none
	}

	public delegate void LevelPlateClicked(LevelPlate lp);
}
