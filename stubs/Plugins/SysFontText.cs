// Stand-in for a native-font text plugin (imkira Unity SysFont): a component that holds the label's text and colour; the OS renders nothing here.
using UnityEngine;

public class SysFontText : MonoBehaviour
{
    private string text = "";
    private Color fontColor = Color.white;

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public Color FontColor
    {
        get { return fontColor; }
        set { fontColor = value; }
    }
}
