/*
 * Builds the rsync argument string for one folder pair of a backup task, along with the constants,
 * event numbers and file names it relies on. DataList holds those constants and, per instance, the
 * parsed task in Replication_List with its item count list_lim. ComCreate.Rsync_command first
 * checks the local folder and turns it into a cygwin path. It then sets the password file's mode
 * through chmod, runs the ls_sonar tool twice and reads its two list files to find the target
 * address and share name. Finally it assembles the rsync options and URL. If a check fails, it
 * logs an event, appends to ErrorLog and returns one of the DataList.ErrorCode.CodeMake strings
 * instead of a command.
 */
using System;
using System.IO;
using System.Threading;
using System.Net.Sockets;
using System.Diagnostics;
using System.Text;
using System.Web;
using RsyncModule;

namespace BackupTaskSync
{
	/// <summary>
	/// Shared constants plus one task's replication settings. The event numbers are passed as the
	/// last argument of EventUtil calls. Relative names such as set_file, err_list, lslist and
	/// dstlist resolve against the process's working directory when opened as files.
	/// </summary>
	class DataList
	{
		//通知番号
		public const int event_found_folder =	0;		//フォルダが見つからない
		public const int event_delete = 1;				//削除中にエラー発生
		public const int event_lock = 2;				//同期モードにロックをかけるフォルダがない
		public const int event_rsync_error = 3;			//文法エラーなどを含めた同期エラー
		public const int event_timeout = 4;				//タイムアウトエラー
		public const int event_fail_password = 5;		//パスワードファイルのアクセスエラー
		public const int event_sharefolder_found = 6;	//共有フォルダの取得失敗
		public const int event_found_taskname = 7;		//ファイルの送信記述がない
		public const int event_errlist_open_error = 8;	//エラーサーバー記入ファイルのオープンエラー
		public const int event_foud_passwordfile = 9;	//ユーザPass記入ファイルがない
		public const int event_fail_errlist_check = 10;	//エラーサーバー記載ファイルのオープンエラー
		public const int event_fail_passwordfile_access = 11;	//パスワードファイルのアクセス権変更エラー
		public const int event_net_error = 12;			//Windowsパスのドライブ名検索失敗
		public const int event_found_rsync = 13;		//Rsync.exeがない
		public const int event_found_rsfwdc = 14;		//rsfwdc.exe（SSL転送ファイル）がない
		public const int event_command_error = 15;		//コマンド発行がエラー終了した
		public const int event_fail_rsync = 16;			//非同期のrsyncを実行できず終了
		public const int event_lan_cut = 17;			//ローカルネットワークが切断されている可能性がある
		public const int event_fail_make_old_log = 18;	//古いログを作成に失敗
		public const int event_fail_read_inifile = 19;	//ini設定ファイル読み込みに失敗
		public const int event_fail_open_inifile = 20;	//ini設定ファイルオープンに失敗
		public const int event_delete_send_folder = 21;
		public const int event_fail_make_strat_log = 34;//ログ開始文を記入できなかった
		public const int event_fail_make_end_log = 35;	//ログ終了文を記入できなかった
		public const int event_disc_sonar_failed = 22;		//ドライブ名探査に失敗
		public const int event_share_sonar_failed = 23;		//共有名探査に失敗
		public const int event_hostname_found = 24;		//ホスト名記載がない
		public const int event_taskname_found = 25;		//同期タスク名記載がない
		public const int event_config_error_Fcnt = 26;	//同期モードへのエラー：タスク総数Fcntエラー
		public const int event_config_error_no = 27;		//同期動作エラー：タスク番号エラー
		public const int event_config_error_no_over = 28;	//同期動作エラー：タスク番号の設定値数がFcntよりも多い
		public const int event_config_error_mode = 29;		//同期動作エラー：モードエラー
		public const int event_config_error_kind = 30;		//同期動作エラー：モードの記載がない
		public const int event_config_error_input = 31;		//同期動作エラー：取得先フォルダの記載がない
		public const int event_config_error_output = 32;	//同期動作エラー：送信先フォルダの記載がない
		public const int event_config_error_open = 33;
		public const int event_ptnFile_found = 36;			//excludeファイルがない

