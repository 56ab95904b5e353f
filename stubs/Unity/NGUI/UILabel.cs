// Stand-in for NGUI's UILabel: keeps its text and font (NGUI cannot be had here).
using UnityEngine;

public class UILabel : UIWidget
{
    public string text = "";
    public Font trueTypeFont;
    public int fontSize = 16;
}
