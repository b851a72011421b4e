/*
 * Lets an operator tick disks in a bay list and then either build a software volume (mirror,
 * RAID5, span or stripe) from generated diskpart scripts, or rebuild a mirrored system disk
 * through a long chain of diskpart and bcdedit steps. The constructor reads the bay count and the
 * localized BCD descriptions. Load fills the mode combobox, and each mode change calls
 * ShowDriveInfomation, which writes one list row per bay and an ArrayList tag for each disk that
 * is present. Check and radio changes all go through listView1_ItemChecked, which sets the
 * picture, the hint text and the OK button; OK dispatches to CreateRAID or RepairSystemRAID. Every
 * diskpart script is written to the same diskpartScript.vbs and run through RaidCreate.vbs by
 * wscript, while batch files run through cmd with their output collected in the static
 * sbProcOutput. letterSystem and letterMirror are set by CheckEnableCreateSystemRAID and must be
 * set before RepairSystemRAID writes the scripts that use them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using QuaviMex;
using System.Security.Principal;
using System.Management;
using System.Collections;
using System.Text.RegularExpressions;
using System.Threading;
using IO = System.IO;
using BUG.NorvaTor.Pelnotia.Nas.BMailSetup;

namespace RAIDBuilder
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Holds the SystemDrive environment value, such as "C:". ShowDriveInfomation compares it
        /// verbatim with each disk's drive letters to flag the system disk in tag slot 2, and the
        /// repair scripts pass it to diskpart's "select volume".
        /// </summary>
        private string systemDrive;
        /// <summary>
        /// Disk source queried by ShowDriveInfomation and HddPowerOn through
        /// GetDiskinfomation(flag, maxHddCount). Each call returns a fresh ArrayList of HardDrive
        /// objects, which the callers convert to an array.
        /// </summary>
        private DiskInfomation hddCollection;
        /// <summary>
        /// Bay count filled by getMaxHdd in the constructor. It sets how many list rows exist,
        /// ShowDriveInfomation closes the form unless it lies between 2 and 8, and RAID5 is
        /// disabled below 3 bays.
        /// </summary>
        private int maxHddCount;

        /// <summary>
        /// Static flag set to true as the last step of Form1_Load, once the combobox and the
        /// captions are in place.
        /// </summary>
        public static bool Initialized = false;

        /// <summary>
        /// Slot positions inside the ArrayList stored in each list row's Tag. ShowDriveInfomation
        /// adds the values in exactly this order, so a new slot has to be appended there and given
        /// a constant here. The readers unbox slot 0 as int and slots 4 to 6 as ulong, so the
        /// values HardDrive supplies must be boxed as those exact types or the casts throw
        /// InvalidCastException.
        /// </summary>
        const int LVTAG_DRIVELIST_SCSIBUSNO = 0;
        const int LVTAG_DRIVELIST_INDEXNO = 1;
        const int LVTAG_DRIVELIST_HASSYSTEMDRIVE = 2;
        const int LVTAG_DRIVELIST_ISGPTDRIVE = 3;
        const int LVTAG_DRIVELIST_DISKSIZE = 4;
        const int LVTAG_DRIVELIST_SECTORSIZE = 5;
        const int LVTAG_DRIVELIST_UNLOGICALSIZE = 6;
        /// <summary>
        /// File name that every diskpart script is written to inside the scripts folder. Open
        /// truncates it on each write, so a step's script has to be run before the next one is
        /// written. RepairSystemRAID also spells this name out in its own path_diskpartscript,
        /// which must stay in step with this constant.
        /// </summary>
        const string PATH_SCRIPT = @"diskpartScript.vbs";
        /// <summary>
        /// Starting values only. CheckEnableCreateSystemRAID replaces both with the two highest
        /// free drive letters before any repair script uses them.
        /// </summary>
        const string LETTER_SYSTEM = "P";
        const string LETTER_MIRROR = "S";
        /// <summary>
        /// Placeholder put into a GUID list when a BCD entry is optional and missing, so that
        /// indexing [0] still works. CreateBatfile_SetGuid leaves out every bcdedit command whose
        /// GUID equals this marker.
        /// </summary>
        const string BCDENTRY_DUMMY = "<dummy>";

        /// <summary>
        /// Chosen in CreateRAID from radioButton1 to radioButton4 in that order, and switched on in
        /// CreateScript to pick the script writer.
        /// </summary>
        private enum raidType
        {
            mirror = 0,
            raid5,
            span,
            stripe,
        };

        /// <summary>
        /// Bare letters without a colon. They go into diskpart "assign letter=" and "select
        /// volume", and with ":" appended into the bcdedit, robocopy, rename and del paths.
        /// </summary>
        private string letterSystem = LETTER_SYSTEM;
        private string letterMirror = LETTER_MIRROR;
        /// <summary>
        /// CreateRAID subtracts one less than this, 49 MB, from the smallest member's free
        /// megabytes before asking diskpart for that size.
        /// </summary>
        const int DISK_VACANCY_MARGIN_MB = 50;

        /// <summary>
        /// BCD descriptions that ExtractGuids compares, ignoring case, with the description lines
        /// of "bcdedit /enum all /v". The constructor overwrites them from the language table, so
        /// each must equal the description text exactly as bcdedit prints it, or the GUID lookups
        /// come back empty.
        /// </summary>
        private string keyWindowsBootManager = "Windows Boot Manager";
        private string keyWindowsServer2012 = "Windows Server 2012";

        /// <summary>
        /// The Clone and secondary-plex keys name the entries for the other half of the mirror. The
        /// _dup keys carry the secondary-plex suffix twice. RepairSystemRAID picks plain or
        /// suffixed keys depending on isRepairePrimary.
        /// </summary>
        private string keyWindowsBootManagerClone = "Windows Boot Manager Clone";
        private string keyWindowsServer2012SecPlex = "Windows Server 2012 - セカンダリプレックス";
        private string keyWindowsResumeApp = "Windows Resume Application";
        private string keyWindowsRecovery = "Windows Recovery";
        private string keyWindowsResumeAppSecPlex = "Windows Resume Application - セカンダリプレックス";
        private string keyWindowsRecoverySecPlex = "Windows Recovery - セカンダリプレックス";
        private string keyWindowsServer2012SecPlex_dup = "Windows Server 2012 - セカンダリプレックス - セカンダリプレックス";
        private string keyWindowsResumeAppSecPlex_dup = "Windows Resume Application - セカンダリプレックス - セカンダリプレックス";
        private string keyWindowsRecoverySecPlex_dup = "Windows Recovery - セカンダリプレックス - セカンダリプレックス";

        private enum HW_PLATFORM
        {
            TS_BOX2BAY = 0,
            TS_BOX4BAY,
            TS_BOX6BAY,
            TS_BOX8BAY,
            TS_1U4BAY,
            MATSU,
        };

        /// <summary>
        /// Status codes compared against VOLUME_STATUS.nStatus. Only SRS_REBUILDING is tested: the
        /// completion loop in RepairSystemRAID waits until the boot volume reports anything other
        /// than it.
        /// </summary>
        private enum SoftRaidStatus
        {
            SRS_NORMAL = 0,
            SRS_DEGRADE,
            SRS_REBUILDING,
        };
        /// <summary>
        /// Set in Form1_Load from NasFeatureMgr before ComboboxInitialize runs. It decides whether
        /// the combobox offers a second item (index 1, system RAID restore).
        /// </summary>
        private bool m_isSupportSystemRAIDRestore;

        /// <summary>
        /// Capacity of the array handed to GetVdsStatus and the starting volumeCnt. It also fixes
        /// the inline drive-letter field at 32 / 4 = 8 characters.
        /// </summary>
        const int VOLUME_MAX = 32;

        /// <summary>
        /// Laid out in sequence, four UInt32 fields followed by an inline string, so field order
        /// and sizes must match what VdsUtil.dll writes. With ByValTStr and SizeConst 8 the string
        /// holds at most 7 characters plus a terminator.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        private struct VOLUME_STATUS
        {
            public UInt32 nVolumeNo;
            public UInt32 nStatus;
            public UInt32 nIsBootVolume;
            public UInt32 nRsv;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = VOLUME_MAX / 4)]
            public string strDriveLetter;
        }

        /// <summary>
        /// The same array goes in and comes back filled. volumeCnt goes in as the capacity, and the
        /// caller then loops over the first volumeCnt entries, so the native side is expected to
        /// set it to the number it filled. A false return is treated as failure code 1201.
        /// </summary>
        [DllImport("VdsUtil.dll")]
        static extern bool GetVdsStatus([In, Out] VOLUME_STATUS[] volumeStatus, ref UInt32 volumeCnt, ref UInt32 errorDisk);

        /// <summary>
        /// Shared, static buffer: GetRunProcess clears it before each batch run, ProcOutputHandler
        /// appends each stdout line, and RunAndGetOutput and RunAndGetErrorWithErrorLevel read it
        /// after the process ends. Because it is shared, only one batch may run at a time.
        /// </summary>
        private static StringBuilder sbProcOutput = new StringBuilder();


        /// <summary>
        /// Reads the bay count from QuaviMex and picks the localized BCD descriptions
        /// for the running Windows version. A failed bay query shows a message and rethrows, so no
        /// form is built without maxHddCount.
        /// </summary>
        public Form1()
        {
            // Given safe values before InitializeComponent; systemDrive is replaced from the
            // environment right after.
            systemDrive = "";
            hddCollection = new DiskInfomation();

            InitializeComponent();

            // Typically a drive and colon, such as "C:", with no trailing backslash; the drive
            // letters from HardDrive must use the same form for the system-disk match.
            systemDrive = System.Environment.GetEnvironmentVariable("SystemDrive");

            // Declared outside the try so the finally block can release the object whether or not
            // getMaxHdd succeeds.
            QuaviMex.PriteTorClass bufObj = null;
            QuaviMex.IPriteTor ibufObj = null;
            try
            {
                bufObj = new PriteTorClass();
                ibufObj = (IPriteTor)bufObj;
                // A false result is turned into an exception, so both a failed call and a thrown
                // COM error reach the same catch, which shows the bay-count message and rethrows
                // out of the constructor.
                if (ibufObj.getMaxHdd(out maxHddCount) == false)
                    throw new Exception(Language.m_lang.GetLangText("IDS_RAID_HDD_MAXCOUNT"));
            }
            catch(Exception ex)
            {
                MessageBox.Show(Language.m_lang.GetLangText("IDS_RAID_HDD_MAXCOUNT"), "RAID Bulider");
                throw ex;
            }
            finally
            {
                // Releases the COM object on every path, including the rethrow. (Where the class stands in
                // for COM without being a COM object, there is nothing to release.)
                if (ibufObj != null && Marshal.IsComObject(ibufObj))
                    Marshal.ReleaseComObject(ibufObj);
            }

            //Get OS Version for setting description of WinBootMgr
            keyWindowsBootManager = Language.m_lang.GetLangText("IDS_Key_WINDOWSBOOTMANAGER");
            // Each of these is overwritten from the language table, so the matches against bcdedit
            // output depend on those table entries rather than on the field defaults.
            keyWindowsBootManagerClone = Language.m_lang.GetLangText("IDS_Key_WINDOWSBOOTMANAGERCLONE");
            keyWindowsResumeApp = Language.m_lang.GetLangText("IDS_Key_WINDOWSRESUMEAPP");
            keyWindowsRecovery = Language.m_lang.GetLangText("IDS_Key_WINDOWSRECOVERY");
            keyWindowsResumeAppSecPlex = Language.m_lang.GetLangText("IDS_Key_WINDOWSRESUMEAPPSECPLEX");
            keyWindowsRecoverySecPlex = Language.m_lang.GetLangText("IDS_Key_WINDOWSRECOVERYSECPLEX");
            keyWindowsResumeAppSecPlex_dup = Language.m_lang.GetLangText("IDS_Key_WINDOWSRESUMEAPPSECPLEX_DUP");
            keyWindowsRecoverySecPlex_dup = Language.m_lang.GetLangText("IDS_Key_WINDOWSRECOVERYSECPLEX_DUP");
            //Windows 2012R2, 2012
            string WinVersion = "";
            // Reads the Version property of the first Win32_OperatingSystem instance only. A value
            // beginning "6.3", such as "6.3.9600", picks the R2 descriptions; any other value,
            // including an empty string when no instance comes back, picks the plain 2012
            // descriptions.
            ManagementClass mc = new ManagementClass("Win32_OperatingSystem");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                WinVersion = mo["Version"].ToString();
                // Each item is disposed before the break because the loop leaves the enumeration
                // early; the collection and class are disposed after it.
                mo.Dispose();
                break;
            }
            moc.Dispose();
            mc.Dispose();
            APPLOG("Windows Version = " + WinVersion);
            if (WinVersion.StartsWith("6.3"))
            {
                keyWindowsServer2012 = Language.m_lang.GetLangText("IDS_Key_WINDOWSSERVER2012R2");
                keyWindowsServer2012SecPlex = Language.m_lang.GetLangText("IDS_Key_WINDOWSSERVER2012R2SECPLEX");
                keyWindowsServer2012SecPlex_dup = Language.m_lang.GetLangText("IDS_Key_WINDOWSSERVER2012R2SECPLEX_DUP");
            }
            else
            {
                keyWindowsServer2012 = Language.m_lang.GetLangText("IDS_Key_WINDOWSSERVER2012");
                keyWindowsServer2012SecPlex = Language.m_lang.GetLangText("IDS_Key_WINDOWSSERVER2012SECPLEX");
                keyWindowsServer2012SecPlex_dup = Language.m_lang.GetLangText("IDS_Key_WINDOWSSERVER2012SECPLEX_DUP");
            }

            // The resolved descriptions are logged so that a later empty GUID lookup can be
            // compared with the bcdedit output written to the same log.
            APPLOG("keyWindowsBootManager = " + keyWindowsBootManager);
            APPLOG("keyWindowsServer2012 = " + keyWindowsServer2012);
            APPLOG("keyWindowsBootManagerClone = " + keyWindowsBootManagerClone);
            APPLOG("keyWindowsServer2012SecPlex = " + keyWindowsServer2012SecPlex);
            APPLOG("keyWindowsResumeApp = " + keyWindowsResumeApp);
            APPLOG("keyWindowsRecovery = " + keyWindowsRecovery);
            APPLOG("keyWindowsResumeAppSecPlex = " + keyWindowsResumeAppSecPlex);
            APPLOG("keyWindowsRecoverySecPlex = " + keyWindowsRecoverySecPlex);
            APPLOG("keyWindowsServer2012SecPlex_dup = " + keyWindowsServer2012SecPlex_dup);
            APPLOG("keyWindowsResumeAppSecPlex_dup = " + keyWindowsResumeAppSecPlex_dup);
            APPLOG("keyWindowsRecoverySecPlex_dup = " + keyWindowsRecoverySecPlex_dup);

        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // The feature query has to come before ComboboxInitialize, which reads
            // m_isSupportSystemRAIDRestore to decide whether the restore item is offered.
            NasFeatureMgr nas_feature = new NasFeatureMgr();
            m_isSupportSystemRAIDRestore = nas_feature.isSupportSystemRAIDRestore();

            // Setting SelectedItem inside ComboboxInitialize fires comboBox1_SelectedIndexChanged,
            // so the drive list is built here, before the captions below are set;
            // ShowDriveInfomation may even close the form at this point if the bay count is out of
            // range.
            ComboboxInitialize();

            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // The selection handler run from ComboboxInitialize has just turned TopMost off; it is
            // set on again here and stays on until the next mode change, rescan or OK click turns
            // it off.
            TopMost = true;

            //Multi-Languages
            radioButton1.Text = Language.m_lang.GetLangText("IDS_Radio_RAID1");
            radioButton2.Text = Language.m_lang.GetLangText("IDS_Radio_RAID5");
            radioButton3.Text = Language.m_lang.GetLangText("IDS_Radio_SPAN");
            radioButton4.Text = Language.m_lang.GetLangText("IDS_Radio_STRIPE");

            groupBox2.Text = Language.m_lang.GetLangText("IDS_GroupBox_RAID");
            button1.Text = Language.m_lang.GetLangText("IDS_Button_OK");
            button2.Text = Language.m_lang.GetLangText("IDS_Button_Cancel");
            button3.Text = Language.m_lang.GetLangText("IDS_Button_Rescan");

            Form1 fs = new Form1();

            fs.ShowInTaskbar = true;
            this.Activate();

            // Set only after the combobox, the list and the captions have been prepared.
            Initialized = true;
        }

        private void ComboboxInitialize()
        {
            // initialize combobox
            string[] mode;
            // Item 0 is always RAID creation; item 1, restore, exists only when supported. These
            // indices are the cases switched on in the selection handler, button1_Click,
            // button3_Click and listView1_ItemChecked.
            if (m_isSupportSystemRAIDRestore)
            {
                mode = new string[] { Language.m_lang.GetLangText("IDS_ComboMenu_RAIDCreate"), 
                    Language.m_lang.GetLangText("IDS_ComboMenu_SystemRAIDRestore")};
            }
            else
            {
                mode = new string[] { Language.m_lang.GetLangText("IDS_ComboMenu_RAIDCreate")};
            }
            
            // DropDownList blocks typed text, so SelectedIndex is always -1 or an index into the
            // items; OwnerDrawFixed hands every item's painting to comboBox_menu_DrawItem at a
            // fixed height of 20 pixels.
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.DrawMode = DrawMode.OwnerDrawFixed;
            this.comboBox1.ItemHeight = 20;

            // ComboboxInitialize runs once per form, from Load, so the draw handler is attached
            // only once.
            comboBox1.DrawItem += new DrawItemEventHandler(comboBox_menu_DrawItem);
            comboBox1.Items.AddRange(mode);
            // The item is selected by its text. It matches item 0, so the index moves from -1 to 0
            // and SelectedIndexChanged runs.
            comboBox1.SelectedItem = Language.m_lang.GetLangText("IDS_ComboMenu_RAIDCreate");
            //default
        }

        private void comboBox_menu_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();

            ComboBox combo_tmp = (ComboBox)sender;

            // e.Index is -1 when the closed box is painted with nothing selected; the box's own
            // Text is drawn then.
            string strText = (e.Index > -1) ? combo_tmp.Items[e.Index].ToString() : combo_tmp.Text;

            Font font = new Font(strText, combo_tmp.Font.Size);

            Brush brush = new SolidBrush(e.ForeColor);

            float x = (float)e.Bounds.X;
            // Centres the text vertically: y = (bounds height - text height) / 2 + bounds top. For
            // example, with bounds 20 high at Y = 40 and text measuring 12 high, y = 4 + 40 = 44.
            float y = (float)(e.Bounds.Height - e.Graphics.MeasureString(strText, font).Height) / 2 + e.Bounds.Y;

            e.Graphics.DrawString(strText, font, brush, x, y);

            // The font and brush are created on every paint and released here; the focus rectangle
            // is drawn last so it sits over the text.
            font.Dispose();
            brush.Dispose();

            e.DrawFocusRectangle();
        }

        // Initialize screen
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            //If it has own image, release it before setting new image. Because the image has been locked.
            if (pictureBox1.Image != null)
                pictureBox1.Image = null;
            // The list, the hint text and the picture are all rebuilt for the new mode, so the
            // previous mode's state is cleared first.
            textBox1.Text = "";

            // Clear removes both items and columns, which ShowDriveInfomation needs because it
            // adds the four columns again on every call.
            listView1.Clear();
            int mode = comboBox1.SelectedIndex;
            // Everything is re-enabled first because restore mode and CheckEnableCreateSystemRAID
            // disable the list and the radio buttons, and those states would otherwise carry over
            // into the next mode.
            listView1.Enabled = true;
            this.radioButton1.Enabled = true;
            this.radioButton2.Enabled = true;
            this.radioButton3.Enabled = true;
            this.radioButton4.Enabled = true;
            // Once the operator is working in the form it no longer stays above other windows;
            // Form1_Load set it on only for the first display.
            TopMost = false;
            switch (mode)
            {
                case 0: //When RAID is selected
                    groupBox1.Enabled = true;
                    groupBox2.Enabled = true;
                    listView1.MultiSelect = true;
                    // The list is filled before the mirror radio is checked. Checking it raises
                    // CheckedChanged only if it was not already checked, and that is what
                    // refreshes the picture, text and OK button from the new rows.
                    ShowDriveInfomation(false, false);
                    radioButton1.Checked = true;
                    // RAID5 needs at least three disks, so it cannot be chosen on a two-bay unit.
                    if (maxHddCount < 3)
                    {
                        radioButton2.Enabled = false;
                    }
                    break;
                case 1:
                    //When system RAID restore is selected
                    groupBox1.Enabled = true;
                    groupBox2.Enabled = true;
                    listView1.MultiSelect = true;
                    // The true flag makes ShowDriveInfomation pre-check and grey the system disk's
                    // row, so one of the two required disks is already chosen. Only the mirror
                    // type is allowed, and CheckEnableCreateSystemRAID then either disables the
                    // form with a reason or picks the two work letters.
                    ShowDriveInfomation(false, true);
                    radioButton1.Checked = true;
                    this.radioButton2.Enabled = false;
                    this.radioButton3.Enabled = false;
                    this.radioButton4.Enabled = false;
                    CheckEnableCreateSystemRAID(false);
                    break;
                // Reached for any other index, such as -1; the list is filled with no type
                // preselected.
                default: //When the value is being initializing
                    groupBox1.Enabled = true;
                    groupBox2.Enabled = true;
                    listView1.MultiSelect = true;
                    ShowDriveInfomation(false, false);
                    break;
            }
        }        

        public void ShowDriveInfomation(bool dRet, bool bSignedSysDrv)
        {
            //Button I/F invalidate
            button1.Enabled = false;
            button2.Enabled = false;
            button3.Enabled = false;
            //Column Set
            listView1.Columns.Add(Language.m_lang.GetLangText("IDS_ListView_Disk"), 80, HorizontalAlignment.Left);
            listView1.Columns.Add(Language.m_lang.GetLangText("IDS_ListView_Status"), 90, HorizontalAlignment.Left);
            listView1.Columns.Add(Language.m_lang.GetLangText("IDS_ListView_Model"), 200, HorizontalAlignment.Left);
            listView1.Columns.Add(Language.m_lang.GetLangText("IDS_ListView_Capacity"), 80, HorizontalAlignment.Left);        

            //setting hdd information to Drive-List
            String strDisk;

            int i = 0;
            // The disk query runs before the bay-count check below, and its ArrayList is copied
            // into a typed array so the matching loop can index it.
            ArrayList list = hddCollection.GetDiskinfomation(false, maxHddCount);
            HardDrive[] hdd = (HardDrive[])list.ToArray(typeof(HardDrive));
            int hdd_num = list.Count;

            //Check NAS model
            if (maxHddCount < 2 || maxHddCount > 8)
            {
                MessageBox.Show(Language.m_lang.GetLangText("IDS_ERR_HDD_COUNT"), "RAID Builder");
                this.Close();
                return;
            }
            // One row per bay, labelled with the DiskNum text plus the bay number starting from 1,
            // such as rows 1 to 4 on a four-bay unit. Rows start with no sub-items and no Tag.
            for (i = 0; i < maxHddCount; i++)
            {
                strDisk = Language.m_lang.GetLangText("IDS_ListView_DiskNum") + (i + 1);
                listView1.Items.Add(strDisk, i);
            }

            Dictionary<int, int> set_list = new Dictionary<int, int>();
            foreach (HardDrive h in hdd)
            {
                set_list[h.GetSCSIBus()] = 0;
            }

            int j;
            int getScsibus = 0;
            // Places each found disk on the row of its SCSI bus. For disk i the rows from i
            // upwards are scanned: a row equal to the disk's bus gets its details, a row below the
            // disk's bus is marked as an empty bay, and once the last disk has been placed, the
            // rows after it are marked empty too. Because the scan starts at row i, the disks must
            // come ordered by bus with disk i on row i or later.
            for (i = 0; i < hdd_num; i++)
            {
                for ( j = i; j < maxHddCount; j++)
                {
                    // Worked case with four bays and disks on buses 0 and 2: disk 0 fills row 0;
                    // disk 1 marks row 1 as an error, fills row 2, and as the last disk marks row
                    // 3 as an error.
                    getScsibus = hdd[i].GetSCSIBus();
                    if( i != 0 && getScsibus == 0)
                        //Because DISK1 of SATA is Disk 0.
                        getScsibus = hdd[i].GetIndex();

                    // Here j equals getScsibus, so the later uses of getScsibus as a row index
                    // point at this same row.
                    if (j == getScsibus)
                    {

                        // Built in the order of the LVTAG_DRIVELIST_* constants, which CreateRAID,
                        // RepairSystemRAID and CheckEnableCreateSystemRAID read back by those
                        // positions.
                        ArrayList hddtag = new ArrayList();
                        hddtag.Add(hdd[i].GetSCSIBus());    // 0: SCSI Bus No
                        hddtag.Add(hdd[i].GetIndex());      // 1: Index No
                        // Starts as false and becomes true below only if one of the disk's letters
                        // equals systemDrive.
                        hddtag.Add(false);                  // 2: System Drive
                        hddtag.Add(hdd[i].GetIsGPT());      // 3: Disk Style

                        // detail information
                        hddtag.Add(hdd[i].GetSizeGB());     // 4: Disk Size
                        hddtag.Add(hdd[i].GetSectorSize()); // 5: Sector Size
                        hddtag.Add(hdd[i].GetUnLogicalSize()); // 6: unLogical size

                        // Add column 
                        listView1.Items[j].SubItems.Add(Language.m_lang.GetLangText("IDM_ListView_normal"));        //add Status
                        listView1.Items[j].SubItems.Add(hdd[i].GetModel());           //add Model
                        listView1.Items[j].SubItems.Add(hdd[i].GetSizeGB() + " GB"); //Add Capacity

                        //ドライブレター

                        String[] letter = hdd[i].GetDriveLetter();
                        // Null entries in the letter array are skipped; a match is exact string
                        // equality with systemDrive, so a letter such as "C:" matches but "C:\\"
                        // would not.
                        for (int n = 0; n < letter.Length; n++)
                        {
                            if (letter[n] != null && systemDrive == letter[n])
                            {
                                hddtag[2] = true;
                                break;
                            }
                        }

                        //setting tag value
                        listView1.Items[j].Tag = hddtag;

                        // When dRet is set, every present disk is checked and greyed. All calls in
                        // this form pass false. Setting Checked raises ItemChecked for the row.
                        if (dRet)
                        {
                            listView1.Items[getScsibus].Checked = true;
                            listView1.Items[getScsibus].BackColor = Color.Gray;
                        }

                        // processing system drive
                        if ((bool)hddtag[2])
                        {
                            if (bSignedSysDrv)
                            {
                                listView1.Items[getScsibus].Checked = true;
                                listView1.Items[getScsibus].BackColor = Color.Gray;
                            }
                        }
                    }
                    else if (getScsibus > j)
                    {
                        //hdd 1-4 empty
                        //Add error status
                        if ((listView1.Items[j].SubItems[listView1.Items[j].SubItems.Count - 1].Text != Language.m_lang.GetLangText("IDM_ListView_error")))
                        {
                            // Rows can be visited by several disks, so the error status is added
                            // only if it is not already the row's last sub-item; this keeps it
                            // from appearing twice.
                            listView1.Items[j].SubItems.Add(Language.m_lang.GetLangText("IDM_ListView_error"));         //add status error
                        }
                    }
                    else
                    {
                        //last hdd empty
                        if (hdd_num - 1 == i)
                        {
                            // Same guard against a repeated error status, for rows that lie after
                            // the last disk's bus.
                            if (listView1.Items[j].SubItems[listView1.Items[j].SubItems.Count - 1].Text != Language.m_lang.GetLangText("IDM_ListView_error"))
                            {
                                listView1.Items[j].SubItems.Add(Language.m_lang.GetLangText("IDM_ListView_error"));         //add Status
                            }
                        }
                    }
                }
            }

            // Lets pending paint and check events finish before the buttons come back. button1 is
            // enabled here whatever the checks are; callers that need it to match the checks call
            // listView1_ItemChecked afterwards.
            Application.DoEvents();
            //Button I/F validate
            button1.Enabled = true;
            button2.Enabled = true;
            button3.Enabled = true;

        }

        /// <summary>
        /// ドライブレター情報表示
        /// 
        /// </summary>
        public void ShowVolumeInformation()
        {

            //Column Set
            listView1.Columns.Add(Language.m_lang.GetLangText("IDS_ListView_Disk"), 80, HorizontalAlignment.Left);

            // Used by the rescan button when no mode is selected: every non-removable drive root
            // becomes one row under a single Disk column.
            string[] letters = GetSCSIDriveletter();
            int i = 0;
            foreach (string letter in letters)
            {
                listView1.Items.Add(letter, i);
                i++;
            }
        }

        private string[] GetSCSIDriveletter()
        {
            // Only drives whose type name is "Removable" are dropped, so fixed, network and
            // optical drives are all listed by root name, such as "C:\\".
            DriveInfo[] DriveInfos = DriveInfo.GetDrives();
            ArrayList letters = new ArrayList();
            foreach (DriveInfo di in DriveInfos)
            {
                if (di.DriveType.ToString() != "Removable")
                    letters.Add(di.Name);
            }

            return (string[])letters.ToArray(typeof(string));
        }

        private string[] GetNullDriveLetter()
        {
            // Returns the letters from C to Z that are not in use, in ascending order, each as a
            // root such as "F:\\". A and B are never offered.
            string[] letters = Directory.GetLogicalDrives();
            string[] sampleLetter = new string[]
            {
                "C:\\",
                "D:\\",
                "E:\\",
                "F:\\",
                "G:\\",
                "H:\\",
                "I:\\",
                "J:\\",
                "K:\\",
                "L:\\",
                "M:\\",
                "N:\\",
                "O:\\",
                "P:\\",
                "Q:\\",
                "R:\\",
                "S:\\",
                "T:\\",
                "U:\\",
                "V:\\",
                "W:\\",
                "X:\\",
                "Y:\\",
                "Z:\\",
            };

            ArrayList nullLetters = new ArrayList();

            // For each candidate letter, every used root is compared with it. With C, D and E in
            // use the result runs F to Z, and CheckEnableCreateSystemRAID then takes Z and Y, the
            // last two entries.
            for (int i = 0; i < sampleLetter.Length; i++)
            {
                bool isNull = true;
                for (int j = 0; j < letters.Length; j++)
                {
                    int result = 0;
                    // String.Compare here is case-sensitive, so it relies on GetLogicalDrives
                    // returning upper-case roots in the same "X:\\" form as the table above.
                    result = System.String.Compare(sampleLetter[i], letters[j]);
                    if (result == 0)
                        isNull = false;
                }
                if (isNull)
                    nullLetters.Add(sampleLetter[i]);
            }

            return (string[])nullLetters.ToArray(typeof(string));
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            // Switching the type raises CheckedChanged on both the button that goes off and the
            // one that comes on, so the refresh runs twice per switch. The null arguments are fine
            // because listView1_ItemChecked reads only control state.
            listView1_ItemChecked(null, null);
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            listView1_ItemChecked(null, null);
        }

        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            listView1_ItemChecked(null, null);
        }

        private void radioButton4_CheckedChanged(object sender, EventArgs e)
        {
            listView1_ItemChecked(null, null);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            //Check the button can be clicked
            if (button1.Enabled == false)
            {
                //Cannot be clicked
                return;
            }

            // The mode index picks the action and, afterwards, how the list is rebuilt.
            int mode = comboBox1.SelectedIndex;
            TopMost = false;
            switch (mode)
            {
                case 0: //When RAID is selected
                    // CreateRAID's result is not used. The list is rebuilt after every attempt so
                    // the disks' new state is shown, and its items and columns are cleared because
                    // ShowDriveInfomation adds both again.
                    CreateRAID();
                    //refine screen
                    listView1.Items.Clear();
                    listView1.Columns.Clear();
                    ShowDriveInfomation(false, false);
                    break;
                case 1:
                    // After a repair the list is rebuilt with the system disk pre-checked.
                    // CheckEnableCreateSystemRAID(true) then re-checks the disks without showing
                    // the system-RAID-exists dialog, so when the repair has produced a two-disk
                    // system volume the controls are just disabled.
                    RepairSystemRAID();
                    //refine screen
                    listView1.Items.Clear();
                    listView1.Columns.Clear();
                    ShowDriveInfomation(false, true);
                    CheckEnableCreateSystemRAID(true);
                    break;
                default:
                    break;
            }

            // With TopMost off, Activate brings the form back to the front after the message
            // boxes.
            Activate();
        }

        private bool CreateRAID()
        {
            // At least two checked rows are needed for any type. Every exit from this method
            // returns true, so the caller cannot tell success from failure.
            if (listView1.CheckedItems.Count < 2)
            {
                MessageBox.Show(Language.m_lang.GetLangText("IDS_RAID_HDD_COUNT"), "RAID Bulider");
                return true;
            }
            raidType type = raidType.mirror;
            //Create RAID
            string raidpath = System.Windows.Forms.Application.ExecutablePath;
            string raidfolder = System.IO.Path.GetDirectoryName(raidpath);
            string script = raidfolder + "/scripts/RaidCreate.vbs";
            string dir_path = raidfolder + "/scripts";

            //ProgressDialog
            ProgressDialog dlg = new ProgressDialog();
            dlg.Title = "RAID Builder";
            dlg.Style = ProgressBarStyle.Marquee;
            dlg.IsStopwatch = true;
            dlg.Show();
            dlg.Message = Language.m_lang.GetLangText("IDM_CreateRAID_Message");

            List<string> target = new List<string>();
            List<bool> targetIsGPT = new List<bool>();
            List<ulong> targetSize = new List<ulong>();
            List<ulong> targetSectorSize = new List<ulong>();
            List<ulong> targetUnLSize = new List<ulong>();

            // CheckedIndices gives row numbers. A checked row with no Tag is an empty bay, and the
            // whole request stops there.
            foreach (int num in listView1.CheckedIndices)
            {
                ArrayList list = (ArrayList)listView1.Items[num].Tag;
                if (list == null)
                {
                    dlg.Close();
                    MessageBox.Show(Language.m_lang.GetLangText("IDS_RAID_HDD_OFF"), "RAID Bulider");
                    return true;
                }
                // The Index slot becomes the diskpart disk number, kept as a string; the other
                // lists stay in the same order, so the same position refers to the same disk in
                // every list.
                target.Add(((ArrayList)listView1.Items[num].Tag)[LVTAG_DRIVELIST_INDEXNO].ToString());
                targetIsGPT.Add((bool)((ArrayList)listView1.Items[num].Tag)[LVTAG_DRIVELIST_ISGPTDRIVE]);
                targetSize.Add((ulong)((ArrayList)listView1.Items[num].Tag)[LVTAG_DRIVELIST_DISKSIZE]);
                targetSectorSize.Add((ulong)((ArrayList)listView1.Items[num].Tag)[LVTAG_DRIVELIST_SECTORSIZE]);
                targetUnLSize.Add((ulong)((ArrayList)listView1.Items[num].Tag)[LVTAG_DRIVELIST_UNLOGICALSIZE]);

            }

            // Sizes are whole GB from slot 4. Any MBR disk over 2000 GB, for example a 3000 GB MBR
            // disk, sets this flag, and every type then rejects the request.
            bool isOver2TBMBR = false;
            for (int num = 0; num < targetIsGPT.Count; num++)
            {
                if (targetIsGPT[num] == false && targetSize[num] > 2000)//GB
                {
                    isOver2TBMBR = true;
                    break;
                }
            }

            // Every member has to share the first member's sector size; 512, 512 and 4096 would be
            // rejected. Index 0 is safe because at least two disks were required above.
            bool isInvalidSectorSize = false;
            ulong tmpSectorSize = targetSectorSize[0];
            foreach (ulong t in targetSectorSize)
            {
                if (tmpSectorSize != t)
                {
                    isInvalidSectorSize = true;
                    break;
                }
            }

            // button1 may already be enabled without a valid selection, since ShowDriveInfomation
            // enables it, so the count rules are checked again here: mirror exactly 2, RAID5 at
            // least 3, span and stripe at least the 2 required above.
            if (radioButton1.Checked == true)
            {
                type = raidType.mirror;
                if (listView1.CheckedItems.Count != 2)
                {
                    dlg.Close();
                    MessageBox.Show(Language.m_lang.GetLangText("IDS_RAID1_DiskSet_NotEnough"), "RAID Bulider");
                    return true;
                }
                if (isOver2TBMBR == true)
                {
                    dlg.Close();
                    MessageBox.Show(Language.m_lang.GetLangText("IDM_CantUseOver2TBMBR_Err"), "RAID Bulider");
                    return true;
                }
                if (isInvalidSectorSize == true)
                {
                    dlg.Close();
                    MessageBox.Show(Language.m_lang.GetLangText("IDM_InvalidSectorSize_Err"), "RAID Bulider");
                    return true;
                }

            }
            else if (radioButton2.Checked == true)
            {
                type = raidType.raid5;
                if (listView1.CheckedItems.Count < 3)
                {
                    dlg.Close();
                    MessageBox.Show(Language.m_lang.GetLangText("IDS_DiskSet_NotEnough"), "RAID Builder");
                    return true;
                }
                if (isOver2TBMBR == true)
                {
                    dlg.Close();
                    MessageBox.Show(Language.m_lang.GetLangText("IDM_CantUseOver2TBMBR_Err"), "RAID Bulider");
                    return true;
                }
                if (isInvalidSectorSize == true)
                {
                    dlg.Close();
                    MessageBox.Show(Language.m_lang.GetLangText("IDM_InvalidSectorSize_Err"), "RAID Bulider");
                    return true;
                }
            }
            else if (radioButton3.Checked == true)
            {
                type = raidType.span;
                if (isOver2TBMBR == true)
                {
                    dlg.Close();
                    MessageBox.Show(Language.m_lang.GetLangText("IDM_CantUseOver2TBMBR_Err"), "RAID Bulider");
                    return true;
                }
                if (isInvalidSectorSize == true)
                {
                    dlg.Close();
                    MessageBox.Show(Language.m_lang.GetLangText("IDM_InvalidSectorSize_Err"), "RAID Bulider");
                    return true;
                }
            }
            else if (radioButton4.Checked == true)
            {
                type = raidType.stripe;
                if (isOver2TBMBR == true)
                {
                    dlg.Close();
                    MessageBox.Show(Language.m_lang.GetLangText("IDM_CantUseOver2TBMBR_Err"), "RAID Bulider");
                    return true;
                }
                if (isInvalidSectorSize == true)
                {
                    dlg.Close();
                    MessageBox.Show(Language.m_lang.GetLangText("IDM_InvalidSectorSize_Err"), "RAID Bulider");
                    return true;
                }
            }
            else
            {
                dlg.Close();
                MessageBox.Show(Language.m_lang.GetLangText("IDM_Error_RAID_Select"), "RAID Builder");
                return true;
            }

            //calccurate raidSize
            APPLOG("");
            // Logs each member's available bytes also as MB and GB, using whole-number division.
            APPLOG("Available size of the diskes -->");
            for (int num = 0; num < targetUnLSize.Count; num++)
            {
                ulong size = targetUnLSize[num];
                string disk = target[num];
                APPLOG("disk" + disk + " available = " + size + " (" + (size / (1024 * 1024)) + "MB/" + (size / (1024 * 1024 * 1024)) + "GB)");
            }

            ulong raidSize = 0;
            // Span is left out, so its raidSize stays 0; MakeScript_Span ignores the size and uses
            // each disk's whole free space.
            if ((raidType)type == raidType.mirror || type == raidType.raid5 || type == raidType.stripe)
            {
                // Takes the smallest member's available space in MB, because every member of a
                // mirror, RAID5 or stripe contributes the same amount. For example, members with
                // 500000 MB and 480000 MB give 480000, and removing the 49 MB margin leaves
                // 479951.
                raidSize = targetUnLSize[0] / (1024 * 1024);
                foreach (ulong s in targetUnLSize)
                {
                    ulong ts = s / (1024 * 1024);
                    if (ts < raidSize)
                        raidSize = ts;
                }
                //Reserve has been increased to 49MB
                if (raidSize > (ulong)(DISK_VACANCY_MARGIN_MB-1))
                {
                    // The margin is removed only if the smallest member has more than 49 MB; with
                    // 49 MB or less the request stops with IDM_Script_Error_1.
                    raidSize -= ((ulong)(DISK_VACANCY_MARGIN_MB-1));
                    APPLOG("Calculate base size of RAID = (" + raidSize + "MB/" + (raidSize / (1024)) + "GB)");
                }
                else
                {
                    // On this failure path the progress bar is set to full before the dialog
                    // closes.
                    dlg.Value = 10;
                    dlg.Close();
                    MessageBox.Show((Language.m_lang.GetLangText("IDM_Script_Error_1")), "RAID Builder");
                    return true;
                }
            }

            //create diskpart script
            if (CreateScript(type, target, targetIsGPT, raidSize, dir_path) == false)
            {
                // CreateScript returns false when the script file cannot be opened or written, or
                // when the type has no writer.
                dlg.Close();
                MessageBox.Show((Language.m_lang.GetLangText("IDS_ERR_CREATE_SCRIPT")), "RAID Builder");
                return true;
            }
            dlg.Value = 3;

            // The folder holding diskpartScript.vbs is passed as the argument; only the exit code
            // comes back.
            // Started through its host, as the .vbs association would start it.
            raidProc.StartInfo.FileName = "wscript";
            // The script path is quoted, and the folder goes unquoted with its spaces replaced by
            // hyphens, so it arrives as a single argument: "C:/Program Files/x/scripts" becomes
            // C:/Program-Files/x/scripts. CallRaidProc builds the same command line, and the two
            // must stay alike.
            raidProc.StartInfo.Arguments = "\"" + script + "\" " + dir_path.Replace(" ", "-");
            raidProc.StartInfo.CreateNoWindow = true;
            raidProc.Start();
            // Blocks the UI thread until diskpart and the script host are done; the progress
            // dialog's stopwatch is the only sign of activity.
            raidProc.WaitForExit();
            dlg.Value = 6;

            // Only the exit code reports the outcome; anything other than "0" goes to
            // ShowErrorDiag.
            string errCode = raidProc.ExitCode.ToString();
            if (!errCode.Equals("0"))
            {
                dlg.Close();
                ShowErrorDiag(errCode);
                return true;
            }

            dlg.Value = 10; ;
            dlg.Close();

            MessageBox.Show((Language.m_lang.GetLangText("IDM_Script_Success_1")), "RAID Builder");



            return true;
        }

        private void ShowErrorDiag(string errCode)
        {
            if (!errCode.Equals("0"))
            {
                // The exit code comes back as a decimal string and is parsed back to int; "0"
                // never reaches here.
                int err = int.Parse(errCode);
                // One specific exit code gets the same message as the too-small-disk case; every
                // other code is shown with its number.
                if (err == -2147212011)
                {
                    MessageBox.Show((Language.m_lang.GetLangText("IDM_Script_Error_1")), "RAID Builder");
                }
                else
                {
                    // Convert.ToString(err, 16) gives lower-case hex with no padding, and negative
                    // codes print as two's complement: 5 shows as "(0x5)" and -1 as
                    // "(0xffffffff)". ShowErrorDiag_SystemRAID pads to eight upper-case digits
                    // instead.
                    MessageBox.Show((Language.m_lang.GetLangText("IDM_Script_Error_2") + "(0x" + Convert.ToString(err, 16) + ")"), "RAID Builder");
                }
            }
        }


        private bool HddPowerDown()
        {
            string raidpath = Application.ExecutablePath;
            string raidfolder = System.IO.Path.GetDirectoryName(raidpath);

            ProgressDialog dlg = new ProgressDialog();
            dlg.Title = "RAID Builder";
            dlg.Minimum = 0;
            dlg.Maximum = 10;
            dlg.Value = 0;
            dlg.Show();
            dlg.Message = Language.m_lang.GetLangText("IDM_Progres_Message");

            // Exactly one bay can be powered down per call; the dialog is set to full before it
            // closes on every refusal.
            if (listView1.CheckedIndices.Count != 1)
            {
                dlg.Value = 10;
                dlg.Close();
                MessageBox.Show(Language.m_lang.GetLangText("IDS_Power_DiskSet_NotEnough"), "RAID Builder");
                return true;
            }

            // A null Tag means the bay holds no visible disk.
            ArrayList list = (ArrayList)listView1.Items[listView1.CheckedIndices[0]].Tag;
            if (list == null)
            {
                dlg.Value = 10;
                dlg.Close();
                MessageBox.Show(Language.m_lang.GetLangText("IDS_RAID_HDD_OFF"), "RAID Bulider");
                return true;
            }

            // Slot 2 marks the disk holding the system drive, which is never powered down.
            if ((bool)list[2])
            {
                dlg.Value = 10;
                dlg.Close();
                MessageBox.Show(Language.m_lang.GetLangText("IDS_RAID_SYSTEM_DRIVE"), "RAID Bulider");
                return true;
            }
            // Slot 0 is the SCSI bus. Marker files are numbered from 1, so bus 2 corresponds to
            // "hdoff-3".
            int targetNo = System.Convert.ToInt32(list[0]);

            //Created when Power Down
            string path = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/hdoff-";

            // A marker file under the fixed utility folder records that the bay is off; if it
            // exists already, the bay is taken as already down and nothing is run.
            string address = path + (targetNo + 1).ToString();
            if (File.Exists(address))
            {
                dlg.Value = 10;
                dlg.Close();
                MessageBox.Show(Language.m_lang.GetLangText("IDM_PowerDown_Already"), "RAID Builder");
                return true;
            }
            else
            {
                // The marker is created before the script runs, so the bay counts as off even if
                // the script later fails.
                FileStream fs = File.Create(address);
                fs.Close();

                dlg.Value = 1;
                dlg.Value = 3;

                string powerOn = null;
                // Builds the list of bays to keep powered: each other present disk whose own
                // marker does not exist, written as "hdd2,hdd4," with a trailing comma. If none
                // qualify it stays null, and the script receives no arguments.
                foreach (ListViewItem item in listView1.Items)
                {
                    ArrayList listA = (ArrayList)item.Tag;
                    if (listA != null)
                    {
                        int NO = System.Convert.ToInt32(listA[0]);
                        if (targetNo.ToString() != NO.ToString())
                        {
                            string pathJudge = path + (NO + 1).ToString();
                            if (!File.Exists(pathJudge))
                            {
                                // Bay numbers are bus + 1, matching the marker file names.
                                powerOn = powerOn + "hdd" + (NO + 1).ToString() + ",";
                            }
                        }
                    }
                }
                // The .vbs is set directly as FileName, which relies on the designer-built
                // raidProc using shell execution (UseShellExecute defaults to true in .NET
                // Framework) to start it through its file association.
                raidProc.StartInfo.FileName = raidfolder + "/scripts/PowerOn.vbs";
                dlg.Value = 6;
                raidProc.StartInfo.Arguments = powerOn;
                raidProc.StartInfo.CreateNoWindow = true;
                raidProc.Start();

                // Blocks until the script ends; its exit code is not examined.
                raidProc.WaitForExit();
                dlg.Value = 10;
                dlg.Close();

                MessageBox.Show(Language.m_lang.GetLangText("IDM_Script_Success_Down"), "RAID Builder");
            }

            return true;
        }

        private bool HddPowerOn()
        {
            ProgressDialog dlg = new ProgressDialog();
            dlg.Title = "RAID Builder";
            dlg.Minimum = 0;
            dlg.Maximum = 10;
            dlg.Value = 0;
            dlg.Show();
            dlg.Message = Language.m_lang.GetLangText("IDM_Progres_Message");

            dlg.Value = 1;

            // At least one bay must be checked.
            if (listView1.CheckedIndices.Count < 1)
            {
                dlg.Value = 10;
                dlg.Close();
                MessageBox.Show(Language.m_lang.GetLangText("IDS_Power_DiskSet_NotEnough"), "RAID Builder");
                return true;            
            }

            string raidpath = Application.ExecutablePath;
            string raidfolder = System.IO.Path.GetDirectoryName(raidpath);
            string path = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/hdoff-";

            //Check power path
            string hdpowerOn = null;
            // pathPresent records the bay numbers that are newly powered on, so their marker files
            // can be deleted at the end.
            string[] pathPresent = new string[maxHddCount];
            int pathNum = 0;

            // The disks visible now, found with the true flag, form the base list of bays that
            // stay powered.
            ArrayList list = hddCollection.GetDiskinfomation(true, maxHddCount);
            HardDrive[] hdd = (HardDrive[])list.ToArray(typeof(HardDrive));

            //Check the HDD PowerOn
            int[] checklist = new int[maxHddCount];
            dlg.Value = 3;
            //SCSI reading of the HDD available
            int i;
            // Each visible disk is added as "hddN," with N = bus + 1, for example "hdd1,hdd3,".
            for (i = 0; i < list.Count; i++)
            {
                hdpowerOn = hdpowerOn + "hdd" + (hdd[i].GetSCSIBus() + 1).ToString() + ",";
            }

            //Check the HDD being selected
            int n;
            dlg.Value = 4;

            // A checked bay is added only if its number does not already appear in the list. The
            // test is a plain substring search on the digit, so it stays unambiguous only while
            // bay numbers are single digits, which the 2 to 8 bay limit gives.
            for (n = 0; n < listView1.CheckedItems.Count; n++)
            {
                checklist[n] = listView1.CheckedIndices[n];
                // Example: with "hdd1,hdd3," and row 1 checked, "2" is not found, so "hdd2," is
                // appended and bay 2 is recorded for marker removal.
                if (!(hdpowerOn.Contains((checklist[n] + 1).ToString())))
                {
                    hdpowerOn = hdpowerOn + "hdd" + (checklist[n] + 1).ToString() + ",";
                    //This may be active only Non-RAID power ON
                    pathPresent[pathNum] = (checklist[n] + 1).ToString();
                    pathNum++;
                }
            }
            dlg.Value = 8;
            // If every checked bay is already powered, nothing new is requested and no script is
            // run.
            if (pathNum == 0){
                dlg.Value = 10;
                dlg.Close();
                MessageBox.Show(Language.m_lang.GetLangText("IDM_PowerON_No_Select"), "RAID Builder");
                return true;
            
            }

            // Same shell-execute launch as in HddPowerDown; the argument lists every bay that
            // should end up powered, old and new.
            raidProc.StartInfo.FileName = raidfolder + "/scripts/PowerOn.vbs";
            raidProc.StartInfo.Arguments = hdpowerOn;
            raidProc.StartInfo.CreateNoWindow = true;
            raidProc.Start();

            raidProc.WaitForExit();

            Thread.Sleep(10000);//SCSI Rescan
            dlg.Value = 10;
            dlg.Close();
            MessageBox.Show(Language.m_lang.GetLangText("IDM_Script_Success_On"), "RAID Builder");

            //file delete
            for (i = 0; i < pathNum; i++)
            {
                //power path
                string address = path + pathPresent[i];
                // The markers are removed only after the pause and the success message.
                // File.Delete does not throw when a file is already gone.
                File.Delete(address);
            }
            return true;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            //Check the button can be clicked
            if (button2.Enabled == false)
            {
                //Cannot be clicked
                return;
            }
            // The Enabled test above matters because the button is disabled while the list is
            // built and when system RAID cannot be created.
            Close();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            //Check the button can be clicked
            if (button3.Enabled == false)
            {
                //Cannot be clicked
                return;
            }

            //create listView again
            listView1.Items.Clear();
            // Both items and columns are cleared because ShowDriveInfomation and
            // ShowVolumeInformation add their columns again.
            listView1.Columns.Clear();
            TopMost = false;

            int mode = comboBox1.SelectedIndex;

            switch (mode)
            {
                case 0: //When RAID is selected
                    // ShowDriveInfomation enables button1 at its end regardless of the checks, so
                    // the ItemChecked call after it brings the OK button, picture and text back in
                    // line with the fresh rows.
                    ShowDriveInfomation(false, false);
                    //Not to remove the check-mark of already selected hdd.
                    //Compatibility with the old state is not deleted.
                    listView1_ItemChecked(null, null);
                    break;
                case 1:
                    //When system RAID restore is selected
                    ShowDriveInfomation(false, true);
                    //Not to remove the check-mark of already selected hdd.
                    //Compatibility with the old state is not deleted.
                    listView1_ItemChecked(null, null);
                    break;
                default:
                //When the value is being initializing
                    ShowVolumeInformation();
                    break;
            }

            Activate();
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        private bool CreateScript(raidType type, List<string> target, List<bool> targetIsGPT,
                                  ulong raidSize, string dir_path)
        {
            try
            {
                // Open truncates the shared diskpartScript.vbs, and the using block closes the
                // writer even when a writer throws.
                using (System.IO.TextWriter writer = Open(dir_path))
                {
                    switch (type)
                    {
                        case raidType.mirror:
                            MakeScript_Mirror(writer, target, targetIsGPT, raidSize);
                            break;
                        case raidType.raid5:
                            MakeScript_RAID5(writer, target, raidSize);
                            break;
                        case raidType.span:
                            MakeScript_Span(writer, target, raidSize);
                            break;
                        case raidType.stripe:
                            MakeScript_Stripe(writer, target, raidSize);
                            break;
                        // An unknown type returns false after Open has already left an empty
                        // script file behind.
                        default:
                            return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void MakeScript_Mirror(System.IO.TextWriter writer, List<string> target,
                                       List<bool> targetIsGPT, ulong raidSize)
        {

            // Each member is first normalised and converted to dynamic, which a diskpart mirror
            // needs.
            GetConvertString_Raid1(writer, target, targetIsGPT);

            // Relies on exactly two targets, which CreateRAID enforces for the mirror.
            writer.WriteLine("Select disk " + target[0]);
            // Example with disks "1" and "2" and 479951 MB: "Select disk 1", "create volume simple
            // size =479951", then "add disk 2" mirrors that volume onto disk 2 before the format
            // and the next free letter are applied.
            writer.WriteLine("create volume simple size =" + raidSize);
            writer.WriteLine("add disk " + target[1]);
            writer.WriteLine(GetFormatString());
            writer.WriteLine("assign");
            writer.WriteLine("exit");
        }

        private void MakeScript_RAID5(System.IO.TextWriter writer, List<string> target, ulong raidSize)
        {
            // Builds the member list with a trailing comma, such as "1,2,3,".
            StringBuilder t = new StringBuilder();

            foreach (string num in target)
            {
                t.AppendFormat("{0},", num);
            }
            // Drops the last comma, giving "1,2,3". This needs at least one target, and CreateRAID
            // guarantees three or more.
            t.Length -= 1;

            GetConvertString(writer, target);

            writer.WriteLine("Select disk " + target[0]);
            // Produces, for example, "create volume raid disk=1,2,3 size =479951", where the size
            // is per member in MB.
            writer.WriteLine("create volume raid disk=" + t.ToString() + " size =" + raidSize);
            writer.WriteLine(GetFormatString());
            writer.WriteLine("assign");
            writer.WriteLine("exit");
        }

        private void MakeScript_Span(System.IO.TextWriter writer, List<string> target, ulong raidSize)
        {
            GetConvertString(writer, target);

            // The span begins as a simple volume on the first disk using all of its free space;
            // raidSize is not used.
            writer.WriteLine("Select disk " + target[0]);
            writer.WriteLine("create volume simple disk " + target[0]);
            int i = 0;
            // Every disk after the first extends the volume in list order, so disks 1, 2 and 3
            // give "extend disk=2" and then "extend disk=3".
            foreach (string num in target)
            {
                if (i > 0)
                    writer.WriteLine("extend disk=" + num);
                i++;
            }
            writer.WriteLine(GetFormatString());
            writer.WriteLine("assign");
            writer.WriteLine("exit");
        }

        private void MakeScript_Stripe(System.IO.TextWriter writer, List<string> target, ulong raidSize)
        {
            // Same comma list as RAID5, trimmed the same way after the loop.
            StringBuilder t = new StringBuilder();

            foreach (string num in target)
            {
                t.AppendFormat("{0},", num);
            }
            t.Length -= 1;

            GetConvertString(writer, target);

            writer.WriteLine("Select disk " + target[0]);
            // Produces, for example, "create volume stripe disk=1,2 size =479951".
            writer.WriteLine("create volume stripe disk=" + t.ToString() + " size =" + raidSize);
            writer.WriteLine(GetFormatString());
            writer.WriteLine("assign");
            writer.WriteLine("exit");
        }

        private string GetFormatString()
        {
            // Shared by all four script writers, so every new volume gets a quick NTFS format.
            return "FORMAT FS=NTFS QUICK";	
        }


        /// <summary>
        /// ベーシック→ダイナミック変換スクリプト作成
        /// 
        /// </summary>
        /// <param name="writer">ライター</param>
        /// <param name="target">変換対象ディスク情報</param>
        private void GetConvertString(System.IO.TextWriter writer, List<string> target)
        {

            // Selects and converts each disk in target order, ahead of the volume command the
            // caller writes next.
            foreach (string num in target)
            {
                writer.WriteLine("Select disk {0}", num);
                writer.WriteLine("Convert Dynamic");
            }
        }

        private void GetConvertString_Raid1(System.IO.TextWriter writer, List<string> target,
                                            List<bool> targetIsGPT)
        {
            for (int i = 0; i < target.Count; i++)
            {
                // For each mirror member in order, diskpart first returns the disk to basic and to
                // its existing partition style before converting it to dynamic.
                writer.WriteLine("Select disk {0}", target[i]);
                // Convert basic noerr => Set the MSR view
                writer.WriteLine("Convert basic noerr");
                // The style slot from the tag keeps an MBR disk MBR and a GPT disk GPT; noerr lets
                // diskpart continue when a conversion does not apply.
                if (targetIsGPT[i] == false)
                    writer.WriteLine("Convert mbr noerr");
                else
                    writer.WriteLine("Convert gpt noerr");
                // Dynamic is the last conversion for every disk, after the basic and style steps.
                writer.WriteLine("Convert Dynamic");
            }
        }

        private System.IO.TextWriter Open(string dir_path)
        {
            System.IO.FileStream fileStream = null;
            try
            {
                // Always the same file, scripts/diskpartScript.vbs; FileMode.Create makes it empty
                // or new on each call.
                fileStream = System.IO.File.Open(dir_path +"/" + PATH_SCRIPT, System.IO.FileMode.Create);	
                // The writer owns the stream and uses Shift_JIS; disposing the writer closes the
                // file.
                return new System.IO.StreamWriter(fileStream, Encoding.GetEncoding("shift_jis"));
            }
            catch
            {
                // On failure the stream is closed before the exception is rethrown to the caller's
                // catch, which returns false.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                throw;
            }
        }

        private void listView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Index 0 covers every type; index 1 handles only the mirror, the one type restore
            // allows; any other index changes nothing.
            if (comboBox1.SelectedIndex == 0)
            {

                string textString = "";
                Image imageBox = null;
                bool valid = false;
                // ItemChecked is raised after the check state changes, so this count already
                // includes the row just toggled.
                int targetNum = listView1.CheckedIndices.Count;
                if (radioButton1.Checked == true)
                {
                    // Each branch first sets the type's default picture and text, then replaces
                    // them when the count is valid; valid alone decides whether OK is enabled.
                    imageBox = RAIDBuilder.Properties.Resources.raid_1;
                    textString = Language.m_lang.GetLangText("IDM_RAID1_Text_Err");
                    if (targetNum == 2)
                    {
                        valid = true;
                        imageBox = RAIDBuilder.Properties.Resources.raid_1;
                        textString = Language.m_lang.GetLangText("IDM_RAID1_Text");
                    }
                }
                else if (radioButton2.Checked == true)
                {
                    imageBox = RAIDBuilder.Properties.Resources.raid_5_3;
                    textString = Language.m_lang.GetLangText("IDM_Raid5_Text");
                    // RAID5 is valid with 3 to 8 disks, each count with its own picture; any other
                    // count keeps the 3-disk picture and shows the error text.
                    switch (targetNum)
                    {
                        case 3:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_5_3;
                            break;
                        case 4:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_5_4;
                            break;
                        case 5:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_5_5;
                            break;
                        case 6:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_5_6;
                            break;
                        case 7:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_5_7;
                            break;
                        case 8:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_5_8;
                            break;
                        default:
                            textString = Language.m_lang.GetLangText("IDM_RAID5_Text_Err");
                            break;
                    }
                }
                else if (radioButton3.Checked == true)
                {
                    imageBox = RAIDBuilder.Properties.Resources.span_2disk;
                    textString = Language.m_lang.GetLangText("IDM_SPAN_Text");
                    // Span accepts 2 to 8 disks; outside that range the 2-disk picture stays and
                    // the error text is shown.
                    switch (targetNum)
                    {
                        case 2:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.span_2disk;
                            break;
                        case 3:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.span_3disk;
                            break;
                        case 4:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.span_4disk;
                            break;
                        case 5:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.span_5disk;
                            break;
                        case 6:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.span_6disk;
                            break;
                        case 7:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.span_7disk;
                            break;
                        case 8:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.span_8disk;
                            break;
                        default:
                            textString = Language.m_lang.GetLangText("IDM_SPAN_Text_Err");
                            break;
                    }
                }
                else if (radioButton4.Checked == true)
                {
                    imageBox = RAIDBuilder.Properties.Resources.raid_0_2disk;
                    textString = Language.m_lang.GetLangText("IDM_STRIPE_Text");
                    // Stripe uses the same 2 to 8 rule and picture choice as span.
                    switch (targetNum)
                    {
                        case 2:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_0_2disk;
                            break;
                        case 3:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_0_3disk;
                            break;
                        case 4:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_0_4disk;
                            break;
                        case 5:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_0_5disk;
                            break;
                        case 6:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_0_6disk;
                            break;
                        case 7:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_0_7disk;
                            break;
                        case 8:
                            valid = true;
                            imageBox = RAIDBuilder.Properties.Resources.raid_0_8disk;
                            break;
                        default:
                            textString = Language.m_lang.GetLangText("IDM_STRIPE_Text_Err");
                            break;
                    }
                }

                // imageBox is null only when no type is checked; the old image is then disposed
                // before the picture box is cleared.
                if (imageBox == null && pictureBox1.Image != null)
                    pictureBox1.Image.Dispose();
                pictureBox1.Image = imageBox;

                // button1 follows this result, though CreateRAID repeats the count rules because
                // ShowDriveInfomation can enable the button on its own.
                button1.Enabled = valid;
                textBox1.Text = textString;
            }
            else if (comboBox1.SelectedIndex == 1)
            {

                string textString = "";
                Image imageBox = null;
                bool valid = false;
                int targetNum = listView1.CheckedIndices.Count;
                // In restore mode only the mirror counts; with any other radio checked the picture
                // is cleared and OK is disabled.
                if (radioButton1.Checked == true)
                {
                    imageBox = RAIDBuilder.Properties.Resources.raid_1;
                    textString = Language.m_lang.GetLangText("IDM_RAID1_Text_Err");
                    if (targetNum == 2)
                    {
                        valid = true;
                        imageBox = RAIDBuilder.Properties.Resources.raid_1;
                        textString = Language.m_lang.GetLangText("IDM_RAID1_Text");
                    }
                }
                
                // Same clean-up of the old image as in create mode.
                if (imageBox == null && pictureBox1.Image != null)
                    pictureBox1.Image.Dispose();
                pictureBox1.Image = imageBox;

                button1.Enabled = valid;
                textBox1.Text = textString;
            }

        }



        private bool CheckEnableCreateSystemRAID(bool repairedSystemRAID)
        {
            // check disk status
            int cnt = 0;
            // Counts the rows whose disk carries the system drive letter; two such rows are
            // treated as a system RAID that already exists.
            for (int num = 0; num < listView1.Items.Count; num++)
            {
                ArrayList list = (ArrayList)listView1.Items[num].Tag;
                if (list != null)
                {
                    bool isSystem = (bool)list[LVTAG_DRIVELIST_HASSYSTEMDRIVE];
                    if (isSystem)
                    {
                        cnt++;
                    }
                }
            }

            bool existMBRDisk = false;
            // Any system-drive disk that is MBR blocks system RAID creation.
            for (int num = 0; num < listView1.Items.Count; num++)
            {
                ArrayList list = (ArrayList)listView1.Items[num].Tag;
                if (list != null)
                {
                    bool isSystem = (bool)list[LVTAG_DRIVELIST_HASSYSTEMDRIVE];
                    bool isGPT = (bool)list[LVTAG_DRIVELIST_ISGPTDRIVE];
                    if (isSystem && !isGPT)
                    {
                        existMBRDisk = true;
                    }
                }
            }

            // disable buttons when system RAID already exists
            if (cnt == 2)
            {
                // When a system RAID exists, every button (Cancel included) and the list are
                // disabled.
                button1.Enabled = false;
                button2.Enabled = false;
                button3.Enabled = false;
                listView1.Enabled = false;

                // After a successful repair the caller passes true, so this state is reached
                // without the dialog.
                if (repairedSystemRAID == false)
                    ShowInformationDiag(Language.m_lang.GetLangText("IDM_Error_ExistSystemRAID"));
                return false;
            }

            // MBR 非対応エラー
            if (existMBRDisk)
            {
                // Same lock-down for an MBR system disk, always with its dialog.
                button1.Enabled = false;
                button2.Enabled = false;
                button3.Enabled = false;
                listView1.Enabled = false;

                ShowInformationDiag(Language.m_lang.GetLangText("IDM_Error_SystemDrvIsMBR"));
                return false;
            }

            // check drive letter
            string[] nullDriveLetters = GetNullDriveLetter();
            // Two free letters are needed, one for each EFI work volume.
            if (nullDriveLetters.Length < 2)
            {
                button1.Enabled = false;
                button2.Enabled = false;
                button3.Enabled = false;
                listView1.Enabled = false;

                ShowInformationDiag(Language.m_lang.GetLangText("IDM_Error_AvailableLetterNotFound"));
                return false;
            }

            // Logs every free letter, each followed by ", ".
            System.String nullLetter = "available letter = ";
            foreach (string letter in nullDriveLetters)
            {
                nullLetter += letter + ", ";
            }
            APPLOG(nullLetter);
            APPLOG("System drive EFI letter = " + nullDriveLetters[nullDriveLetters.Length - 1]);
            APPLOG("Mirror drive EFI letter = " + nullDriveLetters[nullDriveLetters.Length - 2]);
            // Takes the highest free letter for the system EFI volume and the next highest for the
            // mirror, without ":\\". With Y and Z free, letterSystem becomes "Z" and letterMirror
            // "Y".
            letterSystem = nullDriveLetters[nullDriveLetters.Length - 1];
            letterSystem = letterSystem.Replace(":\\", "");
            letterMirror = nullDriveLetters[nullDriveLetters.Length - 2];
            letterMirror = letterMirror.Replace(":\\", "");

            return true;
        }


        private bool RepairSystemRAID()
        {
            // The steps that follow are: give the system EFI partition a letter, import and read
            // the BCD, detect a missing mirror member, break it when present, cull old BCD
            // entries, build the mirror, copy the boot manager entry, point it at the new EFI
            // partition, copy the EFI files and wait for the volume to settle.
            APPLOG("************************************");
            APPLOG("***** ENTER RepairSystemRAID() *****");
            APPLOG("************************************");
            // システム修復ボタンクリック時の処理

            // check disk count
            if (listView1.CheckedItems.Count != 2)
            {
                // Restore always works on exactly one system disk and one disk to become its
                // mirror.
                ShowInformationDiag(Language.m_lang.GetLangText("IDS_RAID_HDD_COUNT_2"));
                return true;
            }

            // set file path
            string raidpath = System.Windows.Forms.Application.ExecutablePath;
            string raidfolder = System.IO.Path.GetDirectoryName(raidpath);
            string script = raidfolder + "/scripts/RaidCreate.vbs";
            string dir_path = raidfolder + "/scripts";
            // Same file that Open writes, spelled out here so each script's contents can be logged
            // after it is written.
            string path_diskpartscript = dir_path + "/diskpartScript.vbs";

            // initialize vaiant
            List<string> target = new List<string>();
            List<int> targetSCSIBus = new List<int>();
            List<bool> targetIsSystem = new List<bool>();
            List<bool> targetIsGPT = new List<bool>();
            List<ulong> targetSize = new List<ulong>();
            List<ulong> targetSectorSize = new List<ulong>();

            // Gathers the tag slots into parallel lists; the same position refers to the same disk
            // in every list.
            foreach (int num in listView1.CheckedIndices)
            {
                ArrayList list = (ArrayList)listView1.Items[num].Tag;
                if (list == null)
                {
                    ShowInformationDiag(Language.m_lang.GetLangText("IDS_RAID_HDD_OFF"));
                    return true;
                }
                target.Add(((ArrayList)listView1.Items[num].Tag)[LVTAG_DRIVELIST_INDEXNO].ToString());
                targetSCSIBus.Add((int)((ArrayList)listView1.Items[num].Tag)[LVTAG_DRIVELIST_SCSIBUSNO]);
                targetIsSystem.Add((bool)((ArrayList)listView1.Items[num].Tag)[LVTAG_DRIVELIST_HASSYSTEMDRIVE]);
                targetIsGPT.Add((bool)((ArrayList)listView1.Items[num].Tag)[LVTAG_DRIVELIST_ISGPTDRIVE]);
                targetSize.Add((ulong)((ArrayList)listView1.Items[num].Tag)[LVTAG_DRIVELIST_DISKSIZE]);
                targetSectorSize.Add((ulong)((ArrayList)listView1.Items[num].Tag)[LVTAG_DRIVELIST_SECTORSIZE]);
            }

            //swap 1st disk & 2nd disk if 1st disk is mirror 
            if (targetIsSystem[0] == false)
            {
                // Puts the system disk at position 0 and the disk to become the mirror at position
                // 1; every later script relies on this. The swap happens whenever the first is not
                // the system disk, and the check below rejects the case where neither is.
                APPLOG("swap target drive");
                String str;
                str = target[0]; target[0] = target[1]; target[1] = str;
                int i;
                i = targetSCSIBus[0]; targetSCSIBus[0] = targetSCSIBus[1]; targetSCSIBus[1] = i;
                bool b;
                b = targetIsSystem[0]; targetIsSystem[0] = targetIsSystem[1]; targetIsSystem[1] = b;
                b = targetIsGPT[0]; targetIsGPT[0] = targetIsGPT[1]; targetIsGPT[1] = b;
                ulong ul;
                ul = targetSize[0]; targetSize[0] = targetSize[1]; targetSize[1] = ul;
                ul = targetSectorSize[0]; targetSectorSize[0] = targetSectorSize[1]; targetSectorSize[1] = ul;
            }

            APPLOG("system = scsi-bus:" + targetSCSIBus[0] + "(diskpart-index:" + target[0] + ")");
            APPLOG("mirror = scsi-bus:" + targetSCSIBus[1] + "(diskpart-index:" + target[1] + ")");

            // isRepairePrimary
            bool isRepairePrimary = false;
            // When the new mirror is on bus 0, the first bay is being rebuilt while the system
            // runs from the other disk. That flips every later BCD lookup between the plain
            // descriptions and the Clone or secondary-plex ones.
            if (targetSCSIBus[1] == 0)
                isRepairePrimary = true;
            APPLOG("isRepairePrimary = " + isRepairePrimary);
            bool isInvalidSectorSize = false;
            // Both disks must share a sector size; this is checked before any disk is touched.
            ulong tmpSectorSize = targetSectorSize[0];
            foreach (ulong t in targetSectorSize)
            {
                if (tmpSectorSize != t)
                {
                    isInvalidSectorSize = true;
                    break;
                }
            }
            if (isInvalidSectorSize == true)
            {
                ShowInformationDiag(Language.m_lang.GetLangText("IDM_InvalidSectorSize_Err"));
                return true;
            }

            bool existSystemDriveNotSeleted = false;
            // One of the two must carry the system drive.
            if (targetIsSystem[0] == false && targetIsSystem[1] == false)
            {
                existSystemDriveNotSeleted = true;
            }
            if (existSystemDriveNotSeleted)
            {
                ShowInformationDiag(Language.m_lang.GetLangText("IDS_RAID1_SystemDrv_NotSelect"));
                return true;
            }


            bool errXX = false;
            // Only buses 0 and 1 are accepted, so the system mirror always pairs the first two
            // bays; a disk on bus 2 is rejected.
            if (targetSCSIBus[0] > 1 || targetSCSIBus[1] > 1)
                errXX = true;

            if (errXX)
            {
                ShowInformationDiag(Language.m_lang.GetLangText("IDM_Error_InvalidDriveSpecified"));
                return true;
            }

            // confirm
            String msg = Language.m_lang.GetLangText("IDS_ConfirmCreateSystemRAID");
            // The language text holds a literal backslash-n, turned here into a real line break.
            msg = msg.Replace("\\n", "\n");
            int repairedSCSIBus = targetSCSIBus[1] + 1;
            // %1 becomes the bay number of the disk to be rebuilt, bus + 1, so bus 0 shows as 1.
            msg = msg.Replace("%1", repairedSCSIBus.ToString());
            System.Windows.Forms.DialogResult dlgRet = System.Windows.Forms.MessageBox.Show(
                msg,
                "RAID Builder", System.Windows.Forms.MessageBoxButtons.OKCancel);

            // Anything but OK stops here, before any disk or BCD change.
            if (dlgRet != DialogResult.OK)
            {
                APPLOG("exit50");
                return true;
            }

            // progress dialog
            ProgressDialog dlg = new ProgressDialog();
            dlg.Title = "RAID Builder";
            dlg.Style = ProgressBarStyle.Marquee;
            dlg.IsStopwatch = true;
            dlg.Show();
            dlg.Message = Language.m_lang.GetLangText("IDM_RepairSystem_Message");

            // 処理開始
            APPLOG("Start MirrorRepair");

            // create script (AssignEfiVolume)
            if (CreateScript_AssignEfiVolume(target, dir_path) == false)
            {
                dlg.Close();
                ShowInformationDiag(Language.m_lang.GetLangText("IDS_ERR_CREATE_SCRIPT"));
                return true;
            }
            APPLOGFromFile(path_diskpartscript);

            // script execute
            APPLOG("run AssignEfiVolume");
            string result;
            // Gives the system disk's first partition the work letter letterSystem, so its
            // EFI\Microsoft\Boot\BCD can be imported and copied later. Only the exit code is
            // checked.
            result = CallRaidProc(script, dir_path);
            APPLOG("result = " + result);
            if (result.Equals("0") == false)
            {
                dlg.Close();
                ShowErrorDiag_SystemRAID(result, true);
                return true;
            }

            // create script (ImportBCD)
            string path_ImportBCD = raidfolder + "/scripts/_ImportBCD.bat";
            // The batch file imports the BCD from the system EFI partition and then echoes
            // ERRORLEVEL as its last line.
            if (CreateBatfile_ImportBCD(path_ImportBCD) == false)
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0201", true);
                return true;
            }
            APPLOGFromFile(path_ImportBCD);

            // script execute (ImportBCD)
            APPLOG("run ImportBCD");
            string strImportBCD;
            // An empty string means stderr passed NotError and the last stdout line was "0";
            // anything else is a failure with code 0202.
            strImportBCD = RunAndGetErrorWithErrorLevel(path_ImportBCD);
            APPLOG("result = " + strImportBCD);
            if (strImportBCD != "")
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0202", true);
                return true;
            }

            // create script (bcdedit)
            string bcdlog = "";
            // The enumeration with /v prints identifiers in GUID form; its full output becomes
            // bcdlog, the source of every GUID lookup before the mirror is built.
            string path_bcdedit = raidfolder + "/scripts/_GetBcdEnum.bat";
            if (CreateBatfile_GetBcdEnum(path_bcdedit) == false)
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0301", true);
                return true;
            }
            APPLOGFromFile(path_bcdedit);

            // script execute (bcdedit)
            APPLOG("run GetBcdEnum");
            string strBCD;
            // RunAndGetOutput returns an empty string when stderr reports an error, so an empty
            // result is treated as failure.
            strBCD = RunAndGetOutput(path_bcdedit);
            APPLOG("result = " + strBCD);
            if (strBCD == "")
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0302", true);
                return true;
            }
            bcdlog = strBCD;

            // Check mirror disk exist
            bool isExistM0Disk = false;
            String strMxDisk = "";
            // "detail volume" on the system volume lists its member disks; its output is needed,
            // which is why it runs through a batch file rather than through CallRaidProc.
            if (CreateScript_CheckMirror(target, dir_path, systemDrive) == false)
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowInformationDiag(Language.m_lang.GetLangText("IDS_ERR_CREATE_SCRIPT"));
                return true;
            }
            APPLOGFromFile(path_diskpartscript);

            // create script (ExecDiskpartScript)
            string path_batch = raidfolder + "/scripts/_ExecDiskpartScript.bat";
            // The batch file calls diskpart /s directly so its stdout can be captured.
            if (CreateBatfile_ExecDiskpartScript(path_batch, path_diskpartscript) == false)
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowInformationDiag(Language.m_lang.GetLangText("IDS_ERR_CREATE_SCRIPT"));
                return true;
            }
            APPLOGFromFile(path_batch);

            // script execute (ExecDiskpartScript)
            APPLOG("run ExecDiskpartScript");
            // result2 holds diskpart's text for the system volume, which is searched just below.
            string result2 = RunAndGetOutput(path_batch);
            APPLOG("result = " + result2);
            if (result2 == "")
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowInformationDiag(Language.m_lang.GetLangText("IDS_ERR_CREATE_SCRIPT"));
                return true;
            }

            // Check mirror disk exist
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(result2, @" M\d+ ");
            if (m.Success)
            {
                isExistM0Disk = true;
                strMxDisk = m.Value;
                strMxDisk = strMxDisk.Trim();
            }
            APPLOG("strMxDisk = " + strMxDisk);
            APPLOG("isExistM0Disk = " + isExistM0Disk);

            // check BCD status
            if (isExistM0Disk == false && isRepairePrimary)
            {
                // With no such member and the first bay being rebuilt, the BCD must already hold
                // both the Clone boot manager and the secondary-plex OS entry; if either is
                // missing, the run stops with the unsupported message.
                List<string> lstWinBootMgrClone = new List<string>();
                List<string> lstWinSrv2012SecPlexClone = new List<string>();
                APPLOG("lstWinBootMgr(Clone)");
                lstWinBootMgrClone = ExtractGuids(bcdlog, keyWindowsBootManagerClone);
                APPLOG("lstWinBootMgrClone.Count = " + lstWinBootMgrClone.Count);
                foreach (string sss in lstWinBootMgrClone)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinSrv2012(SecPlex)");
                lstWinSrv2012SecPlexClone = ExtractGuids(bcdlog, keyWindowsServer2012SecPlex);
                APPLOG("lstWinSrv2012SecPlex.Count = " + lstWinSrv2012SecPlexClone.Count);
                foreach (string sss in lstWinSrv2012SecPlexClone)
                {
                    APPLOG(sss);
                }
                // Either list being empty is enough to stop the run.
                if (lstWinBootMgrClone.Count == 0 || lstWinSrv2012SecPlexClone.Count == 0)
                {
                    APPLOG("mirror create(disk0) case");
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowInformationDiag(Language.m_lang.GetLangText("IDM_Error_UnsupportMakeMirrorToDisk0"));
                    return true;
                }
                else
                {
                    APPLOG("mirror repaire(disk0) case");
                }
            }
            else
            {
                APPLOG("other case");
            }

            // Breaks the mirror so that the member found above is dropped from the system volume
            // and deleted.
            if (isExistM0Disk)
            {
                // create script (BreakMirror)
                if (CreateScript_BreakMirror(target, targetIsGPT, dir_path, systemDrive, strMxDisk) == false)
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowInformationDiag(Language.m_lang.GetLangText("IDS_ERR_CREATE_SCRIPT"));
                    return true;
                }
                APPLOGFromFile(path_diskpartscript);

                // script execute (BreakMirror)
                APPLOG("run BreakMirror");
                // Run through RaidCreate.vbs like the other diskpart scripts; a non-zero exit code
                // stops the run.
                result = CallRaidProc(script, dir_path);
                APPLOG("result = " + result);
                if (result.Equals("0") == false)
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID(result, isExistM0Disk);
                    return true;
                }

            }

            // check result for Create SystemRAID
            List<string> lstWinBootMgr = new List<string>();
            // These lists come from the first enumeration and name the old entries to be culled:
            // the plain ones when the first bay is rebuilt, otherwise the Clone and secondary-plex
            // ones.
            List<string> lstWinSrv2012 = new List<string>();
            List<string> lstWinResume = new List<string>();
            List<string> lstWinRecovery = new List<string>();
            // isRepairePrimary decides which side's descriptions are treated as the old side to
            // remove.
            if (isRepairePrimary)
            {
                APPLOG("lstWinBootMgr");
                lstWinBootMgr = ExtractGuids(bcdlog, keyWindowsBootManager);
                APPLOG("lstWinBootMgr.Count = " + lstWinBootMgr.Count);
                foreach (string sss in lstWinBootMgr)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinSrv2012");
                lstWinSrv2012 = ExtractGuids(bcdlog, keyWindowsServer2012);
                APPLOG("lstWinSrv2012.Count = " + lstWinSrv2012.Count);
                foreach (string sss in lstWinSrv2012)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinResume");
                lstWinResume = ExtractGuids(bcdlog, keyWindowsResumeApp);
                APPLOG("lstWinResume.Count = " + lstWinResume.Count);
                foreach (string sss in lstWinResume)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinRecovery");
                lstWinRecovery = ExtractGuids(bcdlog, keyWindowsRecovery);
                APPLOG("lstWinRecovery.Count = " + lstWinRecovery.Count);
                foreach (string sss in lstWinRecovery)
                {
                    APPLOG(sss);
                }
            }
            else
            {
                APPLOG("lstWinBootMgr(Clone)");
                lstWinBootMgr = ExtractGuids(bcdlog, keyWindowsBootManagerClone);
                APPLOG("lstWinBootMgr.Count = " + lstWinBootMgr.Count);
                foreach (string sss in lstWinBootMgr)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinSrv2012(SecPlex)");
                lstWinSrv2012 = ExtractGuids(bcdlog, keyWindowsServer2012SecPlex);
                APPLOG("lstWinSrv2012.Count = " + lstWinSrv2012.Count);
                foreach (string sss in lstWinSrv2012)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinResume(SecPlex)");
                lstWinResume = ExtractGuids(bcdlog, keyWindowsResumeAppSecPlex);
                APPLOG("lstWinResume.Count = " + lstWinResume.Count);
                foreach (string sss in lstWinResume)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinRecovery(SecPlex)");
                lstWinRecovery= ExtractGuids(bcdlog, keyWindowsRecoverySecPlex);
                APPLOG("lstWinRecovery.Count = " + lstWinRecovery.Count);
                foreach (string sss in lstWinRecovery)
                {
                    APPLOG(sss);
                }
            }

            // create script (CullBCD)
            string path_CullBCD = raidfolder + "/scripts/_CullBCD.bat";
            // The cull batch deletes every GUID found above; empty lists add no commands.
            if (CreateBatfile_CullBCD(path_CullBCD, lstWinBootMgr, lstWinSrv2012, lstWinResume, lstWinRecovery) == false)
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0501", isExistM0Disk);
                return true;
            }
            APPLOGFromFile(path_CullBCD);

            // script execute (CullBCD)
            APPLOG("run CullBCD");
            string strCullBCD;
            // Same success rule as ImportBCD: clean stderr and a final echoed "0".
            strCullBCD = RunAndGetErrorWithErrorLevel(path_CullBCD);
            APPLOG("result = " + strCullBCD);
            if (strCullBCD != "")
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0503", isExistM0Disk);
                return true;
            }

            // remove workletter
            RemoveWorkLetters(dir_path, script, path_diskpartscript);

            // create script (CreateSystemRAID)
            if (CreateScript_CreateSystemRAID(target, targetIsGPT, dir_path, systemDrive) == false)
            {
                // No RemoveWorkLetters call here because the work letters were just removed, so
                // both letters are free for the CreateSystemRAID script, which assigns them again.
                dlg.Close();
                ShowInformationDiag(Language.m_lang.GetLangText("IDS_ERR_CREATE_SCRIPT"));
                return true;
            }
            // The script wipes the new mirror disk, makes it GPT with a 100 MB EFI and a 128 MB
            // MSR partition, converts both disks to dynamic, formats the mirror's EFI partition
            // FAT32 under letterMirror, gives the system EFI partition letterSystem again and adds
            // the mirror disk to the system volume.
            APPLOGFromFile(path_diskpartscript);

            // script execute (CreateSystemRAID)
            APPLOG("run CreateSystemRAID");
            // From here on the error dialog uses the restore or create wording according to
            // whether a member was found missing.
            result = CallRaidProc(script, dir_path);
            APPLOG("result = " + result);
            if (result.Equals("0") == false)
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID(result, isExistM0Disk);
                return true;
            }

            // read BCD
            Thread.Sleep(5000);

            // Re-reads the BCD after a five-second pause, because building the mirror changes its
            // entries; the same batch file is rewritten.
            string path_bcdedit2 = raidfolder + "/scripts/_GetBcdEnum.bat";
            if (CreateBatfile_GetBcdEnum(path_bcdedit2) == false)
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0701", isExistM0Disk);
                return true;
            }
            APPLOGFromFile(path_bcdedit2);

            // script execute (bcdedit)
            APPLOG("run GetBcdEnum");
            string strBCD2;
            strBCD2 = RunAndGetOutput(path_bcdedit2);
            APPLOG("result = " + strBCD2);
            if (strBCD2 == "")
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0702", isExistM0Disk);
                return true;
            }
            bcdlog = strBCD2;

            string guidBootMgrCopied = "";
            List<string> lstWinBootMgr2 = new List<string>();
            // Looks up the boot manager entry for the other side: the Clone one when the first bay
            // is rebuilt, otherwise the plain one. Only the first match is used.
            if (isRepairePrimary)
            {
                APPLOG("lstWinBootMgr(Clone)");
                lstWinBootMgr2 = ExtractGuids(bcdlog, keyWindowsBootManagerClone);
                APPLOG("lstWinBootMgr.Count = " + lstWinBootMgr2.Count);
                foreach (string sss in lstWinBootMgr2)
                {
                    APPLOG(sss);
                }
            }
            else
            {
                APPLOG("lstWinBootMgr");
                lstWinBootMgr2 = ExtractGuids(bcdlog, keyWindowsBootManager);
                APPLOG("lstWinBootMgr.Count = " + lstWinBootMgr2.Count);
                foreach (string sss in lstWinBootMgr2)
                {
                    APPLOG(sss);
                }
            }

            // Without that entry there is nothing to copy for the new mirror.
            if (lstWinBootMgr2.Count == 0)
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0801", isExistM0Disk);
                return true;
            }

            string path_bcdedit3 = raidfolder + "/scripts/_GetGuid.bat";
            // The copy gets the opposite side's description, and bcdedit's reply holds the new
            // entry's GUID in braces.
            if (CreateBatfile_GetGuid(path_bcdedit3, isRepairePrimary, lstWinBootMgr2[0]) == false)
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0802", isExistM0Disk);
                return true;
            }
            APPLOGFromFile(path_bcdedit3);

            // script execute (bcdedit)
            APPLOG("run GetGuid");
            string strBCD3;
            strBCD3 = RunAndGetOutput(path_bcdedit3);
            APPLOG("result = " + strBCD3);
            if (strBCD3 == "")
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0803", isExistM0Disk);
                return true;
            }
            // Takes the text between the first "{" and the first "}" of the reply; an empty result
            // means no GUID was found.
            guidBootMgrCopied = GetGuidByCommandLog(strBCD3);
            // On a missing GUID, the firmware boot order is set to the source entry alone and the
            // unchanged _GetGuid.bat is run once more; a second empty result stops the run with
            // 0804.
            if (guidBootMgrCopied == "")
            {
                List<string> lstFwBootMgr = new List<string>();
                lstFwBootMgr.Add(lstWinBootMgr2[0]);
                // dir_path is the same scripts folder as raidfolder + "/scripts", so this file
                // sits beside the others.
                string path_SetGuidFBM = dir_path + "/_SetGuidFBM.bat";
                if (CreateBatfile_RepairFwBootMgr(path_SetGuidFBM, lstFwBootMgr) == false)
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID("0805", isExistM0Disk);
                    return true;
                }
                APPLOGFromFile(path_SetGuidFBM);

                // script execute (bcdedit)
                APPLOG("run Repair F/W Boot Manager");
                // Output is needed here only to tell success (any text) from failure (empty).
                strBCD3 = RunAndGetOutput(path_SetGuidFBM);
                APPLOG("result = " + strBCD3);
                if (strBCD3 == "")
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID("0806", isExistM0Disk);
                    return true;
                }

                APPLOGFromFile(path_bcdedit3);

                // script execute (bcdedit)
                APPLOG("retry GetGuid");
                // The retry reruns the same copy command and parses its reply the same way.
                strBCD3 = RunAndGetOutput(path_bcdedit3);
                APPLOG("result = " + strBCD3);
                if (strBCD3 == "")
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID("0807", isExistM0Disk);
                    return true;
                }
                guidBootMgrCopied = GetGuidByCommandLog(strBCD3);
                if (guidBootMgrCopied == "")
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID("0804", isExistM0Disk);
                    return true;
                }
                
            }

            // These lookups read bcdlog from the second enumeration, taken before the copy, so the
            // copied boot manager's GUID is known only through guidBootMgrCopied.
            List<string> lstWinBootMgr3 = new List<string>();
            List<string> lstWinSrv2012_2 = new List<string>();
            List<string> lstWinSrv2012SecPlex = new List<string>();
            List<string> lstWinResumeSecPlex = new List<string>();
            List<string> lstWinRecoverySecPlex = new List<string>();
            // Rebuilding the first bay looks up the Clone and secondary-plex names plus the
            // doubled-suffix entries that the mirror step produces; otherwise the plain names and
            // the single-suffix entries are used.
            if (isRepairePrimary)
            {
                APPLOG("lstWinBootMgr(Clone)");
                lstWinBootMgr3 = ExtractGuids(bcdlog, keyWindowsBootManagerClone);
                APPLOG("lstWinBootMgr.Count = " + lstWinBootMgr3.Count);
                foreach (string sss in lstWinBootMgr3)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinSrv2012(SecPlex)");
                lstWinSrv2012_2 = ExtractGuids(bcdlog, keyWindowsServer2012SecPlex);
                APPLOG("lstWinSrv2012.Count = " + lstWinSrv2012_2.Count);
                foreach (string sss in lstWinSrv2012_2)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinSrv2012SecPlex(SecPlex-SecPlex)");
                lstWinSrv2012SecPlex = ExtractGuids(bcdlog, keyWindowsServer2012SecPlex_dup);
                APPLOG("lstWinSrv2012SecPlex.Count = " + lstWinSrv2012SecPlex.Count);
                foreach (string sss in lstWinSrv2012SecPlex)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinResumeSecPlex(SecPlex-SecPlex)");
                lstWinResumeSecPlex = ExtractGuids(bcdlog, keyWindowsResumeAppSecPlex_dup);
                APPLOG("lstWinResumeSecPlex.Count = " + lstWinResumeSecPlex.Count);
                foreach (string sss in lstWinResumeSecPlex)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinRecoverySecPlex(SecPlex-SecPlex)");
                lstWinRecoverySecPlex= ExtractGuids(bcdlog, keyWindowsRecoverySecPlex_dup);
                APPLOG("lstWinRecoverySecPlex.Count = " + lstWinRecoverySecPlex.Count);
                foreach (string sss in lstWinRecoverySecPlex)
                {
                    APPLOG(sss);
                }
            }
            else
            {
                APPLOG("lstWinBootMgr");
                lstWinBootMgr3 = ExtractGuids(bcdlog, keyWindowsBootManager);
                APPLOG("lstWinBootMgr.Count = " + lstWinBootMgr3.Count);
                foreach (string sss in lstWinBootMgr3)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinSrv2012");
                lstWinSrv2012_2 = ExtractGuids(bcdlog, keyWindowsServer2012);
                APPLOG("lstWinSrv2012.Count = " + lstWinSrv2012_2.Count);
                foreach (string sss in lstWinSrv2012_2)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinSrv2012(SecPlex)");
                lstWinSrv2012SecPlex = ExtractGuids(bcdlog, keyWindowsServer2012SecPlex);
                APPLOG("lstWinSrv2012SecPlex.Count = " + lstWinSrv2012SecPlex.Count);
                foreach (string sss in lstWinSrv2012SecPlex)
                {
                    APPLOG(sss);
                }
                APPLOG("lstWinResumeSecPlex(SecPlex)");
                lstWinResumeSecPlex = ExtractGuids(bcdlog, keyWindowsResumeAppSecPlex);
                APPLOG("lstWinResumeSecPlex.Count = " + lstWinResumeSecPlex.Count);
                foreach (string sss in lstWinResumeSecPlex)
                {
                    APPLOG(sss);
                }
                // In this case the recovery entry is never looked up; the placeholder keeps index
                // 0 valid and makes SetGuid skip the recovery command.
                lstWinRecoverySecPlex.Add(BCDENTRY_DUMMY);
            }

            // Each required list must be non-empty before its first GUID is used; each missing one
            // stops the run with its own code.
            if (isRepairePrimary)
            {
                if (lstWinBootMgr3.Count == 0)
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID("0901", isExistM0Disk);
                    return true;
                }
                if (lstWinSrv2012_2.Count == 0)
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID("0902", isExistM0Disk);
                    return true;
                }
                if (lstWinSrv2012SecPlex.Count == 0)
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID("0903", isExistM0Disk);
                    return true;
                }
                if (lstWinResumeSecPlex.Count == 0)
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID("0904", isExistM0Disk);
                    return true;
                }
                // 20130129dupli : RECOVERY must cope
                if (lstWinRecoverySecPlex.Count == 0)
                {
                    APPLOG(keyWindowsRecoverySecPlex_dup + " is not found, cancel bcdedit");
                    // The doubled recovery entry is the only optional one here; the placeholder
                    // replaces it so SetGuid leaves it out.
                    lstWinRecoverySecPlex.Add(BCDENTRY_DUMMY);
                }
            }
            else
            {
                // Same checks for the other side, with codes 0906 to 0909.
                if (lstWinBootMgr3.Count == 0)
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID("0906", isExistM0Disk);
                    return true;
                }
                if (lstWinSrv2012_2.Count == 0)
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID("0907", isExistM0Disk);
                    return true;
                }
                if (lstWinSrv2012SecPlex.Count == 0)
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID("0908", isExistM0Disk);
                    return true;
                }
                if (lstWinResumeSecPlex.Count == 0)
                {
                    RemoveWorkLetters(dir_path, script, path_diskpartscript);
                    dlg.Close();
                    ShowErrorDiag_SystemRAID("0909", isExistM0Disk);
                    return true;
                }                
            }

            // create script (SetGuid)
            string path_SetGuid = raidfolder + "/scripts/_SetGuid.bat";
            // Only the first GUID of each list is passed; extra matches with the same description
            // are ignored.
            if (CreateBatfile_SetGuid(path_SetGuid, isRepairePrimary, guidBootMgrCopied,
                lstWinBootMgr3[0],
                lstWinSrv2012_2[0],
                lstWinSrv2012SecPlex[0],
                lstWinResumeSecPlex[0],
                lstWinRecoverySecPlex[0]) == false)
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0910", isExistM0Disk);
                return true;
            }
            APPLOGFromFile(path_SetGuid);

            // script execute (SetGuid)
            APPLOG("run SetGuid");
            string strSetGuid;
            // Same success rule as ImportBCD and CullBCD.
            strSetGuid = RunAndGetErrorWithErrorLevel(path_SetGuid);
            APPLOG("result = " + strSetGuid);
            if (strSetGuid != "")
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("0911", isExistM0Disk);
                return true;
            }

            // create script (CopyEfi)
            string path_CopyEfi = raidfolder + "/scripts/_CopyEfi.bat";
            // Copies the system EFI partition onto the mirror's, including an exported copy of the
            // current BCD.
            if (CreateBatfile_CopyEfi(path_CopyEfi) == false)
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("1001", isExistM0Disk);
                return true;
            }
            APPLOGFromFile(path_CopyEfi);

            // script execute (CopyEfi)
            APPLOG("run CopyEfi");
            string strCopyEfi;
            // Judged by stderr alone: any error text is a failure, since this batch echoes no
            // ERRORLEVEL.
            strCopyEfi = RunAndGetError(path_CopyEfi);
            APPLOG("result = " + strCopyEfi);
            if (strCopyEfi != "")
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("1002", isExistM0Disk);
                return true;
            }


            // create script (bcdedit)
            string path_bcdedit4 = raidfolder + "/scripts/_GetBcdEnum.bat";
            // A final enumeration checks that bcdedit can still read the store; its output is only
            // logged and checked for being non-empty.
            if (CreateBatfile_GetBcdEnum(path_bcdedit4) == false)
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("1101", isExistM0Disk);
                return true;
            }
            APPLOGFromFile(path_bcdedit4);

            // script execute (bcdedit)
            APPLOG("run GetBcdEnum");
            string strBCD4;
            strBCD4 = RunAndGetOutput(path_bcdedit4);
            APPLOG("result = " + strBCD4);
            if (strBCD4 == "")
            {
                RemoveWorkLetters(dir_path, script, path_diskpartscript);
                dlg.Close();
                ShowErrorDiag_SystemRAID("1102", isExistM0Disk);
                return true;
            }

            // remove workletter
            RemoveWorkLetters(dir_path, script, path_diskpartscript);

            // complete
            try
            {
                // Polls the volume states until a boot volume reports any status other than
                // rebuilding, sleeping 10 seconds between reads; it keeps repeating as long as
                // GetVdsStatus succeeds.
                bool volumeIsGood = false;
                while (true)
                {
                    VOLUME_STATUS[] volumeStatus = new VOLUME_STATUS[VOLUME_MAX];
                    UInt32 volumeCnt = VOLUME_MAX;
                    UInt32 errorDisk = 0;
                    // Each pass starts with a fresh array and volumeCnt reset to the full capacity
                    // of 32.
                    if (GetVdsStatus(volumeStatus, ref volumeCnt, ref errorDisk))
                    {
                        for (int i = 0; i < volumeCnt; i++)
                        {
                            // The first boot volume that is not rebuilding ends the wait, whether
                            // its status is normal or degraded.
                            if (volumeStatus[i].nIsBootVolume == 1
                                && volumeStatus[i].nStatus != (UInt32)SoftRaidStatus.SRS_REBUILDING)
                            {
                                volumeIsGood = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // エラー検出ロジック
                        ShowErrorDiag_SystemRAID("1201", isExistM0Disk);
                        // A failed status read stops the run with code 1201.
                        return true;
                    }
                    if (volumeIsGood)
                        break;
                    // Waits ten seconds before reading the states again.
                    Thread.Sleep(10 * 1000);
                }
            }
            catch
            {
                // エラー検出ロジック
                ShowErrorDiag_SystemRAID("1202", isExistM0Disk);
                // An exception from the native call, such as a missing VdsUtil.dll, is reported as
                // 1202.
                return true;
            }

            APPLOG("completed");
            dlg.Close();
            DialogResult ret;
            // The restore wording is used when a missing member was found and broken; otherwise
            // the create wording.
            if (isExistM0Disk)
            {
                ret = ShowInformationDiag(Language.m_lang.GetLangText("IDM_Script_Success_Restore"), System.Windows.Forms.MessageBoxButtons.YesNo);
            }
            else
            {
                ret = ShowInformationDiag(Language.m_lang.GetLangText("IDM_Script_Success_Create"), System.Windows.Forms.MessageBoxButtons.YesNo);
            }
            // Yes closes the form and starts the reboot helper; No leaves the rebuilt mirror in
            // place without rebooting.
            if (ret == DialogResult.Yes)
            {
                // Close is called before the reboot helper starts.
                this.Close();
                CallShutdownExe();
            }
            return true;
        }

        private void RemoveWorkLetters(string folder_path, string script_path, string diskpartscript_path)
        {
            // create script (RemoveWorkVolume)
            if (CreateScript_RemoveWorkVolume(folder_path))
            {
                // The removal script is written to the shared diskpart script file and logged
                // before it runs. If writing fails, the removal step is skipped without any
                // message.
                APPLOGFromFile(diskpartscript_path);
                // script execute (RemoveLetter)
                APPLOG("run RemoveLetter");
                // The exit code is only logged, so this clean-up can run on every failure path
                // without raising new errors.
                string result = CallRaidProc(script_path, folder_path);
                APPLOG("result = " + result);
            }
        }

        #region ダイアログ表示メソッド
        private void ShowInformationDiag(string msg)
        {
            APPLOG("ShowInformationDiag(msg=" + msg + ")");
            string msgstr = msg;
            // Language texts store line breaks as a literal backslash-n, which becomes a real line
            // break here.
            msgstr = msgstr.Replace("\\n", "\n");
            MessageBox.Show(this, msgstr, "RAID Builder");
        }

        private DialogResult ShowInformationDiag(string msg, System.Windows.Forms.MessageBoxButtons buttons)
        {
            APPLOG("ShowInformationDiag(msg=" + msg + ")");
            string msgstr = msg;
            msgstr = msgstr.Replace("\\n", "\n");
            // Owned by the form, and returns the button the operator pressed.
            return MessageBox.Show(this, msgstr, "RAID Builder", buttons);
        }
        #endregion

        private void ShowErrorDiag_SystemRAID(string errCode, bool isRepair)
        {
            if (!errCode.Equals("0"))
            {
                // errCode is either an exit code from CallRaidProc or a four-digit step code.
                // int.Parse("0701") gives 701, which the format below shows as "(0x000002BD)", so
                // step codes appear in hex in the message and the log.
                int err = int.Parse(errCode);
                // X8 pads to eight upper-case hex digits; negative exit codes print as two's
                // complement.
                APPLOG("ShowErrorDiag_SystemRAID(err=(0x" + String.Format("{0:X8}", err) + ")");
                if (err == -2147212011)
                {
                    MessageBox.Show((Language.m_lang.GetLangText("IDM_Script_Error_1")), "RAID Builder");
                }
                else
                {
                    // isRepair chooses between the restore and create wording, with the code
                    // appended.
                    if (isRepair)
                        MessageBox.Show((Language.m_lang.GetLangText("IDM_Script_Error_Restore") + "(0x" + String.Format("{0:X8}", err) + ")"), "RAID Builder");
                    else
                        MessageBox.Show((Language.m_lang.GetLangText("IDM_Script_Error_Create") + "(0x" + String.Format("{0:X8}", err) + ")"), "RAID Builder");
                }
            }
        }

        /// <summary>
        /// raidProc is the designer-created Process shared by every script run, and its StartInfo
        /// is rewritten each time. The .vbs starts through its host, wscript, as its file association
        /// would start it, and only the exit code comes back.
        /// </summary>
        private string CallRaidProc(string script_path, string folder_path)
        {
            raidProc.StartInfo.FileName = "wscript";
            // Same argument form as in CreateRAID: the script path quoted, the folder unquoted
            // with hyphens in place of spaces.
            raidProc.StartInfo.Arguments = "\"" + script_path + "\" " + folder_path.Replace(" ", "-");
            raidProc.StartInfo.CreateNoWindow = true;
            raidProc.Start();
            raidProc.WaitForExit();

            // Returns the exit code as a decimal string; "0" means success, and a negative code
            // keeps its minus sign.
            return raidProc.ExitCode.ToString();
        }

        private void APPLOG(String str)
        {
            // 20130216devAdd log for windows
            string path_log = System.Windows.Forms.Application.ExecutablePath;
            string folder_log = System.IO.Path.GetDirectoryName(path_log);
            // The log sits beside the executable as RAIDBuilder.log.txt.
            string log= folder_log + "/RAIDBuilder.log.txt";

            System.IO.FileStream fileStream = null;
            try
            {
                // Append mode creates the file if needed and adds to its end; each call opens and
                // closes it, so the log keeps everything written before a crash.
                fileStream = System.IO.File.Open(log, System.IO.FileMode.Append);
                System.IO.TextWriter writer = new System.IO.StreamWriter(fileStream, Encoding.GetEncoding("shift_jis"));
                // The timestamp is formatted "yyyy:MM:dd/HH:mm:ss" in local time.
                String now = System.DateTime.Now.ToString("yyyy:MM:dd/HH:mm:ss");
                String logstr = "[" + now + "] " + str;
                writer.WriteLine(logstr);
                writer.Close();
            }
            catch
            {
                // Logging failures are swallowed so they never break a disk operation; the stream
                // is closed if it was opened.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        private void APPLOGFromFile(String path)
        {
            APPLOG(path);
            string log = "";
            try
            {
                // Read as Shift_JIS, matching the encoding the scripts are written in.
                using (StreamReader r = new StreamReader(path, Encoding.GetEncoding("Shift_JIS")))
                {
                    log = r.ReadToEnd();
                }

            }
            catch
            {
            }
            // An unreadable file still logs the markers, with nothing between them.
            APPLOG("\r\n----FILE START----\r\n" + log + "\r\n----FILE END----");
            return;
        }

        public bool NotError(string errorString)
        {
            // An empty string or a bare "0" counts as no error.
            if (errorString.CompareTo("") == 0 || errorString.CompareTo("0") == 0)
            {
                return true;
            }
            // Otherwise the text passes only if its first line is exactly "0": "0\r\nnote" passes,
            // "Access is denied." does not.
            if (errorString.IndexOf(Environment.NewLine) >= 0)
            {
                string first = errorString.Substring(0, errorString.IndexOf(Environment.NewLine));
                if (first.CompareTo("0") == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static void ProcOutputHandler(object o, DataReceivedEventArgs args)
        { 
            // Called once per stdout line on a background thread; the final call at end of stream
            // carries null Data and adds an empty line.
            sbProcOutput.AppendLine(args.Data);
        }

        private Process GetRunProcess(string filePath)
        {
            // The shared buffer is emptied before each run so it holds only this batch's stdout.
            sbProcOutput.Length = 0;
            Process p = new Process();
            // A batch file runs through its host, as its association would run it.
            p.StartInfo.FileName = "cmd";
            // The batch path is quoted for paths containing spaces, and /c makes cmd exit when the
            // batch ends.
            p.StartInfo.Arguments = "/c \"" + filePath + "\"";
            p.StartInfo.CreateNoWindow = true;
            // Redirecting the streams requires shell execution to be off.
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.OutputDataReceived += new DataReceivedEventHandler(ProcOutputHandler);
            p.Start();
            // stdout is read asynchronously into sbProcOutput; stderr is left for the caller to
            // read after exit.
            p.BeginOutputReadLine();
            // This WaitForExit overload, with no timeout, also waits for the asynchronous stdout
            // reader to finish, so sbProcOutput is complete when the method returns.
            p.WaitForExit();

            return p;
        }

        public string RunAndGetOutput(string filePath)
        {
            string output = "";
            Process p = GetRunProcess(filePath);
            // stderr is read to the end after the process has exited.
            string error = p.StandardError.ReadToEnd();
            if (NotError(error))
            {
                // stdout is returned only when stderr passes NotError; callers treat an empty
                // result as failure.
                output = sbProcOutput.ToString();
            }
            p.Close();
            return output;
        }

        public string RunAndGetError(string filePath)
        {
            string output = "";
            Process p = GetRunProcess(filePath);
            // Returns raw stderr, so an empty string means success.
            output = p.StandardError.ReadToEnd();
            p.Close();
            return output;
        }

        public string RunAndGetErrorWithErrorLevel(string filePath)
        {
            string output = "";
            Process p = GetRunProcess(filePath);
            // stderr is checked first; a failing text is returned as it stands.
            string error = p.StandardError.ReadToEnd();
            if (NotError(error) == false)
            {
                output = error;
            }
            else
            {
                // With a clean stderr, the last line of stdout must be the echoed ERRORLEVEL.
                string std = sbProcOutput.ToString();
                std = std.Trim();
                APPLOG("stdio=" + std);
                // Splitting on '\n' after Trim leaves the last line without a trailing '\r'.
                // Output ending in "...\r\n0\r\n" passes, while one ending in "1" returns
                // "error!!".
                string[] stdSplit = std.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // Any last line other than "0" becomes a non-empty result, which callers treat as
                // failure.
                if (stdSplit[stdSplit.Length - 1] != "0")
                    output = "error!!";
            }
            p.Close();
            return output;
        }

        private string GetGuidByCommandLog(string commandLog)
        {
            string strGuid = "";
            try
            {

                // Only the first brace pair counts: "identifier {abc}" gives "abc".
                int num1 = commandLog.IndexOf("{");
                int num2 = commandLog.IndexOf("}");

                // Missing braces make Substring throw, and the catch leaves the result as an empty
                // string, which callers treat as not found.
                strGuid = commandLog.Substring(num1 + 1, num2 - num1 - 1);


            }
            catch
            {
            }
            return strGuid;
        }

        private List<string> ExtractGuids(string bcd, string keyword)
        {
            List<string> lstGuids = new List<string>();
            try
            {
                string bcd1 = bcd;
                bcd1 = bcd1.Trim();
                // Works line by line, dropping empty lines.
                string[] bcd2 = bcd1.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                string guid = "";
                foreach (string s in bcd2)
                {
                    string ss = s.Trim();
                    // Each entry's identifier line is remembered until a description line follows,
                    // so the match relies on bcdedit printing the identifier before the
                    // description in every entry.
                    string key = "identifier";
                    if (ss.StartsWith(key))
                    {
                        // The GUID is taken from the remembered identifier line in the same way as
                        // from bcdedit's replies.
                        guid = GetGuidByCommandLog(ss);
                    }
                    else
                    {
                        key = "description";
                        if (ss.StartsWith(key))
                        {
                            string name = ss.Substring(key.Length);
                            name = name.Trim();
                            // A description equal to the keyword, ignoring case, adds the most
                            // recent identifier. Several entries with the same description yield
                            // several GUIDs in output order; no match, or an exception, yields an
                            // empty list.
                            if (string.Compare(name, keyword, true) == 0)
                                lstGuids.Add(guid);
                        }
                    }
                }

            }
            catch
            {
            }
            return lstGuids;
        }

        private bool CreateScript_CheckMirror(List<string> target, string dir_path, string letter)
        {
            try
            {
                using (System.IO.TextWriter writer = Open(dir_path))
                {
                    // letter is the system drive, such as "C:", so diskpart reports on the system
                    // volume and its members.
                    writer.WriteLine("select volume " + letter);
                    writer.WriteLine("detail volume");
                    writer.WriteLine("exit");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool CreateBatfile_ExecDiskpartScript(string path, string pathScript)
        {
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = System.IO.File.Open(path, System.IO.FileMode.Create);
                System.IO.TextWriter writer = new System.IO.StreamWriter(fileStream, Encoding.GetEncoding("shift_jis"));
                writer.WriteLine("@echo off");
                // Runs diskpart directly on the shared script file, so its text report reaches
                // stdout.
                writer.WriteLine("diskpart /s \"" + pathScript + "\"");
                writer.Close();
                return true;
            }
            catch
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                return false;
            }
        }

        private bool CreateScript_AssignEfiVolume(List<string> target, string dir_path)
        {
            try
            {
                using (System.IO.TextWriter writer = Open(dir_path))
                {
                    // Partition 1 of the system disk gets the work letter; the later BCD paths
                    // under letterSystem assume that partition is the EFI partition.
                    writer.WriteLine("select disk {0}", target[0]);
                    writer.WriteLine("select partition 1");
                    writer.WriteLine("assign letter=" + letterSystem);
                    writer.WriteLine("exit");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool CreateBatfile_ImportBCD(string path)
        {
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = System.IO.File.Open(path, System.IO.FileMode.Create);
                System.IO.TextWriter writer = new System.IO.StreamWriter(fileStream, Encoding.GetEncoding("shift_jis"));
                writer.WriteLine("@echo off");
                // The BCD file is read from the system EFI partition through the work letter.
                writer.WriteLine("bcdedit.exe /import " + letterSystem + ":\\EFI\\Microsoft\\Boot\\BCD /clean");
                writer.WriteLine("timeout /T 1 >nul");
                // The echoed ERRORLEVEL becomes the last stdout line, which
                // RunAndGetErrorWithErrorLevel checks.
                writer.WriteLine("echo %ERRORLEVEL%");
                writer.Close();
                return true;
            }
            catch
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                return false;
            }
        }

        private bool CreateBatfile_GetBcdEnum(string path)
        {
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = System.IO.File.Open(path, System.IO.FileMode.Create);
                System.IO.TextWriter writer = new System.IO.StreamWriter(fileStream, Encoding.GetEncoding("shift_jis"));
                writer.WriteLine("@echo off");
                // /v prints full GUID identifiers, which GetGuidByCommandLog and ExtractGuids rely
                // on.
                writer.WriteLine("bcdedit.exe /enum all /v");
                writer.WriteLine("timeout /T 1 >nul");
                writer.WriteLine("echo %ERRORLEVEL%");
                writer.Close();
                return true;
            }
            catch
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                return false;
            }
        }

        private bool CreateBatfile_CullBCD(string path,
            List<string> lstWinBootMgr,
            List<string> lstWinSrv2012,
            List<string> lstWinResume,
            List<string> lstWinRecovery)
        {
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = System.IO.File.Open(path, System.IO.FileMode.Create);
                System.IO.TextWriter writer = new System.IO.StreamWriter(fileStream, Encoding.GetEncoding("shift_jis"));
                writer.WriteLine("@echo off");
                // Boot manager entries are deleted first, and only they get /f; then resume,
                // recovery and OS entries in that order, each followed by a one-second pause.
                if (lstWinBootMgr.Count != 0)
                {
                    foreach (string s in lstWinBootMgr)
                    {
                        // GUIDs are stored without braces and wrapped here.
                        writer.WriteLine("bcdedit.exe /delete {" + s + "} /f");
                        writer.WriteLine("timeout /T 1 >nul");
                    }
                }
                if (lstWinResume.Count != 0)
                {
                    foreach (string s in lstWinResume)
                    {
                        writer.WriteLine("bcdedit.exe /delete {" + s + "}");
                        writer.WriteLine("timeout /T 1 >nul");
                    }
                }
                //20130129dup:lstWinRecovery not null
                if (lstWinRecovery.Count != 0)
                {
                    foreach (string s in lstWinRecovery)
                    {
                        writer.WriteLine("bcdedit.exe /delete {" + s + "}");
                        writer.WriteLine("timeout /T 1 >nul");
                    }
                }
                if (lstWinSrv2012.Count != 0)
                {
                    foreach (string s in lstWinSrv2012)
                    {
                        writer.WriteLine("bcdedit.exe /delete {" + s + "}");
                        writer.WriteLine("timeout /T 1 >nul");
                    }
                }
                // The final ERRORLEVEL line is what RunAndGetErrorWithErrorLevel reads.
                writer.WriteLine("echo %ERRORLEVEL%");
                writer.Close();
                return true;
            }
            catch
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                return false;
            }
        }

        private bool CreateScript_BreakMirror(List<string> target, List<bool> targetIsGPT, string dir_path,
                                              string letter, string delDisk)
        {
            try
            {
                using (System.IO.TextWriter writer = Open(dir_path))
                {
                    // letter is the system drive, so the break applies to the system volume.
                    writer.WriteLine("select volume " + letter);
                    // delDisk is the member token found in the detail output, such as "M0"; nokeep
                    // drops that member's copy, and the disk is then selected and deleted with
                    // noerr.
                    writer.WriteLine(string.Format("break disk={0} nokeep", delDisk));
                    writer.WriteLine(string.Format("select disk {0}", delDisk));
                    writer.WriteLine("del disk noerr");
                    writer.WriteLine("exit");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool CreateScript_CreateSystemRAID(List<string> target, List<bool> targetIsGPT,
                                                   string dir_path, string letter)
        {
            try
            {
                using (System.IO.TextWriter writer = Open(dir_path))
                {
                    // target[1] is always the disk being made the mirror and target[0] the system
                    // disk, thanks to the swap in RepairSystemRAID.
                    writer.WriteLine("select disk {0}", target[1]);
                    writer.WriteLine("clean");
                    writer.WriteLine("convert gpt noerr");
                    writer.WriteLine("select partition 1");
                    writer.WriteLine("delete partition override");
                    // After cleaning, the new mirror receives a 100 MB EFI partition followed by a
                    // 128 MB MSR.
                    writer.WriteLine("create partition efi size=100");
                    writer.WriteLine("create partition msr size=128");

                    // Both disks are converted to dynamic, the mirror first, before the mirror is
                    // added.
                    writer.WriteLine("select disk {0}", target[1]);
                    writer.WriteLine("convert dynamic noerr");
                    writer.WriteLine("select disk {0}", target[0]);
                    writer.WriteLine("convert dynamic noerr");
                    writer.WriteLine("select disk {0}", target[1]);
                    writer.WriteLine("select partition 1");
                    // The mirror's new EFI partition gets letterMirror and a FAT32 quick format,
                    // and becomes the target for CopyEfi and the copied boot manager.
                    writer.WriteLine("assign letter=" + letterMirror);
                    writer.WriteLine("format fs=fat32 quick");
                    writer.WriteLine("select disk {0}", target[0]);
                    writer.WriteLine("select partition 1");
                    writer.WriteLine("assign letter=" + letterSystem);
                    writer.WriteLine("select volume " + letter);
                    // Adding the mirror disk to the system volume is the step that creates the
                    // mirror.
                    writer.WriteLine("add disk={0}", target[1]);
                    writer.WriteLine("exit");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool CreateScript_RemoveWorkVolume(string dir_path)
        {
            try
            {
                using (System.IO.TextWriter writer = Open(dir_path))
                {
                    // "remove" takes away each work letter; this is what RemoveWorkLetters runs.
                    writer.WriteLine("select volume " + letterSystem);
                    writer.WriteLine("remove");
                    writer.WriteLine("select volume " + letterMirror);
                    writer.WriteLine("remove");
                    writer.WriteLine("exit");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool CreateBatfile_GetGuid(string path, bool isRepairePrimary, string guid)
        {
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = System.IO.File.Open(path, System.IO.FileMode.Create);
                System.IO.TextWriter writer = new System.IO.StreamWriter(fileStream, Encoding.GetEncoding("shift_jis"));
                writer.WriteLine("@echo off");
                // The copy is given the opposite description, the plain name when the first bay is
                // rebuilt and the Clone name otherwise, so the two sides end up with different
                // names.
                if (isRepairePrimary)
                {
                    writer.WriteLine("bcdedit.exe /copy {" + guid + "} /d \"" + keyWindowsBootManager + "\"");
                    writer.WriteLine("timeout /T 1 >nul");
                }
                else
                {
                    writer.WriteLine("bcdedit.exe /copy {" + guid + "} /d \"" + keyWindowsBootManagerClone + "\"");
                    writer.WriteLine("timeout /T 1 >nul");
                }
                writer.WriteLine("echo %ERRORLEVEL%");
                writer.Close();
                return true;
            }
            catch
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                return false;
            }
        }

        private bool CreateBatfile_SetGuid(string path, bool isRepairePrimary, string guidBootMgrCopied,
            string guidWinBootMgr, string guidWinSrv2012,
            string guidWinSrv2012SecPlex, string guidWinResumeSecPlex,
            string guidWinRecoverySecPlex)
        {
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = System.IO.File.Open(path, System.IO.FileMode.Create);
                System.IO.TextWriter writer = new System.IO.StreamWriter(fileStream, Encoding.GetEncoding("shift_jis"));
                writer.WriteLine("@echo off");
                // The copied boot manager is pointed at the mirror's EFI partition through
                // letterMirror.
                writer.WriteLine("bcdedit.exe /set {" + guidBootMgrCopied + "} device partition=" + letterMirror + ":");
                writer.WriteLine("timeout /T 1 >nul");
                // The copy lists and defaults to the secondary-plex OS entry, while the original
                // boot manager lists the plain OS entry.
                writer.WriteLine("bcdedit.exe /set {" + guidBootMgrCopied + "} displayorder {" + guidWinSrv2012SecPlex + "}");
                writer.WriteLine("timeout /T 1 >nul");
                writer.WriteLine("bcdedit.exe /set {" + guidBootMgrCopied + "} default {" + guidWinSrv2012SecPlex + "}");
                writer.WriteLine("timeout /T 1 >nul");
                // Each command is followed by a one-second pause.
                writer.WriteLine("bcdedit.exe /set {" + guidWinBootMgr + "} displayorder {" + guidWinSrv2012 + "}");
                writer.WriteLine("timeout /T 1 >nul");
                // Resume links are written only when a resume GUID was supplied rather than the
                // placeholder.
                if (guidWinResumeSecPlex != BCDENTRY_DUMMY)
                {
                    writer.WriteLine("bcdedit.exe /set {" + guidBootMgrCopied + "} resumeobject {" + guidWinResumeSecPlex + "}");
                    writer.WriteLine("timeout /T 1 >nul");
                    writer.WriteLine("bcdedit.exe /set {" + guidWinSrv2012SecPlex + "} resumeobject {" + guidWinResumeSecPlex + "}");
                    writer.WriteLine("timeout /T 1 >nul");
                }

                // When the first bay is rebuilt, the secondary-plex entries take the plain
                // descriptions; the recovery rename is skipped for the placeholder.
                if (isRepairePrimary)
                {
                    writer.WriteLine("bcdedit.exe /set {" + guidWinSrv2012SecPlex + "} description \"" + keyWindowsServer2012 + "\"");
                    writer.WriteLine("timeout /T 1 >nul");

                    if (guidWinResumeSecPlex != BCDENTRY_DUMMY)
                    {
                        writer.WriteLine("bcdedit.exe /set {" + guidWinResumeSecPlex + "} description \"" + keyWindowsResumeApp + "\"");
                        writer.WriteLine("timeout /T 1 >nul");
                    }

                    if (guidWinRecoverySecPlex != BCDENTRY_DUMMY)
                    {
                        writer.WriteLine("bcdedit.exe /set {" + guidWinRecoverySecPlex + "} description \"" + keyWindowsRecovery + "\"");
                        writer.WriteLine("timeout /T 1 >nul");
                    }
                }

                // The firmware boot order becomes the original boot manager first, then the copy.
                writer.WriteLine("bcdedit.exe /set {fwbootmgr} displayorder {" + guidWinBootMgr + "} {" + guidBootMgrCopied + "}");
                writer.WriteLine("timeout /T 1 >nul");
                writer.WriteLine("echo %ERRORLEVEL%");
                writer.Close();
                return true;
            }
            catch
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                return false;
            }
        }
        private bool CreateBatfile_RepairFwBootMgr(string path, List<string> lstFwBootMgr)
        {
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = System.IO.File.Open(path, System.IO.FileMode.Create);
                System.IO.TextWriter writer = new System.IO.StreamWriter(fileStream, Encoding.GetEncoding("shift_jis"));
                writer.WriteLine("@echo off");
                // Writes one displayorder command listing every GUID given; RepairSystemRAID
                // passes a single one.
                if (lstFwBootMgr.Count != 0)
                {
                    string s = "";
                    foreach (string ss in lstFwBootMgr)
                    {
                        s += " {" + ss + "}";
                    }
                    writer.WriteLine("bcdedit.exe /set {fwbootmgr} displayorder" + s);
                    writer.WriteLine("timeout /T 1 >nul");
                }
                writer.WriteLine("echo %ERRORLEVEL%");
                writer.Close();
                return true;
            }
            catch
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                return false;
            }
        }

        private bool CreateBatfile_CopyEfi(string path)
        {
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = System.IO.File.Open(path, System.IO.FileMode.Create);
                System.IO.TextWriter writer = new System.IO.StreamWriter(fileStream, Encoding.GetEncoding("shift_jis"));
                writer.WriteLine("@echo off");
                // The BCD is exported to BCD2 on the system EFI partition, so that robocopy below
                // carries it across.
                writer.WriteLine("bcdedit.exe /export " + letterSystem + ":\\EFI\\Microsoft\\Boot\\BCD2");
                writer.WriteLine("timeout /T 1 >nul");
                // Copies the whole EFI partition tree to the mirror with no retries (/r:0). The
                // exported BCD2 is then renamed to BCD on the mirror and deleted from the system
                // side.
                writer.WriteLine("robocopy " + letterSystem + ":\\ " + letterMirror + ":\\ /e /r:0");
                writer.WriteLine("rename " + letterMirror + ":\\EFI\\Microsoft\\Boot\\BCD2 BCD");
                writer.WriteLine("del " + letterSystem + ":\\EFI\\Microsoft\\Boot\\BCD2");
                writer.Close();
                return true;
            }
            catch
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                return false;
            }
        }


        private void CallShutdownExe()
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo();

                // The reboot helper sits in a fixed folder under Program Files (x86) on the system
                // drive.
                info.FileName = Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/RAIDBuilder/shutdown.exe";
                info.Arguments = "reboot";
                info.CreateNoWindow = true;
                // Started directly, without the shell, with no window.
                info.UseShellExecute = false;

                Process.Start(info);
            }
            catch (Exception e)
            {
                // A failed launch is only logged; the form is already closing at this point.
                APPLOG(e.Message);
            }
        }
    }
}