		//XMLイベント通知番号
		public const int event_xml_file_error = 4000;	//XMLファイルがない
		public const int event_xml_read_error = 4001;	//XMLファイルの読み込みエラー
		public const int event_xml_open_error = 4002;	//XMLファイルのオープンエラー

		public const int event_out_normal = 5000;	//正常
		public const int event_out_error = 5001;	//失敗
		public const int event_out_check = 5002;	//未成



		//クライアント動作通知（Info：10000番台）
		public const int info_backup_start = 10000;			//バックアップ開始
		public const int info_backup_end	= 10001;			//バックアップ終了
		public const int info_backup_error_end = 10002;		//バックアップ失敗のため、2度と実行して失敗しました
		public const int info_backuptask_start = 10003;		//バックアップタスク開始：
		public const int info_backuptask_end = 10004;		//バックアップタスク終了：
		public const int info_backup_noretry = 10005;		//エラーサーバーに登録されているため、実行しませんでした
		public const int info_backup_error_cmd	 = 10006;		//コマンドラインエラー
		public const int info_replication_log = 10012;		//ログ作成
		public const int info_error_message = 10099;		//エラーメッセージ

		/// <summary>
		/// The two arrays are parallel: index n pairs a local folder with a target of the form
		/// address@name, which Rsync_command splits at '@'. The mode and the flags apply to every
		/// pair.
		/// </summary>
		public struct RepList		//レプリケーションパス情報
		{
			public string[] My_Folder_Path;				//作業格納先：
			public string[] Send_Host_Name;				//送信先ホスト：
			public string Rsync_Mode;					//オプション：
			public bool Host_Folder_Create;				//ホスト名が入っているフォルダを作る：
			public bool LogFile_Create;					//ログファイル作成
			public bool SSL_Sender;						//SSL通信
			public bool ZIP_Sender;						//ZIP圧縮
			public bool Error_Retry;					//エラーサーバー記載
			public bool All_Overwrite;					//--I上書き
		}	

		/// <summary>
		/// Filled by ListFile.Backup_List_Read. It is a struct field, so assignments through a
		/// DataList reference change it in place.
		/// </summary>
		public RepList Replication_List;

		public const string event_xml_source_str = "BackupTaskSync";				//XML用ログ名


		/// <summary>
		/// Windows path built from the SystemDrive environment variable; password_change and the
		/// --password-file option name the same file by its cygwin path, /etc/rsync.passwd.
		/// </summary>
		public static readonly string password_file = Environment.GetEnvironmentVariable("SystemDrive") + "/cygwin/etc/rsync.passwd";		//パスワードファイル
		public const string password_change = "600 /etc/rsync.passwd";				//パスワードファイルのアクセス権
		public const string StartupPath = "/ExampleVendor/WSUtil/Backup_Replication";	//管理ファイル格納場所
		public const string set_file = "BackupSchedule.bptl";									//ini書き込みファイル
		public const string err_list = "ErrorTaskList.bptl";						//エラーサーバー記載ファイル

		/// <summary>
		/// Directory of the cygwin tools; PassWord_change appends chmod_exe to it, which is why
		/// those names begin with '/'.
		/// </summary>
		public static readonly string rsync_dir = Environment.GetEnvironmentVariable("SystemDrive") + "/cygwin/bin";		//cygwin内のrsyncの場所
		public const string rsync_exe = "/rsync.exe";			//cygwin内のrsync
		public const string rsync_ssl = "/rsfwdc.exe";			//ssl用rsync	
		public const string chmod_exe = "/chmod.exe";			//chmodコマンド

		public const string ls_sonar = "ls_sonar_w.exe";		//ドライブ、フォルダ探査ファイル
		public const string backup_log = "/log";				//バックアップ毎にログを格納するファイル名
		public const string lslist = "ls_list.lsw";				//BS取得ファイル
		public const string dstlist = "backup_dstlist.lsw";		//共有フォルダ名取得ファイル
		public const string SearchPassword = "SearchPassword";	//BSにあるユーザ名パス取得用

		public const string log_extension = ".log";				//本日付けのログの終わり
		public const string old_extension = "_old.log";			//古いログの終わり
		public const string err_xml = "err/BackupTaskSync.xml";	//XML用ファイル名

