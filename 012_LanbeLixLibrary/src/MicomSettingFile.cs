/*
 * Loads and saves the XML settings and the small flag and list files kept under the micon folder
 * of the system drive. LanbeLixMicon and LanbeLixActionList hold one process-wide copy each, while
 * LanbeLixMiconDyn and LanbeLixActionListDyn hold per-instance copies read from a caller-chosen
 * file name in the same etc folder. Reads go through XmlSerializer, and read failures are logged
 * through Logger instead of thrown. HdOffFile and HdFailFile create, test and delete empty
 * numbered marker files. LcdFreeMessageFile parses a comma-separated message list, and the
 * remaining classes look up error actions, feature keys and disk-event entries from their own XML
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using MiriNex;
using SelreNex;

namespace LanbeLixLibrary
{
	/// <summary>
	/// BSWのコンフィグファイルクラス
	/// </summary>
	public class LanbeLix
	{
		/// <summary>
		/// If SystemDrive is unset, GetEnvironmentVariable returns null, and string concatenation
		/// treats null as empty, so the path would start at "/Program Files (x86)". Forward slashes
		/// are accepted by the Windows file APIs used below.
		/// </summary>
		public static readonly	string		MiconLocationPath		= Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/";
	}

	public class LanbeLixMicon : LanbeLix
	{
		/// <summary>
		/// FilePath is spelled out in full rather than built from FolderPath and FileName, so a
		/// change to either of those does not reach it.
		/// </summary>
		public	static readonly	string		FolderPath	= Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/";
		public	const	string		FileName	= "micon.xml";
		public	static readonly	string		FilePath	= Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/micon.xml";
		
		/// <summary>
		/// Reload replaces this object as a whole instead of updating it, so a caller that cached
		/// the old reference keeps the old values after a reload.
		/// </summary>
		public static SettingMiconItems items;

		/// <summary>
		/// Runs once, before the first use of any static member. Defaults are created before Reload
		/// so that a missing or unreadable file leaves a complete default settings tree in items.
		/// </summary>
		static LanbeLixMicon()
		{
			items = new SettingMiconItems();
			Reload();
		}
		
		/// <summary>
		/// 設定ファイルを再読み込みする
		/// </summary>
		public static void Reload()
		{
			// The reader wraps the stream from File.OpenRead, and closing the reader closes that
			// stream. If OpenRead throws, sr stays null and the finally block skips it.
			StreamReader	sr	=	null;
			try
			{
				XmlSerializer	serializer	=	new	XmlSerializer(typeof(SettingMiconItems));
				sr				=	new	StreamReader(File.OpenRead(FilePath), Encoding.GetEncoding( "UTF-8" ));
				// items is assigned only after Deserialize succeeds, so any failure keeps whatever
				// object was there before, either the defaults or the last successful load.
				items	=	(SettingMiconItems)serializer.Deserialize(sr);
			}
			catch(IOException ex){
                // IOException also covers file-not-found and directory-not-found, so a missing
                // file is logged only at debug level. Malformed XML raises
                // InvalidOperationException, which is logged by the general handler below.
                Logger.Debug(ex.Message);
			}
			catch(Exception	ex)
			{
				Logger.ExceptionError( ex );
			}
			finally
			{
				if(sr != null)
				{
					sr.Close();
				}
			}
		}
		
		/// <summary>
		/// 設定ファイルを新規に保存する
		/// </summary>
		public static void Save()
		{
			StreamWriter	sr	=	null;
			try
			{
				XmlSerializer	serializer	=	new	XmlSerializer(typeof(SettingMiconItems));
				// The false argument overwrites the file instead of appending to it. The whole of
				// items is written back, including sections that still hold their default values.
				sr				=	new	StreamWriter(FilePath, false, Encoding.GetEncoding("UTF-8"));
				serializer.Serialize(sr, items);
			}
			catch(Exception	ex)
			{
				Logger.ExceptionError( ex );
			}
			finally
			{
				if(sr != null)
				{
					sr.Close();
				}
			}
		}
	}

	/// <summary>
	/// Both strings start as "" instead of null. XmlSerializer writes empty strings as empty
	/// elements but leaves out null ones, so saved files always contain both version elements.
	/// </summary>
	public class SettingMiconVersion
	{
		private String	mOS_Version1;
		private	String	mOS_Version2;

		/// <summary>
		/// The XmlElement names, not the property names, are what appear in the file. A property
		/// can be renamed safely, but changing an element name stops existing files from filling
		/// that property.
		/// </summary>
		[XmlElement("OS_Version1")]
		public	String	osVersion1
		{
			get { return mOS_Version1;	}
			set	{ mOS_Version1	= value;}
		}
		[XmlElement("OS_Version2")]
		public	String	osVersion2
		{
			get	{ return mOS_Version2;	}
			set	{ mOS_Version2	= value;}
		}
		public SettingMiconVersion()
		{
			mOS_Version1	= "";
			mOS_Version2	= "";
		}
	}
	
	public class SettingMiconLcdLed
	{
		private		bool		mLCDDisp_WinVer;
		private		bool		mLCDDisp_HostIp;
		private		bool		mLCDDisp_HddUsed;
		private		bool		mLCDDisp_Date;
		private		bool		_lcdDisp_LinkSpeed1;
		private		bool		_lcdDisp_LinkSpeed2;
		private		bool		_lcdDisp_Network2;
		private		bool		mUse_LCD_Sleep;
		private		bool		mUse_LED_Sleep;
		private		int			mLCD_Luminance;
		private		int			mLED_Luminance;
		private		int			mLCD_NightLuminance;
		private		int			mLED_NightLuminance;
		private		int			mWakeupTime;
		private		int			mSleepTime;
		private		bool		mLCD_Changemode;
		private		int			_imHereLEDSpeed;

		/// <summary>
		/// Each element name here differs from its property name, for example lcdDisp_WinVer is
		/// stored as DispWindowsVersion.
		/// </summary>
		[XmlElement("DispWindowsVersion")]
		public bool lcdDisp_WinVer
		{
			get { return this.mLCDDisp_WinVer; }
			set { this.mLCDDisp_WinVer = value; }
		}

		[XmlElement("DispHostIp")]
		public bool lcdDisp_HostIp
		{
			get { return this.mLCDDisp_HostIp; }
			set { this.mLCDDisp_HostIp = value; }
		}

		[XmlElement("DispHddUsed")]
		public bool lcdDisp_HddUsed
		{
			get { return this.mLCDDisp_HddUsed; }
			set { this.mLCDDisp_HddUsed = value; }
		}

		[XmlElement("DispDate")]
		public bool lcdDisp_Date
		{
			get { return this.mLCDDisp_Date; }
			set { this.mLCDDisp_Date = value; }
		}

		[XmlElement("DispLinkSpeed1")]
		public bool lcdDisp_LinkSpeed1
		{
			get { return this._lcdDisp_LinkSpeed1; }
			set { this._lcdDisp_LinkSpeed1 = value; }
		}

		[XmlElement("DispLinkSpeed2")]
		public bool lcdDisp_LinkSpeed2
		{
			get { return this._lcdDisp_LinkSpeed2; }
			set { this._lcdDisp_LinkSpeed2 = value; }
		}

		[XmlElement("DispNetwork2")]
		public bool lcdDisp_Network2
		{
			get { return this._lcdDisp_Network2; }
			set { this._lcdDisp_Network2 = value; }
		}

		[XmlElement("Use_LCD_Sleep")]
		public bool useLcdSleep
		{
			get { return this.mUse_LCD_Sleep; }
			set { this.mUse_LCD_Sleep = value; }
		}

		[XmlElement("Use_LED_Sleep")]
		public bool useLedSleep
		{
			get { return this.mUse_LED_Sleep; }
			set { this.mUse_LED_Sleep = value; }
		}

		[XmlElement("LCD_Luminance")]
		public int lcdLuminance
		{
			get { return this.mLCD_Luminance; }
			set { this.mLCD_Luminance = value; }
		}

		[XmlElement("LED_Luminance")]
		public int ledLuminance
		{
			get { return this.mLED_Luminance; }
			set { this.mLED_Luminance = value; }
		}

		[XmlElement("LCD_NightLuminance")]
		public int lcdNightLuminance
		{
			get { return this.mLCD_NightLuminance; }
			set { this.mLCD_NightLuminance = value; }
		}

		[XmlElement("LED_NightLuminance")]
		public int ledNightLuminance
		{
			get { return this.mLED_NightLuminance; }
			set { this.mLED_NightLuminance = value; }
		}

		[XmlElement("WakeupTime")]
		public int wakeupTime
		{
			get { return this.mWakeupTime; }
			set { this.mWakeupTime = value; }
		}

		[XmlElement("SleepTime")]
		public int sleepTime
		{
			get { return this.mSleepTime; }
			set { this.mSleepTime = value; }
		}

		[XmlElement("LCD_Changemode_Auto")]
		public bool lcdChangemode
		{
			get { return this.mLCD_Changemode; }
			set { this.mLCD_Changemode = value; }
		}

		[XmlElement("ImHereLEDSpeed")]
		public int imHereLEDSpeed
		{
			get { return this._imHereLEDSpeed; }
			set { this._imHereLEDSpeed = value; }
		}

		/// <summary>
		/// XmlSerializer calls this constructor before it reads the elements. These values
		/// therefore apply both to new objects and to any element missing from the file.
		/// </summary>
		public SettingMiconLcdLed()
		{
			lcdDisp_WinVer = true;
			lcdDisp_HostIp = true;
			lcdDisp_HddUsed = true;
			lcdDisp_Date = true;
			lcdDisp_LinkSpeed1 = true;
			lcdDisp_LinkSpeed2 = true;
			lcdDisp_Network2 = true;
			
			useLcdSleep = true;
			useLedSleep = true;
			lcdLuminance = 5;
			ledLuminance = 5;
			lcdNightLuminance = 2;
			ledNightLuminance = 2;
			wakeupTime = 9;
			sleepTime = 18;
			lcdChangemode = true;
			imHereLEDSpeed = 1;
		}
	}
	
	/// <summary>
	/// Every value is a plain int with no range checks in this class. Whatever the file holds,
	/// including zero or negative numbers, is passed on as written.
	/// </summary>
	public class SettingMiconInterval
	{
		private int		_mainInterval;
		private int		mLCDClock;
		private int		mHDD_Capacity;
		private int		mTemperature;
		private int		mSleepMode;
		private int		mfanSpeed;
		private int		mfanSpeedRetry;
		private int		mPSU;
		private int		mHDD_Connection;
		private int		mHDD_RecognitionWait_Sleep;
		private int		_HDD_Status;
		private int		_HDD_Status_Retry;
		private int		_HDD_Status_Sleep;
		private int		_ShutdownDelay;
		private int		_windowsBackup;
		private int		_cmos;
		private int		_onlineUpdate;

		[XmlElement("MainInterval")]
		public int mainInterval
		{
			get { return this._mainInterval; }
			set { this._mainInterval = value; }
		}

		[XmlElement("LCDClock")]
		public int lcdClock
		{
			get { return this.mLCDClock; }
			set { this.mLCDClock = value; }
		}

		[XmlElement("HDD_Capacity")]
		public int hddCapacity
		{
			get { return this.mHDD_Capacity; }
			set { this.mHDD_Capacity = value; }
		}

		[XmlElement("Temperature")]
		public int temperature
		{
			get { return this.mTemperature; }
			set { this.mTemperature = value; }
		}

		[XmlElement("SleepMode")]
		public int sleepMode
		{
			get { return this.mSleepMode; }
			set { this.mSleepMode = value; }
		}

		[XmlElement("FanSpeed")]
		public int fanSpeed
		{
			get { return this.mfanSpeed; }
			set { this.mfanSpeed = value; }
		}

		[XmlElement("FanSpeedRetry")]
		public int fanSpeedRetry
		{
			get { return this.mfanSpeedRetry; }
			set { this.mfanSpeedRetry = value; }
		}

		[XmlElement("PSU")]
		public int psu
		{
			get { return this.mPSU; }
			set { this.mPSU = value; }
		}

		[XmlElement("HDD_Connection")]
		public int hddConnection
		{
			get { return this.mHDD_Connection; }
			set { this.mHDD_Connection = value; }
		}

		[XmlElement("HDD_RecognitionWait_Sleep")]
		public int hddRecognitionWaitSleep
		{
			get { return this.mHDD_RecognitionWait_Sleep; }
			set { this.mHDD_RecognitionWait_Sleep = value; }
		}

		[XmlElement("HDD_Status")]
		public int hddStatus
		{
			get { return this._HDD_Status; }
			set { this._HDD_Status = value; }
		}

		[XmlElement("HDD_Status_Retry")]
		public int hddStatusRetry
		{
			get { return this._HDD_Status_Retry; }
			set { this._HDD_Status_Retry = value; }
		}

		[XmlElement("HDD_Status_Sleep")]
		public int hddStatusSleep
		{
			get { return this._HDD_Status_Sleep; }
			set { this._HDD_Status_Sleep = value; }
		}

		[XmlElement("ShutdownDelay")]
		public int shutdownDelay
		{
			get { return this._ShutdownDelay; }
			set { this._ShutdownDelay = value; }
		}

		[XmlElement("WindowsBackup")]
		public int windowsBackup
		{
			get { return this._windowsBackup; }
			set { this._windowsBackup = value; }
		}

		[XmlElement("CMOS")]
		public int cmos
		{
			get { return this._cmos; }
			set { this._cmos = value; }
		}

		[XmlElement("OnlineUpdate")]
		public int onlineUpdate
		{
			get { return this._onlineUpdate; }
			set { this._onlineUpdate = value; }
		}

		/// <summary>
		/// As with the other sections, these defaults also fill in any element that is absent from
		/// a loaded file.
		/// </summary>
		public SettingMiconInterval()
		{
			mainInterval            = 1;
			lcdClock				= 30;
			hddCapacity					= 120;
			temperature					= 60;
			sleepMode					= 20;
			fanSpeed					= 60;
			fanSpeedRetry				= 10;
			psu							= 60;
			hddConnection				= 3;
			hddRecognitionWaitSleep		= 20;
			hddStatus					= 60;
			hddStatusRetry				= 3;
			hddStatusSleep				= 1000;
			shutdownDelay				= 120;
			windowsBackup					= 60;
			cmos						= 60;
			onlineUpdate				= 60;
		}
	}
	
	/// <summary>
	/// The defaults rise in order: slow 30, fast 40, full 50, warn 60, danger 65. Nothing in this
	/// class keeps loaded values in that order.
	/// </summary>
	public class SettingMiconFanSpeed
	{
		private	int		mSlow;
		private int		mFast;
		private int		mFull;
		private int		mWarn;
		private int		mDanger;
		private int		mOffs;

		[XmlElement("Slow")]
		public int slow
		{
			get { return this.mSlow; }
			set { this.mSlow = value; }
		}

		[XmlElement("Fast")]
		public int fast
		{
			get { return this.mFast; }
			set { this.mFast = value; }
		}

		[XmlElement("Full")]
		public int full
		{
			get { return this.mFull; }
			set { this.mFull = value; }
		}

		[XmlElement("Warning")]
		public int warn
		{
			get { return this.mWarn; }
			set { this.mWarn = value; }
		}

		[XmlElement("Danger")]
		public int danger
		{
			get { return this.mDanger; }
			set { this.mDanger = value; }
		}

		[XmlElement("Offset")]
		public int offs
		{
			get { return this.mOffs; }
			set { this.mOffs = value; }
		}

		public SettingMiconFanSpeed()
		{
			slow	=		30;
			fast	=		40;
			full	=		50;
			warn	=		60;
			danger	=		65;
			offs	=		5;
		}
	}

	/// <summary>
	/// Uses auto-properties. The constructor defaults still apply to any element missing from the
	/// file.
	/// </summary>
	public class SettingMiconDashboard
	{
		[XmlElement("EnableShutdownOnTempError")]
		public bool enableShutdownOnTempError{get;set;}
		[XmlElement("EnableHddPowerOffOnHddError")]
		public bool enableHddPoweroffOnHddError { get; set; }

		public SettingMiconDashboard()
		{
			enableShutdownOnTempError      = false;
			enableHddPoweroffOnHddError    = true;
		}
	}

	/// <summary>
	/// The strings default to "" so that each one is written as an empty element on save instead of
	/// being left out.
	/// </summary>
	public class SettingMiconOnlineUpdate
	{
		[ XmlElement("EnableOnlineUpdateCheck") ]
		public bool enableOnlineUpdateCheck{get;set;}
		[ XmlElement("OnlineUpdateURL") ]
		public string onlineUpdateURL{get;set;}
		[ XmlElement("OnlineUpdateType") ]
		public string onlineUpdateType{get;set;}
		[ XmlElement("OnlineUpdateStatus") ]
		public string onlineUpdateStatus{get;set;}
		[ XmlElement("OnlineUpdateNewFW") ]
		public bool onlineUpdateNewFW{get;set;}
		[ XmlElement("OnlineUpdateCompletion") ]
		public bool onlineUpdateCompletion{get;set;}

		public SettingMiconOnlineUpdate()
		{
			enableOnlineUpdateCheck     = true;
			onlineUpdateURL				= "";
			onlineUpdateType			= "";
			onlineUpdateStatus			= "";
			onlineUpdateNewFW			= false;
			onlineUpdateCompletion		= false;
		}
	}

	/// <summary>
	/// This is the serialized root. With no XmlRoot attribute, the root element name is the class
	/// name SettingMiconItems.
	/// </summary>
	public class SettingMiconItems
	{
		private	SettingMiconVersion		m_version;
		private SettingMiconInterval		m_interval;
		private SettingMiconLcdLed			m_lcdled;
		private	SettingMiconFanSpeed		m_fanspeed;
		private	SettingMiconDashboard		m_dashboard;
		private	SettingMiconOnlineUpdate	m_onlineUpdate;

		[ XmlElement("OSVersion") ]
		public	SettingMiconVersion		version
		{
			get	{ return m_version; }
			set	{ m_version = value; }
		}
		
		[ XmlElement("Interval") ]
		public	SettingMiconInterval		interval
		{
			get	{ return m_interval; }
			set	{ m_interval = value; }
		}

		[ XmlElement("LCDLED_Setting") ]
		public	SettingMiconLcdLed			lcdled
		{
			get	{ return m_lcdled; }
			set	{ m_lcdled = value; }
		}

		[ XmlElement("FanSpeed_Setting") ]
		public	SettingMiconFanSpeed		fanspeed
		{
			get	{ return m_fanspeed; }
			set	{ m_fanspeed = value; }
		}

		[ XmlElement("Dashboard_Setting") ]
		public	SettingMiconDashboard		dashboard
		{
			get	{ return m_dashboard; }
			set	{ m_dashboard = value; }
		}

		[ XmlElement("OnlineUpdate_Setting") ]
		public	SettingMiconOnlineUpdate	onlineUpdate
		{
			get	{ return m_onlineUpdate; }
			set	{ m_onlineUpdate = value; }
		}

		/// <summary>
		/// Each section is created here, so a file that lacks a section element still yields a
		/// non-null, default-filled section after deserialization.
		/// </summary>
		public SettingMiconItems()
		{
			version					= new SettingMiconVersion();
			interval				= new SettingMiconInterval();
			lcdled					= new SettingMiconLcdLed();
			fanspeed				= new SettingMiconFanSpeed();
			dashboard				= new SettingMiconDashboard();
			onlineUpdate			= new SettingMiconOnlineUpdate();
		}
	}




	public class LanbeLixBMail : LanbeLix
	{
		/// <summary>
		/// These paths are private and resolved once, when the class is first used.
		/// </summary>
		private static readonly string BMailLocationPath		= Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/BMailSend/";
		private static readonly string BMailSettingFileName	= ( BMailLocationPath + "BMailSetting.xml" );
		private static readonly string ScriptFolderPath		= ( BMailLocationPath + "script/" );

		public	static	XmlTextReader ReadFile()
		{
			// The caller gets null when construction fails and must check for it. The caller also
			// owns the returned reader and must close it.
			XmlTextReader reader	= null;
			try
			{
				reader = new XmlTextReader( BMailSettingFileName );
				// Setting XmlResolver to null stops the reader from resolving external resources
				// such as DTDs referenced by the file.
				reader.XmlResolver = null;
			}
			catch( Exception ex )
			{
				Logger.ExceptionError( ex );
			}
			return reader;
		}

		public	static	string GetSctiptFileFullPath( string sctiptFile )
		{
			try
			{
				// sctiptFile is used as a search pattern, so it may contain wildcards. The search
				// covers the script folder and all of its subfolders.
				string[] files	= Directory.GetFiles( ScriptFolderPath, sctiptFile, SearchOption.AllDirectories );
				if( files.Length == 1 )
				{
					return files[ 0 ];
				}
				else if( files.Length > 1 )
				{
					// With several matches, the first entry returned by GetFiles is used. GetFiles
					// does not promise any particular order.
					Logger.Notice( "Some of the script file found(" + files.Length + ")" );
					return files[ 0 ];
				}
			}
			catch( Exception ex )
			{
				Logger.ExceptionError( ex );
			}
			// An empty string means either that nothing matched or that the search threw, for
			// example because the script folder does not exist.
			return "";
		}
	}


	/// <summary>
	/// micon\etcフォルダ内にhdoff-*ファイルを生成、削除するクラス
	/// </summary>
	public class HdOffFile
	{
		/// <summary>
		/// Each marker file is empty and named by number; for example, Create(3) makes hdoff-3 in
		/// the etc folder.
		/// </summary>
		private static readonly	string	FolderPath	= Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/";
		private const	string	FileFormat	= "hdoff-{0}";
		private static readonly	string	PathFormat	= ( FolderPath + FileFormat );

		public static void Create( int number )
		{
			// File.Create truncates any existing file. Closing the returned stream at once
			// releases the handle, so that only the empty file remains.
			File.Create( string.Format( PathFormat, number ) ).Close();
		}
		public static void Delete( int number )
		{
			// File.Delete does not throw when the file is already absent, so deleting an unknown
			// number is harmless.
			File.Delete( string.Format( PathFormat, number ) );
		}
		public	static bool Exists( int number )
		{
			return File.Exists( string.Format( PathFormat, number ) );
		}
		public static void DeleteAll()
		{
			// Gives the pattern "hdoff-*", which matches every marker file no matter what its
			// number is.
			string pattern	= string.Format( FileFormat, "*" );
			// This method has no catch, so a missing folder or a locked file raises an exception
			// to the caller.
			string[] files	= Directory.GetFiles( FolderPath, pattern );
			foreach( string file in files )
			{
				File.Delete( file );
			}
		}
	}
	
	/// <summary>
	/// LCDに表示するフリーメッセージを格納するフリーメッセージリストのリーダー
	/// </summary>
	public class LcdFreeMessageFile : LanbeLix
	{
		/// <summary>
		/// FilePath repeats FolderPath and FileName as a separate literal and has to be kept in
		/// step with them by hand.
		/// </summary>
		public	static readonly	string					FolderPath			= Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/var/";
		public	const	string					FileName			= "lcdmsglist.txt";
		public	static readonly	string					FilePath			= Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/var/lcdmsglist.txt";
		/// <summary>
		/// Messages returns this same list object, so callers see each Reload's result but can also
		/// change the list themselves.
		/// </summary>
		private	static	List<LcdFreeMessage>	messages			= new List<LcdFreeMessage>();
		public	static	List<LcdFreeMessage>	Messages			{ get { return messages; } }

		/// <summary>
		/// フリーメッセージを格納したファイルを読み込む
		/// </summary>
		public	static void Reload()
		{
			// The list is cleared first, so a missing file leaves Messages empty and does not
			// leave stale entries.
			messages.Clear();
			if( !File.Exists( FilePath ) )
			{
				return;
			}

			// No encoding is given, so StreamReader reads the file as UTF-8 unless a byte order
			// mark says otherwise.
			using( StreamReader reader = new StreamReader( FilePath ) )
			{
				string line;
				while( ( line = reader.ReadLine() ) != null )
				{
					int error, code;
					string message;

					// A line is kept only when it splits into exactly three fields. A message that
					// contains a comma gives more fields and is skipped. For example, "1,20, Disk
					// full " gives error 1, code 20 and message "Disk full".
					string[] fields		= line.Split( ',' );
					if( fields.Length == 3 && int.TryParse( fields[ 0 ], out error ) && int.TryParse( fields[ 1 ], out code ) )
					{
						message	= fields[ 2 ].Trim();
						// A line whose message is blank after trimming is dropped.
						if( !string.IsNullOrEmpty( message ) )
						{
							messages.Add( new LcdFreeMessage( error, code, message ) );
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// LCDに表示するフリーメッセージを格納するクラス
	/// </summary>
	public class LcdFreeMessage
	{
		/// <summary>
		/// All fields are set only in the constructor, so an instance never changes. EI returns the
		/// error value passed to the constructor.
		/// </summary>
		private	int		ei;
		private	int		code;
		private	string	message;

		public	int Code
		{
			get { return this.code; }
		}

		public	int EI
		{
			get { return this.ei; }
		}

		public	string Message
		{
			get { return this.message; }
		}

		public LcdFreeMessage( int error, int code, string message )
		{
			this.ei			= error;
			this.code		= code;
			this.message	= message;
		}
	}

	/// <summary>
	/// micon\varフォルダ内にhdfail-*ファイルを生成、削除するクラス
	/// </summary>
	public class HdFailFile
	{
		/// <summary>
		/// Works the same way as HdOffFile, but uses the var folder and the hdfail- prefix; for
		/// example, Create(2) makes hdfail-2.
		/// </summary>
		private static readonly	string	FolderPath	= Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/var/";
		private const	string	FileFormat	= "hdfail-{0}";
		private static readonly	string	PathFormat	= ( FolderPath + FileFormat );

		public static void Create( int number )
		{
			File.Create( string.Format( PathFormat, number ) ).Close();
		}
		public static void Delete( int number )
		{
			File.Delete( string.Format( PathFormat, number ) );
		}
		public	static bool Exists( int number )
		{
			return File.Exists( string.Format( PathFormat, number ) );
		}
		public static void DeleteAll()
		{
			string pattern	= string.Format( FileFormat, "*" );
			string[] files	= Directory.GetFiles( FolderPath, pattern );
			foreach( string file in files )
			{
				File.Delete( file );
			}
		}
	}


	/// <summary>
	/// This is a per-instance copy of the micon settings, loaded from a file name of the caller's
	/// choice in the etc folder. It does not touch the static LanbeLixMicon.items.
	/// </summary>
	public class LanbeLixMiconDyn : LanbeLix
	{
		/// <summary>
		/// The file name is appended to the etc folder as given, so it can also name a file in a
		/// subfolder.
		/// </summary>
		private		string		m_FolderPath	= Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/";
		private		string		m_FileName		= "micon.xml";
		private		string		m_FilePath;

		/// <summary>
		/// Starts with defaults, so that a failed Reload in the constructor still leaves a usable
		/// settings tree.
		/// </summary>
		public SettingMiconItems items = new SettingMiconItems();

		public LanbeLixMiconDyn( string fileName )
		{
			// A null fileName keeps the default micon.xml. An empty string would give the folder
			// path itself, and the read would then fail.
			if( fileName != null )
			{
				m_FileName = fileName;
			}
			m_FilePath		= m_FolderPath + m_FileName;

			Reload();
		}

		/// <summary>
		/// 設定ファイルを再読み込みする
		/// </summary>
		public void Reload()
		{
			// Follows the same steps as the static LanbeLixMicon.Reload, but reads from this
			// instance's path. On failure, items keeps its previous object.
			StreamReader sr = null;
			try
			{
				XmlSerializer serializer = new XmlSerializer( typeof( SettingMiconItems ) );
				sr = new StreamReader( File.OpenRead( m_FilePath ), Encoding.GetEncoding( "UTF-8" ) );
				items = (SettingMiconItems)serializer.Deserialize( sr );
			}
			catch( IOException ex )
			{
				Logger.Debug( ex.Message );
			}
			catch( Exception ex )
			{
				Logger.ExceptionError( ex );
			}
			finally
			{
				if( sr != null )
				{
					sr.Close();
				}
			}
		}

		/// <summary>
		/// 設定ファイルを新規に保存する
		/// </summary>
		public void Save()
		{
			// Overwrites this instance's file with the whole items tree. Errors are logged and not
			// thrown.
			StreamWriter sr = null;
			try
			{
				XmlSerializer serializer = new XmlSerializer( typeof( SettingMiconItems ) );
				sr = new StreamWriter( m_FilePath, false, Encoding.GetEncoding( "UTF-8" ) );
				serializer.Serialize( sr, items );
			}
			catch( Exception ex )
			{
				Logger.ExceptionError( ex );
			}
			finally
			{
				if( sr != null )
				{
					sr.Close();
				}
			}
		}

	}



	/// <summary>
	/// This is a per-instance error-action list that can be edited and saved back, unlike the
	/// read-only static LanbeLixActionList.
	/// </summary>
	public class LanbeLixActionListDyn : LanbeLix
	{
		private		string		m_FolderPath	= Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/";
		private		string		m_FileName		= "ErrorAction.xml";
		private		string		m_FilePath;

		/// <summary>
		/// Holds the entries that GetErrorAction returns and that Save writes back.
		/// </summary>
		private List<ErrorAction> m_errorActions	= new List<ErrorAction>();

		public LanbeLixActionListDyn( string fileName )
		{
			if( fileName != null )
			{
				m_FileName = fileName;
			}
			m_FilePath		= m_FolderPath + m_FileName;

			Reload();
		}

		/// <summary>
		/// 設定ファイルを再読み込みする
		/// </summary>
        public void Reload()
		{
			// The list is cleared inside the try before the file is opened. A failed read
			// therefore leaves this instance with an empty list, unlike the static
			// LanbeLixActionList, which keeps its old list.
			FileStream fs = null;
			try
			{
				m_errorActions.Clear();
				// With no root attribute, XmlSerializer expects a List<ErrorAction> under the root
				// element ArrayOfErrorAction.
				XmlSerializer serializer = new XmlSerializer( typeof( List<ErrorAction> ) );
				fs = new FileStream( m_FilePath, FileMode.Open, System.IO.FileAccess.Read );
				m_errorActions = (List<ErrorAction>)serializer.Deserialize( fs );
			}
			catch( IOException ex )
			{
				Logger.Debug( ex.Message );
			}
			catch( Exception ex )
			{
				Logger.ExceptionError( ex );
			}
			finally
			{
				if( fs != null )
				{
					fs.Close();
				}
			}
		}

		/// <summary>
		/// 設定ファイルを新規に保存する
		/// </summary>
		public void Save()
		{
			FileStream fs = null;
			try
			{
				XmlSerializer serializer = new XmlSerializer( typeof( List<ErrorAction> ) );
				// FileMode.Create makes the file or truncates an existing one before the list is
				// written.
				fs = new FileStream( m_FilePath, FileMode.Create );
				serializer.Serialize( fs, m_errorActions );
			}
			catch( Exception ex )
			{
				Logger.ExceptionError( ex );
			}
			finally
			{
				if( fs != null )
				{
					fs.Close();
				}
			}
		}

		/// <summary>
		/// Returns the first entry that matches both ei and code, or null. The returned object is
		/// the one stored in the list, so changing it changes what Save writes.
		/// </summary>
		public ErrorAction GetErrorAction( int nEi, int nCode )
		{
			if( m_errorActions != null )
			{
				for( int i = 0; i < m_errorActions.Count; ++i ) {
					if( ( m_errorActions[i].ei == nEi ) && ( m_errorActions[i].code == nCode ) ) {
						return m_errorActions[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns false when no entry matches. The change is kept only in memory until Save is
		/// called.
		/// </summary>
		public bool SetErrorActionSendmail(int nEi, int nCode, bool bSendMail)
		{
			if (m_errorActions != null)
			{
				ErrorAction ea = GetErrorAction(nEi, nCode);
				if (ea != null)
				{
					ea.sendmail = bSendMail;
					return true;
				}
			}
			return false;
		}
	}

	public class LanbeLixActionList : LanbeLix
	{
		public static readonly	string		FolderPath		= Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/";
		public const	string		FileName		= "ErrorAction.xml";
		public static readonly	string		FilePath		= Environment.GetEnvironmentVariable("SystemDrive") + "/Program Files (x86)/ExampleVendor/WSUtil/micon/etc/ErrorAction.xml";

		/// <summary>
		/// Starts empty and has no static constructor, so lookups find nothing until Reload has
		/// been called. A failed Reload keeps the list that was there before.
		/// </summary>
		private static	List<ErrorAction> errorActions	= new List<ErrorAction>();

		/// <summary>
		/// 設定ファイルを再読み込みする
		/// </summary>
		public static void Reload()
		{
			FileStream fs = null;
			try
			{
				XmlSerializer serializer = new XmlSerializer( typeof( List<ErrorAction> ) );
				fs = new FileStream( FilePath, FileMode.Open, System.IO.FileAccess.Read );
				errorActions = (List<ErrorAction>)serializer.Deserialize( fs );
			}
			catch( IOException ex )
			{
				Logger.Debug( ex.Message );
			}
			catch( Exception ex )
			{
				Logger.ExceptionError( ex );
			}
			finally
			{
				if( fs != null )
				{
					fs.Close();
				}
			}
		}

		/// <summary>
		/// Matches on the EI and Code of the detail and returns the first matching entry, or null
		/// when nothing matches.
		/// </summary>
		public static ErrorAction GetErrorInfoAction( ValbetiaErrorStructDetail bufErrorStructDetail )
		{
			if( errorActions != null )
			{
				for( int i = 0; i < errorActions.Count; ++i ) {
					if( ( errorActions[i].ei == bufErrorStructDetail.EI ) && ( errorActions[i].code == bufErrorStructDetail.Code ) ) {
						return errorActions[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns miconapl from the first matching entry. An error with no entry counts as false.
		/// </summary>
		public static bool IsMiconHandling( ValbetiaErrorStructDetail bufErrorStructDetail )
		{
			if( errorActions != null )
			{
				for( int i = 0; i < errorActions.Count; ++i ) {
					if( ( errorActions[i].ei == bufErrorStructDetail.EI ) && ( errorActions[i].code == bufErrorStructDetail.Code ) ) {
						return errorActions[i].miconapl;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// The entry's lcdMessage is used as a format string, and only placeholder {0} is filled.
		/// An error with no entry gives string.Empty.
		/// </summary>
		public static string GetErrorInfoMessage( ValbetiaErrorStructDetail bufErrorStructDetail )
		{
			if( errorActions != null )
			{
				for( int i = 0; i < errorActions.Count; ++i ) {
					if( ( errorActions[i].ei == bufErrorStructDetail.EI ) && ( errorActions[i].code == bufErrorStructDetail.Code ) ) {
						string message;
						if( bufErrorStructDetail.TargetType == TargetType.Drive ) {
							// Target is cast to char, so its numeric value is read as a character
							// code; for example, 68 becomes "D".
							message = string.Format( errorActions[i].miconaplDetail.lcdMessage, ((char)bufErrorStructDetail.Target).ToString() );
						}
						else if( bufErrorStructDetail.TargetType == TargetType.DriveNoLetter ) {
							// A drive without a letter puts a single space in place of {0}.
							message = string.Format( errorActions[i].miconaplDetail.lcdMessage, " " );
						}
						else {
							// For other target types, Target is formatted through its own
							// ToString.
							message = string.Format( errorActions[i].miconaplDetail.lcdMessage, bufErrorStructDetail.Target );
						}
						return message;
					}
				}
			}
			return string.Empty;
		}
	}


	/// <summary>
	/// One key/value pair from the feature file. Either string is null when its element is missing.
	/// </summary>
	public class Feature
	{
		[XmlElement("Key")]
		public string Key { get; set; }
		[XmlElement("Value")]
		public string Value { get; set; }
	}

	public class FeatureSettingFile : LanbeLix
	{
		public	const	string		SettingFileName		= "etc/nas_feature.xml";
		/// <summary>
		/// This resolves to MiconLocationPath + "etc/nas_feature.xml".
		/// </summary>
		private static readonly	string		filePath			= ( MiconLocationPath + SettingFileName );
		private List<Feature> listFeature = new List<Feature>();
		/// <summary>
		/// The file is read again for every new instance. On any error, the error is logged and the
		/// list stays empty, so every lookup then misses. The file's root element is
		/// ArrayOfFeature, the name XmlSerializer uses by default for List&lt;Feature&gt;.
		/// </summary>
		public FeatureSettingFile()
		{
			FileStream fs = null;
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(List<Feature>));
				fs = new FileStream(filePath, FileMode.Open, System.IO.FileAccess.Read);
				listFeature = (List<Feature>)serializer.Deserialize(fs);
			}
			catch (Exception ex)
			{
				Logger.ExceptionError(ex);
			}
			finally
			{
				if (fs != null) fs.Close();
			}
		}

		/// <summary>
		/// 指定したキーの要素を取得する
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public string getValue(string key)
		{
			// Keys are compared with ==, which is case-sensitive and ordinal, and the first match
			// wins. A missing key returns "", the same result as a key stored with an empty value.
			string retStr = "";
			foreach (Feature f in listFeature)
			{
				if (f.Key == key)
				{
					retStr = f.Value;
					break;
				}
			}
			return retStr;
		}

		/// <summary>
		/// 指定したキーの要素を取得する
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public string getValue(string key, string defaultValue)
		{
			// defaultValue is used only when no key matches. A key that is present with an empty
			// value still returns "" and not the default.
			string retStr = "";
			bool found = false;
			foreach (Feature f in listFeature)
			{
				if (f.Key == key)
				{
					retStr = f.Value;
					found = true;
					break;
				}
			}
			if (!found)
			{
				retStr = defaultValue;
			}
			return retStr;
		}
	}





	/// <summary>
	/// No XmlElement attributes are set here, so the element names in the file are the property
	/// names exactly.
	/// </summary>
	public class DiskErrorEventLog
	{
		// Event ID
		public int EventID	{ set; get; }

		// Event Source
		public string Source	{ set; get; }

		// Drive Number String
		public string DriveNumberString	{ set; get; }

		// ドライブ番号を物理ドライブから論理ドライブへ変換
		public bool ConvertLogicalDriveNumber	{ set; get; }
	}

	public class DiskErrorEventLogSettingFile : LanbeLix
	{
		public	const	string		SettingFileName		= "etc/DiskErrorEventLog.xml";
		private static readonly	string		filePath			= ( MiconLocationPath + SettingFileName );

		private List<DiskErrorEventLog> listDiskErrorEventLog = new List<DiskErrorEventLog>();

		/// <summary>
		/// Reads the list in the same way as FeatureSettingFile. A failed read leaves the list
		/// empty, so getList then returns an empty list.
		/// </summary>
		public DiskErrorEventLogSettingFile()
		{
			FileStream fs = null;
			try
			{
				XmlSerializer serializer = new XmlSerializer( typeof( List<DiskErrorEventLog> ) );
				fs = new FileStream( filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read );
				listDiskErrorEventLog = (List<DiskErrorEventLog>)serializer.Deserialize( fs );
			}
			catch( Exception ex )
			{
				Logger.ExceptionError( ex );
			}
			finally
			{
				if( fs != null ) fs.Close();
			}
		}

		/// <summary>
		/// Builds a new list, so changes to it do not reach the stored list. The entries themselves
		/// are shared, so changing one does affect this instance.
		/// </summary>
		public void getList( out List<DiskErrorEventLog> _list )
		{
			_list = new List<DiskErrorEventLog>();
			int count = listDiskErrorEventLog.Count;
			for( int i = 0; i < count; i++ )
			{
				_list.Add( this.listDiskErrorEventLog[ i ] );
			}
		}
	}

}
