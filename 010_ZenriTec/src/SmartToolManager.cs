/*
 * Links each SCSI bus number to a drive serial number through ValbetiaWinInfo, then links serial
 * numbers to smartctl device indices by running smartctl -i on each index. For every bus number it
 * follows both maps to a device index, runs smartctl -A, parses the attribute rows, reads the
 * sector size with smartctl -a, and marks the drive not good when a Pre-fail attribute's worst
 * value reaches its threshold. Results land in driveData, positioned by bus number. DoScan builds
 * both maps and must run first; DoRescan reuses the bus map and refreshes one entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using ValbetiaWinInfoLibrary;
using SelreNex;

namespace ZenriTec {
  public class SmartToolManager {

    // attributeから絞込みたい
    const string TYPE_PREFAIL = "Pre-fail";     // 105
    const string TYPE_OLDAGE = "Old_age";       // 9, 12, 194

    const string UPDATED_ALWAYS = "Always";     // 105, 194
    const string UPDATED_Offline = "Offline";   // 5   リアルタイム(ディスクがオンライン時)でリセットや値の更新をするものではない

    /// <summary>
    /// Built from the SystemDrive variable, so "C:" gives a folder under C:/Program Files (x86);
    /// per-drive smart_log files are also looked up here.
    /// </summary>
    static readonly string execPath = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/";
    static readonly string execFile = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/smartctl.exe";

    /// <summary>
    /// getExecResultEx waits up to this many milliseconds for exit after reading all output; if the
    /// process is still running it reports failure.
    /// </summary>
    const int TIMEOUT_EXEC = 1 * 1000;          // smartctlの実行にかかるタイムアウト時間
    const int TIMEOUT_EXEC_CHECK_CYCLE = 50;    // smartctlの実行結果をポーリングする間隔

    /// <summary>
    /// One entry per bus number 0..maxHdd-1, added in that order by DoScan; DoRescan replaces one
    /// entry by position.
    /// </summary>
    public List<SmartToolDriveData> driveData;    // 結果       v27で変更

    // S.M.A.R.Tより
    uint maxHdd;                                                          // 最大ドライブ数

    // v27で追加
    Dictionary<int, string> scsiBusToSerialNumber;        // SCSIバス番号=>シリアルNo  HDD盤面の番号と同じ
    /// <summary>
    /// Indices whose serial number cannot be read are left out of this map.
    /// </summary>
    Dictionary<string, int> serialNumberToSmartIndex;     // シリアルNo=>SMARTインデックス

    public SmartToolManager() {
      this.maxHdd = 0;
      this.driveData = new List<SmartToolDriveData>();
    }

    /// <summary>
    /// Both maps must exist before getDriveData runs, since it reads them; the list is cleared and
    /// refilled so position i holds bus i.
    /// </summary>
    public void DoScan(uint _maxHdd) {
      // シリアルNoとバス番号を紐付け
      GetScsiBusToSerialNumber(_maxHdd);

      // シリアルNoとSMARTインデックスを紐付け
      GetSerialNumberToSmartIndex(_maxHdd);

      // 以降はSCSIバス番号で処理を行う

      this.driveData.Clear();

      this.maxHdd = _maxHdd;
      for(int i=0; i<this.maxHdd; i++) {
        SmartToolDriveData info = getDriveData((uint)i);
        this.driveData.Add(info);
      }
    }

    private void GetScsiBusToSerialNumber(uint _maxHdd) {
      this.scsiBusToSerialNumber = new Dictionary<int, string>();

      // A bus number that appears twice makes Add throw; the catch logs it and the first serial
      // stays.
      List<WinSmartInfo> list = ValbetiaWinInfo.GetSmartInfo((int)_maxHdd);
      foreach(WinSmartInfo item in list) {
        try {
          this.scsiBusToSerialNumber.Add(item.SCSIBus, item.SerialNumber);

          string s = string.Format("SCSIBus = {0}, WMIIndex = {1}, SerialNumber = {2}", item.SCSIBus, item.Index, item.SerialNumber);
          Logger.Debug(s);

        } catch(Exception e) {
          Logger.ExceptionError(e);
        }
      }
    }

    private void GetSerialNumberToSmartIndex(uint _maxHdd) {
      this.serialNumberToSmartIndex = new Dictionary<string, int>();

      // Index 0 probes /dev/hda, index 1 /dev/hdb, and so on up to _maxHdd-1.
      for(uint smartIndex = 0; smartIndex < _maxHdd; smartIndex++) {
        string serialNumber = GetSerialNumber(smartIndex);
        if(string.IsNullOrEmpty(serialNumber)) {
          continue;
        }

        // A serial number returned for two indices makes Add throw, and this method does not catch
        // it.
        this.serialNumberToSmartIndex.Add(serialNumber, (int)smartIndex);

        string s = string.Format("SMARTIndex = {0}, SerialNumber = {1}", smartIndex, serialNumber);
        Logger.Debug(s);
      }
    }
    private string GetSerialNumber(uint _smartIndex) {
      string ret = "";

      // 'a' plus the index picks the device letter: index 2 gives "-i /dev/hdc".
      string arg = "-i /dev/hd";
      arg += (char)('a' + (int)_smartIndex);

      int exitcode;
      string result;
      // A failed run, a timeout or empty output gives an empty serial, which the caller skips.
      if(!getExecResultEx(arg, out exitcode, out result)) {
        return ret;
      }

      result = result.Trim();
      if(string.IsNullOrEmpty(result)) {
        return ret;
      }

      string[] lines = result.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
      foreach(string line in lines) {
        string s = line.Trim();
        if(s.StartsWith("Serial Number:")) {
          // The prefix "Serial Number:" is 14 characters, so Substring(14) keeps only the value.
          ret = s.Substring(14); // Serial Number:
          ret = ret.Trim();
          break;
        }
      }

      return ret;
    }

    /// <summary>
    /// Runs smartctl -a on /dev/pdN and returns 4096, 512, or 0 when the run fails or no line
    /// matches; cmdResult gets the trimmed output whenever the process finished in time.
    /// </summary>
    uint GetSectorSize(uint _hddNo, ref string cmdResult) {
      uint ret = 0;

      string arg = string.Format("-a /dev/pd{0:D}", _hddNo);
      int exitcode;
      string result;
      if(!getExecResultEx(arg, out exitcode, out result)) {
        return ret;
      }

      result = result.Trim();
      cmdResult = result;
      if(string.IsNullOrEmpty(result)) {
        return ret;
      }

      string[] lines = result.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
      foreach(string line in lines) {
        string s = line.Trim();
        if(s.IndexOf("Sector Size") >= 0) {
          // For "Sector Sizes: 512 bytes logical, 4096 bytes physical" the first test matches and
          // gives 4096; only the first line containing "Sector Size" is examined.
          if(s.IndexOf("4096 bytes physical") >= 0 || s.IndexOf("4096 bytes logical/physical") >= 0) {
            ret = 4096;
          } else if(s.IndexOf("512") >= 0) {
            ret = 512;
          }
          break;
        }
      }
      return ret;
    }

    // -------------------------------------------

    public void DoRescan(uint _hddNo) {
      // maxHdd is 0 until DoScan runs, so this also returns before the maps exist.
      if(_hddNo >= this.maxHdd) {
        Logger.Notice("To skip the processing DoRescan (hddNo > maxHdd)");
        return;
      }
      // Only the serial-to-index map is rebuilt; the bus-to-serial map from the last DoScan is
      // reused.
      GetSerialNumberToSmartIndex(this.maxHdd); // SMARTのスキャン前にドライブの取り出しがあると，シリアル番号とsmartのインデックスを同期させないと意味ない気がする。
      SmartToolDriveData info = getDriveData(_hddNo);
      // The position is the bus number, matching how DoScan filled the list.
      this.driveData[(int)_hddNo] = info;
    }

    // HDDの情報を取得
    private SmartToolDriveData getDriveData(uint _hddNo) {
      SmartToolDriveData ret = new SmartToolDriveData();

      int scsiBusNo = (int)_hddNo; // PHPから実行されてるときには、コピーされた情報はノードNo順(VALBETIA-D34はslot通り)
      if(!this.scsiBusToSerialNumber.ContainsKey(scsiBusNo)) {
        Logger.Notice("To skip the processing getDriveData (nothing SerialNumber) at HDD:" + scsiBusNo.ToString());
        return ret;
      }
      string serialNumber = this.scsiBusToSerialNumber[scsiBusNo];

      if(!this.serialNumberToSmartIndex.ContainsKey(serialNumber)) {
        Logger.Notice("To skip the processing getDriveData (nothing SMARTIndex) at HDD:" + scsiBusNo.ToString());
        return ret;
      }
      int smartIndex = this.serialNumberToSmartIndex[serialNumber];

      string s = string.Format("SCSIBus = {0} -> SMARTIndex = {1}", scsiBusNo, smartIndex);
      Logger.Debug(s);


      // v27で以下の処理はsmartIndex基準で行う
      _hddNo = (uint)smartIndex;
      // -------------------------

      ret.scsiBus = scsiBusNo;          // v27で追加
      ret.hddNo = _hddNo;

      string arg = "-A /dev/hd";
      arg += (char)('a' + (int)_hddNo);

      List<string> resultList = getResultList(arg, _hddNo);
      if(resultList.Count == 0) {
        Logger.Notice("To skip the processing getDriveData (count == 0) at HDD:" + ret.scsiBus.ToString());
        return ret;
      }

      foreach(string str in resultList) {
        SmartToolItem item = new SmartToolItem();

        // Splitting on spaces means a raw value with spaces keeps only its first token, so "34
        // (Min/Max 20/45)" stores "34".
        string[] args = str.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        int count = args.Length;    // 数に合わせてsetする

        if(count > 0) {
          // int.Parse throws on a non-numeric token in a numeric column, and nothing in this
          // method catches it.
          item.id = int.Parse(args[0]);
        }
        if(count > 1) {
          item.name = args[1];
        }
        if(count > 2) {
          item.flag = args[2];
        }
        if(count > 3) {
          item.value = int.Parse(args[3]);
        }
        if(count > 4) {
          item.worst = int.Parse(args[4]);
        }
        if(count > 5) {
          item.thresh = int.Parse(args[5]);
        }
        if(count > 6) {
          item.type = args[6];
        }
        if(count > 7) {
          item.updated = args[7];
        }
        if(count > 8) {
          item.whenfailed = args[8];
        }
        if(count > 9) {
          item.rawvalue = args[9];
        }

        ret.items.Add(item);
      }

      // v27で追加し、位置を変更
      ret.sectorSize = GetSectorSize(_hddNo, ref ret.cmdResult);

      checkSmartStatus(ref ret);      // goodかどうかを判定

      return ret;
    }

    /// <summary>
    /// Resets the verdict, then marks the drive not good at the first Pre-fail row whose worst
    /// value is at or below its threshold; rows of any other type are ignored. Worst 30 with thresh
    /// 36 fails; worst 100 with thresh 36 passes.
    /// </summary>
    private void checkSmartStatus(ref SmartToolDriveData _info) {
      _info.isGood = true;
      _info.eventLogMessage = "";

      if(_info.items.Count == 0) {
        Logger.Notice("To skip the processing checkSmartStatus (count == 0)");
        return;
      }

      foreach(SmartToolItem item in _info.items) {
        if(item.type == TYPE_PREFAIL) {
          // 105:Pre-fail,Always,
          if(item.worst <= item.thresh) {
            // The message lists every row and is labelled with the bus number, not the device
            // index.
            _info.eventLogMessage = this.getEventLogMessage(_info.items, (uint)_info.scsiBus);
            _info.isGood = false;
            break;
          }
        }
      }
      return;
    }

    /// <summary>
    /// Each line gives id, name, value, thresh, type, updated, whenfailed and raw value; worst and
    /// flag are left out.
    /// </summary>
    private string getEventLogMessage(List<SmartToolItem> _items, uint _hddNo) {
      string ret = "";

      string item = "Vender Specific SMART Attributes" + " (HDD:" + _hddNo.ToString() + ")";
      ret += item + "\n";

      foreach(SmartToolItem smart in _items) {
        item = smart.id.ToString() + ", " + smart.name + ", " + smart.value.ToString() + ", " + smart.thresh.ToString();
        item += ", " + smart.type + ", " + smart.updated + ", " + smart.whenfailed + ", " + smart.rawvalue;
        ret += item + "\n";
      }

      return ret;
    }

    /// <summary>
    /// Runs smartctl, may replace its output with a per-drive file, and returns the non-empty lines
    /// after the ID# header line.
    /// </summary>
    private List<string> getResultList(string _arg, uint _hddNo) {
      List<string> ret = new List<string>();

      bool isOk = false;
      int execcode = 0;
      string result = "";

      isOk = getExecResultEx(_arg, out execcode, out result);
      // -------------------------

      // ユニット毎のダミーファイルを読み込んでresultに入れる
      try {
        // File numbers start at 1: device index 0 reads smart_log1.txt.
        int hddNo = (int)_hddNo + 1;
        string dummyFilename = execPath + "smart_log" + hddNo.ToString() + ".txt";
        // The file's text replaces the command output, but isOk from the run still decides whether
        // anything is parsed.
        if(System.IO.File.Exists(dummyFilename)) {
          StreamReader sw = new StreamReader(dummyFilename, Encoding.GetEncoding("Shift_JIS"));
          result = sw.ReadToEnd();
          sw.Close();

          Logger.Notice("Read the dummy S.M.A.R.T. file (" + dummyFilename + ")");
        }
      } catch(Exception e) {
        Logger.ExceptionError(e);
      }

      result = result.Trim();

      if(!isOk || result == "") {
        Logger.Notice("To skip the processing getResultList (result == null or exec fail)");
        return ret;
      }

      // -------------------------
      bool readNow = true;

      string[] lines = result.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
      foreach(string line in lines) {
        string s = line.Trim();
        bool isStartLine = s.StartsWith("ID#");
        // ヘッダ部だったら''にして保存しない
        if(readNow) {
          s = "";
        }

        // 空行は保存しない
        if(s != "") {
          ret.Add(s);
        }

        // ID# ATTRIBUTE_NAME始まりが見つかったら目印
        if(isStartLine) {
          readNow = false;
        }
      }

      return ret;
    }

    // コマンド実行 v27cc Exited のチェックを追加
    private bool getExecResultEx(string _arg, out int _exitcode, out string _result) {
      _exitcode = 0;
      _result = "";

      bool ret = false;

      try {
        Process process = new Process();
        process.StartInfo.FileName = execFile;
        process.StartInfo.CreateNoWindow = true;
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.RedirectStandardOutput = true;
        process.StartInfo.Arguments = _arg;
        process.Start();

        // Output is read to the end before waiting, so the timed wait only begins after the
        // process closes its output.
        _result = process.StandardOutput.ReadToEnd();
        process.WaitForExit(TIMEOUT_EXEC);
        if(process.HasExited) {
          _exitcode = (int)process.ExitCode;
          ret = true;
        }

        // Turning CR into LF makes CRLF a double LF; callers split with RemoveEmptyEntries, so the
        // blank pieces drop out.
        _result = _result.Replace("\r", "\n");
        _result = _result.Trim();

        process.Close();
        process.Dispose();
      } catch(Exception e) {
        Logger.ExceptionError(e);
      }

      return ret;
    }
  }
}
