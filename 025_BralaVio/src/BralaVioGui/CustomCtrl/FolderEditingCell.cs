using System;
using System.Windows.Forms;

namespace BralaVioGui.CustomCtrl
{
    /// <summary>
    /// The cell of a FolderEditingColumn: it shows the folder path as text and edits it with a
    /// FolderPicker (text box plus browse button).
    /// </summary>
    class FolderEditingCell : DataGridViewTextBoxCell
    {
        public FolderEditingCell() : base() {}

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // Mono's grid hands the control over only afterwards, through EditingControlFormattedValue.
            FolderEditingControl ctl = DataGridView.EditingControl as FolderEditingControl;
            if (ctl != null)
            {
                // A new row has no value yet; the picker then starts empty.
                ctl.Text = (this.Value == null) ? "" : this.Value.ToString();
            }
        }

        public override Type EditType
        {
            get {return typeof(FolderEditingControl);}
        }

        public override Type ValueType
        {
            get {return typeof(string);}
        }
    }

    /// <summary>
    /// The editing control the grid hosts for a FolderEditingCell.
    /// </summary>
    class FolderEditingControl : FolderPicker, IDataGridViewEditingControl
    {
        DataGridView dataGridView;
        bool valueChanged = false;
        int rowIndex;

        public object EditingControlFormattedValue
        {
            get {return this.Text;}
            set {this.Text = value as string;}
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
        }

        public int EditingControlRowIndex
        {
            get {return rowIndex;}
            set {rowIndex = value;}
        }

        // The text box keeps the keys it handles itself (cursor moves, Home/End).
        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            switch (key & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll) {}

        public bool RepositionEditingControlOnValueChange
        {
            get {return false;}
        }

        public DataGridView EditingControlDataGridView
        {
            get {return dataGridView;}
            set {dataGridView = value;}
        }

        public bool EditingControlValueChanged
        {
            get {return valueChanged;}
            set {valueChanged = value;}
        }

        public Cursor EditingPanelCursor
        {
            get {return base.Cursor;}
        }

        // Tells the grid that the cell changed, so the edit is committed to the cell.
        protected override void OnValueChanged(EventArgs eventargs)
        {
            valueChanged = true;
            if (this.EditingControlDataGridView != null)
            {
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
            base.OnValueChanged(eventargs);
        }
    }
}
