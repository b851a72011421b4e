/*
 * Holds the replication service's shared constants and a few helpers built on them. The constants
 * cover event IDs grouped in numeric bands, rsync error text fragments, file names and paths, size
 * and count limits, and the rsync argument string. An instance also carries the per-run data that
 * ListFile fills: up to 32 replication entries, the excluded directory paths and file names, and
 * two exclusion flags. Static helpers build the rsync password file path under the system drive's
 * cygwin tree. They read or rewrite that file as UTF-8 text and report failure with null or false
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.IO;
using RsyncModule;

namespace BralaVio
{
    /// <summary>
    /// Mixes static configuration with instance state. Only Replication_List, PathList, FileList,
    /// DsStore_Flag and Resource_Flag belong to an instance, and ListFile takes that instance by
    /// ref to fill them.
    /// </summary>
    public class DataList
    {
        #region 識別子定義
        ///////////////////////////////////////////////////
        /////// 識別子定義

        /////////////////////////////////////////////////
        //定数定義
        /////////////////////////////////////////////////



        //Rsync用　エラー識別子
        public struct ErrorCode
        {
            /// <summary>
            /// The fragments are grouped by condition: directory change and authentication failure,
            /// lost connection, timeout, files not transferred, and vanished files. The CodeMake_
            /// values further down are this program's own codes.
            /// </summary>
            public const string Errores_noFold_errs = "@ERROR: chdir failed";
            public const string Errores_passwd_errs = "@ERROR: auth failed on module test";

            public const string Errores_Lancut_errs = "rsync error: error in rsync protocol data stream";
            public const string Errores_Lancut_peer = "rsync: read error: Connection reset by peer";
            public const string Errores_Lancut_fail = "rsync: writefd_unbuffered failed to write";

            public const string Errores_timout_errs = "rsync error: timeout in data send/receive";
            public const string Errores_timout_time = "[sender] io timeout after";

            public const string Warning_busies_errs = "rsync error: some files/attrs were not transferred";
            public const string Warning_busies_file = "rsync: send_files failed to open";

            public const string Warning_vanish_errs = "rsync warning: some files vanished before they could be transferred";
            public const string Warning_vanish_file = "file has vanished";
            public const string Warning_vanish_dire = "directory has vanished";

            //Repricate独自　エラー識別子
            public const string CodeMake_err_sonar = "Error_ls_sonar";
            public const string CodeMake_err_noFind = "Not_Find_File";
            public const string CodeMake_err_noPass = "Not_Find_Pass";
            public const string CodeMake_err_noPath = "Not_Find_HostIP";

            public const string CodeMake_err_noPtnF = "Not_Find_PutternFile";
        }


		// 記録用
		public const int event_foud_passwordfile = 9;
		public const int event_fail_passwordfile_access = 11;

		// ****** イベントIDに対応する記録文字列
		/// XML = 1000
		public const int event_found_folder = 1000;
        /// <summary>
        /// IDs in the 1000 band select EventID_1000 entries by subtracting event_found_folder, so
        /// event_config_error_no (1021) reads EventID_1000[21]. A value here and its message
        /// position must change together. No ID 1010 is defined.
        /// </summary>
        public const int event_delete = 1001;
        public const int event_lock = 1002;
        public const int event_rsync_error = 1003;
        public const int event_timeout = 1004;
        public const int event_fail_password = 1005;
        public const int event_sharefolder_found = 1006;
        public const int event_fail_ini = 1007;
        public const int event_log_unknow = 1008;
        public const int event_log_error = 1009;

        public const int event_net_error = 1011;
        public const int event_config_error = 1012;
        public const int event_config_error_open = 1013;
        public const int event_found_rsync = 1014;
        public const int event_command_error = 1015;
        public const int event_fail_rsync = 1016;
        public const int event_lan_cut = 1017;
        public const int event_fail_make_strat_log = 1018;
        public const int event_end_q_error = 1019;
        public const int event_delete_send_folder = 1020;
        public const int event_config_error_no = 1021;
        public const int event_config_error_mode = 1022;
        public const int event_config_error_kind = 1023;
        public const int event_config_error_input = 1024;
        public const int event_config_error_output = 1025;
        public const int event_disc_sonar_failed = 1026;
        public const int event_share_sonar_failed = 1027;
        public const int event_hostname_found = 1028;
        public const int event_fail_make_end_log = 1029;
        public const int event_end_r_error = 1030;
        public const int event_config_error_no_over = 1031;
        public const int event_log_unknow_error = 1032;
        public const int event_log_unknow_file = 1033;
		public const int event_ptnFile_found = 1034;


        ////// XML = 3000 
        public const int event_fsw_original_del = 3000;
        /// <summary>
        /// The 3000 band is used the same way against EventID_3000, with event_fsw_original_del as
        /// the base, so event_exclude_error (3006) selects entry 6.
        /// </summary>
        public const int event_fsw_not_folder = 3001;
        public const int event_fsw_not_target = 3002;
        public const int event_fsw_setup_error = 3003;
        public const int event_fsw_load_error = 3004;

        public const int event_exclude_found = 3005;
        public const int event_exclude_error = 3006;
        public const int event_exclude_error_open = 3007;

        public const int event_status_clear_fail = 3008;
        public const int event_status_add_fail = 3009;
        public const int event_status_delete_fail = 3010;

        // XML = 4000
        public const int event_xml_file_error = 4000;
        public const int event_xml_read_error = 4001;
        public const int event_xml_open_error = 4002;

        // X = 5000
        public const int event_out_normal = 5000;
        public const int event_out_error = 5001;
        public const int event_out_check = 5002;
        public const int event_fsw_enque_error = 5003;
        public const int event_timer_stop_error = 5004;

        // D , I = 8000
        public const int debug_enque_start = 8000;
        public const int debug_enque_end = 8001;
        public const int debug_deque_finish = 8002;
        public const int debug_flagset_start = 9000;
        public const int debug_flagset_end = 9001;
        public const int info_service_start = 10000;
        public const int info_service_end = 10001;
        public const int info_que_thread_start = 10002;
        public const int info_rsync_thread_start = 10003;
        public const int info_sonar_start = 10004;
        public const int info_sonar_end = 10005;
        public const int info_sonar_abort = 10006;
        public const int info_rsync_start = 10007;
        public const int info_rsync_end = 10008;
        public const int info_rsync_abort = 10009;
        public const int info_replication_start = 10010;
        public const int info_replication_end = 10011;
        public const int info_replication_log = 10012;
        public const int info_error_message = 10099;

        #endregion
        #region 共通定数

        //XMLファイルのソースのサービス名
        public const string event_xml_source_str = "Replication";


		/// <summary>
		/// Returns null when ProgramFiles is unset, and the string concatenation that builds the
		/// status file path then treats it as empty.
		/// </summary>
		public static string ProgramFiles_Path()
		{
			// The result has no trailing separator; StartupPath supplies the leading separator.
			return Environment.GetEnvironmentVariable("ProgramFiles");
		}

        //////////////////////////////////////////////////////
        /// 共通用　Replicationのサービスのフォルダ
        //		固定値
        //----------------------------
        public const string StartupPath = @"/ExampleVendor/WSUtil/Backup_Replication";

        //--------------------------------------------
        //		複写設定ファイル
        public const string set_file = @"Replication.bptl";

        //--------------------------------------------
        //		ファイル起動を判別する際に用いるshare_sonarのファイル
        public const string ls_sonar = @"ls_sonar_w.exe";

        //--------------------------------------------
        //		複写発生時、記録するためのファイル
        public const string replication_log = @"Replication.log";

		//レプリケの古いレプリケーション記録ファイル
		public const string replication_old_log = @"Replication_old.log";

        //--------------------------------------------
        //			ls_sonarとshare_sonarの名寄せリストファイル
        public const string replication_lslist = @"ls_list.lsw";

        //--------------------------------------------
        //			ls_sonarとshare_sonarの名寄せリストファイル
        public const string replication_dstlist = @"replication_dstlist.lsw";

        //--------------------------------------------
        //		探査用のリストファイル
        public const string lslist = @"ls_list.lsw";

		//探査用の除外リストファイル
		public const string dstlist = @"replication_dstlist.lsw";

        //--------------------------------------------
        //		ポーリングエラー記録用のxmlファイル
        public const string err_xml = @"err/Replication.xml";

		// *****************************************
		//  排他用
		// *****************************************

        //スレッド終了待ち受け用タイマ
        public const int thread_wait_Q = 5000;
        public const int thread_wait_R = 15000;

		// *****************************************
		//  サイズ定義
		// *****************************************

		public const int buffer_size = 65536;
		/// <summary>
		/// 1048576 bytes is 1 MiB, and buffer_size above is 64 KiB.
		/// </summary>
		public const long log_lim = 1048576L;

		// *****************************************
		//  リスト格納用
		// *****************************************

        //設定ファイル用の複写項目数定義
        public const int wat_count = 32;

        //リスト格納用
        public RepList[] Replication_List = new RepList[DataList.wat_count];

        //各内容の定義
        public struct RepList
        {
            /// <summary>
            /// An entry counts as usable only when all three fields are non-null.
            /// Replication_List_Read nulls any entry whose fields are only partly set.
            /// </summary>
            public string My_Folder_Path;
            public string Send_Host_Name;
            public string Rsync_Mode;
        }

		// *****************************************
		//  除外フォルダ名寄せ用
		// *****************************************

		// * Replicationの除外設定記録用パス上限数
		public const int PATH_MAX = 20;

        //複写のディレクトリパスの格納用
        public List<string> PathList = new List<string>();

		//除外ファイル名の格納用
		public List<string> FileList = new List<string>();

		//--------------------------------------------
		//			案内用Replicationの除外対象設定
		public const string ReplicationExclude = @"ReplicationExclude.eptn";

//--------------------------------------------
//		除外対象
public const string DS_Store = @"\.DS_Store";
		/// <summary>
		/// Replication_Exclude sets these when the exclude file has an Exclude_DS_Store or
		/// Exclude_Resource line. Nothing there sets them back to false, so a reused instance keeps
		/// them.
		/// </summary>
		public bool DsStore_Flag;
		public bool Resource_Flag;

		// 報知間隔
		public const int timer_pace = 2200;

		// *****************************************
		//  ファイル名
		// *****************************************

		public static string ModuleName
		{
			// Queries the main module of the running process on every access and drops the
			// extension, so Svc.exe gives Svc.
			get
			{
				return Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.ModuleName);
			}
		}


		//--------------------------------------------
		//		exclude_from用のファイル
		public const string Exclude_ReplicationName = @"/Replication_";		//ファイル名
		public const string Exclude_ExtensionName = @".eptn";		//拡張子

		//--------------------------------------------
		//		exclude_from用のファイルが記録される場所
		public static readonly string Cygwin_etc = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc";
		/// <summary>
		/// Cygwin_etc plus this gives C:/cygwin/etc/exclude/Replication when SystemDrive is C:.
		/// </summary>
		public const string Exclude_Replication = @"/exclude/Replication";
		/// <summary>
		/// Equals "/etc" + Exclude_Replication + Exclude_ReplicationName, which is the same folder
		/// and name prefix as Cygwin_etc, written from the cygwin root.
		/// </summary>
		public const string Command_Exclude = @"/etc/exclude/Replication/Replication_";

		//--------------------------------------------
		//		Replicationの実行状態を表示する
		public const string Statu_File = @"ReplicationStatus.sts";

		//--------------------------------------------
		//		Replicationの状態ファイルに書き込むエラーの文字列
		public const string SystemError = @"Error";


		// *****************************************
		//  rsyncコマンドの引数
		// *****************************************

		public static readonly string rsync_dir = Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/bin";
		/// <summary>
		/// rsync_dir + rsync_exe gives C:/cygwin/bin/rsync.exe when SystemDrive is C:.
		/// </summary>
		public const string rsync_exe = @"/rsync.exe";


		//複写処理のパラメタを生成
		public static string rsync_command
		{
			// The string is rebuilt on every get, so it always uses the current
			// RsyncSetting.Timeout. With Timeout 30 it is "-rptlv0 --delete --chmod=a+rwx
			// --timeout=30 --bwlimit=8192", and --delete makes rsync remove destination files that
			// are gone from the source.
			get
			{
				string rs;
				rs = "-rptlv0";				//リカーシブ・

				rs += " --delete";			//削除
				rs += " --chmod=a+rwx";		//アクセス権の設定
				//詳細の設定RsyncSettingのタイムアウト値
				rs = rs + " --timeout=" + RsyncSetting.Timeout.ToString();
				rs += " --bwlimit=8192";	//帯域8192KB/s

				return rs;
			}
		}
		#endregion

		// *****************************************
		//  パスワードファイル操作
		// *****************************************

		// * パスワードファイル
		private const string passwordFileName = @"rsync.passwd";

		/// <summary>
		/// Reads SystemDrive on every get, so C: gives C:/cygwin/etc/rsync.passwd. password_read
		/// and password_write both use this location.
		/// </summary>
		public static string password_file
		{
			get
			{
				return string.Format(Environment.GetEnvironmentVariable("SystemDrive") + @"/cygwin/etc/{0}", passwordFileName);

			}
		}

		/// <summary>
		/// Reads the whole file with one Read call into a buffer sized from its length and decodes
		/// it as UTF-8. Every byte, including any trailing newline, comes back in the string. Any
		/// exception, such as a missing file, yields null.
		/// </summary>
		public static string password_read()
		{
			string pass_path;
			//パスワードファイルの確認
			pass_path = password_file;
			try
			{
				//パスワードを開く
				FileStream fsCmd = new FileStream(pass_path,
					FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

				//ファイルバイトのサイズを確保
				int ByteLength = (int)fsCmd.Length;
				byte[] ByteData = new byte[ByteLength];

				//ファイルバイトのデータ読込み
				fsCmd.Read(ByteData, 0, ByteLength);
				fsCmd.Close();

				//UTF-8のバイト配列に対して文字列変換
				string passwd = System.Text.Encoding.UTF8.GetString(ByteData);

				return passwd;	// 正常

			}
			catch
			{
				//パスワードファイルの読込み失敗
				return null;	// 異常
			}
		}



		//	パスワードファイルの作成
		public static bool password_write(string passwd)
		{
			// FileMode.Create replaces any existing file, so afterwards the file holds exactly
			// passwd encoded as UTF-8. Any exception, including the one GetBytes throws for a null
			// passwd, returns false.
			string pass_path;

			//パスワードファイルの確認
			pass_path = password_file;

			try
			{
				//UTF-8のバイト配列に変換
				byte[] Writebyte = System.Text.Encoding.UTF8.GetBytes(passwd);

				//UTF-8のバイト配列のサイズを確保
				int WriteByteLength = Writebyte.Length;

				FileStream fsCmd = new FileStream(pass_path,
					FileMode.Create, FileAccess.Write, FileShare.ReadWrite);

				fsCmd.Write(Writebyte, 0, WriteByteLength);
				fsCmd.Close();

				return true;
			}
			catch
			{
				return false;
			}
		}






	}
}