		/// <summary>
		/// The only values accepted on a schedule file's Mode: line. Rsync_command compares against
		/// Mode_over_Dif and Mode_Normal.
		/// </summary>
		public const string Mode_over_inc = "Overwrite_Inc";		//上書きモードxmlファイル記述名
		public const string Mode_over_Dif = "Overwrite_Diff";		//差分上書きxmlファイル記述名		
		public const string Mode_Normal = "Normal_Backup";			//通常モードxmlファイル記述名

		/// <summary>
		/// Item count read from the F_cnt line; it sizes both arrays of Replication_List.
		/// </summary>
		public  int list_lim;				//データ記載最大数

		//ログファイルの最大容量
		public const long	log_lim =	1024 * 1024;
		//excludeファイル
		public const string Exclude_BackupName = "/Backup_";			//同期を行う除外ファイル名マスク
		public const string Exclude_ReplicationName = "/Replication_";	//共有フォルダの除外ファイル名マスク
		public const string Exclude_ExtensionName = ".eptn";			//excludeファイル拡張子
		/// <summary>
		/// Rsync_command tests for the exclude file through this Windows path, while the command
		/// line names the same file as /etc/exclude/Backup/… inside cygwin.
		/// </summary>
		public static readonly string Cygwin_etc = Environment.GetEnvironmentVariable("SystemDrive") + "/cygwin/etc";				//パスワードやexcludeの格納名
		public const string Exclude_Backup = "/exclude/Backup";		//excludeファイル格納名
		public const string Exclude_Replication = "/exclude/Replication";	//excludeファイル格納名
		public const string Command_Exclude = "/etc/exclude/Backup/";		//コマンド発行時のパス名
		public const string Command_Exclude_Name = "/Backup_";				//excludeファイル名


		/// <summary>
		/// Substrings of rsync output, plus the codes Rsync_command returns instead of a command
		/// line when a check fails.
		/// </summary>
		public struct ErrorCode
		{
			public const string Errores_noFold_errs = "@ERROR: chdir failed";								//rコマンドエラー表示
			public const string Errores_passwd_errs = "@ERROR: auth failed on module test";					//パスワードファイル不具合
			public const string Errores_Lancut_errs = "rsync error: error in rsync protocol data stream";	//して終了しました
			public const string Errores_Lancut_peer = "rsync: read error: Connection reset by peer";		//相手からのコネクションリセット
			public const string Errores_Lancut_fail = "rsync: writefd_unbuffered failed to write";			//書き込み中にエラー発生
			public const string Errores_timout_errs = "rsync error: timeout in data send/receive";			//通知エラー（サーバーから）
			public const string Errores_timout_time = "[sender] io timeout after";							//通知エラー（クライアントから一定時間経過）

			public const string Warning_busies_errs = "rsync error: some files/attrs were not transferred";//機器側でファイルオープン中
			public const string Warning_busies_file = "rsync: send_files failed to open";					//同上

			public const string Warning_vanish_errs = "rsync warning: some files vanished before they could be transferred";//ファイルまたはフォルダエラー
			public const string Warning_vanish_file = "file has vanished";			//同上
			public const string Warning_vanish_dire = "directory has vanished";		//同上

			//rsync.exeへ行かずにエラー表示することを試みたエラーメッセージ
			public const string CodeMake_err_sonar = "Error_ls_sonar";				//lsソナーよりエラー発生
			public const string CodeMake_err_noFind = "Not_Find_File";				//送信先ファイルがない
			public const string CodeMake_err_noPass = "Not_Find_Pass";				//ユーザPassファイルがない
			public const string CodeMake_err_noPath = "Not_Find_HostIP";			//ホスト（送信先）IPアドレスが見つからない
			public const string CodeMake_err_noPtnF = "Not_Find_PutternFile";		//Excludeファイルがない

		}
		/// <summary>
		/// Reads the environment variable on each call; the result is null when ProgramFiles is
		/// unset.
		/// </summary>
		public static string ProgramFiles_Path()
		{
			return Environment.GetEnvironmentVariable("ProgramFiles");
		}
	}
	

	/// <summary>
	/// Builds rsync command lines and runs the helper tools they need; like ListFile, it logs
	/// through the ErrorString set by xml_copy.
	/// </summary>
	class ComCreate
	{
        ErrorString EventStr = new ErrorString();

        public void xml_copy(ErrorString EventStr_O)
        {
            EventStr = EventStr_O;
        }

