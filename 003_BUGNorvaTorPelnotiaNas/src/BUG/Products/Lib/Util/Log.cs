/*
 * Writes log lines for the whole process through one shared instance, filtered by level and sent
 * to a rotating file set, a UDP syslog target or both, as chosen by Destination. Every level
 * method ends in WriteLine, which prefixes the time, thread ID and level tag. File writes hold a
 * lock on the instance, pick the current file through FindFile and retry on failure. The chosen
 * file name is cached in fileName_. Setters for level, directory and file limits clear it, so the
 * next write picks the file again.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace BUG.Products.Lib.Util
{
	/// <summary>
	/// ログの取扱いのためのクラス
	/// </summary>
	public class Log
	{
		/// <summary>宛先指定用ビットフラグ</summary>
		[Flags]
		public enum DestFlag
		{
			/// <summary>
			/// Values are bits and can be combined. With None, nothing is written and WriteLine
			/// returns false.
			/// </summary>
			None	= 0x00000000,
			File	= 0x00000001,	//ファイルに出力します
			Syslog	= 0x00000004,	//リモートシステムのsyslogに出力します
		}

		/// <summary> ログlevel </summary>
		public enum LogLevel
		{
			/// <summary>
			/// Lower numbers are more severe. Startup is below every limit LimitLevel accepts, so
			/// Startup lines always pass the level check.
			/// </summary>
			Startup				= -1,	/* システム起動中 */
			Emergency			= 0,	/* 緊急        */
			Alert				= 1,	/* 重大        */
			Critical			= 2,	/* クリティカル*/
			Error				= 3,	/* エラー      */
			Warning				= 4,	/* 警告        */
			Notice				= 5,	/* 通知        */
			Information			= 6,	/* 情報        */
			Debug				= 7,	/* デバッグ    */
			Trace				= 8		/*時系列処理 */
		}

		/// <summary>
		/// Gives up to 6 attempts in all, since the loop runs from 0 through this count.
		/// </summary>
		const int WriteRetryMaxCount = 5;		// ログ出力に失敗した際に許容するリトライ回数
		const int WriteRetryIntervalMilliSec = 100;	// ログ出力に失敗した際のリトライ待ち時間[ミリ秒]

		/// <summary>シングルトンパターンのための単体インスタンス</summary>
		static Log sSingleton = new Log();

		/// <summary>出力レベル制限 ex) LimitLevel=2 ならCritical以上のログのみ出力する</summary>
		LogLevel limitLevel_;
		/// <summary>格納ディレクトリパス</summary>
		string directory_;
		/// <summary>アプリケーション名のディレクトリを掘るか</summary>
		bool   needAppNameDirectory_;
		/// <summary>アプリケーション名</summary>
		string appName_;
		/// <summary>出力中ファイルの最大サイズ[MB]</summary>
		int    maxFileSize_;
		/// <summary>保持ファイル数[一周期分]</summary>
		int    maxFileNum_;
		/// <summary>出力先フラグ</summary>
		DestFlag dest_;

		/// <summary> ファイル名を一度開いたら記憶しておく </summary>
		string fileName_ = "";
		/// <summary > ログファイルの拡張子 </summary>
		string LogFileExtension = "log";

		/// <summary>リモートsyslogへ送るためのソケット</summary>
		private UdpClient syslogsocket_;
		/// <summary>リモートsyslog用ポート番号</summary>
		private int syslogport_;
		/// <summary>リモートsyslog用IPアドレス</summary>
		private string syslogdest_;
		/// <summary>自ホスト名</summary>
		private string hostname_;
		/// <summary>syslog出力するファシリティ</summary>
		private int syslogfacility_;

		/// <summary>
		/// コンストラクタはpublicではないので、このクラスのインスタンスを得るためにはstaticメソッドを経由する必要があります。
		/// </summary>
		private Log()
		{
			// Defaults: every level passes, files go to a log folder under the user's Personal
			// folder, 2 MB per file, 10 files kept, and output goes to file only.
			limitLevel_       = LogLevel.Trace;
			directory_        = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/log/";
			needAppNameDirectory_ = true;
			appName_          = Path.GetFileNameWithoutExtension( AppDomain.CurrentDomain.FriendlyName );
			maxFileSize_      = 2;	/* logファイルサイズ						*/
			maxFileNum_       = 10;	/* ログ保持ファイル数							*/
			dest_             = DestFlag.File;
			syslogsocket_ = new UdpClient();
			// Syslog targets UDP port 514 on the local host with facility 1 until SyslogPort or
			// SyslogDest is changed. The facility has no setter.
			syslogport_ = 514;
			syslogdest_ = "127.0.0.1";
			syslogfacility_ = 1;
			try{
				// If the host name cannot be read, syslog headers carry "unknown" instead.
				hostname_ = System.Net.Dns.GetHostName();
			}
			catch{
				hostname_ = "unknown";
			}
		}
		/// <summary>
		/// シングルトンパターン。 このメソッドから、このクラスの唯一のインスタンスを取り出す
		/// </summary>
		public static Log GetInstance()
		{
			return sSingleton;
		}
		/// <summary>
		/// シングルトンパターンで用意させられているらしい更に簡略化したエイリアス
		/// </summary>
		public static Log Ins()
		{
			return sSingleton;
		}
		/// <summary>
		/// シングルトンパターン。if( log==null ) log = Log.GetInstance(); の必要性をなくし掃除のしやすさを向上させた。
		/// </summary>
		public static Log Inst
		{
			get
			{
				return sSingleton;
			}
		}

		/// <summary> ログの出力レベルを制限する ex) LimitLevel=2 ならCritical以上のログのみ出力する </summary>
		public LogLevel LimitLevel
		{
			get
			{
				return this.limitLevel_;
			}
			set
			{
				// Negative limits are rejected, so Startup can never be the limit, and the cached
				// file name is cleared.
				if( value<0 ) throw new AppExcept("Lib.Util.Log.LimitLevel: ログ保存レベルが範囲外です: {0}", value);
				this.limitLevel_ = value;
				this.fileName_ = "";
			}
		}

		/// <summary> ログの出力ディレクトリを変更する </summary>
		public string Directory
		{
			get
			{
				return this.directory_;
			}
			set
			{
				this.directory_ = value;
				this.fileName_ = "";
			}
		}

		/// <summary> ログの出力ディレクトリを初期設定値に戻す </summary>
		public void ResetDirectory()
		{
			this.directory_        = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/log/";
		}
		
		/// <summary> アプリケーション名ディレクトリを掘るか </summary>
		public bool NeedAppNameDirectory
		{
			get
			{
				return this.needAppNameDirectory_;
			}
			set
			{
				this.needAppNameDirectory_ = value;
				this.fileName_ = "";
			}
		}
		
		/// <summary>出力中ファイルの最大サイズ[MB]</summary>
		public int MaxFileSize
		{
			get
			{
				return this.maxFileSize_;
			}
			set
			{
				this.maxFileSize_ = value;
				this.fileName_ = "";
			}
		}

		/// <summary>保持ファイル数[一周期分]</summary>
		public int MaxFileNum
		{
			get
			{
				return this.maxFileNum_;
			}
			set
			{
				this.maxFileNum_ = value;
				this.fileName_ = "";
			}
		}


		/// <summary>出力先を指定したりするビットフラグ</summary>
		public DestFlag Destination
		{
			get
			{
				return this.dest_;
			}
			set
			{
				this.dest_ = value;
			}
		}
		
		/// <summary>出力先リモートsyslogホスト名のポート番号</summary>
		public int SyslogPort
		{
			get
			{
				return this.syslogport_;
			}
			set
			{
				this.syslogport_ = value;
			}
		}

		/// <summary>出力先リモートsyslogホスト名</summary>
		public string SyslogDest
		{
			get
			{
				return this.syslogdest_;
			}
			set
			{
				this.syslogdest_ = value;
			}
		}

		/// <summary>システム起動で一番最初に書く奴</summary>
		public bool WS( String line )
		{
			return WriteLine(LogLevel.Startup, line);
		}
		/// <summary>システム起動で一番最初に書く奴(Writeをフォーマットぢたもの)</summary>
		public bool WS( String inFormat, params object [] inParams )
		{
			// The format overloads call String.Format before the level check, so arguments are
			// formatted even when the line is then dropped.
			return WS(String.Format(inFormat, inParams));
		}

		/// <summary>緊急で気づくべきなので一番に紹介しておきます</summary>
		public bool WEm( String line )
		{
			return WriteLine(LogLevel.Emergency, line);
		}
		/// <summary>緊急で気づくべきなので一番に紹介しておきます(Writeをフォーマットぢたもの)</summary>
		public bool WEm( String inFormat, params object [] inParams )
		{
			return WEm(String.Format(inFormat, inParams));
		}
		/// <summary>直ちに修復が必要なんですよ</summary>
		public bool WA( String line )
		{
			return WriteLine(LogLevel.Alert, line);
		}
		/// <summary>直ちに修復が必要なんですよ(Writeをフォーマットぢたもの)</summary>
		public bool WA( String inFormat, params object [] inParams )
		{
			return WA(String.Format(inFormat, inParams));
		}
		/// <summary>致命的なエラー</summary>
		public bool WC( String line )
		{
			return WriteLine(LogLevel.Critical, line);
		}
		/// <summary>致命的なエラー(Writeをフォーマットぢたもの)</summary>
		public bool WC( String inFormat, params object [] inParams )
		{
			return WC(String.Format(inFormat, inParams));
		}
		/// <summary>普通にエラー</summary>
		public bool WE( String line )
		{
			return WriteLine(LogLevel.Error, line);
		}
		/// <summary>普通にエラー(Writeをフォーマットぢたもの)</summary>
		public bool WE( String inFormat, params object [] inParams )
		{
			return WE(String.Format(inFormat, inParams));
		}
		/// <summary>どちらかと言えばエラー</summary>
		public bool WW( String line )
		{
			return WriteLine(LogLevel.Warning, line);
		}
		/// <summary>どちらかと言えばエラー(Writeをフォーマットぢたもの)</summary>
		public bool WW( String inFormat, params object [] inParams )
		{
			return WW(String.Format(inFormat, inParams));
		}
		/// <summary>通知</summary>
		public bool WN( String line )
		{
			return WriteLine(LogLevel.Notice, line);
		}
		/// <summary>通知(Writeをフォーマットぢたもの)</summary>
		public bool WN( String inFormat, params object [] inParams )
		{
			return WN(String.Format(inFormat, inParams));
		}
		/// <summary>情報</summary>
		public bool WI( String line )
		{
			return WriteLine(LogLevel.Information, line);
		}
		/// <summary>情報(Writeをフォーマットぢたもの)</summary>
		public bool WI( String inFormat, params object [] inParams )
		{
			return WI(String.Format(inFormat, inParams));
		}
		/// <summary>デバッグ時以外使われない</summary>
		public bool WD( String line )
		{
			return WriteLine(LogLevel.Debug, line);
		}
		/// <summary>デバッグ時以外使われない(Writeをフォーマットぢたもの)</summary>
		public bool WD( String inFormat, params object [] inParams )
		{
			return WD(String.Format(inFormat, inParams));
		}
		/// <summary>デバッグ時以外使われない</summary>
		public bool WT( String line )
		{
			return WriteLine(LogLevel.Trace, line);
		}
		/// <summary>デバッグ時以外使われない(Writeをフォーマットぢたもの)</summary>
		public bool WT( String inFormat, params object [] inParams )
		{
			return WT(String.Format(inFormat, inParams));
		}

		/// <summary>現在プロセスの物理メモリ使用量を[KB]でログ出力(レベル Debug)</summary>
		public void DumpPhysicalMemory()
		{
			// WorkingSet64 is in bytes, so dividing by 1024 gives KB, formatted with group
			// separators by the N format.
			long bytes = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / 1024;
			WD("メモリ使用量=" + (bytes).ToString("N"));
		}
		private int mDumpPMCounter = 0;

		/// <summary> 指定レベルのログを1行、設定された出力先に書き出す </summary>
		private bool WriteLine( LogLevel level, String line )
		{
			bool success = false;

			// A level numerically above the limit is dropped. With limit Error (3), a Warning (4)
			// returns false at once.
			if( (int)level > (int)this.limitLevel_ )
			{
				return success;	//出力先に書いちゃいけないエラーレベルっ!!
			}

			DateTime lot = DateTime.Now;
			String tag;
			
			// When the counter is a multiple of 10, the tag also carries the working set in KB
			// between angle brackets.
			if( mDumpPMCounter % 10 == 0 ) {
				long bytes = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / 1024;
				// The tag is local time to milliseconds, the thread ID in parentheses, a colon and
				// a level marker such as [E].
				tag = lot.ToString("yyyy/MM/dd HH:mm:ss:fff") + ThreadStr() + ":" + LevelStr(level) + "<" + (bytes).ToString("N") + "> ";
			}
			else {
				tag = lot.ToString("yyyy/MM/dd HH:mm:ss:fff") + ThreadStr() + ":" + LevelStr(level) + " ";
			}

			if( (this.dest_ & DestFlag.File) != 0 )
			{
				string wroteFilePath = this.directory_;
				if( this.needAppNameDirectory_ )
				{
					// The app name is appended directly, so the directory needs its own trailing
					// separator, as the default "/log/" has.
					wroteFilePath = wroteFilePath + this.appName_;
				}

				// The lock keeps directory creation, file choice and the append together, so only
				// one thread at a time picks and writes the file.
				lock( this )
				{
					MakeLogDirectory(wroteFilePath);
					String filePath = FindFile(wroteFilePath);

					// Each failed attempt waits 100 ms while still holding the lock. After the
					// last failure the line is not written and success stays false.
					for(int i=0; i<=WriteRetryMaxCount; ++i)
					{
						try
						{
							FileStream fs				= new FileStream(filePath, FileMode.Append, FileAccess.Write);
							StreamWriter sw				= new StreamWriter(fs);
							String added				= tag + line;
							sw.WriteLine(added);
							sw.Close();
							fs.Close();

							success = true;
							break;
						}
						catch
						{
							System.Threading.Thread.Sleep(WriteRetryIntervalMilliSec);
						}
					}
				}
			}

			// Syslog gets only Emergency through Debug, so Startup and Trace lines go to file
			// only. Syslog sending never changes the return value.
			if( (this.dest_ & DestFlag.Syslog) != 0 && LogLevel.Emergency <= level && level <= LogLevel.Debug )
			{
				// Priority is facility times 8 plus the level. Facility 1 with Error (3) gives 8 |
				// 3 = 11, sent as "<11>".
				int priority = syslogfacility_<<3 | (int) level;
				String header = String.Format("<{0}> {1} ", priority, hostname_);
				// Header, app name, tag and line are encoded with code page 932 and sent as one
				// UDP datagram.
				byte[] buf = System.Text.Encoding.GetEncoding(932).GetBytes(header + appName_ + " " + tag + line);
				syslogsocket_.Send(buf, buf.Length, syslogdest_, syslogport_);
			}
			return success;
		}

		/// <summary> 出力先ディレクトリがなかったら掘る </summary>
		private void MakeLogDirectory(string outputDirectory)
		{
			if ( ! System.IO.Directory.Exists( outputDirectory ) ) 
			{
				System.IO.Directory.CreateDirectory( outputDirectory ) ;
				System.Console.WriteLine( "{0} was created successfully at {1}."
					, outputDirectory
					, System.IO.Directory.GetCreationTime( outputDirectory ) ) ;
			}
		}

		/// <summary> 有効なファイル名を得る </summary>
		private String FindFile( String outputDirectory )
		{
			//最後に出力したファイルを書いてよいかはサイズで判断する
			if( fileName_.Length <= 0 )
			{
				// On the first write, or after a setter cleared the name, the newest existing log
				// file is tried so logging continues in it.
				fileName_ = FileUtil.FindNewestFileName(outputDirectory, LogFileExtension );	//起動して初めてのログ出力なら... とりあえずディレクトリにあるログファイルの中で一番新しいものを試すことにする
			}

			FileInfo fileInfo = null;
			try
			{
				fileInfo = new FileInfo(fileName_);
			}
			catch{}

			// A new name is chosen when the path is invalid, the file is missing, or it is larger
			// than MaxFileSize MB; 2 MB is 2,097,152 bytes.
			if( fileInfo==null || fileInfo.Exists==false || fileInfo.Length > this.maxFileSize_*1024*1024 )	//サイズオーバーなら別ファイルを書く
			{
				fileName_ = FileUtil.FindNewFileName(outputDirectory, LogFileExtension, this.maxFileNum_ );	//新規ファイル名を得る
				// When no new name is given, the oldest file is deleted and its name reused. If
				// the delete fails, the name becomes empty and the writes that follow fail until
				// their retries run out.
				if( fileName_.Length <= 0 )
				{
					fileName_ = FileUtil.FindOldestFileName(outputDirectory, LogFileExtension);				//もう新規ファイル作っちゃ駄目なので刷新します
					try
					{
						File.Delete(fileName_);
					}
					catch
					{
						fileName_ = "";
					}
				}
			}
			
			return fileName_;
		}

		/// <summary>ログ行頭の識別子</summary>
		private string LevelStr(LogLevel level)
		{
			switch( level )
            {
				case LogLevel.Emergency:	return "[Em]";
				case LogLevel.Alert:		return "[A]";
				case LogLevel.Critical:		return "[C]";
				case LogLevel.Error:		return "[E]";
				case LogLevel.Warning:		return "[W]";
				case LogLevel.Notice:		return "[N]";
				case LogLevel.Information:	return "[I]";
				case LogLevel.Debug:		return "[D]";
				case LogLevel.Trace:		return "[T]";
				// Startup, and any value outside the enum, shows as [?].
				default:					return "[?]";
            }
		}
		
		/// <summary>スレッドIDを文字列で返すだけの簡易メソッド</summary>
		private string ThreadStr()
		{
			return "(" + System.Convert.ToString(System.Threading.Thread.CurrentThread.ManagedThreadId) + ")";
		}

	}
}
