/*
 * Holds one level's last and best time and extra-click counts.
 */
using UnityEngine;

public class LevelResults {
	public int dimention;
	public long time;
	public long bestTime;
	public int extraClicksCount;
	public int bestExtraClicksCount;
}
