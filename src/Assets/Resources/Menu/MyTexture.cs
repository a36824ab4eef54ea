/*
 * Holds a list of OneTexture wrappers with a Step counter and a Code string. Step starts at 0 and
 * Code starts empty unless given; within these classes, only Add changes an instance, by appending
 * to Textures.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyTexture
{
    public List<OneTexture> Textures;
    public int Step;
    public string Code;

    public MyTexture()
    {
        Textures = new List<OneTexture>();
        Step = 0;
        Code = string.Empty;
    }

    public MyTexture(string Code)
    {
        Textures = new List<OneTexture>();
        Step = 0;
        this.Code = Code;
    }

    public void Add(OneTexture ot)
    {
        Textures.Add(ot);
    }
}

public class OneTexture
{
    public Texture txt;

    public OneTexture(Texture txt)
    {
        this.txt = txt;
    }
}
