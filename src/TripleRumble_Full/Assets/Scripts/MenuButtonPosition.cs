using UnityEngine;

/// <summary>
/// Позиция меню.
/// </summary>
public enum MenuButtonPosition
{
	/// <summary>
	/// Справа сверху.
	/// </summary>
	RightTop,

	/// <summary>
	/// Справа снизу.
	/// </summary>
	RightButtom,

	/// <summary>
	/// Слева сверху.
	/// </summary>
	LeftTop,

	/// <summary>
	/// Слева снизу.
	/// </summary>
	LeftButtom
}
