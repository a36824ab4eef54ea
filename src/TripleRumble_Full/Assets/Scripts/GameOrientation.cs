using UnityEngine;

/// <summary>
/// Ориентация игры.
/// </summary>
public enum GameOrientation
{
	/// <summary>
	/// Горизонтальная.
	/// </summary>
	Horizontal,

	/// <summary>
	/// Вертикальная.
	/// </summary>
	Vertical,
	
	/// <summary>
	/// Без определённой ориентации.
	/// </summary>
	None
}
