/*
 * DataGridView column whose template cell is a FolderEditingCell, supplied by the constructor. The
 * CellTemplate setter throws InvalidCastException for a cell whose type FolderEditingCell cannot
 * be assigned to, and lets null through.
 */
using System;
using System.Windows.Forms;

namespace BralaVioGui.CustomCtrl
{
    class FolderEditingColumn : DataGridViewColumn
    {
        public FolderEditingColumn() : base(new FolderEditingCell()) {}

        public override DataGridViewCell CellTemplate
        {
            get {return base.CellTemplate;}
            set
            {
                // Ensure that the cell used for the template is a FolderEditingCell.
                if (value != null &&
                    !value.GetType().IsAssignableFrom(typeof(FolderEditingCell)))
                {
                    throw new InvalidCastException("Must be a FolderEditingCell");
                }
                base.CellTemplate = value;
            }
        }
    }
}
