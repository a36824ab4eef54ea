using UnityEngine;

/// <summary>
/// Режим игры.
/// </summary>
public enum GameMode
{
	/// <summary>
	/// Простой.
	/// </summary>
	Simple,

	/// <summary>
	/// Сложный.
	/// </summary>
	Hard,

	/// <summary>
	/// 3D для Quadrogon.
	/// </summary>
	Quadrogon3D,
}
