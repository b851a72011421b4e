/*
 * Holds one drive's results: its parsed smartctl attribute rows, the device index used, the health
 * verdict and its event-log text, the bus number, the sector size and the raw command output.
 */
using System.Collections.Generic;


namespace ZenriTec {
  // smartctl.exe -A で取れた結果
  public class SmartToolDriveData {
    public List<SmartToolItem> items;
    public uint hddNo;

    public bool isGood;
    public string eventLogMessage;

    // -------------------------
    // v27で追加
    public int scsiBus;           // SCSIバス番号（HDD盤面の番号と同じ）
    public uint sectorSize;       // セクタサイズ
    public string cmdResult;      // コマンドの結果（デバッグ用）
    // -------------------------

    public SmartToolDriveData() {
      this.items = new List<SmartToolItem>();
      this.hddNo = 0;

      // Starts good, so a drive skipped before checking stays good.
      this.isGood = true;
      this.eventLogMessage = "";

      // v27で追加
      this.scsiBus = 0;
      this.sectorSize = 0;
      this.cmdResult = "";
    }
  }
}
