/*
 * Runs the MegaCli.exe tool, found under the system drive, against adapter 0 and turns its text
 * output into structs that describe physical and logical drives. It can also mark a drive as good
 * or run any argument string. Physical drives are queried as [245:index] for each index below the
 * count given to the constructor. Logical drives are counted with -LDGetNum and then queried one
 * by one with -LDInfo. Query output is read synchronously with no time limit and split into
 * trimmed, non-blank lines that are matched by prefix; the make-good and pass-through calls
 * instead poll for about two seconds and report the exit code.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Diagnostics;

namespace MegaCliWrapperLibrary
{
    public class MegaCliWrapper
    {
        /// <summary>
        /// If SystemDrive is unset, GetEnvironmentVariable returns null, which string concatenation
        /// treats as empty, so the path then starts at "/Program Files (x86)".
        /// </summary>
        static readonly string mclPath = Environment.GetEnvironmentVariable("SystemDrive") + @"/Program Files (x86)/ExampleVendor/WSUtil/micon/bin/";
        static readonly string mclExeFile = mclPath + @"MegaCli.exe";
        /// <summary>
        /// The leading space lets this be appended directly after another argument, as in "-LDInfo
        /// -L0 -a0".
        /// </summary>
        const string CONTROLLER = " -a0";
        /// <summary>
        /// Upper bound for physical drive indices; it is set once in the constructor and never read
        /// from the tool.
        /// </summary>
        private int totalDrives;

        /// <summary>
        /// Enclosure part of every PhysDrv address built here, as in "[245:3]".
        /// </summary>
        const int ENCLOSURE = 245;
        const int TIMEOUT_MEGACLI = 2000;
        /// <summary>
        /// Sleep in milliseconds between exit checks; with 20 checks the wait is about 2000 ms.
        /// </summary>
        const int TIMEOUT_MEGACLI_CHECK_CYCLE = 100;

        public MegaCliWrapper(int _totalDrives)
        {
            totalDrives = _totalDrives;
        }

        // ディスク情報取得
        public void getPDInformation(ref MCI_PD_INFORMATION[] _pdi)
        {
            // With a count of zero, the loop below does not run and the caller gets an empty
            // array.
            _pdi = new MCI_PD_INFORMATION[0];

            int pdNum = 0;

            // ドライブ総数を取得
            pdNum = totalDrives;

            // Each slot is filled by one -PDInfo call, so the number of tool runs equals the drive
            // count and indices 0 to count-1 map to PhysDrv[245:0] and upward.
            _pdi = new MCI_PD_INFORMATION[pdNum];
            for (int i = 0; i < pdNum; i++)
            {
                _pdi[i] = new MCI_PD_INFORMATION();
                getPDInfo(i, ref _pdi[i]);
            }
        }

        // 論理ドライブ情報取得
        public void getLDInformation(ref MCI_LD_INFORMATION[] _ldi)
        {
            // If getLDNum finds no count line, or the tool prints nothing, the caller gets this
            // empty array.
            _ldi = new MCI_LD_INFORMATION[0];
            int ldNum = 0;

            getLDNum(out ldNum);

            if (ldNum == 0)
            {
                return;
            }

            // Logical drives are assumed to be numbered 0 to ldNum-1, so -L0, -L1 and so on are
            // queried in order.
            _ldi = new MCI_LD_INFORMATION[ldNum];
            for (int i = 0; i < ldNum; i++)
            {
                _ldi[i] = new MCI_LD_INFORMATION();
                getLDInfo(i, ref _ldi[i]);
            }
        }

        // 未設定状態のドライブを良品にする
        public bool changePdUnconfiguredGood(int _index, bool isForce)
        {
            bool ret = false;
            string cmd = "";

            cmd += "-PDMakeGood";
            // Index 2 with force gives "-PDMakeGood -PhysDrv[245:2] -Force -a0".
            cmd += " -PhysDrv[" + ENCLOSURE + ":" + _index + "]";
            if (isForce)
            {
                cmd += " -Force";
            }
            cmd += CONTROLLER;

            // Returns true only when the tool finishes in time with exit code 0.
            int exitcode;
            string result;
            ret = getCliResultEx(cmd, out exitcode, out result) && exitcode == 0;

            return ret;
        }

        // MegaCli.exe実行(戻り値取得)
        public bool execMegaCliEx(string _arg, out int _exitcode, out string _result)
        {
            _result = "";
            _exitcode = 0;

            // The argument is passed verbatim, so the caller must include the adapter option; the
            // return value is false if the tool had not exited within the polling window.
            bool ret = getCliResultEx(_arg, out _exitcode, out _result);

            return ret;
        }



        // 論理ドライブ数取得
        void getLDNum(out int _num)
        {
            _num = 0;

            string cmd;
            // The adapter is written literally here rather than taken from CONTROLLER.
            cmd = "-LDGetNum -a0";

            List<string> resultList = getCliResultList(cmd);
            if (resultList.Count == 0)
            {
                return;
            }

            foreach (string data in resultList)
            {
                // A line such as "Number of Virtual Drives Configured on Adapter 0: 2" yields 2;
                // the text after the first colon is used, so the colon in the label position must
                // be the first one.
                bool isMatched = data.StartsWith("Number of Virtual Drives");
                if (isMatched)
                {
                    int i = data.IndexOf(':');
                    // A matching line with no colon stops the search and leaves the count at 0.
                    if (i < 0)
                    {
                        return;
                    }

                    string sVal = data.Substring(i + 1);
                    sVal = sVal.Trim();
                    if (sVal.Length == 0)
                    {
                        // An empty value keeps scanning later lines for another matching line.
                        continue;
                    }

                    // Int32.Parse throws if the value is not an integer, and nothing in this
                    // method catches it.
                    _num = Int32.Parse(sVal);

                    break;
                }
            }
        }

        // 論理ドライブ情報取得
        void getLDInfo(int _index, ref MCI_LD_INFORMATION _info)
        {
            // Defaults are set first so that a failed or empty tool run still leaves a fully
            // defined struct with state PLS_UNKNOWN.
            _info.state = MCI_LD_STATE.PLS_UNKNOWN;
            _info.initialize = false;
            _info.checkConsistency = false;
            _info.migration = false;

            string cmd;
            cmd = "-LDInfo";
            cmd += " -L" + _index;
            cmd += CONTROLLER;

            List<string> resultList = getCliResultList(cmd);
            if (resultList.Count == 0)
            {
                return;
            }

            // Set when the previous line considered started with "Ongoing Progresses". Lines
            // handled by the State, initialization and consistency branches skip the update, so
            // the flag carries across them.
            bool isOnline = false;

            foreach (string data in resultList)
            {
                string name;
                bool isMatched;
                int i;
                string sVal;

                name = "State";
                isMatched = data.StartsWith(name);
                if (isMatched)
                {
                    i = data.IndexOf(':');
                    if (i <= 0)
                    {
                        continue;
                    }

                    sVal = data.Substring(i + 1);
                    sVal = sVal.Trim();
                    if (sVal.Length == 0)
                    {
                        continue;
                    }

                    // Any state text not listed here leaves PLS_UNKNOWN.
                    if (sVal == "Optimal")
                    {
                        _info.state = MCI_LD_STATE.PLS_OPTIMAL;
                    }
                    else if (sVal == "Degraded")
                    {
                        _info.state = MCI_LD_STATE.PLS_DEGRADED;
                    }
                    else if (sVal == "Partially Degraded")
                    {
                        _info.state = MCI_LD_STATE.PLS_PARTIALDEGRADED;
                    }
                    else if (sVal == "Failed")
                    {
                        _info.state = MCI_LD_STATE.PLS_FAILED;
                    }
                    else if (sVal == "Offline")
                    {
                        _info.state = MCI_LD_STATE.PLS_OFFLINE;
                    }

                    continue;
                }

                name = "Foreground Initialization";
                isMatched = data.StartsWith(name);
                if (isMatched)
                {
                    // Only the presence of a line with this prefix matters; its value is not read.
                    _info.initialize = true;
                    continue;
                }

                name = "Check Consistency";
                isMatched = data.StartsWith(name);
                if (isMatched)
                {
                    _info.checkConsistency = true;
                    continue;
                }

                name = "Reconstruction";
                isMatched = data.Trim().StartsWith(name);
                if (isMatched)
                {
                    // Migration counts only when a "Reconstruction" line follows an "Ongoing
                    // Progresses" line, which separates in-progress entries from other mentions of
                    // the word.
                    if (isOnline)
                    {
                        _info.migration = true;
                    }
                }

                // This runs for every line that did not continue above, including the
                // Reconstruction line itself, which resets the flag to false.
                name = "Ongoing Progresses";
                isMatched = data.StartsWith(name);
                if (isMatched)
                {
                    isOnline = true;
                }
                else
                {
                    isOnline = false;
                }
            }
        }

        // ディスク情報取得
        void getPDInfo(int _index, ref MCI_PD_INFORMATION _info)
        {
            // Defaults cover drives the tool does not report; logicalDriveDiskGroup, productName
            // and rawSize are not reset here and keep the values of a freshly created struct.
            _info.wwn = "";
            _info.temperature = 0;
            _info.mediaErrorCount = 0;
            _info.otherErrorCount = 0;
            _info.state = MCI_PD_STATE.PDS_UNKNOWN;
            _info.isLogicalDrive = false;

            // Index 3 gives "-PDInfo -PhysDrv[245:3] -a0".
            string cmd = "-PDInfo -PhysDrv[" + ENCLOSURE + ":" + _index + "] -a0";
            List<string> resultList = getCliResultList(cmd);
            if (resultList.Count == 0)
            {
                return;
            }

            foreach (string data in resultList)
            {
                bool isMathced;
                string name;
                int i;
                string sVal;

                name = "WWN";
                isMathced = data.StartsWith(name);
                if (isMathced)
                {
                    i = data.IndexOf(':');
                    if (i <= 0)
                    {
                        continue;
                    }

                    sVal = data.Substring(i + 1);
                    sVal = sVal.Trim();
                    if (sVal.Length == 0)
                    {
                        continue;
                    }

                    _info.wwn = sVal;
                    continue;
                }

                name = "Drive Temperature";
                isMathced = data.StartsWith(name);
                if (isMathced)
                {
                    i = data.IndexOf(':');
                    if (i <= 0)
                    {
                        continue;
                    }
                    sVal = data.Substring(i + 1);
                    sVal = sVal.Trim();
                    if (sVal.Length == 0)
                    {
                        continue;
                    }
                    // An "N/A" reading keeps the default temperature of 0.
                    if (sVal == "N/A")
                    {
                        continue;
                    }
                    // For a value "35C (95.00 F)", j is 2, s is "35" and the temperature becomes
                    // 35. The text is cut at the first 'C'.
                    int j = sVal.IndexOf('C');
                    string s = sVal.Substring(0, j);
                    _info.temperature = Int32.Parse(s);
                    continue;
                }

                name = "Media Error Count";
                isMathced = data.StartsWith(name);
                if (isMathced)
                {
                    i = data.IndexOf(':');
                    if (i <= 0)
                    {
                        continue;
                    }
                    sVal = data.Substring(i + 1);
                    sVal = sVal.Trim();
                    if (sVal.Length == 0)
                    {
                        continue;
                    }
                    // UInt32.Parse accepts only non-negative integer text and throws otherwise.
                    _info.mediaErrorCount = UInt32.Parse(sVal);
                    continue;
                }

                name = "Other Error Count";
                isMathced = data.StartsWith(name);
                if (isMathced)
                {
                    i = data.IndexOf(':');
                    if (i <= 0)
                    {
                        continue;
                    }
                    sVal = data.Substring(i + 1);
                    sVal = sVal.Trim();
                    if (sVal.Length == 0)
                    {
                        continue;
                    }
                    _info.otherErrorCount = UInt32.Parse(sVal);
                    continue;
                }

                name = "Firmware state";
                isMathced = data.StartsWith(name);
                if (isMathced)
                {
                    i = data.IndexOf(':');
                    if (i <= 0)
                    {
                        continue;
                    }
                    sVal = data.Substring(i + 1);
                    sVal = sVal.Trim();
                    if (sVal.Length == 0)
                    {
                        continue;
                    }

                    string s = sVal;
                    // Text after the first comma is dropped, so "Online, Spun Up" becomes
                    // "Online"; without a comma the whole value is compared.
                    int j = s.IndexOf(',');
                    if (j > 0)
                    {
                        s = sVal.Substring(0, j);
                        s = s.Trim();
                    }

                    // Any firmware state not listed keeps PDS_UNKNOWN.
                    if (s == "Online")
                    {
                        _info.state = MCI_PD_STATE.PDS_ONLINE;
                    }
                    else if (s == "Unconfigured(good)")
                    {
                        _info.state = MCI_PD_STATE.PDS_UNCONFIGUREDGOOD;
                    }
                    else if (s == "Hotspare")
                    {
                        _info.state = MCI_PD_STATE.PDS_HOTSPARE;
                    }
                    else if (s == "Failed")
                    {
                        _info.state = MCI_PD_STATE.PDS_FAILED;
                    }
                    else if (s == "Rebuild")
                    {
                        _info.state = MCI_PD_STATE.PDS_REBUILD;
                    }
                    else if (s == "Unconfigured(bad)")
                    {
                        _info.state = MCI_PD_STATE.PDS_UNCONFIGUREDBAD;
                    }
                    else if (s == "Missing")
                    {
                        _info.state = MCI_PD_STATE.PDS_MISSING;
                    }
                    else if (s == "Offline")
                    {
                        _info.state = MCI_PD_STATE.PDS_OFFLINE;
                    }

                    continue;
                }

                name = "Drive's postion";
                isMathced = data.StartsWith(name);
                if (isMathced)
                {
                    // A position line marks the drive as belonging to a logical drive even when
                    // the disk group number cannot be read from it.
                    _info.isLogicalDrive = true;

                    // The lookbehind requires the exact text "Drive's postion: DiskGroup: " before
                    // the digits, so "Drive's postion: DiskGroup: 1, Span: 0, Arm: 0" gives 1.
                    Match dgMatch = Regex.Match(data, @"(?<=Drive's postion: DiskGroup: )\d+");
                    if (dgMatch.Success)
                    {
                        _info.logicalDriveDiskGroup = Int32.Parse(dgMatch.Value);
                    }
                    continue;
                }

                name = "Raw Size";
                isMathced = data.StartsWith(name);
                if (isMathced)
                {
                    i = data.IndexOf(':');
                    if (i <= 0)
                    {
                        continue;
                    }
                    sVal = data.Substring(i + 1);
                    sVal = sVal.Trim();
                    if (sVal.Length == 0)
                    {
                        continue;
                    }

                    // The value is expected as "number unit ...". For "1.819 TB [...]" s is
                    // "1.819", the rest is "TB [...]", and the unit becomes "TB".
                    int j = sVal.IndexOf(' ');
                    string s;
                    s = sVal.Substring(0, j);
                    s = s.Trim();
                    _info.rawSize = double.Parse(s);

                    sVal = sVal.Substring(j + 1);
                    sVal = sVal.Trim();

                    if (sVal.Length == 0)
                    {
                        continue;
                    }

                    j = sVal.IndexOf(' ');
                    s = sVal.Substring(0, j);
                    s = s.Trim();

                    // TB sizes are multiplied by 1024, so 1.819 becomes 1862.656; any other unit
                    // leaves the number as printed.
                    if (s == "TB")
                    {
                        _info.rawSize = _info.rawSize * 1024;
                    }

                    continue;
                }

                name = "Inquiry Data";
                isMathced = data.StartsWith(name);
                if (isMathced)
                {
                    i = data.IndexOf(':');
                    if (i <= 0)
                    {
                        continue;
                    }

                    string sMaker = "";
                    string sName = "";
                    string sFw = "";
                    // The text after the colon is read as fixed-width columns: 21 characters, then
                    // 40, then the remainder. Each column is taken only if enough text remains.
                    string sTest = data.Substring(i + 1);
                    if (sTest.Length >= 21)
                    {
                        sMaker = sTest.Substring(0, 21);
                        sMaker = sMaker.Trim();
                        sTest = sTest.Substring(21);
                    }
                    if (sTest.Length >= 40)
                    {
                        sName = sTest.Substring(0, 40);
                        sName = sName.Trim();
                        sTest = sTest.Substring(40);
                    }
                    if (sTest.Length > 0)
                    {
                        sFw = sTest;
                        sFw = sFw.Trim();
                    }
                    // Only the 40-character middle column is kept; if the text is too short to
                    // reach it, productName becomes empty.
                    _info.productName = sName;
                    continue;
                }
            }
        }

        // CUI結果を取得
        List<string> getCliResultList(string _arg)
        {
            List<string> ret = new List<string>();

            // getCliResult has already replaced carriage returns with line feeds, so splitting on
            // '\n' alone covers CRLF output. The blank lines that result are dropped below.
            string result = getCliResult(_arg);
            result = result.Trim();
            if (result == "")
            {
                return ret;
            }
            string[] sLines = result.Split('\n');
            foreach (string sLine in sLines)
            {
                string s = sLine.Trim();
                if (s == "")
                {
                    continue;
                }

                // Every stored line is trimmed, so the callers' StartsWith checks see labels
                // without leading indentation.
                ret.Add(s);
                continue;
            }

            return ret;
        }

        // MegaCli.exe実行
        string getCliResult(string _arg)
        {
            // Processオブジェクトを作成
            System.Diagnostics.Process p = new System.Diagnostics.Process();

            // MegaCli.exeのパスをFileNameプロパティに指定
            p.StartInfo.FileName = mclExeFile;

            // 出力を読み取れるようにする
            p.StartInfo.RedirectStandardOutput = true;

            // ウィンドウを表示しないようにする
            p.StartInfo.CreateNoWindow = true;

            // シェル機能を使用しないようにする
            p.StartInfo.UseShellExecute = false;

            //引数の取得
            p.StartInfo.Arguments = _arg;

            // 起動
            p.Start();

            // 出力を読み取る
            string resStdOut = p.StandardOutput.ReadToEnd();

            // Each "\r\n" becomes "\n\n"; the empty line this creates is discarded by
            // getCliResultList.
            resStdOut = resStdOut.Replace("\r", "\n");

            resStdOut = resStdOut.Trim();

            return resStdOut;
        }

        // MegaCli.exe実行 戻り値取得
        bool getCliResultEx(string _arg, out int _exitcode, out string _result)
        {
            // These defaults are what the caller gets when the tool has not exited in time: exit
            // code 0 and, unless the output had already finished, an empty result.
            _exitcode = 0;
            _result = "";

            bool ret = false;

            // Processオブジェクトを作成
            System.Diagnostics.Process p = new System.Diagnostics.Process();

            // MegaCli.exeのパスをFileNameプロパティに指定
            p.StartInfo.FileName = mclExeFile;

            // ウィンドウを表示しないようにする
            p.StartInfo.CreateNoWindow = true;

            // シェル機能を使用しないようにする
            p.StartInfo.UseShellExecute = false;

            // 出力を読み取れるようにする
            p.StartInfo.RedirectStandardOutput = true;

            //引数の取得
            p.StartInfo.Arguments = _arg;

            // 起動
            p.Start();

            // Output is read while the tool runs, so a full pipe cannot stall it.
            var outputRead = p.StandardOutput.ReadToEndAsync();

            // Twenty checks with a 100 ms sleep after each give roughly a two-second window. The
            // loop exits as soon as HasExited is true.
            for (int i = 0; i < 20; i++)
            {
                if (p.HasExited == false)
                {
                    // Refresh discards cached process information before the next HasExited check.
                    p.Refresh();
                    Thread.Sleep(TIMEOUT_MEGACLI_CHECK_CYCLE);
                }
                else
                {
                    // ExitCode is read only after HasExited is true, and ret becomes true only on
                    // this path.
                    _exitcode = p.ExitCode;
                    ret = true;

                    break;
                }
            }

            // 出力を読み取る
            if (outputRead.Wait(ret ? Timeout.Infinite : 0))
            {
                _result = outputRead.Result;
            }

            _result = _result.Replace("\r", "\n");

            _result = _result.Trim();

            return ret;
        }

    }

    public enum MCI_LD_STATE
    {
        /// <summary>
        /// Zero is the default for a new struct and is kept when the reported state text is not
        /// recognized.
        /// </summary>
        PLS_UNKNOWN = 0,
        PLS_OPTIMAL,
        PLS_DEGRADED,
        PLS_PARTIALDEGRADED,
        PLS_FAILED,
        PLS_OFFLINE,
    }

    // 論理ドライブ情報
    public struct MCI_LD_INFORMATION
    {
        /// <summary>
        /// Set from the "State" line of -LDInfo output.
        /// </summary>
        public MCI_LD_STATE state;
        public bool initialize;
        public bool checkConsistency;
        /// <summary>
        /// True only when a "Reconstruction" line follows an "Ongoing Progresses" line.
        /// </summary>
        public bool migration;
    }

    public enum MCI_PD_STATE
    {
        /// <summary>
        /// Zero is the default for a new struct and is kept when no firmware state line is found or
        /// the text is not recognized.
        /// </summary>
        PDS_UNKNOWN = 0,
        PDS_ONLINE,
        PDS_UNCONFIGUREDGOOD,
        PDS_HOTSPARE,
        PDS_FAILED,
        PDS_REBUILD,
        PDS_UNCONFIGUREDBAD,
        PDS_MISSING,
        PDS_OFFLINE,
    }

    // ドライブ情報
    public struct MCI_PD_INFORMATION
    {
        public string wwn;
        /// <summary>
        /// Parsed from the digits before the first 'C'; it stays 0 when the tool reports "N/A".
        /// </summary>
        public int temperature;
        public uint mediaErrorCount;
        public uint otherErrorCount;
        public MCI_PD_STATE state;
        public bool isLogicalDrive;
        /// <summary>
        /// Meaningful only when isLogicalDrive is true and the disk group number was parsed;
        /// otherwise it keeps its default.
        /// </summary>
        public int logicalDriveDiskGroup;
        /// <summary>
        /// Only the middle 40-character column of the "Inquiry Data" line.
        /// </summary>
        public string productName;
        /// <summary>
        /// The number as printed, multiplied by 1024 when the unit is TB.
        /// </summary>
        public double rawSize;
    }
}
