// Stand-in for NGUI's UISprite: keeps the sprite name it shows (NGUI cannot be had here).
public class UISprite : UIWidget
{
    public string spriteName;
}
