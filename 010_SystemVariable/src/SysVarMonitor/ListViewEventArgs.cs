using System.Windows.Forms;

namespace SysVarMonitor
{
    /// <summary>A cell of the list: its column, and its line (-1 for a header).</summary>
    public class ListViewItemEventArgs : System.EventArgs
    {
        public ListViewItemEventArgs(int column, int line)
        {
            Column = column;
            Line = line;
        }

        public int Column { get; }

        public int Line { get; }
    }

    /// <summary>A mouse button pressed, released or clicked on a cell of the list.</summary>
    public class ListViewItemMouseClickEventArgs : ListViewItemEventArgs
    {
        public ListViewItemMouseClickEventArgs(MouseButtons button, int clicks, int column, int line) : base(column, line)
        {
            Button = button;
            Clicks = clicks;
        }

        public MouseButtons Button { get; }

        public int Clicks { get; }
    }

    /// <summary>A line whose controls are to be created or brought up to date.</summary>
    public class ListViewLineLoadEventArgs : System.EventArgs
    {
        public ListViewLineLoadEventArgs(int lineIndex)
        {
            LineIndex = lineIndex;
        }

        public int LineIndex { get; }
    }

    /// <summary>The line selected now and the one selected before.</summary>
    public class ListViewLineSelectedEventArgs : System.EventArgs
    {
        public ListViewLineSelectedEventArgs(int selectedLine, int previousLine)
        {
            SelectedLine = selectedLine;
            OldSelectedLine = previousLine;
        }

        public int SelectedLine { get; }

        public int OldSelectedLine { get; }
    }

    public delegate void ListViewItemEventHandler(object sender, ListViewItemEventArgs e);
    public delegate void ListViewItemMouseClickEventHandler(object sender, ListViewItemMouseClickEventArgs e);
    public delegate void ListViewLineLoadEventHandler(object sender, ListViewLineLoadEventArgs e);
    public delegate void ListViewLineSelectedEventHandler(object sender, ListViewLineSelectedEventArgs e);
}
