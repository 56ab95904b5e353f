// Stand-in for NGUI's UIInput: a text field whose value shows on its label (NGUI cannot be had here).
using System.Collections.Generic;

public class UIInput : UnityEngine.MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    private string current_value = "";

    public string value
    {
        get { return current_value; }
        set
        {
            value = value ?? "";
            if (value == current_value)
            {
                return;
            }
            // The text is stored as given, without the validation or character limit that NGUI's
            // UIInput applies.
            current_value = value;
            if (label != null)
            {
                label.text = value;
            }
            if (current == null)
            {
                current = this;
                try
                {
                    EventDelegate.Execute(onChange);
                }
                finally
                {
                    current = null;
                }
            }
        }
    }

    public string text
    {
        get { return value; }
        set { this.value = value; }
    }
}
