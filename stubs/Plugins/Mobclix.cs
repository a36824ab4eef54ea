// Stand-in for the Mobclix ad SDK: prints what it was asked.
using System;
using UnityEngine;

public class MobclixAndroidAdapter : MonoBehaviour
{
    public static void CreateBaner()
    {
        Console.WriteLine("banner shown");
    }
}

public static class MobclixAndroid
{
    public static void destroyBanner()
    {
        Console.WriteLine("banner removed");
    }
}
