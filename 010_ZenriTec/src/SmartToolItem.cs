/*
 * Holds one row of the smartctl attribute table, one field per column; columns a short row lacks
 * stay 0 or empty, because parsing fills only the leading fields present.
 */
using System;

namespace ZenriTec {
  // S.M.A.R.T Attribute につき、smartctlの結果1行分 v25
  public class SmartToolItem {
    public int id;
    public string name;
    public string flag;
    public int value;
    public int worst;
    public int thresh;
    public string type;
    public string updated;
    public string whenfailed;
    public string rawvalue;

    public SmartToolItem() {
      this.id = 0;

      this.name = "";
      this.flag = "";
      this.value = 0;
      this.worst = 0;
      this.thresh = 0;
      this.type = "";
      this.updated = "";
      this.whenfailed = "";
      this.rawvalue = "";
    }
  }
}
