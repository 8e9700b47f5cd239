// Stand-in for ObjectListView's TreeListView: an ObjectListView whose rows are a tree built from Roots
// with CanExpandGetter and ChildrenGetter. A row opens and closes with a click on its +/- glyph or
// with the +/- (and right/left arrow) keys; children are indented under their parent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class TreeListView : ObjectListView
    {
        readonly HashSet<object> expanded = new HashSet<object>(new Same());

        public IEnumerable Roots
        {
            get { return objects; }
            set { SetObjects(value); }
        }

        public Func<object, bool> CanExpandGetter { get; set; }
        public Func<object, IEnumerable> ChildrenGetter { get; set; }
        /// <summary>
        /// Stored only, since nothing in this class reads it, so expanding a row never scrolls. In
        /// ObjectListView this property makes the view scroll to reveal the children of a newly
        /// expanded branch.
        /// </summary>
        public bool RevealAfterExpand { get; set; }

        public void Expand(object model)
        {
            if (expanded.Add(model))
                BuildList();
        }

        public void Collapse(object model)
        {
            if (expanded.Remove(model))
                BuildList();
        }

        internal override bool IsTree { get { return true; } }

        internal override void AddRows(List<Row> into, IEnumerable models, int depth)
        {
            foreach (object m in Sorted(models))
            {
                Row row = new Row { Model = m, Depth = depth, CanExpand = CanExpandGetter != null && CanExpandGetter(m) };
                row.Expanded = row.CanExpand && expanded.Contains(m);
                into.Add(row);
                if (row.Expanded && ChildrenGetter != null)
                    AddRows(into, ChildrenGetter(m), depth + 1);
            }
        }

        void Toggle(Row row)
        {
            if (row.Expanded)
                Collapse(row.Model);
            else if (row.CanExpand)
                Expand(row.Model);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int col;
            ListViewItem item = CellAt(e.Location, out col);
            Row row = item == null ? null : item.Tag as Row;
            if (e.Button != MouseButtons.Left || row == null || !row.CanExpand)
                return;
            // The glyph sits in the first column, one indent per level in.
            int left = item.Bounds.X;
            foreach (ColumnHeader c in Columns)
                if (c.DisplayIndex < Columns[0].DisplayIndex)
                    left += c.Width;
            left += 2 + row.Depth * Indent;
            if (e.X >= left && e.X < left + Indent)
                Toggle(row);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            Row row = SelectedIndices.Count > 0 ? rows[SelectedIndices[0]] : null;
            bool open = e.KeyCode == Keys.Add || e.KeyCode == Keys.Oemplus || e.KeyCode == Keys.Right;
            bool close = e.KeyCode == Keys.Subtract || e.KeyCode == Keys.OemMinus || e.KeyCode == Keys.Left;
            if (row != null && (open && !row.Expanded && row.CanExpand || close && row.Expanded))
            {
                Toggle(row);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }
}
