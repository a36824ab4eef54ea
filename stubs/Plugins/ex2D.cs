// Stand-in for the ex2D sprite plugin: sprites remember atlas, frame, size, scale, colour and text; nothing is drawn.
using UnityEngine;

public class exAtlas : Object
{
}

public class exSprite : MonoBehaviour
{
    public exAtlas atlas;
    public int index;
    public float width = 100f;
    public float height = 100f;
    public Vector2 scale = new Vector2(1f, 1f);
    public Color color = new Color(1f, 1f, 1f, 1f);

    public void SetSprite(exAtlas atlas, int index)
    {
        SetSprite(atlas, index, true);
    }

    public void SetSprite(exAtlas atlas, int index, bool useTextureSize)
    {
        this.atlas = atlas;
        this.index = index;
    }
}

public class exSpriteFont : MonoBehaviour
{
    public string text = "";
    public Vector2 scale = new Vector2(1f, 1f);
    public Color topColor = new Color(1f, 1f, 1f, 1f);
    public Color botColor = new Color(1f, 1f, 1f, 1f);
}
