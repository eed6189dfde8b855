using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Rich text box of the trace file tabs with line spacing, a left margin that holds the bookmark
/// marks, bookmarks by line number and printing of its text. Written in managed code only: under
/// Mono the box draws its text itself, so there are no edit control messages to send.
/// </summary>
public class AdvRichTextBox : RichTextBox
{
    private const int WM_PAINT = 0x000F;

    private int lineSpacing;
    private int leftMargin;

    /// <summary>
    /// Bookmarked lines, zero based, kept sorted.
    /// </summary>
    private List<int> bookmarks = new List<int>();

    private PrintDocument printDocument;
    private int printLineIndex;

    /// <summary>
    /// The document whose PrintPage prints this box's text; set by the tab.
    /// </summary>
    public PrintDocument PrintDocument
    {
        get
        {
            return printDocument;
        }
        set
        {
            if (printDocument != null)
            {
                printDocument.BeginPrint -= new PrintEventHandler(PrintDocumentBeginPrint);
                printDocument.PrintPage -= new PrintPageEventHandler(PrintDocumentPrintPage);
            }
            printDocument = value;
            if (printDocument != null)
            {
                printDocument.BeginPrint += new PrintEventHandler(PrintDocumentBeginPrint);
                printDocument.PrintPage += new PrintPageEventHandler(PrintDocumentPrintPage);
            }
        }
    }

    /// <summary>
    /// Line spacing in twips (1/1440 inch); used for the printed lines. Mono's box draws its lines
    /// at the font height, so the screen keeps that height.
    /// </summary>
    public void SetLineSpacing(int twips)
    {
        lineSpacing = twips;
    }

    /// <summary>
    /// Left margin in pixels in front of the text, where the bookmark marks are drawn. Mono keeps
    /// the margin in the document behind the box; the native box of Windows has no such field and
    /// shows the marks over the first pixels of the line.
    /// </summary>
    public void SetLeftMargin(int pixels)
    {
        leftMargin = pixels;

        FieldInfo documentField = typeof(TextBoxBase).GetField("document", BindingFlags.NonPublic | BindingFlags.Instance);
        if (documentField != null)
        {
            object document = documentField.GetValue(this);
            FieldInfo marginField = document.GetType().GetField("left_margin", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (marginField != null)
            {
                marginField.SetValue(document, pixels);
            }
        }
        Invalidate();
    }

    public void ToggleBookmark(int line)
    {
        int index = bookmarks.BinarySearch(line);
        if (index >= 0)
        {
            bookmarks.RemoveAt(index);
        }
        else
        {
            bookmarks.Insert(~index, line);
        }
        Invalidate();
    }

    /// <summary>
    /// Moves the caret to the next bookmark after the line (or the one before it when backward),
    /// going round at the end; returns false when there is no bookmark.
    /// </summary>
    public bool JumpToBookmark(int line, bool backward)
    {
        if (bookmarks.Count == 0)
        {
            return false;
        }

        int index;
        if (!backward)
        {
            index = bookmarks.BinarySearch(line + 1);
            if (index < 0)
            {
                index = ~index;
            }
            if (index == bookmarks.Count)
            {
                index = 0;
            }
        }
        else
        {
            index = bookmarks.BinarySearch(line);
            if (index < 0)
            {
                index = ~index;
            }
            index--;
            if (index < 0)
            {
                index = bookmarks.Count - 1;
            }
        }
        int target = bookmarks[index];

        int characterIndex = GetFirstCharIndexFromLine(target);
        if (characterIndex == -1)
        {
            characterIndex = TextLength;
        }
        Focus();
        Select(characterIndex, 0);
        ScrollToCaret();
        return true;
    }

    /// <summary>
    /// Selects the match it finds, as the native box of Windows does; Mono's box only returns it,
    /// so that a find next from the end of the selection would stay on the first match.
    /// </summary>
    public new int Find(string str, int start, RichTextBoxFinds options)
    {
        return SelectMatch(base.Find(str, start, options), str.Length);
    }

    public new int Find(string str, int start, int end, RichTextBoxFinds options)
    {
        return SelectMatch(base.Find(str, start, end, options), str.Length);
    }

    private int SelectMatch(int index, int length)
    {
        if (index >= 0)
        {
            Select(index, length);
        }
        return index;
    }

    protected override void WndProc(ref Message m)
    {
        base.WndProc(ref m);

        if (m.Msg == WM_PAINT && bookmarks.Count != 0)
        {
            DrawBookmarks();
        }
    }

    private void DrawBookmarks()
    {
        int markSize = Math.Max(4, Math.Min(Font.Height, leftMargin) - 6);

        using (Graphics graphics = CreateGraphics())
        {
            foreach (int line in bookmarks)
            {
                int characterIndex = GetFirstCharIndexFromLine(line);
                if (characterIndex == -1)
                {
                    continue;
                }
                Point position = GetPositionFromCharIndex(characterIndex);
                if (position.Y < -Font.Height || position.Y > ClientSize.Height)
                {
                    continue;
                }
                int y = position.Y + (Font.Height - markSize) / 2;
                graphics.FillEllipse(Brushes.RoyalBlue, 2, y, markSize, markSize);
                graphics.DrawEllipse(Pens.Navy, 2, y, markSize, markSize);
            }
        }
    }

    private void PrintDocumentBeginPrint(object sender, PrintEventArgs e)
    {
        printLineIndex = 0;
    }

    /// <summary>
    /// Prints the lines of the text from where the last page ended, as many as fit the page.
    /// </summary>
    private void PrintDocumentPrintPage(object sender, PrintPageEventArgs e)
    {
        string[] lines = Lines;
        float lineHeight = Font.GetHeight(e.Graphics);
        if (lineSpacing > 0)
        {
            // twips to hundredths of an inch, the unit of the page
            lineHeight = Math.Max(lineHeight, lineSpacing / 14.4f);
        }

        float y = e.MarginBounds.Top;
        using (Brush brush = new SolidBrush(ForeColor))
        {
            while (printLineIndex < lines.Length && y + lineHeight <= e.MarginBounds.Bottom)
            {
                e.Graphics.DrawString(lines[printLineIndex], Font, brush, e.MarginBounds.Left, y, StringFormat.GenericTypographic);
                y += lineHeight;
                printLineIndex++;
            }
        }

        e.HasMorePages = printLineIndex < lines.Length;
    }
}
