// Stand-in for NGUI's UITexture: keeps the texture it shows (NGUI cannot be had here).
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
