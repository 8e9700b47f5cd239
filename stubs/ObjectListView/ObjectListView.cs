// Stand-in for ObjectListView's ObjectListView: a details ListView whose rows are model objects, with
// columns by AspectName, images from ImageGetter keys, sorting by a primary and secondary column,
// alternate row colours, a message when empty, a header menu that shows and hides columns, and the
// cell events the control panel handles. The list draws its own rows (OwnerDraw).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ObjectListView : ListView, ISupportInitialize
    {
        public enum ColumnSelectBehaviour { None, InlineMenu, Submenu }

        internal class Row
        {
            public object Model;
            public int Depth;
            public bool CanExpand, Expanded;
        }

        /// <summary>Compares models by reference, whatever their Equals says.</summary>
        internal class Same : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        internal List<object> objects = new List<object>();
        internal List<Row> rows = new List<Row>();
        readonly Label emptyLabel = new Label { Visible = false, TextAlign = ContentAlignment.MiddleCenter, ForeColor = SystemColors.GrayText };
        readonly ToolTip toolTip = new ToolTip();
        ContextMenuStrip columnMenu;
        Font emptyListMsgFont;
        int hotRow = -1;
        ListViewItem.ListViewSubItem tipCell;
        string tipText;
        readonly Timer tipTimer = new Timer { Interval = 500 };
        readonly Control headerControl;
        MouseButtons headerButton;
        bool fillingColumns;

        public ObjectListView()
        {
            OwnerDraw = true;
            DoubleBuffered = true;
            // Mono's ListView keeps its header and its rows in controls of their own: the header's right clicks
            // open the column menu, and the empty list message goes on the rows' control to stay in sight.
            headerControl = MonoPart("header_control");
            Control rowsPart = MonoPart("item_control") ?? this;
            rowsPart.Controls.Add(emptyLabel);
            rowsPart.SizeChanged += (s, e) => UpdateEmptyListMsg();
            if (headerControl != null)
            {
                headerControl.MouseDown += (s, e) => headerButton = e.Button;
                headerControl.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) ShowColumnMenu(PointToClient(headerControl.PointToScreen(e.Location))); };
            }
            tipTimer.Tick += (s, e) =>
            {
                tipTimer.Stop();
                Point p = PointToClient(Cursor.Position);
                toolTip.Show(tipText, this, p.X + 12, p.Y + 16, 5000);
            };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                tipTimer.Dispose();
            base.Dispose(disposing);
        }

        Control MonoPart(string name)
        {
            FieldInfo f = typeof(ListView).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            return f == null ? null : f.GetValue(this) as Control;
        }

        public List<OLVColumn> AllColumns { get; } = new List<OLVColumn>();
        public Color AlternateRowBackColor { get; set; } = Color.WhiteSmoke;
        public bool UseAlternatingBackColors { get; set; }
        public bool CellEditUseWholeCell { get; set; }
        public bool ShowImagesOnSubItems { get; set; }
        public bool ShowFilterMenuOnRightClick { get; set; }
        public bool UseHotItem { get; set; }
        public bool UseCellFormatEvents { get; set; }
        public bool UpdateSpaceFillingColumnsWhenDraggingColumnDivider { get; set; } = true;
        public ColumnSelectBehaviour SelectColumnsOnRightClickBehaviour { get; set; } = ColumnSelectBehaviour.InlineMenu;
        public Font HeaderFont { get; set; }
        public OLVColumn PrimarySortColumn { get; set; }
        public SortOrder PrimarySortOrder { get; set; }
        public OLVColumn SecondarySortColumn { get; set; }
        public SortOrder SecondarySortOrder { get; set; }

        /// <summary>Rows are always ordered by PrimarySortColumn and SecondarySortColumn; the ListView's own sorting stays off.</summary>
        public new SortOrder Sorting { get; set; }
        /// <summary>Rows are real ListView items here, so the ListView's virtual mode stays off.</summary>
        public new bool VirtualMode { get; set; }

        public string EmptyListMsg
        {
            get { return emptyLabel.Text; }
            set { emptyLabel.Text = value; UpdateEmptyListMsg(); }
        }

        public Font EmptyListMsgFont
        {
            get { return emptyListMsgFont ?? Font; }
            set { emptyListMsgFont = value; emptyLabel.Font = EmptyListMsgFont; UpdateEmptyListMsg(); }
        }

        public event EventHandler<CellRightClickEventArgs> CellRightClick;
        public event EventHandler<ToolTipShowingEventArgs> CellToolTipShowing;
        public event EventHandler<FormatCellEventArgs> FormatCell;
        public event EventHandler<ColumnVisibilityChangedEventArgs> ColumnVisibilityChanged;

        #region DPI members that Mono's WinForms lacks (96 dpi and no change events there)
        public new int DeviceDpi
        {
            get { try { return FrameworkDpi(); } catch (MissingMemberException) { return 96; } }
        }

        public new event EventHandler DpiChangedAfterParent
        {
            add { try { FrameworkDpiChanged(value, true); } catch (MissingMemberException) { } }
            remove { try { FrameworkDpiChanged(value, false); } catch (MissingMemberException) { } }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        int FrameworkDpi() { return base.DeviceDpi; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void FrameworkDpiChanged(EventHandler h, bool add)
        {
            if (add) base.DpiChangedAfterParent += h; else base.DpiChangedAfterParent -= h;
        }
        #endregion

        public void BeginInit() { }
        public void EndInit() { BuildList(); }

        public object SelectedObject
        {
            // When several rows are selected, this getter returns the model of the first selected
            // row, unlike the library, which gives null unless exactly one row is selected.
            get { return SelectedIndices.Count > 0 && SelectedIndices[0] < rows.Count ? rows[SelectedIndices[0]].Model : null; }
        }

        public List<OLVColumn> ColumnsInDisplayOrder
        {
            get { return Columns.OfType<OLVColumn>().OrderBy(c => c.DisplayIndex).ToList(); }
        }

        public OLVColumn GetColumn(int index)
        {
            // An index outside Columns gives null in this stub, unlike the library, which indexes
            // Columns directly and so throws.
            return index >= 0 && index < Columns.Count ? Columns[index] as OLVColumn : null;
        }

        public virtual void SetObjects(IEnumerable models)
        {
            objects = models == null ? new List<object>() : models.Cast<object>().ToList();
            BuildList();
        }

        public virtual void AddObject(object model)
        {
            if (!objects.Contains(model, new Same()))
                objects.Add(model);
            BuildList();
        }

        public virtual void RemoveObject(object model)
        {
            objects.RemoveAll(o => ReferenceEquals(o, model));
            BuildList();
        }

        /// <summary>
        /// The model or models passed in are ignored here: both calls rebuild every row and re-sort
        /// the whole list, while the library refreshes only the rows of the given models.
        /// </summary>
        public void RefreshObject(object model) { BuildList(); }
        public void RefreshObjects(IList models) { BuildList(); }
        public new void Sort() { BuildList(); }

        public void Sort(OLVColumn column)
        {
            PrimarySortColumn = column;
            if (PrimarySortOrder == SortOrder.None)
                PrimarySortOrder = SortOrder.Ascending;
            BuildList();
        }

        /// <summary>Shows the columns of AllColumns whose IsVisible is set, keeping their last display order.</summary>
        public void RebuildColumns()
        {
            if (AllColumns.Count == 0)
                AllColumns.AddRange(Columns.OfType<OLVColumn>());
            foreach (OLVColumn c in Columns.OfType<OLVColumn>())
                c.LastDisplayIndex = c.DisplayIndex;
            BeginUpdate();
            Columns.Clear();
            List<OLVColumn> shown = AllColumns.Where(c => c.IsVisible).ToList();
            Columns.AddRange(shown.ToArray());
            List<OLVColumn> order = shown.OrderBy(c => c.LastDisplayIndex < 0 ? AllColumns.IndexOf(c) : c.LastDisplayIndex).ToList();
            for (int i = 0; i < order.Count; i++)
                order[i].DisplayIndex = i;
            EndUpdate();
            BuildList();
            FillFreeSpace();
        }

        #region Rows
        internal IEnumerable<object> Sorted(IEnumerable models)
        {
            List<object> list = models == null ? new List<object>() : models.Cast<object>().ToList();
            if (PrimarySortColumn == null || PrimarySortOrder == SortOrder.None)
                return list;
            Comparison<object> compare = (a, b) =>
            {
                int c = Compare(PrimarySortColumn, PrimarySortOrder, a, b);
                return c != 0 || SecondarySortColumn == null ? c : Compare(SecondarySortColumn, SecondarySortOrder, a, b);
            };
            return list.OrderBy(o => o, Comparer<object>.Create(compare)).ToList();
        }

        static int Compare(OLVColumn column, SortOrder order, object a, object b)
        {
            if (order == SortOrder.None)
                return 0;
            object x = column.GetValue(a), y = column.GetValue(b);
            int c;
            if (x == null || y == null)
                c = (x == null ? 0 : 1) - (y == null ? 0 : 1);
            else if (x.GetType() == y.GetType() && x is IComparable)
                c = ((IComparable)x).CompareTo(y);
            else
                c = string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCultureIgnoreCase);
            return order == SortOrder.Descending ? -c : c;
        }

        internal virtual void AddRows(List<Row> into, IEnumerable models, int depth)
        {
            foreach (object m in Sorted(models))
                into.Add(new Row { Model = m, Depth = depth });
        }

        /// <summary>Brings the items up to date with the models, keeping the selected model selected.</summary>
        internal void BuildList()
        {
            object selected = SelectedObject;
            List<Row> next = new List<Row>();
            AddRows(next, objects, 0);
            rows = next;
            BeginUpdate();
            while (Items.Count > rows.Count)
                Items.RemoveAt(Items.Count - 1);
            for (int i = 0; i < rows.Count; i++)
            {
                if (i == Items.Count)
                    Items.Add(new ListViewItem());
                Fill(Items[i], rows[i]);
            }
            int keep = selected == null ? -1 : rows.FindIndex(r => ReferenceEquals(r.Model, selected));
            for (int i = 0; i < Items.Count; i++)
                if (Items[i].Selected != (i == keep))
                    Items[i].Selected = i == keep;
            EndUpdate();
            Invalidate();
            UpdateEmptyListMsg();
        }

        void Fill(ListViewItem item, Row row)
        {
            item.Tag = row;
            item.UseItemStyleForSubItems = false;
            item.SubItems.Clear();
            item.Font = Font;
            item.ForeColor = ForeColor;
            for (int i = 0; i < Columns.Count; i++)
            {
                OLVColumn column = Columns[i] as OLVColumn;
                string text = column == null ? "" : column.GetStringValue(row.Model);
                ListViewItem.ListViewSubItem cell = i == 0 ? item.SubItems[0] : item.SubItems.Add(text);
                if (i == 0)
                    item.Text = text;
                if (UseCellFormatEvents && FormatCell != null && column != null)
                    FormatCell(this, new FormatCellEventArgs { Column = column, SubItem = cell });
            }
        }
        #endregion

        #region Drawing
        internal virtual bool IsTree { get { return false; } }

        internal int Indent { get { return SmallImageList != null ? SmallImageList.ImageSize.Width : 16; } }

        /// <summary>
        /// Mono leaves the header's window unmapped when the list first shows inside a window that
        /// started hidden (the panel started in the tray): showing it again maps it.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && headerControl != null && IsHandleCreated)
                BeginInvoke((Action)(() => { headerControl.Visible = false; headerControl.Visible = true; }));
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            OLVColumn column = e.Header as OLVColumn;
            e.DrawBackground();
            TextRenderer.DrawText(e.Graphics, e.Header.Text, HeaderFont ?? Font, Rectangle.Inflate(e.Bounds, -4, 0), ForeColor,
                Flags(column != null ? column.HeaderTextAlign : e.Header.TextAlign));
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            e.DrawDefault = View != View.Details;
            base.OnDrawItem(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            Row row = e.Item.Tag as Row;
            OLVColumn column = e.ColumnIndex < Columns.Count ? Columns[e.ColumnIndex] as OLVColumn : null;
            if (row == null || column == null)
            {
                e.DrawDefault = true;
                return;
            }
            // As in the real control, a row shows its model's aspects as they are when it is drawn.
            e.SubItem.Text = column.GetStringValue(row.Model);
            Rectangle r = e.Bounds;
            if (e.ColumnIndex == 0)
                r.Width = column.Width;
            Graphics g = e.Graphics;
            bool selected = e.Item.Selected;
            Color back = selected ? SystemColors.Highlight
                : UseHotItem && e.ItemIndex == hotRow ? Color.FromArgb(229, 241, 251)
                : UseAlternatingBackColors && e.ItemIndex % 2 == 1 ? AlternateRowBackColor
                : e.SubItem.BackColor;
            using (Brush b = new SolidBrush(back))
                g.FillRectangle(b, r);
            if (GridLines)
                using (Pen p = new Pen(Color.FromArgb(225, 225, 225)))
                    g.DrawLine(p, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
            int x = r.X + 2;
            if (e.ColumnIndex == 0 && IsTree)
            {
                x += row.Depth * Indent;
                if (row.CanExpand)
                    DrawGlyph(g, new Rectangle(x, r.Y, Indent, r.Height), row.Expanded, selected);
                x += Indent;
            }
            if (e.ColumnIndex == 0 || ShowImagesOnSubItems)
            {
                Image image = GetImage(column.GetImage(row.Model));
                if (image != null)
                    g.DrawImage(image, x, r.Y + (r.Height - image.Height) / 2, image.Width, image.Height);
                if (image != null || (e.ColumnIndex == 0 && SmallImageList != null))
                    x += (image != null ? image.Width : SmallImageList.ImageSize.Width) + 2;
            }
            Rectangle text = new Rectangle(x, r.Y, Math.Max(0, r.Right - x - 2), r.Height);
            TextRenderer.DrawText(g, e.SubItem.Text, e.SubItem.Font ?? Font, text,
                selected ? SystemColors.HighlightText : e.SubItem.ForeColor, Flags(column.TextAlign));
        }

        Image GetImage(object key)
        {
            if (key is Image || key == null || SmallImageList == null)
                return key as Image;
            int i = key is int ? (int)key : SmallImageList.Images.IndexOfKey(key.ToString());
            return i >= 0 && i < SmallImageList.Images.Count ? SmallImageList.Images[i] : null;
        }

        static void DrawGlyph(Graphics g, Rectangle cell, bool expanded, bool selected)
        {
            Rectangle box = new Rectangle(cell.X + (cell.Width - 9) / 2, cell.Y + (cell.Height - 9) / 2, 8, 8);
            Color c = selected ? SystemColors.HighlightText : SystemColors.ControlDarkDark;
            using (Pen p = new Pen(c))
            {
                g.DrawRectangle(p, box);
                g.DrawLine(p, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
                if (!expanded)
                    g.DrawLine(p, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
            }
        }

        static TextFormatFlags Flags(HorizontalAlignment align)
        {
            TextFormatFlags f = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            return f | (align == HorizontalAlignment.Right ? TextFormatFlags.Right : align == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left);
        }

        void UpdateEmptyListMsg()
        {
            if (emptyLabel.Parent == null)
                return;
            int h = EmptyListMsgFont.Height * 2;
            Size area = emptyLabel.Parent.ClientSize;
            emptyLabel.Bounds = new Rectangle(0, Math.Max(h, area.Height / 3 - h / 2), area.Width, h);
            emptyLabel.BackColor = BackColor;
            emptyLabel.Visible = rows.Count == 0 && !string.IsNullOrEmpty(emptyLabel.Text);
        }
        #endregion

        #region Columns taking the free width
        protected override void OnClientSizeChanged(EventArgs e)
        {
            FillFreeSpace();
            base.OnClientSizeChanged(e);
        }

        protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            OLVColumn column = GetColumn(e.ColumnIndex);
            if (column != null && !column.FillsFreeSpace && UpdateSpaceFillingColumnsWhenDraggingColumnDivider)
                FillFreeSpace();
            base.OnColumnWidthChanged(e);
        }

        void FillFreeSpace()
        {
            List<OLVColumn> fillers = Columns.OfType<OLVColumn>().Where(c => c.FillsFreeSpace).ToList();
            if (fillers.Count == 0 || fillingColumns || ClientSize.Width <= 0)
                return;
            fillingColumns = true;
            int free = ClientSize.Width - Columns.Cast<ColumnHeader>().Where(c => !fillers.Contains(c)).Sum(c => c.Width);
            if (Items.Count > 0 && Items[Items.Count - 1].Bounds.Bottom > ClientSize.Height)
                free -= SystemInformation.VerticalScrollBarWidth;
            foreach (OLVColumn c in fillers)
                c.Width = Math.Max(30, free / fillers.Count);
            fillingColumns = false;
        }
        #endregion

        #region Mouse and menus
        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            OLVColumn column = GetColumn(e.Column);
            // Mono reports a right click on the header as a column click too; that click opens the column menu.
            if (column != null && headerButton != MouseButtons.Right)
            {
                PrimarySortOrder = column == PrimarySortColumn && PrimarySortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
                PrimarySortColumn = column;
                BuildList();
            }
            base.OnColumnClick(e);
        }

        /// <summary>The item and column index under a point of the client area.</summary>
        internal ListViewItem CellAt(Point p, out int columnIndex)
        {
            ListViewHitTestInfo hit = HitTest(p);
            columnIndex = hit.Item != null && hit.SubItem != null ? hit.Item.SubItems.IndexOf(hit.SubItem) : -1;
            return hit.Item;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right)
                return;
            ListViewItem item = HitTest(e.Location).Item;
            if (item != null && !item.Selected)
                item.Selected = true;
            CellRightClickEventArgs args = new CellRightClickEventArgs { Model = item != null ? ((Row)item.Tag).Model : null };
            if (CellRightClick != null)
                CellRightClick(this, args);
            if (args.MenuStrip != null)
                args.MenuStrip.Show(this, e.Location);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int col;
            ListViewItem item = CellAt(e.Location, out col);
            int hot = item != null ? item.Index : -1;
            if (UseHotItem && hot != hotRow)
            {
                if (hotRow >= 0 && hotRow < Items.Count)
                    Invalidate(Items[hotRow].Bounds);
                if (hot >= 0)
                    Invalidate(item.Bounds);
            }
            hotRow = hot;
            ListViewItem.ListViewSubItem cell = col >= 0 ? item.SubItems[col] : null;
            if (cell == tipCell)
                return;
            tipCell = cell;
            ToolTipShowingEventArgs args = new ToolTipShowingEventArgs { Model = item != null ? ((Row)item.Tag).Model : null, Column = GetColumn(col) };
            if (cell != null && CellToolTipShowing != null)
                CellToolTipShowing(this, args);
            // The tip is shown by hand once the mouse rests: the ListView's own tooltip handling does not see the cells.
            toolTip.Hide(this);
            tipTimer.Stop();
            tipText = args.Text;
            if (!string.IsNullOrEmpty(tipText))
                tipTimer.Start();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            tipTimer.Stop();
            toolTip.Hide(this);
            tipCell = null;
            if (UseHotItem && hotRow >= 0 && hotRow < Items.Count)
                Invalidate(Items[hotRow].Bounds);
            hotRow = -1;
        }

        protected override void WndProc(ref Message m)
        {
            // Windows: a right click on the header reaches the list as WM_CONTEXTMENU from the header's window.
            if (m.Msg == 0x7B && m.WParam != Handle && headerControl == null)
            {
                ShowColumnMenu(PointToClient(Cursor.Position));
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>The header's menu: AllColumns with a check on the visible ones; clicking one shows or hides it.</summary>
        void ShowColumnMenu(Point p)
        {
            if (SelectColumnsOnRightClickBehaviour == ColumnSelectBehaviour.None || AllColumns.Count == 0)
                return;
            if (columnMenu == null)
                columnMenu = new ContextMenuStrip();
            columnMenu.Items.Clear();
            ToolStripItemCollection items = columnMenu.Items;
            if (SelectColumnsOnRightClickBehaviour == ColumnSelectBehaviour.Submenu)
            {
                ToolStripMenuItem sub = new ToolStripMenuItem("Select Columns");
                columnMenu.Items.Add(sub);
                items = sub.DropDownItems;
            }
            foreach (OLVColumn column in AllColumns)
            {
                OLVColumn c = column;
                // The first column holds the tree and always stays.
                ToolStripMenuItem item = new ToolStripMenuItem(c.Text) { Checked = c.IsVisible, Enabled = c != AllColumns[0] };
                item.Click += (s, e) =>
                {
                    c.IsVisible = !c.IsVisible;
                    RebuildColumns();
                    if (ColumnVisibilityChanged != null)
                        ColumnVisibilityChanged(this, new ColumnVisibilityChangedEventArgs(c));
                };
                items.Add(item);
            }
            columnMenu.Show(this, p);
        }
        #endregion
    }
}
