// Stands in for the DevExpress WinForms control suite (commercial, not served here): the grid
// (GridControl, GridView, GridColumn and their event arguments) that 005's main window uses, on
// a Windows Forms DataGridView.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// Shows the rows of DataSource (a list of objects, or an IListSource) through its MainView.
    /// A list that raises ListChanged (such as a BindingList) is followed; another list is shown as
    /// it was when set.
    /// </summary>
    public class GridControl : Control
    {
        private object dataSource;
        private GridView mainView;

        public GridControl()
        {
            Grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = SystemColors.Window
            };
            Controls.Add(Grid);
        }

        public object DataSource
        {
            get => dataSource;
            set
            {
                if (dataSource is IBindingList oldList)
                    oldList.ListChanged -= List_ListChanged;
                dataSource = value;
                if (dataSource is IBindingList newList)
                    newList.ListChanged += List_ListChanged;
                mainView?.Fill(true);
            }
        }

        public GridView MainView
        {
            get => mainView;
            set
            {
                mainView = value;
                mainView?.Attach(this);
            }
        }

        internal void RefreshDataSource()
        {
            mainView?.Fill(false);
        }

        internal DataGridView Grid { get; }

        internal IList List => dataSource as IList ?? (dataSource as IListSource)?.GetList();

        private void List_ListChanged(object sender, ListChangedEventArgs e)
        {
            // A changed item (maybe set by an edit in this grid) only refreshes its row's values.
            if (e.ListChangedType == ListChangedType.ItemChanged)
                mainView?.RefreshRow(e.NewIndex);
            else
                RefreshDataSource();
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>
    /// A grid column showing the FieldName property of each row; it shows while Visible, in the
    /// order of VisibleIndex (a new column is hidden until either is set).
    /// </summary>
    public class GridColumn
    {
        private string fieldName = string.Empty;
        private string caption = string.Empty;
        private int visibleIndex = -1;
        private RepositoryItem columnEdit;

        public string FieldName
        {
            get => fieldName;
            set { fieldName = value; View?.Fill(false); }
        }

        public string Caption
        {
            get => caption;
            set { caption = value; View?.Fill(false); }
        }

        public bool Visible
        {
            get => visibleIndex >= 0;
            set
            {
                if (value == Visible)
                    return;
                visibleIndex = value ? (View?.Columns.Count(c => c.Visible) ?? 0) : -1;
                View?.Fill(false);
            }
        }

        public int VisibleIndex
        {
            get => visibleIndex;
            set { visibleIndex = value; View?.Fill(false); }
        }

        /// <summary>The editor of the column's cells, unless CustomRowCellEdit picks another.</summary>
        public RepositoryItem ColumnEdit
        {
            get => columnEdit;
            set { columnEdit = value; View?.GridControl?.Grid.Invalidate(); }
        }

        internal GridView View { get; set; }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly GridView view;

        internal GridColumnCollection(GridView view)
        {
            this.view = view;
        }

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn column in columns)
                Add(column);
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            base.InsertItem(index, item);
            item.View = view;
            view.Fill(false);
        }

        protected override void SetItem(int index, GridColumn item)
        {
            this[index].View = null;
            base.SetItem(index, item);
            item.View = view;
            view.Fill(false);
        }

        protected override void RemoveItem(int index)
        {
            this[index].View = null;
            base.RemoveItem(index);
            view.Fill(false);
        }

        protected override void ClearItems()
        {
            foreach (GridColumn column in this)
                column.View = null;
            base.ClearItems();
            view.Fill(false);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
        }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }

        public object Value { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Base;

    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    public class CustomRowCellEditEventArgs : EventArgs
    {
        public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
        {
            RowHandle = rowHandle;
            Column = column;
            RepositoryItem = repositoryItem;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }

        /// <summary>The cell's editor: the column's ColumnEdit until a handler sets another.</summary>
        public RepositoryItem RepositoryItem { get; set; }
    }

    /// <summary>
    /// The rows of the grid control's data source, one per list item (row handle = list index),
    /// with a focused row. Each cell's editor is asked from CustomRowCellEdit when the cell is
    /// drawn, clicked or edited: a RepositoryItemButtonEdit draws its buttons, other cells show
    /// their value and edit it when the property can be written, then raise CellValueChanged.
    /// </summary>
    public class GridView : Component
    {
        private const int InvalidRowHandle = int.MinValue;

        private int focusedRowHandle = InvalidRowHandle;
        private bool filling;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
        }

        public event FocusedRowChangedEventHandler FocusedRowChanged;

        public event CustomRowCellEditEventHandler CustomRowCellEdit;

        public event CellValueChangedEventHandler CellValueChanged;

        public GridColumnCollection Columns { get; }

        internal GridControl GridControl { get; private set; }

        public int FocusedRowHandle
        {
            get => focusedRowHandle;
            set => SetFocusedRow(value);
        }

        public object GetFocusedRow()
        {
            return GetRow(focusedRowHandle);
        }

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            object row = GetRow(rowHandle);
            return row == null ? null : TypeDescriptor.GetProperties(row)[fieldName]?.GetValue(row);
        }

        internal void Attach(GridControl gridControl)
        {
            GridControl = gridControl;
            DataGridView grid = gridControl.Grid;
            grid.CurrentCellChanged += Grid_CurrentCellChanged;
            grid.CellPainting += Grid_CellPainting;
            grid.CellMouseClick += Grid_CellMouseClick;
            grid.CellBeginEdit += Grid_CellBeginEdit;
            grid.CellValueChanged += Grid_CellValueChanged;
            Fill(true);
        }

        /// <summary>Rebuilds the grid's columns and rows; a new data source moves the focus to its first row.</summary>
        internal void Fill(bool newSource)
        {
            if (GridControl == null)
                return;
            DataGridView grid = GridControl.Grid;
            IList list = GridControl.List;
            filling = true;
            try
            {
                grid.Rows.Clear();
                grid.Columns.Clear();
                foreach (GridColumn column in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
                {
                    grid.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        HeaderText = string.IsNullOrEmpty(column.Caption) ? column.FieldName : column.Caption,
                        SortMode = DataGridViewColumnSortMode.NotSortable,
                        Tag = column
                    });
                }
                if (list != null && grid.Columns.Count > 0)
                {
                    for (int rowHandle = 0; rowHandle < list.Count; rowHandle++)
                    {
                        object[] values = grid.Columns.Cast<DataGridViewColumn>()
                            .Select(c => GetRowCellValue(rowHandle, ((GridColumn)c.Tag).FieldName)).ToArray();
                        grid.Rows.Add(values);
                    }
                }
            }
            finally
            {
                filling = false;
            }
            int count = list?.Count ?? 0;
            int focus = newSource ? 0 : Math.Max(0, Math.Min(focusedRowHandle, count - 1));
            if (newSource)
                focusedRowHandle = InvalidRowHandle;
            SetFocusedRow(count > 0 ? focus : InvalidRowHandle);
        }

        internal void RefreshRow(int rowHandle)
        {
            DataGridView grid = GridControl?.Grid;
            if (grid == null || rowHandle < 0 || rowHandle >= grid.Rows.Count)
                return;
            filling = true;
            try
            {
                foreach (DataGridViewCell cell in grid.Rows[rowHandle].Cells)
                    cell.Value = GetRowCellValue(rowHandle, ColumnAt(cell.ColumnIndex).FieldName);
            }
            finally
            {
                filling = false;
            }
            grid.InvalidateRow(rowHandle);
        }

        private object GetRow(int rowHandle)
        {
            IList list = GridControl?.List;
            return list != null && rowHandle >= 0 && rowHandle < list.Count ? list[rowHandle] : null;
        }

        private void SetFocusedRow(int rowHandle)
        {
            int previous = focusedRowHandle;
            focusedRowHandle = rowHandle;
            DataGridView grid = GridControl?.Grid;
            if (grid != null && rowHandle >= 0 && rowHandle < grid.Rows.Count && grid.Columns.Count > 0
                && grid.CurrentCell?.RowIndex != rowHandle)
            {
                filling = true;
                try
                {
                    grid.CurrentCell = grid.Rows[rowHandle].Cells[0];
                }
                finally
                {
                    filling = false;
                }
            }
            if (previous != rowHandle)
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(previous, rowHandle));
        }

        private RepositoryItem GetCellEdit(int rowHandle, GridColumn column)
        {
            var e = new CustomRowCellEditEventArgs(rowHandle, column, column.ColumnEdit);
            CustomRowCellEdit?.Invoke(this, e);
            return e.RepositoryItem;
        }

        private GridColumn ColumnAt(int columnIndex)
        {
            return (GridColumn)GridControl.Grid.Columns[columnIndex].Tag;
        }

        /// <summary>The buttons share the cell's width, 2 pixels apart and from the edges.</summary>
        private static Rectangle ButtonBounds(Rectangle cell, int count, int index)
        {
            int width = (cell.Width - 2 - 2 * count) / count;
            return new Rectangle(cell.X + 2 + index * (width + 2), cell.Y + 2, width, cell.Height - 4);
        }

        private void Grid_CurrentCellChanged(object sender, EventArgs e)
        {
            DataGridView grid = GridControl.Grid;
            if (!filling && grid.CurrentCell != null)
                SetFocusedRow(grid.CurrentCell.RowIndex);
        }

        private void Grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            if (!(GetCellEdit(e.RowIndex, ColumnAt(e.ColumnIndex)) is RepositoryItemButtonEdit edit) || edit.Buttons.Count == 0)
                return;
            e.PaintBackground(e.ClipBounds, (e.State & DataGridViewElementStates.Selected) != 0);
            for (int i = 0; i < edit.Buttons.Count; i++)
            {
                EditorButton button = edit.Buttons[i];
                Rectangle bounds = ButtonBounds(e.CellBounds, edit.Buttons.Count, i);
                ControlPaint.DrawButton(e.Graphics, bounds, button.Enabled ? ButtonState.Normal : ButtonState.Inactive);
                Image image = button.ImageOptions.Image;
                Rectangle textBounds = bounds;
                if (image != null)
                {
                    // An image taller than the button is drawn scaled down to its height.
                    Size size = image.Height <= bounds.Height - 4 ? image.Size
                        : new Size(image.Width * (bounds.Height - 4) / image.Height, bounds.Height - 4);
                    int x = string.IsNullOrEmpty(button.Caption) ? bounds.X + (bounds.Width - size.Width) / 2 : bounds.X + 4;
                    e.Graphics.DrawImage(image, x, bounds.Y + (bounds.Height - size.Height) / 2, size.Width, size.Height);
                    if (!string.IsNullOrEmpty(button.Caption))
                        textBounds = new Rectangle(x + size.Width + 2, bounds.Y, bounds.Right - x - size.Width - 2, bounds.Height);
                }
                TextRenderer.DrawText(e.Graphics, button.Caption, e.CellStyle.Font, textBounds,
                    button.Enabled ? SystemColors.ControlText : SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            e.Handled = true;
        }

        private void Grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.Button != MouseButtons.Left)
                return;
            if (!(GetCellEdit(e.RowIndex, ColumnAt(e.ColumnIndex)) is RepositoryItemButtonEdit edit))
                return;
            Size cell = GridControl.Grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false).Size;
            for (int i = 0; i < edit.Buttons.Count; i++)
            {
                if (edit.Buttons[i].Enabled && ButtonBounds(new Rectangle(Point.Empty, cell), edit.Buttons.Count, i).Contains(e.Location))
                {
                    SetFocusedRow(e.RowIndex);
                    edit.RaiseButtonClick();
                    return;
                }
            }
        }

        private void Grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            GridColumn column = ColumnAt(e.ColumnIndex);
            PropertyDescriptor property = GetRow(e.RowIndex) == null ? null : TypeDescriptor.GetProperties(GetRow(e.RowIndex))[column.FieldName];
            e.Cancel = property == null || property.IsReadOnly || GetCellEdit(e.RowIndex, column) is RepositoryItemButtonEdit;
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (filling || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            GridColumn column = ColumnAt(e.ColumnIndex);
            object row = GetRow(e.RowIndex);
            PropertyDescriptor property = TypeDescriptor.GetProperties(row)[column.FieldName];
            DataGridViewCell cell = GridControl.Grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            object value = cell.Value;
            try
            {
                if (value != null && !property.PropertyType.IsInstanceOfType(value))
                    value = property.Converter.ConvertFrom(value);
                property.SetValue(row, value);
            }
            catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex.InnerException is FormatException)
            {
                // A text the property's type cannot take: the cell shows the old value again.
                filling = true;
                cell.Value = property.GetValue(row);
                filling = false;
                return;
            }
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(e.RowIndex, column, value));
            GridControl.Grid.InvalidateRow(e.RowIndex);
        }
    }
}
