// Stand-in for ObjectListView's OLVColumn: a ListView column that reads its cell value (the aspect)
// from each row object's field or property named AspectName, and its image key from ImageGetter.
using System;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class OLVColumn : ColumnHeader
    {
        HorizontalAlignment? headerTextAlign;

        public string AspectName { get; set; }
        public bool FillsFreeSpace { get; set; }
        public bool IsTileViewColumn { get; set; }
        public bool IsVisible { get; set; } = true;
        /// <summary>Returns the key (or index) of the row's image in the list's SmallImageList, or null.</summary>
        public Func<object, object> ImageGetter { get; set; }

        /// <summary>Alignment of the header text; follows TextAlign until set.</summary>
        public HorizontalAlignment HeaderTextAlign
        {
            get { return headerTextAlign ?? TextAlign; }
            set { headerTextAlign = value; }
        }

        internal int LastDisplayIndex = -1;

        internal object GetValue(object row)
        {
            if (row == null || string.IsNullOrEmpty(AspectName))
                return null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Type t = row.GetType();
            PropertyInfo p = t.GetProperty(AspectName, flags);
            if (p != null)
                return p.GetValue(row, null);
            FieldInfo f = t.GetField(AspectName, flags);
            return f != null ? f.GetValue(row) : null;
        }

        public string GetStringValue(object row)
        {
            object v = GetValue(row);
            return v == null ? "" : v.ToString();
        }

        public object GetImage(object row)
        {
            return ImageGetter == null ? null : ImageGetter(row);
        }
    }

    public class ColumnVisibilityChangedEventArgs : EventArgs
    {
        public ColumnVisibilityChangedEventArgs(OLVColumn column) { Column = column; }
        public OLVColumn Column { get; private set; }
    }

    public class CellRightClickEventArgs : EventArgs
    {
        /// <summary>null when the click was below the last row.</summary>
        public object Model { get; internal set; }
        /// <summary>A menu set here by a handler is shown where the click was.</summary>
        public ContextMenuStrip MenuStrip { get; set; }
    }

    public class ToolTipShowingEventArgs : EventArgs
    {
        public object Model { get; internal set; }
        public OLVColumn Column { get; internal set; }
        /// <summary>The tip shown for the cell; none when null or empty.</summary>
        public string Text { get; set; }
    }

    public class FormatCellEventArgs : EventArgs
    {
        public OLVColumn Column { get; internal set; }
        /// <summary>The cell: its Font, ForeColor and BackColor are used to draw it.</summary>
        public ListViewItem.ListViewSubItem SubItem { get; internal set; }
    }
}
