/*
 * Models one tile of a connect-the-branches puzzle as a Unity component. A static list, Figures,
 * holds every tile on the board, and the tile at position 0 is the centre that all the others must
 * link to. Each tile keeps a neighbour for each direction in RoundFigures and a parallel 0/1 flag
 * for each direction in BusyIndexes; two tiles count as joined only when both flag their shared
 * side. The FillLevel variants build a solvable layout with a random walk from tile 0, then attach
 * every still-empty tile to a filled neighbour, and ControlInitRotation or ControlInitRotationNow
 * scramble each tile by shifting its flags. Each player tap goes through OnRotated, which shifts
 * the flags again and starts a coroutine that runs ControlFiguresProperConnectionsRecurs from tile
 * 0 to recolour tiles and detect a solved board.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class GFigure:MonoBehaviour
{
	/// <summary>
	/// Sprite frame that ControlFiguresProperConnectionsRecurs gives to figures reached from figure
	/// 0; N is the frame it gives to all the others.
	/// </summary>
	public int C;

	public int N = 1;

	public exAtlas atlas;

	public GFigure nullLeftFigure;

	public GFigure nullTopFigure;

	public GFigure nullRightFigure;

	public GFigure nullBottomFigure;

	/// <summary>
	/// Board registry shared by every figure. Position 0 is the root that generation and the
	/// connection checks start from, and RoundFigures must be filled on every entry first, because
	/// each flag index is also an index into it.
	/// </summary>
	public static List<GFigure> Figures;

	/// <summary>
	/// Neighbour for each direction index, or null where that side faces off the board. A figure
	/// with any null entry counts as an edge figure in IsLastLevelFigure.
	/// </summary>
	public List<GFigure> RoundFigures;

	/// <summary>
	/// One entry per direction, parallel to RoundFigures: 1 means this figure has a branch on that
	/// side and 0 means it has none. Rotations shift it cyclically, GetCode turns it into a digit
	/// string, and NullBusyIndexes builds it with maxBranchCount + 1 entries.
	/// </summary>
	public List<int> BusyIndexes;

	public GameObject ParentObj;

	public static Game game;

	/// <summary>
	/// SetRoundFigures uses this key to map neighbours into another list, and the scramble uses it
	/// as its random seed, so a given Index always gets the same number of turns.
	/// ControlFiguresProperConnectionsRecurs treats the figure whose Index is 0 as the root.
	/// </summary>
	public int Index;

	/// <summary>
	/// Stays true until generation gives the figure its first branch; the fill-up loops run until
	/// no figure has it set.
	/// </summary>
	public bool empty;

	/// <summary>
	/// Largest direction index: 5 for hexagons and 3 otherwise, so there are maxBranchCount + 1
	/// directions. Generation also uses it as a cap: a neighbour accepts a new branch only while it
	/// has fewer open sides than this.
	/// </summary>
	public static int maxBranchCount;

	public float X;

	public float Y;

	public float Z;

	/// <summary>
	/// Cube face used on Quadrogon3D boards. AreFigureConnectedToThisRoundFigureQ3D compares it
	/// between neighbours, and -1 is its value before a face is assigned.
	/// </summary>
	public int CubeSideIndex = -1;

	/// <summary>
	/// Set once the scramble turn count has been chosen and the flags shifted, so
	/// ControlInitRotation does that work only on its first active call. InitRotated then marks the
	/// end of the animation.
	/// </summary>
	public bool Initialized;

	public bool InitRotated;

	/// <summary>
	/// Degrees turned so far by the scramble animation; it is compared with finalAngle to know when
	/// to stop.
	/// </summary>
	private float initRotAngle;

	public static GFigure LastClickedFigure;

	public static GFigure SelectedFigure;

	/// <summary>
	/// Marks figures reachable from figure 0 through matching branches. The connection checks write
	/// it, and OnRotated's sound choice reads it.
	/// </summary>
	public bool ConnectedToCenter;

	/// <summary>
	/// In ByOneStep mode each tap turns a figure by one direction; any other mode lets
	/// GetNextRotationStep skip ahead to the first turn that makes a match.
	/// </summary>
	public static TouchRotationMode rotationMode;

	/// <summary>
	/// Number of one-direction shifts OnRotated applies to BusyIndexes on each tap.
	/// </summary>
	public int nextRotationStep = 1;

	/// <summary>
	/// Generation sets this on edge figures and on figures whose walk ran into an already joined
	/// neighbour. The candidate filters skip such figures, and ClearNotAllowedToConnect or
	/// ClearFiguresToEmpty reset it.
	/// </summary>
	private bool NotAllowedToConnectAnyMore;

	public MyTexture myTexture;

	public int TextureStep;

	public static Color NormalColor;

	public static Color ConnectedColor;

	/// <summary>
	/// Whole number of degrees the scramble turns this figure: the turn count times targetAngle,
	/// truncated to int.
	/// </summary>
	private int finalAngle;

	/// <summary>
	/// NullBusyIndexes reads Global.type through ControlGameType, so the length of the flag list
	/// depends on the game type at the moment the component is created.
	/// </summary>
	public GFigure()
		: base()
	{
		this.empty = true;
		this.RoundFigures = new List<GFigure>();
		this.BusyIndexes = new List<int>();
		this.NullBusyIndexes();
		this.Initialized = false;
		this.InitRotated = false;
		this.ConnectedToCenter = false;
		this.initRotAngle = 0f;
		this.SetNormalColor();
	}

	/// <summary>
	/// These defaults apply until ControlGameType reads Global.type. Figures starts empty and is
	/// shared by every figure.
	/// </summary>
	static GFigure()
	{
		GFigure.maxBranchCount = 5;
		GFigure.LastClickedFigure = null;
		GFigure.rotationMode = TouchRotationMode.ByOneStep;
		GFigure.NormalColor = new Color(1f, 1f, 1f);
		GFigure.ConnectedColor = new Color(0.5294118f, 0.8156862f, 0.31764707f);
		GFigure.Figures = new List<GFigure>();
	}

	public void Awake()
	{
	}

	/// <summary>
	/// Copies the per-figure state and the flags but not RoundFigures, which SetRoundFigures must
	/// rebuild against the new list. The flags are copied entry by entry into this figure's own
	/// list, so later shifts on one figure leave the other unchanged.
	/// </summary>
	public void CopyFrom(GFigure f)
	{
		this.Index = f.Index;
		this.NotAllowedToConnectAnyMore = f.NotAllowedToConnectAnyMore;
		this.InitRotated = f.InitRotated;
		this.Initialized = f.Initialized;
		this.initRotAngle = f.initRotAngle;
		this.ConnectedToCenter = f.ConnectedToCenter;
		this.X = f.X;
		this.Y = f.Y;
		this.Z = f.Z;
		this.empty = f.empty;
		this.SetBusyIndexesFrom(f.BusyIndexes);
	}

	/// <summary>
	/// Unity calls these when any camera starts or stops seeing the renderer. Disabling the
	/// component stops its Update-style callbacks while it is off screen.
	/// </summary>
	private void OnBecameVisible()
	{
		this.enabled = true;
	}

	private void OnBecameInvisible()
	{
		this.enabled = false;
	}

	public int GetStep()
	{
		return -1;
	}

	private void SetNormalColor()
	{
	}

	private void SetProperConnectedColor()
	{
	}

	private void SetSelectedColor()
	{
		if (this.renderer == null)
		{
			return;
		}
	}

	/// <summary>
	/// Refreshes maxBranchCount from the game type, then resets the flags to maxBranchCount + 1
	/// zeros: six entries for hexagons, four otherwise.
	/// </summary>
	public void NullBusyIndexes()
	{
		GFigure.ControlGameType();
		this.BusyIndexes.Clear();
		for (int i = 0; i < GFigure.maxBranchCount + 1; i++)
		{
			this.BusyIndexes.Add(0);
		}
	}

	/// <summary>
	/// Replaces the flags with a copy of ar, taking on its length as well.
	/// </summary>
	public void SetBusyIndexesFrom(List<int> ar)
	{
		this.BusyIndexes.Clear();
		for (int i = 0; i < ar.Count; i++)
		{
			this.BusyIndexes.Add(ar[i]);
		}
	}

	/// <summary>
	/// Rebuilds this figure's neighbours to match f's, but pointing into fgrs: each neighbour of f
	/// is replaced by the fgrs entry at that neighbour's Index, and nulls stay null. It appends
	/// without clearing, so RoundFigures must be empty beforehand, and fgrs must be ordered by
	/// Index.
	/// </summary>
	public void SetRoundFigures(List<GFigure> fgrs, GFigure f)
	{
		for (int i = 0; i < f.RoundFigures.Count; i++)
		{
			if (f.RoundFigures[i] != null)
			{
				this.RoundFigures.Add(fgrs[f.RoundFigures[i].Index]);
			}
			else
			{
				this.RoundFigures.Add(null);
			}
		}
	}

	/// <summary>
	/// Always uses the first texture, whatever size is passed. It returns early when there is no
	/// texture source or the source holds no textures.
	/// </summary>
	public void setTextureByCameraSize(float size)
	{
		if (this.myTexture == null)
		{
			return;
		}
		if (this.myTexture.Textures.Count == 0)
		{
			return;
		}
		this.renderer.material.mainTexture = this.myTexture.Textures[0].txt;
	}

	/// <summary>
	/// Hexagon tiles have six sides (indices 0 to 5); every other game type has four (0 to 3).
	/// </summary>
	public static void ControlGameType()
	{
		if (Global.type == GameType.Hexagon)
		{
			GFigure.maxBranchCount = 5;
		}
		else
		{
			GFigure.maxBranchCount = 3;
		}
	}

	/// <summary>
	/// Recursive random-walk generator. From Figures[ind] it picks a random eligible neighbour,
	/// opens the shared side on both figures and continues from that neighbour. The walk stops at
	/// an edge figure or when the neighbour already has the shared side open.
	/// exeptionDirectionIndex names a direction the next step avoids when it can, and only the
	/// top-level call (ind 0) then runs the loop that attaches leftover empty figures. Example on a
	/// hexagon board: the walk picks the neighbour at direction 2, whose direction back is 5, so
	/// fg's flag 2 and the neighbour's flag 5 become 1, and the walk continues from the neighbour
	/// while avoiding its own direction 2.
	/// </summary>
	public static void FillLevelQuadro(int ind, int exeptionDirectionIndex)
	{
		// Only the outermost call refreshes maxBranchCount; recursive calls inherit it.
		if (ind == 0)
		{
			GFigure.ControlGameType();
		}
		// -1 arrives here when IndexOf did not find the figure.
		if (ind == -1)
		{
			return;
		}
		if (GFigure.Figures.Count == 0)
		{
			return;
		}
		GFigure fg = GFigure.Figures[ind];
		// An edge figure ends the walk and is barred from being picked as a neighbour later.
		if (fg.IsLastLevelFigure())
		{
			fg.NotAllowedToConnectAnyMore = true;
			return;
		}
		// Prefers neighbours away from the excluded direction, then falls back to every eligible
		// one, so the walk does not stop just because only that direction is left.
		List<GFigure> notNullRoundFigures = fg.GetNotNullRoundFigures(exeptionDirectionIndex);
		if (notNullRoundFigures.Count == 0)
		{
			notNullRoundFigures = fg.GetNotNullRoundFigures();
		}
		if (notNullRoundFigures.Count == 0)
		{
			return;
		}
		// Each call seeds a fresh generator from a time-seeded one, so separate runs produce
		// different layouts.
		System.Random random = new System.Random((new System.Random()).Next(0, 1000000));
		int rand = random.Next(0, notNullRoundFigures.Count);
		fg.empty = false;
		GFigure roundFig = notNullRoundFigures[rand];
		// Direction index of the chosen neighbour as seen from fg; findex is the reverse, fg as
		// seen from the neighbour.
		int currentFigureOppositeFigureIndex = fg.RoundFigures.IndexOf(roundFig);
		int beforehand = currentFigureOppositeFigureIndex;
		fg.BusyIndexes[currentFigureOppositeFigureIndex] = 1;
		int findex = roundFig.RoundFigures.IndexOf(fg);
		// The walk has reached a figure that is already filled and already open on this side. fg
		// is barred and the walk ends here, while fg's own flag set above stays 1.
		if (roundFig.BusyIndexes[findex] == 1 && !roundFig.empty)
		{
			fg.NotAllowedToConnectAnyMore = true;
			return;
		}
		else
		{
			roundFig.BusyIndexes[findex] = 1;
			roundFig.empty = false;
			// Passing beforehand makes the neighbour avoid the same direction index that fg just
			// used.
			GFigure.FillLevelQuadro(GFigure.Figures.IndexOf(roundFig), beforehand);
			// Nested calls return to their caller here; only the outermost call goes on to the
			// fill-up loop.
			if (ind != 0)
			{
				return;
			}
			// Each pass joins one empty figure to a filled neighbour and starts a new walk from
			// it. The loop ends when no figure is empty or when no join can be found.
			while (GFigure.AreEmptyFigures())
			{
				GFigure emptyFig = null;
				emptyFig = GFigure.GetNextEmptyFigure();
				if (emptyFig == null)
				{
					return;
				}
				int index = GFigure.Figures.IndexOf(emptyFig);
				// First choice is filled, unbarred neighbours with spare capacity whose own flag
				// at the same index as this figure's direction to them is still 0. The second
				// choice drops that flag check.
				List<GFigure> notEmptyNotExeptionFigs = emptyFig.GetNotEmptyAllowedToConectLessThenFiveBrunchesConnectionsRoundFiguresWithExeptionDirectionIndex();
				if (notEmptyNotExeptionFigs.Count == 0)
				{
					notEmptyNotExeptionFigs = emptyFig.GetNotEmptyAllowedToConectLessThenFiveBrunchesConnectionsRoundFigures();
				}
				// If no neighbour of the first empty figure qualifies, all empty figures are
				// searched, last in Figures order first, for one with a usable filled neighbour.
				// If none is found, every figure is unbarred and the search is retried; as a last
				// resort, barred and edge neighbours are accepted too.
				if (notEmptyNotExeptionFigs.Count == 0)
				{
					List<GFigure> emptyFiguresQ = GFigure.GetEmptyFiguresQ();
					if (emptyFiguresQ.Count == 0)
					{
						return;
					}
					emptyFig = GFigure.GetEmptyFigureNearestNotEmptyValidFigureAllowedToConnect(emptyFiguresQ);
					if (emptyFig == null)
					{
						GFigure.ClearNotAllowedToConnect();
						emptyFig = GFigure.GetEmptyFigureNearestNotEmptyValidFigureAllowedToConnect(emptyFiguresQ);
						if (emptyFig == null)
						{
							emptyFig = GFigure.GetEmptyFigureNearestNotEmptyValidFigure(emptyFiguresQ);
							if (emptyFig == null)
							{
								return;
							}
							else
							{
								index = GFigure.Figures.IndexOf(emptyFig);
								notEmptyNotExeptionFigs = emptyFig.GetNotEmptyLessThenFiveBrunchesConnectionsRoundFigures();
							}
						}
						else
						{
							index = GFigure.Figures.IndexOf(emptyFig);
							notEmptyNotExeptionFigs = emptyFig.GetNotEmptyLessThenFiveBrunchesConnectionsRoundFigures();
						}
					}
					else
					{
						index = GFigure.Figures.IndexOf(emptyFig);
						notEmptyNotExeptionFigs = emptyFig.GetNotEmptyLessThenFiveBrunchesConnectionsRoundFigures();
					}
				}
				// Joins both sides, marks the figure filled, then walks on from it while avoiding
				// direction findex.
				random = new System.Random((new System.Random()).Next(0, 1000000));
				int rand2 = random.Next(0, notEmptyNotExeptionFigs.Count);
				roundFig = notEmptyNotExeptionFigs[rand2];
				currentFigureOppositeFigureIndex = emptyFig.RoundFigures.IndexOf(roundFig);
				emptyFig.BusyIndexes[currentFigureOppositeFigureIndex] = 1;
				findex = roundFig.RoundFigures.IndexOf(emptyFig);
				roundFig.BusyIndexes[findex] = 1;
				emptyFig.empty = false;
				// Figure 0 was filled at the start, so this nested call never re-enters the loop.
				GFigure.FillLevelQuadro(index, findex);
			}
			return;
		}
	}

	/// <summary>
	/// Performs the same steps as FillLevelQuadro, line for line, recursing into itself instead.
	/// </summary>
	public static void FillLevelQ(int ind, int exeptionDirectionIndex)
	{
		if (ind == 0)
		{
			GFigure.ControlGameType();
		}
		if (ind == -1)
		{
			return;
		}
		if (GFigure.Figures.Count == 0)
		{
			return;
		}
		GFigure fg = GFigure.Figures[ind];
		if (fg.IsLastLevelFigure())
		{
			fg.NotAllowedToConnectAnyMore = true;
			return;
		}
		List<GFigure> notNullRoundFigures = fg.GetNotNullRoundFigures(exeptionDirectionIndex);
		if (notNullRoundFigures.Count == 0)
		{
			notNullRoundFigures = fg.GetNotNullRoundFigures();
		}
		if (notNullRoundFigures.Count == 0)
		{
			return;
		}
		System.Random random = new System.Random((new System.Random()).Next(0, 1000000));
		int rand = random.Next(0, notNullRoundFigures.Count);
		fg.empty = false;
		GFigure roundFig = notNullRoundFigures[rand];
		int currentFigureOppositeFigureIndex = fg.RoundFigures.IndexOf(roundFig);
		int beforehand = currentFigureOppositeFigureIndex;
		fg.BusyIndexes[currentFigureOppositeFigureIndex] = 1;
		int findex = roundFig.RoundFigures.IndexOf(fg);
		if (roundFig.BusyIndexes[findex] == 1 && !roundFig.empty)
		{
			fg.NotAllowedToConnectAnyMore = true;
			return;
		}
		else
		{
			roundFig.BusyIndexes[findex] = 1;
			roundFig.empty = false;
			GFigure.FillLevelQ(GFigure.Figures.IndexOf(roundFig), beforehand);
			if (ind != 0)
			{
				return;
			}
			// Each pass joins one empty figure to a filled neighbour and starts a walk from it,
			// searching empty figures last-first when the first empty figure has no usable
			// neighbour.
			while (GFigure.AreEmptyFigures())
			{
				GFigure emptyFig = null;
				emptyFig = GFigure.GetNextEmptyFigure();
				if (emptyFig == null)
				{
					return;
				}
				int index = GFigure.Figures.IndexOf(emptyFig);
				List<GFigure> notEmptyNotExeptionFigs = emptyFig.GetNotEmptyAllowedToConectLessThenFiveBrunchesConnectionsRoundFiguresWithExeptionDirectionIndex();
				if (notEmptyNotExeptionFigs.Count == 0)
				{
					notEmptyNotExeptionFigs = emptyFig.GetNotEmptyAllowedToConectLessThenFiveBrunchesConnectionsRoundFigures();
				}
				if (notEmptyNotExeptionFigs.Count == 0)
				{
					List<GFigure> emptyFiguresQ = GFigure.GetEmptyFiguresQ();
					if (emptyFiguresQ.Count == 0)
					{
						return;
					}
					emptyFig = GFigure.GetEmptyFigureNearestNotEmptyValidFigureAllowedToConnect(emptyFiguresQ);
					if (emptyFig == null)
					{
						GFigure.ClearNotAllowedToConnect();
						emptyFig = GFigure.GetEmptyFigureNearestNotEmptyValidFigureAllowedToConnect(emptyFiguresQ);
						if (emptyFig == null)
						{
							emptyFig = GFigure.GetEmptyFigureNearestNotEmptyValidFigure(emptyFiguresQ);
							if (emptyFig == null)
							{
								return;
							}
							else
							{
								index = GFigure.Figures.IndexOf(emptyFig);
								notEmptyNotExeptionFigs = emptyFig.GetNotEmptyLessThenFiveBrunchesConnectionsRoundFigures();
							}
						}
						else
						{
							index = GFigure.Figures.IndexOf(emptyFig);
							notEmptyNotExeptionFigs = emptyFig.GetNotEmptyLessThenFiveBrunchesConnectionsRoundFigures();
						}
					}
					else
					{
						index = GFigure.Figures.IndexOf(emptyFig);
						notEmptyNotExeptionFigs = emptyFig.GetNotEmptyLessThenFiveBrunchesConnectionsRoundFigures();
					}
				}
				random = new System.Random((new System.Random()).Next(0, 1000000));
				int rand2 = random.Next(0, notEmptyNotExeptionFigs.Count);
				roundFig = notEmptyNotExeptionFigs[rand2];
				currentFigureOppositeFigureIndex = emptyFig.RoundFigures.IndexOf(roundFig);
				emptyFig.BusyIndexes[currentFigureOppositeFigureIndex] = 1;
				findex = roundFig.RoundFigures.IndexOf(emptyFig);
				roundFig.BusyIndexes[findex] = 1;
				emptyFig.empty = false;
				GFigure.FillLevelQ(index, findex);
			}
			return;
		}
	}

	/// <summary>
	/// Inverse of GetCode: clears every flag, then sets the flag named by each digit, so "024"
	/// opens directions 0, 2 and 4. The figure is then marked filled, barred, initialised and
	/// already scrambled, so ControlInitRotation leaves it as it is. A non-digit character makes
	/// int.Parse throw FormatException, and a digit at or beyond the flag count throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public static void SetBusyIndexesByCode(GFigure f, string code)
	{
		for (int i = 0; i < f.BusyIndexes.Count; i++)
		{
			f.BusyIndexes[i] = 0;
		}
		for (int i = 0; i < code.Length; i++)
		{
			char ch = code[i];
			int t = int.Parse(ch.ToString());
			f.BusyIndexes[t] = 1;
		}
		f.empty = false;
		f.NotAllowedToConnectAnyMore = true;
		f.Initialized = true;
		f.InitRotated = true;
	}

	/// <summary>
	/// Unbars every figure. The fill-up loops use this as a last resort when no empty figure has an
	/// allowed filled neighbour.
	/// </summary>
	private static void ClearNotAllowedToConnect()
	{
		for (int i = 0; i < GFigure.Figures.Count; i++)
		{
			GFigure.Figures[i].NotAllowedToConnectAnyMore = false;
		}
	}

	/// <summary>
	/// Returns the first figure in fgrs that is empty and has at least one filled neighbour with
	/// spare branch capacity, ignoring the barred flag; returns null when there is none.
	/// </summary>
	private static GFigure GetEmptyFigureNearestNotEmptyValidFigure(List<GFigure> fgrs)
	{
		foreach (GFigure currF in fgrs)
		{
			if (currF != null && currF.empty && currF.GetNotEmptyLessThenFiveBrunchesConnectionsRoundFigures().Count > 0)
			{
				return currF;
			}
		}
		return null;
	}

	/// <summary>
	/// Same search as above, but the neighbour must also be unbarred and not an edge figure.
	/// </summary>
	private static GFigure GetEmptyFigureNearestNotEmptyValidFigureAllowedToConnect(List<GFigure> fgrs)
	{
		foreach (GFigure currF in fgrs)
		{
			if (currF != null && currF.empty && currF.GetNotEmptyLessThenFiveBrunchesConnectionsRoundFiguresAllowedToConnect().Count > 0)
			{
				return currF;
			}
		}
		return null;
	}

	/// <summary>
	/// Generator with the same shape as FillLevelQuadro, with three differences. An edge figure
	/// ends the walk without being barred. The fill-up loop switches from the first empty figure to
	/// random empty figures once it meets an edge figure. Before searching other figures, it also
	/// accepts filled neighbours whatever their barring, and that search runs in forward order.
	/// </summary>
	public static void FillLevel(int ind, int exeptionDirectionIndex)
	{
		if (ind == 0)
		{
			GFigure.ControlGameType();
		}
		if (ind == -1)
		{
			return;
		}
		if (GFigure.Figures.Count == 0)
		{
			return;
		}
		GFigure fg = GFigure.Figures[ind];
		if (fg.IsLastLevelFigure())
		{
			return;
		}
		List<GFigure> wFiguresList = fg.GetNotNullRoundFigures(exeptionDirectionIndex);
		if (wFiguresList.Count == 0)
		{
			wFiguresList = fg.GetNotNullRoundFigures();
		}
		if (wFiguresList.Count == 0)
		{
			return;
		}
		System.Random random = new System.Random((new System.Random()).Next(0, 1000000));
		int rand = random.Next(0, wFiguresList.Count);
		fg.empty = false;
		GFigure wRoundFig = wFiguresList[rand];
		int fromIndex = fg.RoundFigures.IndexOf(wRoundFig);
		fg.BusyIndexes[fromIndex] = 1;
		int findex = wRoundFig.RoundFigures.IndexOf(fg);
		if (wRoundFig.BusyIndexes[findex] == 1 && !wRoundFig.empty)
		{
			fg.NotAllowedToConnectAnyMore = true;
			return;
		}
		else
		{
			wRoundFig.BusyIndexes[findex] = 1;
			wRoundFig.empty = false;
			GFigure.FillLevel(GFigure.Figures.IndexOf(wRoundFig), fromIndex);
			if (ind != 0)
			{
				return;
			}
			// Becomes true at the first empty edge figure picked in list order; from then on each
			// pass picks a random empty figure.
			bool lastLevFigCtr = false;
			while (GFigure.AreEmptyFigures())
			{
				GFigure emptyFig = null;
				if (!lastLevFigCtr)
				{
					emptyFig = GFigure.GetNextEmptyFigure();
					// AreEmptyFigures has just returned true, so GetNextEmptyFigure finds a figure
					// here.
					if (emptyFig.IsLastLevelFigure())
					{
						lastLevFigCtr = true;
					}
				}
				else
				{
					List<GFigure> wefs = GFigure.GetEmptyFigures();
					if (wefs.Count == 0)
					{
						return;
					}
					// Uses the current generator, which from the second pass on is the one
					// re-created below.
					int rand3 = random.Next(0, wefs.Count);
					emptyFig = wefs[rand3];
				}
				if (emptyFig == null)
				{
					return;
				}
				int index = GFigure.Figures.IndexOf(emptyFig);
				List<GFigure> ectf = emptyFig.GetNotEmptyAllowedToConectLessThenFiveBrunchesConnectionsRoundFiguresWithExeptionDirectionIndex();
				if (ectf.Count == 0)
				{
					ectf = emptyFig.GetNotEmptyAllowedToConectLessThenFiveBrunchesConnectionsRoundFigures();
				}
				if (ectf.Count == 0)
				{
					ectf = emptyFig.GetNotEmptyLessThenFiveBrunchesConnectionsRoundFigures();
				}
				if (ectf.Count == 0)
				{
					List<GFigure> emptyFiguresQ = GFigure.GetEmptyFigures();
					if (emptyFiguresQ.Count == 0)
					{
						return;
					}
					emptyFig = GFigure.GetEmptyFigureNearestNotEmptyValidFigure(emptyFiguresQ);
					if (emptyFig == null)
					{
						return;
					}
					index = GFigure.Figures.IndexOf(emptyFig);
					ectf = emptyFig.GetNotEmptyLessThenFiveBrunchesConnectionsRoundFigures();
				}
				random = new System.Random((new System.Random()).Next(0, 1000000));
				int rand2 = random.Next(0, ectf.Count);
				wRoundFig = ectf[rand2];
				fromIndex = emptyFig.RoundFigures.IndexOf(wRoundFig);
				emptyFig.BusyIndexes[fromIndex] = 1;
				findex = wRoundFig.RoundFigures.IndexOf(emptyFig);
				wRoundFig.BusyIndexes[findex] = 1;
				emptyFig.empty = false;
				GFigure.FillLevel(index, findex);
			}
			return;
		}
	}

	/// <summary>
	/// Filled neighbours that can take another branch. Connections are counted as open flags, so
	/// the cap is maxBranchCount, one below the number of directions.
	/// </summary>
	private List<GFigure> GetNotEmptyLessThenFiveBrunchesConnectionsRoundFigures()
	{
		List<GFigure> wfs = new List<GFigure>();
		foreach (GFigure currRf in this.RoundFigures)
		{
			if (currRf != null && !currRf.empty && currRf.GetConnectionsCount() < GFigure.maxBranchCount)
			{
				wfs.Add(currRf);
			}
		}
		return wfs;
	}

	/// <summary>
	/// Like the list above, but also leaves out barred neighbours and edge neighbours.
	/// </summary>
	private List<GFigure> GetNotEmptyLessThenFiveBrunchesConnectionsRoundFiguresAllowedToConnect()
	{
		List<GFigure> wfs = new List<GFigure>();
		foreach (GFigure currRf in this.RoundFigures)
		{
			if (currRf != null && !currRf.empty && currRf.GetConnectionsCount() < GFigure.maxBranchCount && !currRf.NotAllowedToConnectAnyMore && !currRf.IsLastLevelFigure())
			{
				wfs.Add(currRf);
			}
		}
		return wfs;
	}

	private List<GFigure> GetNotEmptyAllowedToConectLessThenFiveBrunchesConnectionsRoundFigures()
	{
		List<GFigure> wfs = new List<GFigure>();
		foreach (GFigure currRf in this.RoundFigures)
		{
			if (currRf != null && !currRf.empty && !currRf.NotAllowedToConnectAnyMore && currRf.GetConnectionsCount() < GFigure.maxBranchCount)
			{
				wfs.Add(currRf);
			}
		}
		return wfs;
	}

	/// <summary>
	/// ctr tracks this figure's direction index to each neighbour. The test reads the neighbour's
	/// flag at that same index, not at the side facing back, and leaves out neighbours whose flag
	/// there is already 1.
	/// </summary>
	private List<GFigure> GetNotEmptyAllowedToConectLessThenFiveBrunchesConnectionsRoundFiguresWithExeptionDirectionIndex()
	{
		List<GFigure> wfs = new List<GFigure>();
		int ctr = 0;
		foreach (GFigure currRf in this.RoundFigures)
		{
			if (currRf != null && !currRf.empty && !currRf.NotAllowedToConnectAnyMore && currRf.BusyIndexes[ctr] != 1 && currRf.GetConnectionsCount() < GFigure.maxBranchCount)
			{
				wfs.Add(currRf);
			}
			ctr++;
		}
		return wfs;
	}

	/// <summary>
	/// Number of 1 entries in the flags, which is the number of open sides.
	/// </summary>
	private int GetConnectionsCount()
	{
		int wc = 0;
		for (int t = 0; t < this.BusyIndexes.Count; t++)
		{
			if (this.BusyIndexes[t] == 1)
			{
				wc++;
			}
		}
		return wc;
	}

	private static GFigure GetNextEmptyFigure()
	{
		foreach (GFigure currF in GFigure.Figures)
		{
			if (currF.empty)
			{
				return currF;
			}
		}
		return null;
	}

	private List<GFigure> GetNotNullEmptyRoundFigures()
	{
		List<GFigure> lf = new List<GFigure>();
		foreach (GFigure currF in this.RoundFigures)
		{
			if (currF != null && currF.empty)
			{
				lf.Add(currF);
			}
		}
		return lf;
	}

	/// <summary>
	/// Walk candidates: neighbours that are empty or already mutually joined to this figure, and
	/// not barred. The overload below also skips one direction index.
	/// </summary>
	private List<GFigure> GetNotNullRoundFigures()
	{
		List<GFigure> lf = new List<GFigure>();
		foreach (GFigure currF in this.RoundFigures)
		{
			if (currF != null && (currF.empty || this.ConnectedTo(currF)) && !currF.NotAllowedToConnectAnyMore)
			{
				lf.Add(currF);
			}
		}
		return lf;
	}

	private List<GFigure> GetNotNullRoundFigures(int exeptionDirectionIndex)
	{
		List<GFigure> lf = new List<GFigure>();
		for (int ind = 0; ind < this.RoundFigures.Count; ind++)
		{
			if (ind == exeptionDirectionIndex)
			{
				continue;
			}
			GFigure currF = this.RoundFigures[ind];
			if (currF != null && (currF.empty || this.ConnectedTo(currF)) && !currF.NotAllowedToConnectAnyMore)
			{
				lf.Add(currF);
			}
		}
		return lf;
	}

	/// <summary>
	/// True only when each figure lists the other as a neighbour and both have the shared side
	/// open. IndexOf takes the first match.
	/// </summary>
	private bool ConnectedTo(GFigure f)
	{
		if (!this.RoundFigures.Contains(f))
		{
			return false;
		}
		if (this.BusyIndexes[this.RoundFigures.IndexOf(f)] != 1)
		{
			return false;
		}
		if (!f.RoundFigures.Contains(this))
		{
			return false;
		}
		if (f.BusyIndexes[f.RoundFigures.IndexOf(this)] != 1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// A null neighbour means a side faces off the board, which the generators treat as an edge
	/// figure. An empty neighbour list gives false.
	/// </summary>
	private bool IsLastLevelFigure()
	{
		foreach (GFigure currF in this.RoundFigures)
		{
			if (currF == null)
			{
				return true;
			}
		}
		return false;
	}

	public static bool AreEmptyFigures()
	{
		foreach (GFigure currF in GFigure.Figures)
		{
			if (currF.empty)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Resets every figure for a new generation: empty, unbarred, all flags 0. The flag lists keep
	/// their length and the neighbours are kept.
	/// </summary>
	public static void ClearFiguresToEmpty()
	{
		foreach (GFigure currF in GFigure.Figures)
		{
			currF.empty = true;
			currF.NotAllowedToConnectAnyMore = false;
			currF.ClearBusyIndexes();
		}
	}

	/// <summary>
	/// Empty figures in reverse list order, so the nearest-figure searches try the last ones first.
	/// </summary>
	private static List<GFigure> GetEmptyFiguresQ()
	{
		List<GFigure> results = new List<GFigure>();
		for (int t = 0; t < GFigure.Figures.Count; t++)
		{
			GFigure currF = GFigure.Figures[GFigure.Figures.Count - 1 - t];
			if (currF.empty)
			{
				results.Add(currF);
			}
		}
		return results;
	}

	private static List<GFigure> GetEmptyFigures()
	{
		List<GFigure> results = new List<GFigure>();
		for (int t = 0; t < GFigure.Figures.Count; t++)
		{
			GFigure currF = GFigure.Figures[t];
			if (currF.empty)
			{
				results.Add(currF);
			}
		}
		return results;
	}

	private void ClearBusyIndexes()
	{
		for (int i = 0; i < this.BusyIndexes.Count; i++)
		{
			this.BusyIndexes[i] = 0;
		}
	}

	/// <summary>
	/// Digits of the open directions in ascending order; for example, flags 1,0,1,0,1,0 give "024".
	/// With at most six directions each index is a single digit, which SetBusyIndexesByCode relies
	/// on. No open side gives an empty string.
	/// </summary>
	public string GetCode()
	{
		string code = string.Empty;
		for (int t = 0; t < this.BusyIndexes.Count; t++)
		{
			int bi = this.BusyIndexes[t];
			if (bi == 1)
			{
				code += t.ToString();
			}
		}
		return code;
	}

	public static void SetColorToAllFigures(GFigure exeption, Color c)
	{
		foreach (GFigure currF in GFigure.Figures)
		{
			if (currF != exeption)
			{
			}
		}
	}

	/// <summary>
	/// Cyclic shift one position to the right, so [a,b,c,d] becomes [d,a,b,c], changed in place.
	/// The copy is needed because writing directly would overwrite entries before they are read.
	/// </summary>
	private void RotateRight(List<int> indexes)
	{
		List<int> newArray = new List<int>();
		newArray.Add(indexes[indexes.Count - 1]);
		for (int i = 0; i < indexes.Count - 1; i++)
		{
			newArray.Add(indexes[i]);
		}
		for (int t = 0; t < indexes.Count; t++)
		{
			indexes[t] = newArray[t];
		}
	}

	/// <summary>
	/// Step count for the next tap. Outside ByOneStep mode it shifts a copy of the flags by one,
	/// two, up to maxBranchCount positions and returns the first count at which some open side
	/// meets an open opposite side on its neighbour, or 1 when none does. Example on a square
	/// board: flags 1,0,0,0, and the neighbour at direction 1 has flag 3 set. One shift gives
	/// 0,1,0,0, which matches, so the result is 1.
	/// </summary>
	public int GetNextRotationStep()
	{
		if (GFigure.rotationMode == TouchRotationMode.ByOneStep)
		{
			return 1;
		}
		int ctr = 1;
		List<int> wnbil = new List<int>();
		for (int t = 0; t < this.BusyIndexes.Count; t++)
		{
			wnbil.Add(this.BusyIndexes[t]);
		}
		for (int i = 1; i < GFigure.maxBranchCount + 1; i++)
		{
			this.RotateRight(wnbil);
			if (this.WillThisBeConnected(wnbil))
			{
				ctr = i;
				break;
			}
		}
		return ctr;
	}

	/// <summary>
	/// True as soon as any open side in busy_indexes that has a neighbour meets that neighbour's
	/// open opposite side, using the check for the current game type. Types other than Hexagon and
	/// Quadrogon never match.
	/// </summary>
	private bool WillThisBeConnected(List<int> busy_indexes)
	{
		for (int i = 0; i < busy_indexes.Count; i++)
		{
			int bi = busy_indexes[i];
			if (bi != 1)
			{
				continue;
			}
			GFigure wRf = this.RoundFigures[i];
			if (wRf == null)
			{
				continue;
			}
			if (Global.type == GameType.Hexagon)
			{
				if (this.AreFigureConnectedToThisRoundFigure(wRf))
				{
					return true;
				}
				continue;
			}
			if (Global.type == GameType.Quadrogon)
			{
				if (Global.gType == GameMode.Quadrogon3D)
				{
					if (this.AreFigureConnectedToThisRoundFigureQ3D(wRf))
					{
						return true;
					}
					continue;
				}
				else
				{
					if (this.AreFigureConnectedToThisRoundFigureQ(wRf))
					{
						return true;
					}
					continue;
				}
			}
		}
		return false;
	}

	public void OnMouseDown()
	{
	}

	/// <summary>
	/// Ignored until the game is initialised. Touch stays blocked until ControlAllConnections
	/// chooses a sound.
	/// </summary>
	public void OnRotated()
	{
		if (!Game.Initialized)
		{
			return;
		}
		TouchControl.TOUCH_BLOCKED = true;
		SelectedFigure = this;
		// Only the flags are shifted here; this method does not touch the transform.
		for (int i = 0; i < this.nextRotationStep; i++)
		{
			this.RotateRight();
		}
		// Repeated taps on the same figure count as one move; a move is added only when a
		// different figure is tapped.
		if (LastClickedFigure != this)
		{
			LastClickedFigure = this;
			Game.HodesCount++;
			GFigure.game.ClicksCountDisplay.text = Game.HodesCount.ToString();
		}
		base.StartCoroutine(this.ControlAllConnections());
	}

	/// <summary>
	/// Runs once, one frame after the tap, because the while loop always ends at the break. Figures
	/// must not be empty, since Figures[0] is the root of the check.
	/// </summary>
	private System.Collections.IEnumerator ControlAllConnections()
	{
		while (true)
		{
			yield return null;
			AudioSource ads = GFigure.game.GameCamera.audio;
			ads.Stop();
			// Also recolours every figure and refreshes ConnectedToCenter, which the sound choice
			// below reads.
			bool res = GFigure.ControlFiguresProperConnectionsRecurs(GFigure.Figures[0], null);
			// On a solved board: success sound, score frozen, time saved, camera and container
			// reset for 2D or 3D, game-over delay started and the result stored, with touch left
			// blocked. The single-frame yields spread this work over several frames.
			if (res)
			{
				ads.clip = GFigure.game.SuccessEndedLevelSound;
				ads.Play();
				yield return null;
				GFigure.game.freezeScore = true;
				yield return null;
				yield return null;
				yield return null;
				Game.SaveGameTime();
				yield return null;
				GFigure.game.SetCameraOrtoSizeAtEnd();
				TouchControl tc = Game.FiguresContainer.GetComponent<TouchControl>();
				if (Global.gType != GameMode.Quadrogon3D)
				{
					tc.SetToInitialScaleAndPosition();
				}
				else
				{
					tc.SetToInitialSettingFiguresContainer3D();
					tc.ControlGameCameraParameters3D(Game.dimension);
				}
				yield return null;
				Game.GameIsOverTime = 0.0f;
				Game.NeedGameIsOverDelay = true;
				TouchControl.TOUCH_BLOCKED = true;
				Global.RememberGameResult(
					Game.dimension,
					Global.gType,
					Game.HodesCount,
					Game.GameTime.Seconds,
					Game.GameTime.Minutes,
					Game.GameTime.Hours,
					Game.GameTime.Days,
					this
				);
				yield return null;
			}
			else
			{
				// The connect sound plays when the tapped figure is reached from the centre. The
				// centre itself also needs at least one mutual join with a neighbour, since the
				// check always marks it.
				if (this.ConnectedToCenter)
				{
					if (this.Index == 0)
					{
						if (GFigure.Figures[0].ConnectedWithOneOfRoundF())
						{
							ads.clip = GFigure.game.ProperConnectionSound;
						}
						else
						{
							ads.clip = GFigure.game.ClickSound;
						}
					}
					else
					{
						ads.clip = GFigure.game.ProperConnectionSound;
					}
				}
				else
				{
					ads.clip = GFigure.game.ClickSound;
				}
				ads.Play();
				// Touch is unblocked only when the board is not solved.
				TouchControl.TOUCH_BLOCKED = false;
			}
			break;
		}
	}

	private bool ConnectedWithOneOfRoundF()
	{
		foreach (GFigure currRF in this.RoundFigures)
		{
			if (currRF == null)
			{
				continue;
			}
			if (this.ConnectedTo(currRF))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Turns the transform about its own Y axis by angle degrees. RotationX turns it about its own
	/// X axis with the sign flipped.
	/// </summary>
	public void Rotation(double angle)
	{
		Vector3 vector = new Vector3(0f, 1f, 0f);
		base.transform.Rotate(vector, (float)angle);
	}

	public void RotationX(double angle)
	{
		Vector3 vector = new Vector3(1f, 0f, 0f);
		base.transform.Rotate(vector, -(float)angle);
	}

	/// <summary>
	/// Stops whatever the camera's audio source is playing and starts this clip from the beginning.
	/// </summary>
	public static void StartMessSound()
	{
		AudioSource ads = GFigure.game.GameCamera.audio;
		ads.Stop();
		ads.clip = GFigure.game.Mess;
		ads.Play();
	}

	public static void StartClickSound()
	{
		AudioSource ads = GFigure.game.GameCamera.audio;
		ads.Stop();
		ads.clip = GFigure.game.ClickSound;
		ads.Play();
	}

	/// <summary>
	/// Immediate scramble. The turn count comes from a generator seeded with Index, so it is the
	/// same on every run for a given figure. Next(1, 5) gives 1 to 4, and a 3 becomes 2 or 4, so
	/// the count is 1, 2 or 4. The flags shift that many times, and the transform turns about Y by
	/// finalAngle at once; for example, a count of 2 with a targetAngle of 90 gives a finalAngle of
	/// 180.
	/// </summary>
	public void ControlInitRotationNow()
	{
		if (this.InitRotated)
		{
			return;
		}
		System.Random random = new System.Random(this.Index);
		int ctr = random.Next(1, 5);
		if (ctr == 3)
		{
			int chan = random.Next(1, 3);
			if (chan == 1)
			{
				ctr--;
			}
			else
			{
				ctr++;
			}
		}
		for (int i = 1; i <= ctr; i++)
		{
			this.InitRotateRight();
		}
		this.finalAngle = (int)TouchControl.targetAngle * ctr;
		Vector3 vector = new Vector3(0f, 1f, 0f);
		base.transform.Rotate(vector, this.finalAngle);
		this.InitRotated = true;
	}

	/// <summary>
	/// Animated scramble, active once Game.TotalTime passes Game.InitDelayTime. The first active
	/// call plays the mess sound and shifts the flags by the same seeded count as
	/// ControlInitRotationNow. Every call then turns the transform about Z by a slice proportional
	/// to Time.deltaTime, so calling it every frame animates the turn.
	/// </summary>
	public void ControlInitRotation()
	{
		if (this.InitRotated)
		{
			return;
		}
		if (Game.TotalTime > Game.InitDelayTime)
		{
			if (!this.Initialized)
			{
				GFigure.StartMessSound();
				System.Random random = new System.Random(this.Index);
				int ctr = random.Next(1, 5);
				if (ctr == 3)
				{
					int chan = random.Next(1, 3);
					if (chan == 1)
					{
						ctr--;
					}
					else
					{
						ctr++;
					}
				}
				for (int i = 1; i <= ctr; i++)
				{
					this.InitRotateRight();
				}
				this.finalAngle = (int)TouchControl.targetAngle * ctr;
				this.Initialized = true;
			}
			// Speed scales with the turn count, so every figure finishes in about targetAngle /
			// 200 seconds. For example, a count of 2 with a deltaTime of 0.02 gives 8 degrees for
			// this call.
			float ss = Time.deltaTime * 200f * (this.finalAngle / TouchControl.targetAngle);
			this.initRotAngle += ss;
			// The last slice is trimmed so the total turn is exactly finalAngle.
			if (this.initRotAngle >= this.finalAngle)
			{
				ss += this.finalAngle - this.initRotAngle;
				this.initRotAngle = this.finalAngle;
				this.InitRotated = true;
			}
			base.gameObject.transform.Rotate(new Vector3(0f, 0f, -ss));
		}
	}

	/// <summary>
	/// True for an empty list.
	/// </summary>
	public static bool AllFiguresInitRotated()
	{
		foreach (GFigure currF in GFigure.Figures)
		{
			if (!currF.InitRotated)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same right shift as RotateRight(List&lt;int&gt;), applied to BusyIndexes: direction i's flag
	/// moves to i + 1 and the last one wraps to 0. InitRotateRight does the same for the scramble.
	/// </summary>
	private void RotateRight()
	{
		List<int> newArray = new List<int>();
		newArray.Add(this.BusyIndexes[this.BusyIndexes.Count - 1]);
		for (int i = 0; i < this.BusyIndexes.Count - 1; i++)
		{
			newArray.Add(this.BusyIndexes[i]);
		}
		for (int t = 0; t < this.BusyIndexes.Count; t++)
		{
			this.BusyIndexes[t] = newArray[t];
		}
	}

	private void InitRotateRight()
	{
		List<int> newArray = new List<int>();
		newArray.Add(this.BusyIndexes[this.BusyIndexes.Count - 1]);
		for (int i = 0; i < this.BusyIndexes.Count - 1; i++)
		{
			newArray.Add(this.BusyIndexes[i]);
		}
		for (int t = 0; t < this.BusyIndexes.Count; t++)
		{
			this.BusyIndexes[t] = newArray[t];
		}
	}

	/// <summary>
	/// Left shift, the inverse of RotateRight, so [a,b,c,d] becomes [b,c,d,a]. It also turns the
	/// transform by -60 degrees about Y.
	/// </summary>
	private void RotateLeft()
	{
		List<int> newArray = new List<int>();
		for (int i = 1; i < this.BusyIndexes.Count; i++)
		{
			newArray.Add(this.BusyIndexes[i]);
		}
		newArray.Add(this.BusyIndexes[0]);
		for (int t = 0; t < this.BusyIndexes.Count; t++)
		{
			this.BusyIndexes[t] = newArray[t];
		}
		this.Rotation(-60.0);
	}

	/// <summary>
	/// Single pass in list order that marks figures joined to the centre and applies the colour
	/// methods. It returns false if any neighbour of figure 0 is not mutually joined to it, or if
	/// any visited figure has no joined neighbour already marked. A figure reached only through a
	/// later entry depends on that entry's mark from an earlier call.
	/// </summary>
	public static bool AreAllConnected()
	{
		bool ac = true;
		for (int i = 0; i < GFigure.Figures.Count; i++)
		{
			GFigure f = GFigure.Figures[i];
			if (i == 0)
			{
				bool connected = false;
				for (int t = 0; t < f.RoundFigures.Count; t++)
				{
					GFigure main_f = f.RoundFigures[t];
					if (main_f == null)
					{
						continue;
					}
					if (f.ConnectedTo(main_f))
					{
						connected = true;
						main_f.ConnectedToCenter = true;
						main_f.SetProperConnectedColor();
					}
					else
					{
						ac = false;
						main_f.ConnectedToCenter = false;
						main_f.SetNormalColor();
					}
				}
				if (connected)
				{
					f.SetProperConnectedColor();
				}
				// Setting i to 6 makes the loop resume at 7, so entries 1 to 6 are updated only
				// through figure 0's neighbour loop above.
				i = 6;
			}
			else
			{
				bool connected = false;
				for (int t = 0; t < f.RoundFigures.Count; t++)
				{
					GFigure main_f = f.RoundFigures[t];
					if (main_f == null)
					{
						continue;
					}
					if (f.ConnectedTo(main_f) && main_f.ConnectedToCenter)
					{
						f.ConnectedToCenter = true;
						f.SetProperConnectedColor();
						connected = true;
						break;
					}
				}
				if (!connected)
				{
					f.ConnectedToCenter = false;
					ac = false;
					f.SetNormalColor();
					continue;
				}
			}
		}
		return ac;
	}

	private void setConnectedToCenter()
	{
		if (this.ConnectedToCenter)
		{
			return;
		}
		this.ConnectedToCenter = true;
	}

	/// <summary>
	/// Checks rf's flag against this figure's side toward rf. On the same cube face, or when either
	/// figure is on face 1, the square rule applies: direction d needs rf's flag (d + 2) % 4.
	/// Across other faces, the flag required depends on the pair of face indices listed below, and
	/// pairs not listed leave res true. Only rf's flag is checked; callers check this figure's own
	/// side.
	/// </summary>
	private bool AreFigureConnectedToThisRoundFigureQ3D(GFigure rf)
	{
		if (rf == null)
		{
			return false;
		}
		bool res = true;
		if (this.CubeSideIndex == rf.CubeSideIndex || this.CubeSideIndex == 1 || rf.CubeSideIndex == 1)
		{
			switch (this.RoundFigures.IndexOf(rf))
			{
				case 0:
					if (rf.BusyIndexes[2] != 1)
					{
						res = false;
					}
					break;
				case 1:
					if (rf.BusyIndexes[3] != 1)
					{
						res = false;
					}
					break;
				case 2:
					if (rf.BusyIndexes[0] != 1)
					{
						res = false;
					}
					break;
				case 3:
					if (rf.BusyIndexes[1] != 1)
					{
						res = false;
					}
					break;
				default:
					res = false;
					break;
			}
		}
		else
		{
			switch (this.CubeSideIndex)
			{
				case 2:
					switch (rf.CubeSideIndex)
					{
						case 5:
							if (rf.BusyIndexes[2] != 1)
							{
								res = false;
							}
							break;
						case 6:
							if (rf.BusyIndexes[2] != 1)
							{
								res = false;
							}
							break;
						case 3:
							if (rf.BusyIndexes[0] != 1)
							{
								res = false;
							}
							break;
						default:
							break;
					}
					break;
				case 3:
					switch (rf.CubeSideIndex)
					{
						case 2:
							if (rf.BusyIndexes[2] != 1)
							{
								res = false;
							}
							break;
						case 4:
							if (rf.BusyIndexes[0] != 1)
							{
								res = false;
							}
							break;
						case 5:
							if (rf.BusyIndexes[3] != 1)
							{
								res = false;
							}
							break;
						case 6:
							if (rf.BusyIndexes[1] != 1)
							{
								res = false;
							}
							break;
						default:
							break;
					}
					break;
				case 4:
					switch (rf.CubeSideIndex)
					{
						case 3:
							if (rf.BusyIndexes[2] != 1)
							{
								res = false;
							}
							break;
						case 5:
							if (rf.BusyIndexes[0] != 1)
							{
								res = false;
							}
							break;
						case 6:
							if (rf.BusyIndexes[0] != 1)
							{
								res = false;
							}
							break;
						default:
							break;
					}
					break;
				case 5:
					switch (rf.CubeSideIndex)
					{
						case 2:
							if (rf.BusyIndexes[3] != 1)
							{
								res = false;
							}
							break;
						case 3:
							if (rf.BusyIndexes[3] != 1)
							{
								res = false;
							}
							break;
						case 4:
							if (rf.BusyIndexes[3] != 1)
							{
								res = false;
							}
							break;
						default:
							break;
					}
					break;
				case 6:
					switch (rf.CubeSideIndex)
					{
						case 2:
							if (rf.BusyIndexes[1] != 1)
							{
								res = false;
							}
							break;
						case 3:
							if (rf.BusyIndexes[1] != 1)
							{
								res = false;
							}
							break;
						case 4:
							if (rf.BusyIndexes[1] != 1)
							{
								res = false;
							}
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
		}
		return res;
	}

	/// <summary>
	/// Square rule: for rf at direction d of this figure, rf must have flag (d + 2) % 4 set, so
	/// direction 1 needs rf's flag 3. A figure that is not a neighbour (IndexOf -1) never matches.
	/// </summary>
	private bool AreFigureConnectedToThisRoundFigureQ(GFigure rf)
	{
		if (rf == null)
		{
			return false;
		}
		bool res = true;
		switch (this.RoundFigures.IndexOf(rf))
		{
			case 0:
				if (rf.BusyIndexes[2] != 1)
				{
					res = false;
				}
				break;
			case 1:
				if (rf.BusyIndexes[3] != 1)
				{
					res = false;
				}
				break;
			case 2:
				if (rf.BusyIndexes[0] != 1)
				{
					res = false;
				}
				break;
			case 3:
				if (rf.BusyIndexes[1] != 1)
				{
					res = false;
				}
				break;
			default:
				res = false;
				break;
		}
		return res;
	}

	/// <summary>
	/// Hexagon rule: direction d needs rf's flag (d + 3) % 6, so direction 4 needs flag 1. A figure
	/// that is not a neighbour never matches.
	/// </summary>
	private bool AreFigureConnectedToThisRoundFigure(GFigure rf)
	{
		if (rf == null)
		{
			return false;
		}
		bool res = true;
		switch (this.RoundFigures.IndexOf(rf))
		{
			case 0:
				if (rf.BusyIndexes[3] != 1)
				{
					res = false;
				}
				break;
			case 1:
				if (rf.BusyIndexes[4] != 1)
				{
					res = false;
				}
				break;
			case 2:
				if (rf.BusyIndexes[5] != 1)
				{
					res = false;
				}
				break;
			case 3:
				if (rf.BusyIndexes[0] != 1)
				{
					res = false;
				}
				break;
			case 4:
				if (rf.BusyIndexes[1] != 1)
				{
					res = false;
				}
				break;
			case 5:
				if (rf.BusyIndexes[2] != 1)
				{
					res = false;
				}
				break;
			default:
				res = false;
				break;
		}
		return res;
	}

	/// <summary>
	/// Depth-first check, started with figure 0 and a null exeption. The root call clears every
	/// ConnectedToCenter flag and marks the root. Each open side of f must face a neighbour whose
	/// matching side is open, and each such neighbour is marked and explored with f as the
	/// exeption. The mark doubles as the visited set, so loops of joined figures still end. The
	/// result is true only if no open side faces off the board or an unmatched neighbour and, at
	/// the root, every figure was reached.
	/// </summary>
	public static bool ControlFiguresProperConnectionsRecurs(GFigure f, GFigure exeption)
	{
		if (f == null)
		{
			return false;
		}
		bool res = true;
		if (f.Index == 0)
		{
			for (int i = 0; i < GFigure.Figures.Count; i++)
			{
				GFigure.Figures[i].ConnectedToCenter = false;
			}
			f.ConnectedToCenter = true;
		}
		for (int t = 0; t < f.BusyIndexes.Count; t++)
		{
			int bi = f.BusyIndexes[t];
			if (bi != 1)
			{
				continue;
			}
			GFigure tempF = f.RoundFigures[t];
			// An open side facing off the board makes the whole board fail.
			if (tempF == null)
			{
				res = false;
				continue;
			}
			else
			{
				// Already reached figures are not checked again, which also prevents revisits.
				if (tempF.ConnectedToCenter)
				{
					continue;
				}
				if (tempF == exeption)
				{
					continue;
				}
				if (Global.type == GameType.Hexagon)
				{
					if (!f.AreFigureConnectedToThisRoundFigure(tempF))
					{
						res = false;
						continue;
					}
				}
				else
				if (Global.type == GameType.Quadrogon)
				{
					if (Global.gType == GameMode.Quadrogon3D)
					{
						if (!f.AreFigureConnectedToThisRoundFigureQ3D(tempF))
						{
							res = false;
							continue;
						}
					}
					else
					{
						if (!f.AreFigureConnectedToThisRoundFigureQ(tempF))
						{
							res = false;
							continue;
						}
					}
				}
				// f is always marked before it is explored, so this marks tempF before the
				// recursive call.
				if (f.ConnectedToCenter)
				{
					tempF.ConnectedToCenter = true;
				}
				if (!GFigure.ControlFiguresProperConnectionsRecurs(tempF, f))
				{
					res = false;
				}
			}
		}
		// Root only: figures not reached get frame N and make the result false; reached ones get
		// frame C.
		if (f.Index == 0)
		{
			for (int i = 0; i < GFigure.Figures.Count; i++)
			{
				GFigure currF = GFigure.Figures[i];
				if (!currF.ConnectedToCenter)
				{
					currF.gameObject.GetComponent<exSprite>().SetSprite(currF.atlas, currF.N, false);
					res = false;
				}
				else
				{
					currF.gameObject.GetComponent<exSprite>().SetSprite(currF.atlas, currF.C, false);
				}
			}
		}
		return res;
	}

	/// <summary>
	/// Non-recursive check over the list, using the hexagon rule only. It clears all marks and
	/// marks figure 0, then requires every open side of each other figure to face a neighbour whose
	/// side (t + 3) % 6 is open. A figure is marked when a matching neighbour was already marked,
	/// so marks depend on list order. Returns false if any open side faces off the board or an
	/// unmatched side.
	/// </summary>
	public static bool ControlFiguresProperConnections()
	{
		bool connectionsAreProper = true;
		bool currFFigureHasConnectionsWithCenter = true;
		for (int i = 0; i < GFigure.Figures.Count; i++)
		{
			GFigure.Figures[i].ConnectedToCenter = false;
		}
		for (int i = 0; i < GFigure.Figures.Count; i++)
		{
			GFigure f = GFigure.Figures[i];
			if (i == 0)
			{
				f.ConnectedToCenter = true;
			}
			else
			{
				currFFigureHasConnectionsWithCenter = true;
				for (int t = 0; t < f.BusyIndexes.Count; t++)
				{
					int bi = f.BusyIndexes[t];
					if (bi == 1)
					{
						GFigure tempF = f.RoundFigures[t];
						if (tempF == null)
						{
							connectionsAreProper = false;
							currFFigureHasConnectionsWithCenter = false;
							continue;
						}
						else
						{
							switch (t)
							{
								case 0:
									if (tempF.BusyIndexes[3] != 1)
									{
										connectionsAreProper = false;
										currFFigureHasConnectionsWithCenter = false;
									}
									else if (tempF.ConnectedToCenter)
									{
										f.setConnectedToCenter();
									}
									break;
								case 1:
									if (tempF.BusyIndexes[4] != 1)
									{
										connectionsAreProper = false;
										currFFigureHasConnectionsWithCenter = false;
									}
									else if (tempF.ConnectedToCenter)
									{
										f.setConnectedToCenter();
									}
									break;
								case 2:
									if (tempF.BusyIndexes[5] != 1)
									{
										connectionsAreProper = false;
										currFFigureHasConnectionsWithCenter = false;
									}
									else if (tempF.ConnectedToCenter)
									{
										f.setConnectedToCenter();
									}
									break;
								case 3:
									if (tempF.BusyIndexes[0] != 1)
									{
										connectionsAreProper = false;
										currFFigureHasConnectionsWithCenter = false;
									}
									else if (tempF.ConnectedToCenter)
									{
										f.setConnectedToCenter();
									}
									break;
								case 4:
									if (tempF.BusyIndexes[1] != 1)
									{
										connectionsAreProper = false;
										currFFigureHasConnectionsWithCenter = false;
									}
									else if (tempF.ConnectedToCenter)
									{
										f.setConnectedToCenter();
									}
									break;
								case 5:
									if (tempF.BusyIndexes[2] != 1)
									{
										connectionsAreProper = false;
										currFFigureHasConnectionsWithCenter = false;
									}
									else if (tempF.ConnectedToCenter)
									{
										f.setConnectedToCenter();
									}
									break;
							}
						}
					}
				}
				if (currFFigureHasConnectionsWithCenter)
				{
					if (i == 0)
					{
					}
				}
				else
				if (!f.ConnectedToCenter)
				{
					continue;
				}
			}
		}
		return connectionsAreProper;
	}

	/// <summary>
	/// Clears the lists and neighbour links and destroys ParentObj. Unity carries out Destroy at
	/// the end of the frame, so the objects remain until then.
	/// </summary>
	public void DestroyFigure()
	{
		this.RoundFigures.Clear();
		this.BusyIndexes.Clear();
		this.nullTopFigure = null;
		this.nullRightFigure = null;
		this.nullBottomFigure = null;
		this.nullLeftFigure = null;
		UnityEngine.Object.Destroy(this.ParentObj);
		this.ParentObj = null;
	}

	/// <summary>
	/// Destroys every figure, empties the registry and clears SelectedFigure. Figures must be
	/// refilled before generation or the checks run again.
	/// </summary>
	public static void DestroyFigures()
	{
		for (int i = 0; i < GFigure.Figures.Count; i++)
		{
			GFigure.Figures[i].DestroyFigure();
		}
		GFigure.Figures.Clear();
		GFigure.SelectedFigure = null;
	}
}
