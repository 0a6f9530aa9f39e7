/*
 * A scrolling view of story lines, such as those of a meditation or a retreat: the lines go into
 * its text (TextContent), which keeps the last MaxLines. AppendText adds to the text, first
 * emptying it when asked; AppendTextNewLine adds a line; MoveBottom scrolls to the last line.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextScrollView : MonoBehaviour
{
    public int MaxLines = 50;

    private Text mTextContent;

    private Text TextContent
    {
        get
        {
            if (mTextContent == null)
            {
                mTextContent = GetComponent<UIViewBase>().GetCommon<Text>("TextContent");
            }
            return mTextContent;
        }
    }

    public void AppendText(string str, bool needClear = false)
    {
        if (needClear)
        {
            TextContent.text = string.Empty;
        }
        string text = TextContent.text + str;
        string[] lines = text.Split('\n');
        if (lines.Length > MaxLines)
        {
            text = string.Join("\n", lines, lines.Length - MaxLines, MaxLines);
        }
        TextContent.text = text;
    }

    public void AppendTextNewLine(string str)
    {
        AppendText(TextContent.text.Length > 0 ? "\n" + str : str);
    }

    public void MoveBottom()
    {
        GetComponent<ScrollRect>().verticalNormalizedPosition = 0f;
    }
}
