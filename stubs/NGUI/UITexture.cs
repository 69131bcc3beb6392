// Stand-in for the NGUI library: UITexture, a widget showing a texture.

public class UITexture : UIBasicSprite
{
}
