/*
 * Binds two parallel arrays, IDs and names, to a combo box through a two-column DataTable, so the
 * box shows NAME and reports the matching ID as its selected value.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib {
  public class ControlUtils {
    public static void SetDataSourceToDropDown(ComboBox inDropDown, int[] inIDs, string[] inNames) {
      DataTable table = new DataTable();

      table.Columns.Add("ID", typeof(Int32));
      table.Columns.Add("NAME", typeof(String));

      // Extra entries in the longer array are dropped; e.g. 3 IDs and 2 names give 2 rows.
      for(int i = 0, cnt = Math.Min(inIDs.Length, inNames.Length); i < cnt; i++) {
        DataRow row = table.NewRow();

        row["ID"] = inIDs[i];
        row["NAME"] = inNames[i];
        table.Rows.Add(row);
      }

      table.AcceptChanges();

      inDropDown.DataSource = table;
      inDropDown.DisplayMember = "NAME";
      inDropDown.ValueMember = "ID";
    }
  }
}
