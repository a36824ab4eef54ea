/*
 * On wake, sets this GameObject's exSprite to the Hexagon logo frame when Global.type is Hexagon,
 * and to the Quadrogon frame for any other type.
 */
using UnityEngine;

public class LogoGameTypeController : MonoBehaviour
{
    public exAtlas LogoAtlas;
    public int HexagonLogoAtlasIndex;
    public int QuadrogonLogoAtlasIndex;

    void Awake()
    {
        if (Global.type == GameType.Hexagon)
        {
            base.gameObject.GetComponent<exSprite>().SetSprite(LogoAtlas, HexagonLogoAtlasIndex);
        }
        else
        {
            base.gameObject.GetComponent<exSprite>().SetSprite(LogoAtlas, QuadrogonLogoAtlasIndex);
        }
    }
}
