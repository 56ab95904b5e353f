// Stand-in for NGUI's UIWidget: keeps colour and size (NGUI cannot be had here).
using UnityEngine;

public class UIWidget : UIRect
{
    public enum AspectRatioSource
    {
        Free,
        BasedOnWidth,
        BasedOnHeight
    }

    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
}