        /// <summary>
        /// Returns the argument string for pair FolderPare, or a CodeMake code. The order matters:
        /// Windows_path_Creat must run before path_divide can split its output, and both the module
        /// name and the URL need the results of the sonar steps.
        /// </summary>
        public string Rsync_command(DataList.RepList List_Data, int FolderPare, DateTime dtNow, string TaskName, ref string ErrorLog)
		{
			string cmd = null;
			string dstname = null, options = null, timestr = null, start_path = null, end_path = null;
			int nLen, mae;
			string host_Addr_str, host_name_str;
			string Sonar_IpAddress = null, driveName = null;

			// The entry must contain '@'. The text before it is looked up as a host in the address
			// list, and the text after it as a folder in the share list; "nas1@docs" gives "nas1"
			// and "docs".
			mae = List_Data.Send_Host_Name[FolderPare].IndexOf('@');
			nLen = List_Data.Send_Host_Name[FolderPare].Length;
			int ushiro = mae + 1;
			host_Addr_str = List_Data.Send_Host_Name[FolderPare].Substring( 0, mae);
			host_name_str = List_Data.Send_Host_Name[FolderPare].Substring(ushiro, nLen - ushiro);

			//作業ファイルとrsync実行ファイル判定
			if (!Directory.Exists(WindowsPath.Local_Path(List_Data.My_Folder_Path[FolderPare])))	//作業フォルダ確認
			{
				EventUtil.Error( EventStr.Error_Source_Names,EventStr.EventID_0000[0] + "\r\n" + List_Data.My_Folder_Path[FolderPare], DataList.event_found_folder);
				ErrorLog = ErrorLog + EventStr.EventID_0000[0] + "\r\n" + List_Data.My_Folder_Path[FolderPare] + '\n';
				return DataList.ErrorCode.CodeMake_err_noFind;
			}

			//Windows環境のパス処理（cygwin用パス記入）
			if (Windows_path_Creat( ref start_path, List_Data.My_Folder_Path[FolderPare]) == false)
			{
				// Windows_path_Creat returns false for paths starting with two backslashes, so a
				// network path given as the local folder stops here.
				EventUtil.Error( EventStr.Error_Source_Names,EventStr.EventID_0000[12], DataList.event_net_error);
				ErrorLog = ErrorLog + EventStr.EventID_0000[12] + "\r\n" + List_Data.My_Folder_Path[FolderPare] + '\n';
				return DataList.ErrorCode.CodeMake_err_noPath;
			}


			//パスワードファイルの存在を確認する
			if (File.Exists(DataList.password_file))
			{
				//パスワードファイルを600へ変更する
				if (PassWord_change() == false)
				{
					// The password file must exist and chmod must succeed before any probing,
					// because the sonar step and --password-file both use it.
					EventUtil.Error( EventStr.Error_Source_Names,EventStr.EventID_0000[11], DataList.event_fail_passwordfile_access);
					ErrorLog = ErrorLog + EventStr.EventID_0000[11] + '\n';
					return DataList.ErrorCode.CodeMake_err_noPass;
				}
			}
			else
			{
				EventUtil.Error( EventStr.Error_Source_Names,EventStr.EventID_0000[9], DataList.event_foud_passwordfile);
				ErrorLog = ErrorLog + EventStr.EventID_0000[9] + '\n';
				return DataList.ErrorCode.CodeMake_err_noPass;
			}


			//書き込まれた共有リソース名と書き込みパスワードを実験する
			//共有リソース名と書き込みパスワードをファイルから探しだす
			if (ls_sonar_drive(null, true) == true)	//ドライブ探査ができたら
			{
				// The first ls_sonar run is followed by an address lookup, a second run against
				// that address with the stored password, and then the share lookup. Failures in
				// this chain are logged but do not return here.
				if (lslist_read( ref Sonar_IpAddress, host_Addr_str) == true)	//一致したIPアドレスが見つかったら
				{
					if (ls_sonar_drive(Sonar_IpAddress, false) == true)		//一致したIPアドレスの共有名の書き込みパスワードを実験し、合っていたら
					{
						if (dstlist_read( ref driveName, host_name_str, host_Addr_str) == false)	//一致した共有リソース名をファイルから探しだし、見つからなかったら
						{
							EventUtil.Error( EventStr.Error_Source_Names,EventStr.EventID_0000[6] + "\r\n" + List_Data.Send_Host_Name[FolderPare], DataList.event_sharefolder_found);
							ErrorLog = ErrorLog + EventStr.EventID_0000[6] + "\r\n" + List_Data.Send_Host_Name[FolderPare] + '\n';
						}
					}
					else
					{
						EventUtil.Error( EventStr.Error_Source_Names,EventStr.EventID_0000[23] + "\r\n" + List_Data.Send_Host_Name[FolderPare], DataList.event_share_sonar_failed);
						ErrorLog = ErrorLog + EventStr.EventID_0000[23] + "\r\n" + List_Data.Send_Host_Name[FolderPare] + '\n';
					}
				}
				else		//IPアドレスが見つからなかったら
				{
					EventUtil.Error( EventStr.Error_Source_Names,EventStr.EventID_0000[24] + "\r\n" + List_Data.Send_Host_Name[FolderPare], DataList.event_hostname_found);
					ErrorLog = ErrorLog + EventStr.EventID_0000[24] + "\r\n" + List_Data.Send_Host_Name[FolderPare] + '\n';
				}
			}
			else		//ドライブ探査ができなかったら
			{
				EventUtil.Error( EventStr.Error_Source_Names,EventStr.EventID_0000[22] + "\r\n" + List_Data.Send_Host_Name[FolderPare], DataList.event_disc_sonar_failed);
				ErrorLog = ErrorLog + EventStr.EventID_0000[22] + "\r\n" + List_Data.Send_Host_Name[FolderPare] + '\n';
			}

			// Any failure above leaves driveName or Sonar_IpAddress null, because driveName can
			// only be set after an address was found. This one check returns the sonar code for
			// all of those cases.
			if (driveName == null || Sonar_IpAddress == null)
			{
				return DataList.ErrorCode.CodeMake_err_sonar;
			}

			// Unless the drive name is WinBuf, the folder name is URL-encoded as UTF-8. '_' and
			// '-' are escaped by hand because UrlEncode leaves them as they are, and '/' in the
			// drive name becomes '_'. For example, folder "my-docs" with drive "a/b" gives module
			// name "a_b_my%2ddocs".
			if (driveName != @"WinBuf")
			{
				string MID_String = HttpUtility.UrlEncode( host_name_str, System.Text.Encoding.GetEncoding("utf-8"));
				host_name_str = MID_String;
				host_name_str = host_name_str.Replace("_", "%5f");
				host_name_str = host_name_str.Replace("-", "%2d");
				string xml1 = driveName.Replace('/', '_');			//置き換え
				driveName = xml1;
			}
			dstname = driveName + "_" + host_name_str;					//ドキュメントルート名取得


			//基本コマンドラインオプションを作成
			options = "-rptlv0";
			if (List_Data.ZIP_Sender == true)
			{
				options = options + "z";
			}

			if (List_Data.All_Overwrite == true)
			{
				options = options + "I";
			}

			// Only Overwrite_Diff adds --delete. The other two modes keep files that exist only at
			// the destination.
			if (List_Data.Rsync_Mode == DataList.Mode_over_Dif)
			{
				options = options + " --delete";		//差分上書きなら、送信先にだけあるものは削除
			}

			//ファイルの属性を変更する（BS-WXで表示可能にする）
			options = options + " --chmod=a+rwx";

			//タイムアウトを設定
			options = options + " --timeout=" + RsyncSetting.Timeout.ToString();

			//帯域幅制限
			options = options + " --bwlimit=8192";

			//パスワードファイルの記述
			options = options + " --password-file=/etc/rsync.passwd";


			//動的パス変更（日付など）
			if (List_Data.Rsync_Mode == DataList.Mode_Normal)	//通常モードならば
			{
				// Normal mode sends the parent of the local folder, includes only the folder
				// itself and excludes every other top-level entry, into a new destination folder
				// named by the current minute. For example, the quoted "/cygdrive/c/Data/Work"
				// becomes source "/cygdrive/c/Data/" with --include="/Work".
				path_divide( start_path, ref end_path, ref timestr);
				options = options + " --include=" + timestr;
				options = options + " --exclude=/*";
				start_path = end_path;
				timestr = "/" + dtNow.ToString( "yyyyMMddHHmm") + "/";
			}
			else if (List_Data.Host_Folder_Create == true)
			{
				// Same split as normal mode, but every run writes into the fixed /_backups/
				// folder.
				path_divide( start_path, ref end_path, ref timestr);
				options = options + " --include=" + timestr;
				options = options + " --exclude=/*";
				start_path = end_path;
				timestr = "/_backups/";
			}
			else
			{
				// The slash lands after the closing quote, and the command-line parser joins it to
				// the same argument, so rsync copies the folder's contents. timestr stays null,
				// which concatenates as empty, so the URL ends at the module name.
				start_path = start_path + "/";
			}

			//excludeファイルの存在を実験
			if (File.Exists( DataList.Cygwin_etc + DataList.Exclude_Backup + "/" + TaskName + DataList.Exclude_BackupName + String.Format( "{0:D2}", FolderPare) + DataList.Exclude_ExtensionName) == false)
			{
				// The exclude file depends on the task and the zero-based pair index, padded to
				// two digits: task T with pair 3 needs exclude/Backup/T/Backup_03.eptn under
				// Cygwin_etc.
				EventUtil.Error( EventStr.Error_Source_Names,EventStr.EventID_0000[36] + "\r\n" + DataList.Cygwin_etc + DataList.Exclude_Backup + "/" + TaskName + DataList.Exclude_BackupName + String.Format( "{0:D2}", FolderPare) + DataList.Exclude_ExtensionName, DataList.event_ptnFile_found);
				ErrorLog = ErrorLog + EventStr.EventID_0000[36] + "\r\n" + DataList.Cygwin_etc + DataList.Exclude_Backup + "/" + TaskName + DataList.Exclude_BackupName + String.Format( "{0:D2}", FolderPare) + DataList.Exclude_ExtensionName + '\n';
				return DataList.ErrorCode.CodeMake_err_noPtnF;
			}

			options = options + " --exclude-from=";				//exclude
			// The same file as checked above, named by its cygwin path and quoted as one argument.
			options = options + "\"/etc/exclude/Backup/" + TaskName + "/Backup_" + String.Format( "{0:D2}", FolderPare) + ".eptn\"";

			//ローカルのポートにリダイレクトし、ポート転送する
			if (List_Data.SSL_Sender == true)
			{
				// With SSL, the string starts with the resolved address and 8873, and the URL
				// targets localhost. Without SSL, the URL targets the resolved address directly.
				// In both cases dstname is the login user and the module name.
				cmd = Sonar_IpAddress + " 8873 " + options + start_path + " rsync://" + dstname + "@localhost/" + dstname + timestr;
			}
			else
			{
				cmd = options + start_path + " rsync://" + dstname + "@" + Sonar_IpAddress + "/"  + dstname + timestr;
			}

			return cmd;
		}

