using UnityEngine;

/// <summary>
/// Режим вращения фигур по касанию.
/// </summary>
public enum TouchRotationMode
{
	/// <summary>
	/// На одну позицию.
	/// </summary>
	ByOneStep = 1,

	/// <summary>
	/// В соответствии с соединением.
	/// </summary>
	ByConnection,
}
