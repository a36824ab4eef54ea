using UnityEngine;

/// <summary>
/// Тип игры.
/// </summary>
public enum GameType
{
	/// <summary>
	/// Hexagon.
	/// </summary>
	Hexagon,
	
	/// <summary>
	/// Quadrogon.
	/// </summary>
	Quadrogon,
}
