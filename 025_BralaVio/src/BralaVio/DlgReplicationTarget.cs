/*
 * Lets the user pick one host folder for replication from a list of discovered host, IP and folder
 * rows, and maintains a checkable list of IP addresses that DataList reads and writes. The refresh
 * button starts a worker thread that scans each stored IP, then a broadcast, and then the alive
 * hosts not scanned yet. The worker passes each batch of results to the UI thread through
 * CleanEvent and UpdateEvent. Those handlers merge the rows into m_listHostFolder and the list
 * view, which the select button searches. If the dialog is closed during a scan, the worker is
 * told to stop, a wait dialog is shown, and a one-second timer finishes the close once the thread
 * has ended.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using LanguageXML;

namespace BralaVio
{
    /// <summary>
    /// レプリケーション先変更画面クラス
    /// </summary>
    public partial class DlgReplicationTarget : Form
    {
        #region メンバ変数
        /// <summary>画面 検索結果格納用リスト</summary>
        private List<HostFolderInfo> m_listHostFolder = new List<HostFolderInfo>();

        #endregion

        #region プロパティ
        /// <summary>検索結果格納用リスト</summary>
        public List<HostFolderInfo> ListHostFolder
        {
            get
            {
                return this.m_listHostFolder;
            }

            set
            {
                // Load displays whatever list was set here, but m_NasList_Clean replaces the field
                // with a new list when a scan starts, so a list handed in through this setter
                // receives no scan results.
                this.m_listHostFolder = value;
            }
        }

        /// <summary>画面 選択ホストフォルダ</summary>
        public HostFolderInfo SelectedHostFolder { get; set; }

        /// <summary>管理者ユーザーパスワード　※SONARetにて使用</summary>
        public String Password { get; set; }
        
        #endregion

        /// <summary>
        /// 選択したHDDの情報
        /// </summary>
        public class UpdateEventArgs : EventArgs
        {
            /// <summary>
            /// Left null when CleanEvent is raised; holds one batch of scan results when
            /// UpdateEvent is raised.
            /// </summary>
            public List<HostFolderInfo> HostFolderList;
        }
        /// <summary>
        /// ハンドラの定義
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void UpdateEventHandler(object sender, UpdateEventArgs e);

        /// <summary>
        /// イベントハンドラの実行処理
        /// </summary>
        private void CleanEvent_Execute()
        {
            // Invoke is synchronous, so the worker thread waits here until the handler has
            // finished. Because the null check and the handler run on the UI thread, they cannot
            // interleave with m_FormClose_Click, which clears the events on that same thread.
            if (this.InvokeRequired) { this.Invoke((MethodInvoker)CleanEvent_Execute); return; }
            if (CleanEvent != null) { // nullのときはイベントハンドラが実行する処理が定義されていないのでnullチェックを行う
                UpdateEventArgs _e = new UpdateEventArgs();
                CleanEvent(this, _e);
            }
        }
        /// <summary>
        /// Runs the action on the UI thread and blocks the calling thread until it completes; it
        /// runs the action directly when already on the UI thread.
        /// </summary>
        private void ProgressBar_Invoke(MethodInvoker action)
        {
            if (this.InvokeRequired) { this.Invoke(action); } else { action(); }
        }
        private void UpdateEvent_Execute(List<HostFolderInfo> hostlist)
        {
            // The closure carries hostlist across to the UI thread, where this method runs again
            // and takes the second branch.
            if (this.InvokeRequired) { this.Invoke((MethodInvoker)delegate { UpdateEvent_Execute(hostlist); }); return; }
            if (UpdateEvent != null)
            {
                UpdateEventArgs _e = new UpdateEventArgs();
                _e.HostFolderList = hostlist;
                UpdateEvent(this, _e);
            }
        }
        /// <summary>
        /// イベント
        /// </summary>
        //接続先HDD切り替えイベント
        public event UpdateEventHandler CleanEvent;
        /// <summary>
        /// Both events are subscribed in m_ls_sonar before each scan and reset to null at the end
        /// of the worker and in the close handler, so handlers do not pile up over repeated
        /// refreshes.
        /// </summary>
        public event UpdateEventHandler UpdateEvent;

        //LanguageXMLクラス読込
        LanguageXML.CLanguage cLanguage;

        //ls_sonar_executeの作業用スレッド
        Thread Update_thread;
        /// <summary>
        /// Set true when a scan starts; the worker polls it inside its loops and returns early once
        /// the close handler clears it.
        /// </summary>
        bool   Thread_flag;
        /// <summary>
        /// Set only when the dialog is closed while the worker is still running; timer_Tick acts
        /// only while it is true.
        /// </summary>
        bool   Close_flag;
        /// <summary>
        /// Created anew for each scan in m_ls_sonar, so it exists whenever the close handler finds
        /// a running thread and shows it.
        /// </summary>
        DlgWait_task waitDlg;

        public DlgReplicationTarget(LanguageXML.CLanguage language)
        {
            // Must run first, because the lines below overwrite the designer's placeholder texts
            // with strings looked up by key in the language data.
            InitializeComponent();

            this.cLanguage = language;

            #region 言語変更処理
            this.SuspendLayout();
            // タイトル
            this.Text = this.cLanguage.GetLangText("TitleReplicationTarget");
            // ラベル
            this.toolStripLabel1.Text       = this.cLanguage.GetLangText("Label_SearchList");
            this.toolStripLabel2.Text       = this.cLanguage.GetLangText("Label_SearchIpAddress");
            // ToolStripButton
            this.m_TBtnUpdateDetectedList.Text = this.cLanguage.GetLangText("Bottun_ListReflesh");
            this.m_TBtnAddIp.Text              = this.cLanguage.GetLangText("Bottun_AddIpAddress");
            this.m_TBtnDeleteIp.Text           = this.cLanguage.GetLangText("Bottun_DeleteIpAddress");
            // LstDetectedList の ColumnHeader
            this.m_LstDetectedList.Columns[0].Text  = this.cLanguage.GetLangText("Column_Host");
            this.m_LstDetectedList.Columns[1].Text  = this.cLanguage.GetLangText("Column_IpAddress");
            this.m_LstDetectedList.Columns[2].Text  = this.cLanguage.GetLangText("Column_Folder");
            // LstTargetIpList の ColumnHeader
            this.m_LstTargetIpList.Columns[0].Text = this.cLanguage.GetLangText("Column_IpAddress");
            // Button
            this.m_BtnSelect.Text    = this.cLanguage.GetLangText("Button_Select");
            this.m_BtnCancel.Text    = this.cLanguage.GetLangText("Button_Cancel");
            //check Timer
            this.checkTimer.Enabled = true;
            // The timer enabled just above ticks every 1000 ms for the whole life of the dialog,
            // but it only does work after a close that happened during a scan.
            this.ResumeLayout(false);
            #endregion
        }

        /// <summary>
        /// 画面ロード時処理
        /// </summary>
        private void DlgReplicationTarget_Load(object sender, EventArgs e)
        {
            // Runs in this order: clear the detected rows, show the entries supplied through
            // ListHostFolder, then load the stored target IP list.
            Debug.Print("DlgReplicationTarget_Load Start");

            //対象HDD一覧画面表示前にリストをクリーンナップ
            CleanDetectedList();

            //対象HDD一覧画面表示
            UpdateDetectedList(this.m_listHostFolder);

            //IPアドレステーブルを取得・表示
            m_IpReflesh();
        }

        /// <summary>
        /// 検索後ホストフォルダ一覧クリア
        /// </summary>
        private void CleanDetectedList()
        {
            //リストビューの中身クリア
            if (this.m_LstDetectedList.Items.Count > 0)
            {
                this.m_LstDetectedList.Items.Clear();
            }
        }

        /// <summary>
        /// 検索後ホストフォルダ一覧表示
        /// </summary>
        private void UpdateDetectedList(List<HostFolderInfo> HostFolder) {

            bool flag;
            // 検索リストからすべてのホストフォルダ情報をホストフォルダ一覧に添加する
            foreach(HostFolderInfo hostinfo in HostFolder) {
                flag = false;
                // A row counts as a duplicate only if host name, IP and folder all match. Repeats
                // within the same input list are also skipped, because the first copy is already
                // in Items when the second is checked.
                foreach(ListViewItem lvitem in m_LstDetectedList.Items){
                    if(lvitem.SubItems[0].Text.Equals(hostinfo.m_StrHostName) &&
                       lvitem.SubItems[1].Text.Equals(hostinfo.m_StrIPaddress) &&
                       lvitem.SubItems[2].Text.Equals(hostinfo.m_StrFolder)){
                        flag = true;
                    }
                }
                if (flag == false) {
                    // Column order is host, IP, folder; m_BtnSelect_Click reads SubItems[1] and
                    // SubItems[2] in that same order.
                    ListViewItem _item = new ListViewItem(hostinfo.m_StrHostName);
                    _item.SubItems.Add(hostinfo.m_StrIPaddress);
                    _item.SubItems.Add(hostinfo.m_StrFolder);
                    this.m_LstDetectedList.Items.Add(_item);
                }
            }
            this.m_LstDetectedList.Update();
        }

        private void m_IpReflesh() {
            DataList getdata = new DataList(cLanguage);
            List<string> ipaddress = new List<string>();

            // Reads the stored addresses and then rebuilds the checkable list from them, so the
            // view shows exactly what is stored.
            getdata.IpAddress_read(ref ipaddress);

            //リストビューの中身クリア
            if (this.m_LstTargetIpList.Items.Count > 0)
            {
                this.m_LstTargetIpList.Items.Clear();
            }
            foreach (String _ip in ipaddress)
            {
                ListViewItem lvitem = new ListViewItem();
                lvitem = new ListViewItem(_ip);
                m_LstTargetIpList.Items.Add(lvitem);
                m_LstTargetIpList.Update();
                
            }
        }


        /// <summary>
        /// 検索アイコンクリック時処理
        /// </summary>
        private void m_TBtnUpdateDetectedList_Click(object sender, EventArgs e)
        {
            // Does nothing if a scan is already running.
            m_ls_sonar();
        }

        private void m_ls_sonar() {

            // An existing thread that is neither Stopped nor Suspended counts as running, so a
            // second click during a scan is ignored.
            bool checkThread = Check_RunningThread();
            if (checkThread == false)
            {
                Debug.Print("ls_sonar_execute Start!!");
                this.waitDlg = new DlgWait_task(cLanguage);
                // The worker nulls both events when it finishes, so subscribing again here adds
                // just one handler per scan.
                CleanEvent += new UpdateEventHandler(this.m_NasList_Clean);
                UpdateEvent += new UpdateEventHandler(this.m_NasList_Update);
                Start_UpdateThread();
            }
        }

        /// <summary>
        /// IPアドレス追加処理
        /// </summary>
        private void m_TBtnAddIp_Click(object sender, EventArgs e)
        {
            DlgSettingIpAddress IpSetting = new DlgSettingIpAddress(cLanguage);

            // Places the IP dialog one third of this form's size from its top-left corner; for
            // example, a form at (100, 200) sized 600×450 gives (300, 350).
            Point _p = this.Location;
            IpSetting.m_Location = new Point(_p.X + this.Size.Width/3,
                                             _p.Y + this.Size.Height/3);

            IpSetting.ShowDialog();

            // The address is added only when the IP dialog reports that one was set.
            if (IpSetting.Set_IpAddress_flag == true) {
                foreach (ListViewItem _item in this.m_LstTargetIpList.Items) {
                    // Plain string comparison, so the same address written differently is not
                    // treated as a duplicate.
                    if (_item.Text == IpSetting.Set_IpAddress) {
                        MessageBox.Show(cLanguage.GetLangText("Msg_Error_18"),
                                        cLanguage.GetLangText("Msg_Title_Error"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                ListViewItem lvitem = new ListViewItem();
                lvitem = new ListViewItem(IpSetting.Set_IpAddress);
                m_LstTargetIpList.Items.Add(lvitem);
                m_LstTargetIpList.Update();
            }
            // Runs even when nothing was added, writing back the list unchanged.
            m_IpReWrite();
        }


        /// <summary>
        /// IPアドレス削除処理
        /// </summary>
        private void m_TBtnDeleteIp_Click(object sender, EventArgs e)
        {
            // The deletion targets checked items (checkboxes), not selected ones.
            if (this.m_LstTargetIpList.CheckedItems.Count == 0) {
                MessageBox.Show( cLanguage.GetLangText("Msg_Warning_01"),
                                 cLanguage.GetLangText("Msg_Title_Error"),
                                 MessageBoxButtons.OK , MessageBoxIcon.Warning);
                return;
            }
            // When every item is checked, the whole list is cleared at once; otherwise only the
            // checked items are removed.
            if (this.m_LstTargetIpList.CheckedItems.Count == this.m_LstTargetIpList.Items.Count) {
                this.m_LstTargetIpList.Items.Clear();
            } else {
                foreach (ListViewItem _item in this.m_LstTargetIpList.CheckedItems) {
                    this.m_LstTargetIpList.Items.Remove(_item);
                }
            }
            m_IpReWrite();
        }
        private void m_IpReWrite() {
            DataList getdata = new DataList(cLanguage);
            List<string> ipaddress = new List<string>();

            foreach (ListViewItem _item in this.m_LstTargetIpList.Items) {
                ipaddress.Add(_item.Text);
            }

            //何もせず閉じた場合
            if (ipaddress == null) {
                return;
            }

            // If writing fails, the list is reloaded from storage so the view does not show
            // entries that were not saved.
            if (getdata.IpAddress_write(ipaddress) == false) {
                MessageBox.Show(cLanguage.GetLangText("Msg_Error_02"),
                                cLanguage.GetLangText("Msg_Title_Error"),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_IpReflesh();
            }
        }


        /// <summary>
        /// 選択ボタンクリック時処理
        /// </summary>
        private void m_BtnSelect_Click(object sender, EventArgs e)
        {
            // ひとつもリストビューが選択されていないとき
            if (this.m_LstDetectedList.SelectedItems.Count == 0)
            {
                MessageBox.Show(cLanguage.GetLangText("Msg_Warning_01"),
                                cLanguage.GetLangText("Msg_Title_Error"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }

            // 選択されている最初のリストビューを手がかりに、ホストフォルダ情報をリストから探し出す
            int i;
            // MultiSelect is off, so SelectedItems[0] is the only selection. It is matched against
            // m_listHostFolder on host, IP and folder together.
            for (i = 0; i < this.m_listHostFolder.Count; i++)
            {
                if (this.m_listHostFolder[i].m_StrHostName == this.m_LstDetectedList.SelectedItems[0].Text &&
                    this.m_listHostFolder[i].m_StrIPaddress == this.m_LstDetectedList.SelectedItems[0].SubItems[1].Text &&
                    this.m_listHostFolder[i].m_StrFolder == this.m_LstDetectedList.SelectedItems[0].SubItems[2].Text)
                {
                    this.SelectedHostFolder = m_listHostFolder[i];
                    break;
                }
            }
            // もう一度、ホストフォルダ情報の見つけられなかった場合
            if (i >= m_listHostFolder.Count) {
                return;
            }

            // 画面を閉じる
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// キャンセルボタンクリック時処理
        /// </summary>
        private void m_BtnCancel_Click(object sender, EventArgs e)
        {
            // 画面を閉じる
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #region Threadによる情報更新処理

        /// <summary>
        /// スレッド実行中か確認
        /// </summary>
        private void m_FormClose_Click(object sender, FormClosingEventArgs e)
        {
            // The events are cleared first so results still arriving from the worker are no longer
            // shown, and clearing Thread_flag makes the worker return at its next check.
            CleanEvent = null;
            UpdateEvent = null;
            Thread_flag = false;

            Boolean checkThread = Check_RunningThread();
            if (checkThread == true) {
                Close_flag = true;

                this.waitDlg.SubMsg = cLanguage.GetLangText("Status_PleaseWait");
                // The wait dialog runs a modal loop, during which timer_Tick keeps firing and
                // closes it once the worker thread has ended.
                this.waitDlg.ShowDialog();
                return;
            }

            // Reached only when no scan is running; stopping the timer here ends its polling.
            checkTimer.Enabled = false;
        }


        /// <summary>
        /// スレッド実行中か確認
        /// </summary>
        public Boolean Check_RunningThread()
        {
            Boolean threadRun = false;
            if (Update_thread != null)
            {
                // An unstarted thread or one in WaitSleepJoin also counts as running; only Stopped
                // or Suspended count as idle.
                if ((Update_thread.ThreadState != System.Threading.ThreadState.Stopped) && (Update_thread.ThreadState != System.Threading.ThreadState.Suspended))
                { threadRun = true; }
            }
            return threadRun;
        }

        /// <summary>
        /// スレッド開始
        /// </summary>
        public void Start_UpdateThread()
        {
            // The flag is set before the thread starts, so the worker never sees a stale false
            // from an earlier close or a finished scan.
            Thread_flag = true;
            Update_thread = new Thread(Sonar_Control_Discover_Share);
            Update_thread.Start();
        }

        /// <summary>
        /// Runs on the worker thread. It goes through three phases: each stored IP, then a
        /// broadcast, then any alive host that is not in the stored list. It touches controls only
        /// through Invoke-based helpers.
        /// </summary>
        private void Sonar_Control_Discover_Share() 
        {
            List<IpAddressPare> aliveNAS = new List<IpAddressPare>();
            List<HostFolderInfo> hostlist = new List<HostFolderInfo>();
            String ErrorIP = null;
            List<String> readdata = new List<String>();
            // This DataList instance belongs to this thread alone; its lists are cleared before
            // scanning starts.
            DataList scandata = new DataList(cLanguage);

            //データベースを読み込んで URLリストで ディスカバー・Share情報を通知する
            scandata.IpAddress_read(ref readdata);

            // IPアドレス直書きでの状態監視
            ProgressBar_Invoke(delegate
            {
            if (this.toolStripProgressBar != null)
            {
                this.toolStripProgressBar.Minimum = 0;
                this.toolStripProgressBar.Maximum = 100;
                this.toolStripProgressBar.Value = 0;
            }
            });
            // Clears the detected rows and m_listHostFolder on the UI thread before any new batch
            // is added.
            CleanEvent_Execute();

            scandata.lslist_clear();
            scandata.backuplist_clear();
            scandata.replicationlist_clear();

            if (this.toolStripProgressBar != null)
            {
                ProgressBar_Invoke(delegate
                {
                // For example, 3 stored IPs give a Maximum of 10 starting at 1; each IP then adds
                // 1, reaching 4 before the broadcast.
                this.toolStripProgressBar.Maximum = (readdata.Count + 2)*2;
                this.toolStripProgressBar.Value = 1;
                });
            }

            foreach (String ip_str in readdata)
            {
                // A failed scan appends a "\r\nIP:" line to ErrorIP; ErrorIP stays null while
                // nothing has failed.
                if (scandata.ls_sonar_drive((String)Password, ip_str, true) == false)
                { ErrorIP = ErrorIP + "\r\nIP:" + ip_str; } 
                else
                {
                    // Only entries in aliveNAS whose address equals the IP just scanned get a
                    // second scan with false and a batch of host folders.
                    scandata.lslist_read(ref aliveNAS);
                    foreach (IpAddressPare _n in aliveNAS) {
                        if (ip_str == _n.m_StrIPaddress) {
                            hostlist = new List<HostFolderInfo>();
                            if (scandata.ls_sonar_drive((String)Password, ip_str, false) == false) {
                                ErrorIP = ErrorIP + "\r\nIP:" + ip_str;
                            }
                            scandata.dstlist_read(ref hostlist, aliveNAS, false); //Sonarからhostlistを作る
                            UpdateEvent_Execute(hostlist);
                        }
                        // Checked after each entry so a close during a long scan stops the worker
                        // quickly.
                        if (Thread_flag == false) { return; }
                    }
                }
                ProgressBar_Invoke(delegate { if (this.toolStripProgressBar != null){ this.toolStripProgressBar.Value += 1; } });
                if (Thread_flag == false) { return; }
            }

            // ブロードキャストによる状態監視
            if (scandata.ls_sonar_drive((String)Password, null, true) == true)
            {
                ProgressBar_Invoke(delegate { if (this.toolStripProgressBar != null) { this.toolStripProgressBar.Value += 1; } });
                // On success of the broadcast, aliveNAS is read again from scandata for the next
                // phase.
                scandata.lslist_read(ref aliveNAS);
            }
            else
            {
                // Invoke blocks the worker until the message is dismissed; the scan then continues
                // with the aliveNAS from the per-IP phase.
                this.Invoke((MethodInvoker)delegate
                {
                    MessageBox.Show(this, this.cLanguage.GetLangText("Msg_Error_03"),
                                          this.cLanguage.GetLangText("Msg_Title_Error"),
                                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                });
            }
            if (Thread_flag == false) { return; }
            if (this.toolStripProgressBar != null) 
            {
                ProgressBar_Invoke(delegate
                {
                // Value is reset before Maximum changes, and the bar restarts half full: 4 alive
                // hosts give a Maximum of 8 starting at 4, and each host adds 1.
                this.toolStripProgressBar.Value = 0;
                this.toolStripProgressBar.Maximum = aliveNAS.Count*2;
                this.toolStripProgressBar.Value = aliveNAS.Count;
                });
            }

            foreach (IpAddressPare _m in aliveNAS)
            {
                bool _flag = false;
                foreach (String ip_str in readdata)
                {
                    // Hosts already handled in the per-IP phase are skipped and only move the bar.
                    if (ip_str == _m.m_StrIPaddress)
                    {
                        _flag = true;
                        ProgressBar_Invoke(delegate { toolStripProgressBar.Value += 1; });
                        break;
                    }
                }
                if (_flag == false)
                {
                    hostlist = new List<HostFolderInfo>();
                    if (scandata.ls_sonar_drive((String)Password, _m.m_StrIPaddress, false) == false)
                    { ErrorIP = ErrorIP + "\r\nIP:" + _m.m_StrIPaddress; }
                    ProgressBar_Invoke(delegate { if (this.toolStripProgressBar != null) { this.toolStripProgressBar.Value += 1; } });
                    scandata.dstlist_read(ref hostlist, aliveNAS, false); //Sonarからhostlistを作る
                    UpdateEvent_Execute(hostlist);
                    if (Thread_flag == false) { return; }
                }
            }

            // All failed addresses gathered in both phases are reported together in one message.
            if (ErrorIP != null)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    MessageBox.Show(this, this.cLanguage.GetLangText("Msg_Error_03") + ErrorIP,
                                          this.cLanguage.GetLangText("Msg_Title_Error"),
                                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                });
            }

            //全体情報を出力・表示する
            hostlist = new List<HostFolderInfo>();
            // A final pass builds the result for all alive hosts. The deduplication in
            // m_NasList_Update and UpdateDetectedList keeps rows already shown from appearing
            // twice.
            scandata.dstlist_read(ref hostlist, aliveNAS, false);
            ProgressBar_Invoke(delegate { if (this.toolStripProgressBar != null) { this.toolStripProgressBar.Value = this.toolStripProgressBar.Maximum; } });

            //イベント処理
            UpdateEvent_Execute(hostlist);
            // Clearing the events lets the next m_ls_sonar subscribe exactly once again.
            CleanEvent = null;
            UpdateEvent = null;
            Thread_flag = false;

        }

        /// <summary>
        /// イベントハンドラ
        /// </summary>
        private void m_NasList_Clean(object sender, UpdateEventArgs e)
        {
            this.CleanDetectedList();
            // A new list is assigned rather than cleared in place, so any list set earlier through
            // ListHostFolder is left as it was.
            this.m_listHostFolder = new List<HostFolderInfo>();
        }


        private void m_NasList_Update(object sender, UpdateEventArgs e)
        {
            // Each batch is added to the field, like the list view keeps rows from earlier
            // batches. Rows from every batch can be matched in m_BtnSelect_Click.
            foreach (HostFolderInfo info in e.HostFolderList)
            {
                if (!this.m_listHostFolder.Exists(h => h.m_StrHostName == info.m_StrHostName && h.m_StrIPaddress == info.m_StrIPaddress && h.m_StrFolder == info.m_StrFolder))
                { this.m_listHostFolder.Add(info); }
            }
            // Only the new batch is passed, because UpdateDetectedList adds to the existing rows
            // rather than rebuilding them.
            this.UpdateDetectedList(e.HostFolderList);
        }


        /// <summary>
        /// スレッド実行中に閉じられた際は、一定周期でスレッド実行中か確認
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Polls once per second after a close during a scan. When the thread has stopped, it
            // turns the timer off, closes the wait dialog and closes this form again.
            if (Close_flag == true) {
                Boolean checkThread = Check_RunningThread();
                if (checkThread == false) {
                    this.checkTimer.Enabled = false;
                    this.waitDlg.Close();
                    this.Close();
                }
            }
        }
        #endregion
    }
}