		/// <summary>
		/// Splits a quoted path at its last '/'. The directory part keeps everything up to and
		/// including that slash and gets a closing quote. The folder part gets an opening quote and
		/// '/' before the last segment, and keeps that segment's closing quote. The input must
		/// already carry both quotes from Windows_path_Creat.
		/// </summary>
		public void path_divide( string path, ref string directory, ref string folder)
		{
			int end = path.LastIndexOf('/') + 1;
			int max = path.Length;

			directory = path.Substring(0, end) + '"';
			folder = "\"/" + path.Substring(end, max - end);
		}


		/// <summary>
		/// Runs cygwin chmod with password_change. More than one character on standard error, which
		/// is logged, or any exception such as a missing chmod.exe, yields false.
		/// </summary>
		public bool PassWord_change()
		{
			try
			{
				Process proc = new Process();
				proc.StartInfo.FileName = DataList.rsync_dir + DataList.chmod_exe;
				proc.StartInfo.CreateNoWindow = true;
				proc.StartInfo.UseShellExecute = false;
				proc.StartInfo.RedirectStandardInput = false;
				proc.StartInfo.RedirectStandardOutput = true;
				proc.StartInfo.RedirectStandardError  = true;
				proc.StartInfo.StandardErrorEncoding = System.Text.Encoding.UTF8;
				proc.StartInfo.Arguments = DataList.password_change;
				proc.Start();
				string proc_result = proc.StandardError.ReadToEnd();
				if (proc_result.Length > 1)
				{
					EventUtil.Error( EventStr.Error_Source_Names,proc_result, DataList.info_error_message);
					return false;
				}
			}
			catch (Exception eri_e)
			{
				EventUtil.ExceptionError(  EventStr.Error_Source_Names,eri_e, DataList.info_error_message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Converts a drive-letter path into a quoted cygwin path with a leading space, ready to
		/// append to the options. For example, C:\Data\Work\ becomes "/cygdrive/c/Data/Work" with
		/// quotes: the drive letter is lowercased, backslashes become slashes and trailing slashes
		/// are dropped. The path must contain ':'.
		/// </summary>
		public bool Windows_path_Creat( ref string Rsync_Source, string Windows_path)
		{
			int nLen, shape;

			string Start = "\\\\";
		//************************************************
			if (Windows_path.StartsWith(Start))		//ネットワークパスだったら
			{
				return false;
			}
		//************************************************
			nLen = Windows_path.Length;

			shape = Windows_path.IndexOf(':');

			int ushiro = shape + 1;

			string drive = Windows_path.Substring( 0, shape);

			string Network_path = Windows_path.Substring( ushiro, nLen - ushiro);

			//'\'を'/'に置き換え、最後の'/'を消す
			Network_path = Network_path.Replace("\\", "/");
			// TrimEnd removes every trailing slash, so "C:\" gives "/cygdrive/c" with nothing
			// after it.
			Rsync_Source = " \"/cygdrive/" + drive.ToLower() + Network_path.TrimEnd('/') + "\"";

			return true;
		}

		//ほしいIPアドレスのみをアドレスをlslistファイルから取得する
		public bool lslist_read( ref string IPadress, string hostName)
		{
			// Scans ls_list.lsw for the first line starting with "hostName<>" and returns the
			// field after it; "nas1<>addr<>more" gives "addr". The match is case-sensitive.
			// Returns false when no line matches, when that field has no closing "<>", or when the
			// file cannot be read.
			try
			{
				string Str = null;
				bool Status = false;

				//lslist.lswを探す	
				FileStream file = new FileStream(DataList.lslist, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				int bufferlen = (int)file.Length;
				byte[] byteData = new byte[bufferlen];
				file.Read(byteData, 0, bufferlen);
				file.Close();

				string Set_Text = System.Text.Encoding.UTF8.GetString(byteData);
				StringReader st = new StringReader(Set_Text);

    			//1行ずつ読む
				hostName = hostName + "<>";
				do
				{
					Str = st.ReadLine();		//CrLf単位で読む

					if (Str == null)
					{
						break;
					}

					if (Str.StartsWith( hostName))
					{
						Str = Str.Replace( hostName, "");

						//*******************************
						int shape = Str.IndexOf("<>");

						if (shape == -1)
						{
							return false;
						}
						//********************************

						IPadress = Str.Substring( 0, shape);
						Status = true;
						break;
					}
				}while(Str != null);

				st.Close();		//ストリーム切り離し

				return Status;
			}

			catch (Exception eri_e)
			{
				EventUtil.ExceptionError(  EventStr.Error_Source_Names,eri_e, DataList.info_error_message);
				return false;
			}
		}

		/// <summary>
		/// Reads backup_dstlist.lsw, whose lines hold host&lt;&gt;folder&lt;&gt;drive&lt;&gt;…; the
		/// first line matching both hostName and folderName supplies the drive field. A line with
		/// the right host but another folder does not stop the scan. If nothing matches, driveName
		/// is left untouched and the method returns false.
		/// </summary>
		public bool dstlist_read( ref string driveName, string folderName, string hostName)
		{
			try
			{
				string Str = null;
				bool Status = false;
				bool Found = false;


				//backup_dstlist.lswを探す	
				FileStream file = new FileStream(DataList.dstlist, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				int bufferlen = (int)file.Length;
				byte[] byteData = new byte[bufferlen];
				file.Read(byteData, 0, bufferlen);
				file.Close();

				string Set_Text = System.Text.Encoding.UTF8.GetString(byteData);
				StringReader st = new StringReader(Set_Text);


    			//1行ずつ読む
				hostName = hostName + "<>";
				folderName = folderName + "<>";
				while (true)
				{
					Str = st.ReadLine();		//CrLf単位で読む

					if (Str == null)
					{
						break;
					}

					if (Str.StartsWith(hostName) == true)
					{
						Str = Str.Replace(hostName, "");

						if (Str.StartsWith(folderName) == true)
						{
							Found = true;
							break;
						}
					}
				}

				if (Found == true)
				{
					Str = Str.Replace(folderName, "");

					int shape = Str.IndexOf("<>");

					if (shape == -1)
					{
						return false;
					}

					driveName = Str.Substring( 0, shape);
					Status = true;
				}

				st.Close();		//ストリーム切り離し

				return Status;
			}

			catch (Exception eri_e)
			{
				EventUtil.ExceptionError(  EventStr.Error_Source_Names,eri_e, DataList.info_error_message);
				return false;
			}
		}	

		//パスワードをファイルから取得する
		public string password_read()
		{
			// Returns the first line of the password file. The result is null when the file is
			// empty or cannot be opened.
			try
			{
				string passwd;

				//rsync.passwdを探す
				StreamReader sr;
				sr = new StreamReader(DataList.password_file, System.Text.Encoding.GetEncoding("utf-8"));

				passwd = sr.ReadLine();		//１行目パスワードをpasswdへ

				sr.Close();		//ストリーム切り離し

				return passwd;
			}

			catch (Exception eri_e)
			{
				EventUtil.ExceptionError(  EventStr.Error_Source_Names,eri_e, DataList.info_error_message);
				return null;
			}
		}

		//コマンドライン引数を引用符で囲む
		private static string Quote_Argument(string value)
		{
			// Quotes one argument by Windows command-line rules: backslashes are literal unless
			// they come before a quote or the closing quote, where they are doubled, and each
			// embedded quote gets one extra backslash. For example, a"b becomes "a\"b" and x\
			// becomes "x\\". A null value yields an empty string.
			if (value == null)
			{
				return "";
			}
			StringBuilder quoted = new StringBuilder("\"");
			int slashes = 0;
			foreach (char ch in value)
			{
				if (ch == '\\')
				{
					slashes++;
					continue;
				}
				quoted.Append('\\', ch == '"' ? slashes * 2 + 1 : slashes);
				quoted.Append(ch);
				slashes = 0;
			}
			quoted.Append('\\', slashes * 2);
			quoted.Append('"');
			return quoted.ToString();
		}

		//ドライブ探査し、できたかどうか
		public bool ls_sonar_drive( string StrIpAddress, bool discover)
		{
			// Checks for ls_sonar_w.exe by its name relative to the working directory. With
			// discover true, the arguments are "-b -a", or "-i addr -a" when an address is given;
			// otherwise they are "-i addr -s -p" followed by the quoted password from
			// password_read. Returns false if the tool is missing, fails to start, or writes more
			// than one character to standard error. ReadToEnd waits until the tool closes standard
			// error.
			string cmdline;

			//ファイルの存在確認
			if ((File.Exists( DataList.ls_sonar)) == false)
			{
				return false;
			}
			//コマンドライン作成
			if (discover == true)
			{
				if (StrIpAddress == null)
				{
					cmdline = "-b -a";
				}
				else
				{
					cmdline = "-i " + StrIpAddress + " -a";
				}
			}
			else
			{
				cmdline = "-i " + StrIpAddress + " -s -p " + Quote_Argument(password_read());
			}

			try
			{
				//ドライブを探査実行
				Process proc = new Process();
				proc.StartInfo.FileName = DataList.ls_sonar;
				proc.StartInfo.CreateNoWindow = true;
				proc.StartInfo.UseShellExecute = false;
				proc.StartInfo.RedirectStandardInput = false;
				proc.StartInfo.RedirectStandardOutput = false;
				proc.StartInfo.RedirectStandardError  = true;
				proc.StartInfo.StandardErrorEncoding = System.Text.Encoding.UTF8;
				proc.StartInfo.Arguments = cmdline;

				proc.Start();
				string proc_result = proc.StandardError.ReadToEnd();
				if (proc_result.Length > 1)
				{
					EventUtil.Error( EventStr.Error_Source_Names,proc_result, DataList.info_error_message);
					return false;
				}
			}
			catch (Exception eri_e)
			{
				EventUtil.ExceptionError(  EventStr.Error_Source_Names,eri_e, DataList.info_error_message);
				return false;
			}
			return true;
		}
	}
}
