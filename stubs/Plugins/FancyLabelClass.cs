// Stand-in for a third-party rich-label script (Unify wiki FancyLabel): draws text whose runs are coloured by inline #RRGGBBAA tags.
using UnityEngine;
using System.Collections.Generic;

public static class FancyLabelClass
{
    // Width of one character as a share of the font size, used to lay the runs side by side.
    private const float charWidthRatio = 0.5f;
    private const int defaultFontSize = 16;

    /// <summary>
    /// Each run is drawn with GUI.Label in the colour of the tag before it (white before the first
    /// tag). Only colour tags are read, so the bold and italic fonts are unused.
    /// </summary>
    public static void FancyLabel(Rect rect, string text, Font normalFont, Font boldFont, Font italicFont, TextAlignment alignment)
    {
        List<string> runs = new List<string>();
        List<Color> colors = new List<Color>();
        Color color = Color.white;
        int start = 0;
        for (int i = 0; i <= text.Length; i++)
        {
            Color tagColor = color;
            bool isTag = i < text.Length && TryParseTag(text, i, out tagColor);
            if (!isTag && i < text.Length) continue;
            if (i > start)
            {
                runs.Add(text.Substring(start, i - start));
                colors.Add(color);
            }
            if (isTag)
            {
                color = tagColor;
                i += 8;
                start = i + 1;
            }
        }

        GUIStyle style = GUI.skin.GetStyle("Label");
        TextAnchor oldAlignment = style.alignment;
        Font oldFont = style.font;
        if (normalFont != null) style.font = normalFont;
        style.alignment = TextAnchor.UpperLeft;
        float charWidth = (style.fontSize > 0 ? style.fontSize : defaultFontSize) * charWidthRatio;

        float total = 0;
        foreach (string run in runs) total += run.Length * charWidth;
        float x = rect.x;
        if (alignment == TextAlignment.Center) x += (rect.width - total) / 2;
        else if (alignment == TextAlignment.Right) x += rect.width - total;

        Color oldColor = GUI.color;
        for (int i = 0; i < runs.Count; i++)
        {
            float w = runs[i].Length * charWidth;
            GUI.color = colors[i];
            GUI.Label(new Rect(x, rect.y, w, rect.height), runs[i]);
            x += w;
        }
        GUI.color = oldColor;
        style.alignment = oldAlignment;
        style.font = oldFont;
    }

    static bool TryParseTag(string text, int i, out Color color)
    {
        color = Color.white;
        if (text[i] != '#' || i + 9 > text.Length) return false;
        float[] c = new float[4];
        for (int k = 0; k < 4; k++)
        {
            int hi = HexValue(text[i + 1 + k * 2]), lo = HexValue(text[i + 2 + k * 2]);
            if (hi < 0 || lo < 0) return false;
            c[k] = (hi * 16 + lo) / 255f;
        }
        color = new Color(c[0], c[1], c[2], c[3]);
        return true;
    }

    static int HexValue(char ch)
    {
        if (ch >= '0' && ch <= '9') return ch - '0';
        if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
        if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
        return -1;
    }
}
