// The Game3D scene: the Game scene with a perspective camera, the cube side and 3D tile prefabs.
using System;
using UnityEngine;

public static partial class Scenes
{
    static void BuildGame3D()
    {
        Game game = GameScene(true);
        game.fEmpty3D = Tile("fEmpty3D", 0.9f);
        GameObject side = new GameObject("cubeSide");
        side.AddComponent<CubeSide>();
        Engine.MakePrefab(side);
        game.cubeSide = side;
        TouchControl touch = game.Container.GetComponent<TouchControl>();
        touch.minCamZDistance3D = -3f;
        Program.ShowExtras.Add(() => Console.WriteLine("cube angles " + Mathf.RoundToInt(touch.angleX3D) + " " + Mathf.RoundToInt(touch.angleY3D) + " " + Mathf.RoundToInt(touch.angleZ3D) + " camera z " + game.GameCamera.transform.position.z.ToString("0.##")));
    }
}
