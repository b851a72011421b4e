/*
 * Parses SMART report text, one string per drive, into SmartToolDriveData objects. unmarshall
 * numbers the drives from 1 in list order. For each drive, getDriveData makes three passes: it
 * parses attribute table rows into items, extracts the overall health verdict, and then calls
 * checkSmartStatus. checkSmartStatus marks the drive bad when any Pre-fail attribute's value has
 * fallen to its threshold, and builds a log message that lists every attribute.
 */
using System;
using System.Collections.Generic;
using SelreNex;
using System.Security.Permissions;

namespace BiosWrapperLibrary
{
  /// <summary>
  /// With these defaults, a drive whose report yields no table rows stays isGood = true, with an
  /// empty item list and empty strings.
  /// </summary>
  public class SmartToolDriveData
  {
    public List<SmartToolItem> items;
    public int hddNo;
    public bool isGood;
    public string eventLogMessage;
    public int scsiBus;
    public uint sectorSize;
    public string cmdResult;
    public string testResult;

    public SmartToolDriveData()
    {
      items = new List<SmartToolItem>();
      // 初期値はなくても良いかも
      this.hddNo = 0;
      this.isGood = true;
      this.eventLogMessage = string.Empty;
      this.scsiBus = 0;
      this.sectorSize = 0;
      this.cmdResult = string.Empty;
      this.testResult = string.Empty;
    }
  }

  public class SmartToolItem
  {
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

    public SmartToolItem()
    {
      this.id = 0;
      this.name = string.Empty;
      this.flag = string.Empty;
      this.value = 0;
      this.worst = 0;
      this.thresh = 0;
      this.type = string.Empty;
      this.updated = string.Empty;
      this.whenfailed = string.Empty;
      this.rawvalue = string.Empty;
    }
  }

  public class GetSmartCtl
  {
    private const string TYPE_PREFAIL = "Pre-fail";
    private const string TYPE_OLDAGE = "Old_age";
    private const string UPDATED_ALWAYS = "Always";
    private const string UPDATED_Offline = "Offline";

    /// <summary>
    /// This list is null until unmarshall succeeds, and each successful call replaces it.
    /// </summary>
    public List<SmartToolDriveData> lstSmartToolDriveData;

    public GetSmartCtl()
    {
    }
    
    public GetSmartCtl(List<string> smartCtlData)
    {
      if (!unmarshall(smartCtlData))
      {
        throw new InvalidData();
      }
    }

    public bool unmarshall(List<string> smartCtlData)
    {
      // A null or empty list returns false and leaves lstSmartToolDriveData unchanged, which makes
      // the data constructor throw InvalidData.
      if (smartCtlData == null || smartCtlData.Count == 0)
      {
        return false;
      }

      this.lstSmartToolDriveData = new List<SmartToolDriveData>();

      // The first string becomes drive 1, the second drive 2, and so on.
      int number = 1;
      foreach (string smartStr in smartCtlData)
      {
        lstSmartToolDriveData.Add(getDriveData(number, smartStr));
        number++;
      }

      return true;
    }

    private SmartToolDriveData getDriveData(int _hddNo, string strSmart)
    {
      SmartToolDriveData _driveData = new SmartToolDriveData();

      // scsiBus gets the same number as hddNo, and checkSmartStatus uses it as the drive number in
      // the log header.
      _driveData.scsiBus = _hddNo;
      _driveData.hddNo = _hddNo;
      // checkSmartStatus needs the items that getSmartData fills, so it must run after
      // getSmartData. getSmartTestResult does not depend on either pass.
      getSmartData(strSmart, ref _driveData);
      getSmartTestResult(strSmart, ref _driveData);
      checkSmartStatus(ref _driveData);

      return _driveData;
    }

