// Stand-in for NGUI's UIButton: click handlers, enabled state, colours and sprite names (NGUI cannot be had here).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public Color defaultColor = Color.white;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    private bool state = true;

    public bool isEnabled
    {
        get { return enabled && state; }
        set { state = value; }
    }
}
