// Stand-in for NGUI's UIProgressBar: keeps its value between 0 and 1 (NGUI cannot be had here).
using System;

public class UIProgressBar : UnityEngine.MonoBehaviour
{
    private float amount = 1f;

    public float value
    {
        get { return amount; }
        set { amount = Math.Clamp(value, 0f, 1f); }
    }
}