    private void getSmartData(string strSmart, ref SmartToolDriveData smartToolData)
    {
      // Every line is discarded up to and including the first line starting with "ID#". After
      // that, each non-empty line is kept until a line starting with "SMART" ends the scan.
      // Without an "ID#" line, no rows are collected.
      bool isAttributeStart = true;

      List<string> lstAttributes = new List<string>();

      // Lines are split on '\n' only, and the Trim below removes any trailing '\r'.
      string[] strLines = strSmart.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
      foreach (string strLine in strLines)
      {
        // 1行ごとのトリミングを行う
        string wkStrLine = strLine.Trim();

        bool hasTestDescription = false;
        if (isAttributeStart)
        {
          if (wkStrLine.StartsWith("ID#"))
          {
            hasTestDescription = true;
          }
          wkStrLine = string.Empty;
        }

        if (wkStrLine.StartsWith("SMART"))
        {
          break;
        }

        if (!string.IsNullOrEmpty(wkStrLine))
        {
          lstAttributes.Add(wkStrLine);
        }

        if (hasTestDescription)
        {
          isAttributeStart = false;
        }
      }

      if (lstAttributes.Count == 0)
      {
        return;
      }

      foreach (string attribute in lstAttributes)
      {
        SmartToolItem item = new SmartToolItem();

        // Columns are split on runs of spaces. For example, "5 Reallocated_Sector_Ct 0x0033 100
        // 100 010 Pre-fail Always - 0" gives value 100, worst 100, thresh 10, whenfailed "-" and
        // rawvalue "0". Any tokens after the tenth are dropped.
        string[] strParams = attribute.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        int items = strParams.Length;
        if (items > 0)
        {
          int result = 0;
          // The first row whose first token is not an integer stops parsing of all remaining rows,
          // while rows already added are kept.
          if (!int.TryParse(strParams[0], out result))
          {
            // 無効な行は無視する
            break;
          }
          item.id = result;
        }
        if (items > 1)
        {
          item.name = strParams[1];
        }
        if (items > 2)
        {
          item.flag = strParams[2];
        }
        if (items > 3)
        {
          // int.Parse throws FormatException on a non-numeric column, and the exception propagates
          // out of unmarshall and the constructor.
          item.value = int.Parse(strParams[3]);
        }
        if (items > 4)
        {
          item.worst = int.Parse(strParams[4]);
        }
        if (items > 5)
        {
          item.thresh = int.Parse(strParams[5]);
        }
        if (items > 6)
        {
          item.type = strParams[6];
        }
        if (items > 7)
        {
          item.updated = strParams[7];
        }
        if (items > 8)
        {
          item.whenfailed = strParams[8];
        }
        if (items > 9)
        {
          item.rawvalue = strParams[9];
        }

        smartToolData.items.Add(item);
      }
    }
    
    private void getSmartTestResult(string strSmart, ref SmartToolDriveData smartToolData)
    {
      string strTestResult = string.Empty;
      string[] strLines = strSmart.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
      foreach (string strLine in strLines)
      {
        // 1行ごとのトリミングを行う
        string wkStrLine = strLine.Trim();

        // Only the first matching line is used. For example, a line ending in ": PASSED" yields
        // testResult "PASSED"; without a matching line, testResult stays empty.
        bool isLine = wkStrLine.StartsWith("SMART overall-health self-assessment test result: ");
        if (isLine)
        {
          Logger.Debug(wkStrLine);
          strTestResult = wkStrLine;
          break;
        }
      }

      if (string.IsNullOrEmpty(strTestResult))
      {
        Logger.Debug("TestResultNotfound");
        return;
      }

      smartToolData.testResult = strTestResult.Replace("SMART overall-health self-assessment test result: ", string.Empty).Trim();
    }

    private void checkSmartStatus(ref SmartToolDriveData _info)
    {
      _info.isGood = true;
      _info.eventLogMessage = string.Empty;
      // When no rows were parsed, isGood remains true.
      if (_info.items.Count == 0)
      {
        Logger.Notice("To skip the processing checkSmartStatus (count == 0)");
        return;
      }

      foreach (SmartToolItem item in _info.items)
      {
        // Because the test is <=, a value equal to its threshold also fails; for example, value 10
        // with thresh 10 marks the drive bad. Attributes of other types, such as Old_age, never
        // affect isGood.
        if (item.type == "Pre-fail")
        {
          if (item.value <= item.thresh)
          {
            _info.eventLogMessage = getEventLogMessage(_info.items, (uint)_info.scsiBus);
            _info.isGood = false;
            break;
          }
        }
      }
    }
    
    private string getEventLogMessage(List<SmartToolItem> _items, uint _hddNo)
    {
      string ret = string.Empty;
      // The message is one header line followed by one line per item that omits worst and flag,
      // for example "5, Reallocated_Sector_Ct, 100, 10, Pre-fail, Always, -, 0".
      string strLine = "Vender Specific SMART Attributes (HDD:" + _hddNo.ToString() + ")";
      ret += strLine + "\n";

      foreach (SmartToolItem item in _items)
      {
        strLine = item.id.ToString() + ", " + item.name + ", " + item.value.ToString() + ", " + item.thresh.ToString();
        strLine += ", " + item.type + ", " + item.updated + ", " + item.whenfailed + ", " + item.rawvalue;

        ret += strLine + "\n";
      }
      return ret;
    }
  }

}
