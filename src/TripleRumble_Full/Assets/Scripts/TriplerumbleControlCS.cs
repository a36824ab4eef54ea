using UnityEngine;
using ex2D;

/// <summary>
/// Состояние.
/// </summary>
enum States
{
    Paning = 1,
    Zooming,
    None
}
