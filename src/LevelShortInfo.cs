/*
 * Pairs a level plate's list index with its dimention for Global lookups.
 */
using UnityEngine;

public class LevelShortInfo {
	public int index;
	public int dimention;
}
