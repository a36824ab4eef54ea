// Stand-in for ServerWork, the client of the game's score server: prints the score it was asked to post.
using System;
using UnityEngine;

public static class ServerWork
{
    public static void PostScoreOnServer(string name, int clicksCount, int level, string stringTime, long time, MonoBehaviour sender)
    {
        Console.WriteLine("score posted: " + name + ", " + clicksCount + ", " + level + ", " + stringTime);
    }
}
