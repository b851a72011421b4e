/*
 * Creates, inspects and deletes Windows scheduled tasks through the older Task Scheduler COM
 * interfaces. Each public method creates a scheduler object, works on one named task and releases
 * every COM object it obtained in its finally block. The task-creating methods all follow one
 * path: create a work item, set the program and account, create a trigger, fill a TASK_TRIGGER
 * with the start date, the time and one schedule kind, apply it, and save the work item through
 * IPersistFile. GetTaskStatus opens an existing task and turns its last run time, next run time,
 * status and exit code into one BackupTaskStatus. The four COM fields are shared between each
 * method and ReleaseComObject, so calls on one instance must not overlap.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using RsyncModule;

namespace BralaVio
{
	/// <summary>
	/// Wraps the COM scheduler for the backup tasks; an instance holds COM objects only while one
	/// of its methods runs, because every method clears them in its finally block.
	/// </summary>
	class TaskScheduler
	{
		/// <summary>
		/// Result codes of GetTaskStatus. The value 9 is both the starting value and the value on
		/// exception, and it is also used when GetStatus returns a value outside TaskStatus.
		/// </summary>
		public enum BackupTaskStatus
		{
			Task_Wait = 0,      //実行されていない
			Task_Run = 1,       //実行中
			Task_Error_End = 2, //実行終了（最終回でエラー有り）
			Task_Error_Ready = 3, //実行終了（次回はエラー時リトライ）
			Task_Success_End = 4, //実行終了（最終回で正常終了）
			Task_Success_Ready = 5, //実行終了（次回は正常時リトライ）
			Task_Nothing = 6, //未登録
			Task_GetError = 9,  //取得時エラー
		} ;


		#region "TaskScheduler COM GUID"
		/// <summary>
		/// Class and interface identifiers passed to CoCreateInstance and NewWorkItem;
		/// IID_ITaskScheduler and IID_ITask equal the GuidAttribute values on the ITaskScheduler
		/// and ITask declarations below.
		/// </summary>
		private static Guid CLSID_CTaskScheduler = new Guid("{148BD52A-A2AB-11CE-B11F-00AA00530503}");
		private static Guid CLSID_CTask = new Guid("{148BD520-A2AB-11CE-B11F-00AA00530503}");
		private static Guid IID_ITaskScheduler = new Guid("{148BD527-A2AB-11CE-B11F-00AA00530503}");
		private static Guid IID_ITask = new Guid("{148BD524-A2AB-11CE-B11F-00AA00530503}");
		#endregion

		#region "TaskScheduler API Import"
		/// <summary>
		/// With PreserveSig false, a failing HRESULT is raised as an exception, and the interface
		/// pointer from the last out parameter becomes the return value, which callers cast to
		/// ITaskScheduler.
		/// </summary>
		[DllImport("ole32.dll", PreserveSig = false)]
		[return: MarshalAs(UnmanagedType.Interface)]
		private static extern Object CoCreateInstance([In][MarshalAs(UnmanagedType.LPStruct)] Guid rclsid, [MarshalAs(UnmanagedType.IUnknown)] Object pUnkOuter, CLSCTX dwClsContext, [In][MarshalAs(UnmanagedType.LPStruct)] Guid riid);

		/// <summary>
		/// Only CLSCTX_INPROC_SERVER is passed here. The combined members are OR-ed flags: INPROC 3
		/// = 1|2, SERVER 21 = 1|4|16, ALL 23 = 1|2|4|16.
		/// </summary>
		private enum CLSCTX
		{
			CLSCTX_INPROC_SERVER = 1,
			CLSCTX_INPROC_HANDLER = 2,
			CLSCTX_LOCAL_SERVER = 4,
			CLSCTX_INPROC_SERVER16 = 8,
			CLSCTX_REMOTE_SERVER = 16,    // 0x00000010
			CLSCTX_INPROC_HANDLER16 = 32,    // 0x00000020
			CLSCTX_RESERVED1 = 64,    // 0x00000040
			CLSCTX_RESERVED2 = 128,    // 0x00000080
			CLSCTX_RESERVED3 = 256,    // 0x00000100
			CLSCTX_RESERVED4 = 512,    // 0x00000200
			CLSCTX_NO_CODE_DOWNLOAD = 1024,    // 0x00000400
			CLSCTX_RESERVED5 = 2048,    // 0x00000800
			CLSCTX_NO_CUSTOM_MARSHAL = 4096,    // 0x00001000
			CLSCTX_ENABLE_CODE_DOWNLOAD = 8192,    // 0x00002000
			CLSCTX_NO_FAILURE_LOG = 16384,    // 0x00004000
			CLSCTX_DISABLE_AAA = 32768,    // 0x00008000
			CLSCTX_ENABLE_AAA = 65536,    // 0x00010000
			CLSCTX_FROM_DEFAULT_CONTEXT = 131072,    // 0x00020000
			CLSCTX_INPROC = 3,
			CLSCTX_SERVER = 21,    // 0x00000015
			CLSCTX_ALL = 23
		}

		/// <summary>
		/// COM binds these methods by their position in the vtable, not by name, so the entries
		/// declared without parameters hold their slots; removing or reordering any entry moves
		/// every later call onto the wrong native method.
		/// </summary>
		[ComImportAttribute(), GuidAttribute("148BD527-A2AB-11CE-B11F-00AA00530503"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
		private interface ITaskScheduler
		{
			void SetTargetComputer();

			void GetTargetComputer();

			void Enum_();

			/// <summary>
			/// PreserveSig returns the HRESULT instead of throwing it, so GetTaskStatus can treat
			/// any non-OK result, such as an unknown task name, as Task_Nothing.
			/// </summary>
			[MethodImpl(MethodImplOptions.PreserveSig)]
			HResult Activate([In][MarshalAs(UnmanagedType.LPWStr)] String name, [In][MarshalAs(UnmanagedType.LPStruct)] Guid riid, [Out][MarshalAs(UnmanagedType.Interface)] out ITask activated);

			/// <summary>
			/// Also returns the HRESULT, which DeleteTask compares with CorFileNotFound to tell a
			/// missing task from a deleted one.
			/// </summary>
			[MethodImpl(MethodImplOptions.PreserveSig)]
			HResult Delete([In][MarshalAs(UnmanagedType.LPWStr)] String name);

			/// <summary>
			/// No PreserveSig here, so a failure, for example an existing task with the same name,
			/// is thrown as a COMException into the calling method's catch.
			/// </summary>
			[return: MarshalAs(UnmanagedType.Interface)]
			Object NewWorkItem(
				[In][MarshalAs(UnmanagedType.LPWStr)] String pwszTaskName,
				[In][MarshalAs(UnmanagedType.LPStruct)] Guid rclsid,
				[In][MarshalAs(UnmanagedType.LPStruct)] Guid riid);

			void AddWorkItem();

			void IsOfType();
		}

		/// <summary>
		/// Values at or above 0x80000000 need unchecked casts because they do not fit in an int;
		/// 0x80070002 is 2147942402, above int.MaxValue 2147483647, and is stored as a negative
		/// number. This class compares only OK and CorFileNotFound.
		/// </summary>
		public enum HResult : int
		{
			OK = 0x0000,
			False = 0x0001,
			NotImplemented = unchecked((int)0x80004001),
			Unexpected = unchecked((int)0x8000FFFF),
			NotFileBasedStorage = unchecked((int)0x80030107),
			TaskDisabled = 0x41302,
			TaskHasNotRun = 0x41303,
			TaskNoValidTriggers = 0x41307,
			EventTrigger = 0x41308,
			ServiceNotInstalled = unchecked((int)0X8004130C),
			AccountNameNotFound = unchecked((int)0X80041310),
			NoSecurityServices = unchecked((int)0X80041312),
			UnknownObjectVersion = unchecked((int)0X80041313),
			UnsupportedAccountOption = unchecked((int)0X80041314),
			CorFileNotFound = unchecked((int)0x80070002),
			AccessDenied = unchecked((int)0x80070005),
			OutOfMemory = unchecked((int)0x8007000E),
			FileExists = unchecked((int)0X80070050),
			FileExistsWin32 = 0x50,
			InvalidArg = unchecked((int)0x80070057)
		}

		/// <summary>
		/// The same vtable rule as ITaskScheduler holds: the parameterless void entries keep later
		/// methods such as GetStatus, SetAccountInformation and SetApplicationName at their native
		/// positions.
		/// </summary>
		[ComImportAttribute(), GuidAttribute("148BD524-A2AB-11CE-B11F-00AA00530503"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
		private interface ITask
		{
			/// <summary>
			/// The returned object is cast to ITaskTrigger by the callers; the index written to
			/// iNewTrigger is not read afterwards.
			/// </summary>
			[return: MarshalAs(UnmanagedType.Interface)]
			Object CreateTrigger(out short iNewTrigger);

			void DeleteTrigger(UInt16 indexID);

			void GetTriggerCount();
			void GetTrigger();
			void GetTriggerString();

			void GetRunTimes();

			/// <summary>
			/// The caller passes a fresh SystemTimeClass and reads its fields after the call, as
			/// GetTaskStatus does; the returned HResult is not checked there.
			/// </summary>
			[MethodImpl(MethodImplOptions.PreserveSig)]
			HResult GetNextRunTime(
				[Out][MarshalAs(UnmanagedType.LPStruct)] SystemTimeClass nextRunTime);

			void SetIdleWait();
			void GetIdleWait();
			void Run();
			void Terminate();
			void EditWorkItem();
			[MethodImpl(MethodImplOptions.PreserveSig)]
			HResult GetMostRecentRunTime([Out][MarshalAs(UnmanagedType.LPStruct)] SystemTimeClass lastRunTime);

			/// <summary>
			/// Status comes back as a raw 32-bit value cast to TaskStatus; any value not declared
			/// in that enum falls into the default branches of GetTaskStatus.
			/// </summary>
			[MethodImpl(MethodImplOptions.PreserveSig)]
			HResult GetStatus([Out][MarshalAs(UnmanagedType.I4)] out TaskStatus status);
			[MethodImpl(MethodImplOptions.PreserveSig)]
			HResult GetExitCode([Out][MarshalAs(UnmanagedType.I4)] out int exitCode);

			void SetComment();
			void GetComment();
			void SetCreator();
			void GetCreator();
			void SetWorkItemData();
			void GetWorkItemData();
			void SetErrorRetryCount();
			void GetErrorRetryCount();
			void SetErrorRetryInterval();
			void GetErrorRetryInterval();
			void SetFlags();
			void GetFlags();

			/// <summary>
			/// Sets the account the task runs under; every creating method passes userName and
			/// passWord from BackupTask unchanged.
			/// </summary>
			void SetAccountInformation(
				[In][MarshalAs(UnmanagedType.LPWStr)] String pwszAccountName,
				[In][MarshalAs(UnmanagedType.LPWStr)] String pwszPassword);

			void GetAccountInformation();

			void SetApplicationName(
				[In][MarshalAs(UnmanagedType.LPWStr)] String pwszApplicationName);

			void GetApplicationName();
			void SetParameters();
			void GetParameters();
			void SetWorkingDirectory();
			void GetWorkingDirectory();
			void SetPriority();
			void GetPriority();
			void SetTaskFlags();
			void GetTaskFlags();
			void SetMaxRunTime();
			void GetMaxRunTime();
		}

		/// <summary>
		/// Run states returned by ITask.GetStatus; GetTaskStatus handles only these three.
		/// </summary>
		public enum TaskStatus
		{
			Ready = 0x00041300,
			Running = 0x00041301,
			NotScheduled = 0x00041305
		}

		/// <summary>
		/// Obtained from ITask.CreateTrigger; only SetTrigger is called, and the two entries after
		/// it keep the vtable order.
		/// </summary>
		[ComImportAttribute(), GuidAttribute("148BD52B-A2AB-11CE-B11F-00AA00530503"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
		private interface ITaskTrigger
		{
			/// <summary>
			/// The struct is passed by reference, so the native side reads the caller's filled
			/// fields directly.
			/// </summary>
			void SetTrigger(ref TASK_TRIGGER pTrigger);

			void GetTrigger();

			void GetTriggerString();
		}

		#region "TASK_TRIGGER struct"
		/// <summary>
		/// Field order and sizes are the native layout; a field added, removed or resized here
		/// changes the struct the scheduler reads. The creating methods set cbTriggerSize from
		/// Marshal.SizeOf so the size always matches this declaration.
		/// </summary>
		private struct TASK_TRIGGER
		{
			public Int16 cbTriggerSize;
			public Int16 Reserved1;
			public Int16 wBeginYear;
			public Int16 wBeginMonth;
			public Int16 wBeginDay;
			public Int16 wEndYear;
			public Int16 wEndMonth;
			public Int16 wEndDay;
			public Int16 wStartHour;
			public Int16 wStartMinute;
			public Int32 MinutesDuration;
			public Int32 MinutesInterval;
			public Int32 rgFlags;
			/// <summary>
			/// Chooses which member of the Type union the scheduler reads; each creating method
			/// sets only that matching member and leaves the others zero.
			/// </summary>
			public TASK_TRIGGER_TYPE TriggerType;
			public TRIGGER_TYPE_UNION Type;
			public Int16 Reserved2;
			public Int16 wRandomMinutesInterval;
		}

		/// <summary>
		/// Members take the values 0 to 7 in declaration order, which is the numbering the native
		/// trigger type uses.
		/// </summary>
		private enum TASK_TRIGGER_TYPE
		{
			TASK_TIME_TRIGGER_ONCE,
			TASK_TIME_TRIGGER_DAILY,
			TASK_TIME_TRIGGER_WEEKLY,
			TASK_TIME_TRIGGER_MONTHLYDATE,
			TASK_TIME_TRIGGER_MONTHLYDOW,
			TASK_EVENT_TRIGGER_ON_IDLE,
			TASK_EVENT_TRIGGER_AT_SYSTEMSTART,
			TASK_EVENT_TRIGGER_AT_LOGON
		}

		/// <summary>
		/// Every member sits at offset 0, so the union is as large as its largest member and
		/// writing one member overwrites the bytes of the others.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct TRIGGER_TYPE_UNION
		{
			[FieldOffset(0)]
			public DAILY Daily;
			[FieldOffset(0)]
			public WEEKLY Weekly;
			[FieldOffset(0)]
			public MONTHLYDATE MonthlyDate;
			[FieldOffset(0)]
			public MONTHLYDOW MonthlyDOW;
		}

		/// <summary>
		/// Interval in days for the daily trigger, filled from Day_interval by Task_Day.
		/// </summary>
		private struct DAILY
		{
			public Int16 DaysInterval;

			public DAILY(int dummy)
			{
				this.DaysInterval = 0;
			}
		}
		/// <summary>
		/// Weekly schedule filled by Task_Week: a week interval and a day-of-week bit mask.
		/// </summary>
		private struct WEEKLY
		{
			public Int16 WeeksInterval;
			public Int16 rgfDaysOfTheWeek;

			public WEEKLY(int dummy)
			{
				this.WeeksInterval = 0;
				this.rgfDaysOfTheWeek = 0;
			}
		}
		/// <summary>
		/// Monthly-by-date schedule filled by Task_Month_One; each bit of rgfDays is one day of the
		/// month and each bit of rgfMonths is one month.
		/// </summary>
		private struct MONTHLYDATE
		{
			/// <summary>
			/// Bit n-1 stands for day n, so Task_Month_One sets a single bit: day 1 gives 1, day 15
			/// gives 16384 and day 31 gives 1073741824, which still fits in an Int32.
			/// </summary>
			public Int32 rgfDays;
			public Int16 rgfMonths;

			public MONTHLYDATE(int dummy)
			{
				this.rgfDays = 0;
				this.rgfMonths = 0;
			}
		}
		/// <summary>
		/// Monthly-by-weekday schedule filled by Task_Month_Interval from Week_Index, Week_Rows and
		/// Execute_Month_bit.
		/// </summary>
		private struct MONTHLYDOW
		{
			public Int16 wWhichWeek;
			public Int16 rgfDaysOfTheWeek;
			public Int16 rgfMonths;

			public MONTHLYDOW(int dummy)
			{
				this.wWhichWeek = 0;
				this.rgfDaysOfTheWeek = 0;
				this.rgfMonths = 0;
			}
		}
		#endregion

		/// <summary>
		/// These four fields hold the COM objects of the current call, so ReleaseComObject can
		/// release whichever ones were created before a failure.
		/// </summary>
		private ITaskScheduler objTaskScheduler;
		private ITask objTask;
		private ITaskTrigger objTaskTrigger;
		private IPersistFile objPersistFile;
		#endregion

		/// <summary>
		/// Creates a task that runs the batch file once, at the start date and time. Errors are
		/// logged and then rethrown to the caller.
		/// </summary>
		public void Task_One(BackupTask DataObj)
		{
			try
			{
				//TaskScheduler(タスクスケジューラ)オブジェクト作成
				this.objTaskScheduler = (ITaskScheduler)CoCreateInstance(CLSID_CTaskScheduler, null, CLSCTX.CLSCTX_INPROC_SERVER, IID_ITaskScheduler);
				//Task (タスク) オブジェクトの生成
				this.objTask = (ITask)this.objTaskScheduler.NewWorkItem(DataObj.TaskName, CLSID_CTask, IID_ITask);
				//Task オブジェクトに、コマンドラインを指定
				this.objTask.SetApplicationName(DataObj.batFile);
				//Task オブジェクトに、ユーザ名とパスワードを指定
				this.objTask.SetAccountInformation(DataObj.userName, DataObj.passWord);
				//Trigger オブジェクトを生成
				Int16 iNewTrigger;
				// CreateTrigger adds the trigger to the work item; the returned object is the
				// interface through which that trigger's settings are written.
				this.objTaskTrigger = (ITaskTrigger)objTask.CreateTrigger(out iNewTrigger);
				//Trigger オブジェクト情報を定義
				TaskScheduler.TASK_TRIGGER pTask_Trigger = new TASK_TRIGGER();
				// The size is taken from the managed layout, so the value the scheduler checks
				// always follows the struct declaration.
				pTask_Trigger.cbTriggerSize = (Int16)Marshal.SizeOf(pTask_Trigger);// Trigger 構造体のサイズ。
				// The start date comes from Start_Day; years 1 to 9999 fit in Int16 without loss.
				pTask_Trigger.wBeginYear      = (Int16)DataObj.Start_Day.Year;    // Trigger の開始年月日を定義
				pTask_Trigger.wBeginMonth     = (Int16)DataObj.Start_Day.Month;
				pTask_Trigger.wBeginDay       = (Int16)DataObj.Start_Day.Day;
				pTask_Trigger.wStartHour      = DataObj.ExecuteHour;   //Trigger の開始時刻を定義
				pTask_Trigger.wStartMinute    = DataObj.ExecuteMinute;
				// A one-time trigger reads no union member, so Type stays all zeros.
				pTask_Trigger.TriggerType = TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_ONCE;    //引数・繰り返し設定方法

				// Task・Trigger オブジェクトへパラメータを反映する
				this.objTaskTrigger.SetTrigger(ref pTask_Trigger);

				//Task スケジュールファイルの保存
				IntPtr pPrsiFly = IntPtr.Zero;
				// IPersistFile carries a fixed GuidAttribute, so this returns that interface ID,
				// which the next call asks the task object for.
				Guid IID_IPersistFile = Marshal.GenerateGuidForType(typeof(IPersistFile));
				Marshal.QueryInterface(Marshal.GetIUnknownForObject(objTask), ref IID_IPersistFile, out pPrsiFly);
				objPersistFile = (IPersistFile)Marshal.GetObjectForIUnknown(pPrsiFly);
				// With a null name the work item is saved to the file it was created for; until
				// this call the new task exists only in memory and does not appear in the
				// scheduler.
				objPersistFile.Save(null, true);
			}
			catch (Exception ex)
			{
				// The error is logged with event ID 10099, and a bare throw passes the original
				// exception on to the caller.
				EventUtil.ExceptionError("BackupReplication", ex, 10099);
				throw;
			}
			finally
			{
				// Runs on success and on failure, so the objects created up to the point of
				// failure are released and the fields return to null.
				ReleaseComObject();
			}
		}

		/// <summary>
		/// Like Task_One, but the task is started at once after saving. Errors are logged and then
		/// rethrown to the caller.
		/// </summary>
		public void Task_Run(BackupTask DataObj)
		{
			try
			{
				//TaskScheduler(タスクスケジューラ)オブジェクト作成
				this.objTaskScheduler = (ITaskScheduler)CoCreateInstance(CLSID_CTaskScheduler, null, CLSCTX.CLSCTX_INPROC_SERVER, IID_ITaskScheduler);
				//Task (タスク) オブジェクトの生成
				this.objTask = (ITask)this.objTaskScheduler.NewWorkItem(DataObj.TaskName, CLSID_CTask, IID_ITask);
				//Task オブジェクトに、コマンドラインを指定
				this.objTask.SetApplicationName(DataObj.batFile);
				//Task オブジェクトに、ユーザ名とパスワードを指定
				this.objTask.SetAccountInformation(DataObj.userName, DataObj.passWord);
				//Trigger オブジェクトを生成
				Int16 iNewTrigger;
				this.objTaskTrigger = (ITaskTrigger)objTask.CreateTrigger(out iNewTrigger);
				//Trigger オブジェクト情報を定義
				TaskScheduler.TASK_TRIGGER pTask_Trigger = new TASK_TRIGGER();
				pTask_Trigger.cbTriggerSize = (Int16)Marshal.SizeOf(pTask_Trigger);// Trigger 構造体のサイズ。
				pTask_Trigger.wBeginYear      = (Int16)DataObj.Start_Day.Year;    // Trigger の開始年月日を定義
				pTask_Trigger.wBeginMonth     = (Int16)DataObj.Start_Day.Month;
				pTask_Trigger.wBeginDay       = (Int16)DataObj.Start_Day.Day;
				pTask_Trigger.wStartHour      = DataObj.ExecuteHour;   //Trigger の開始時刻を定義
				pTask_Trigger.wStartMinute    = DataObj.ExecuteMinute;
				pTask_Trigger.TriggerType = TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_ONCE;    //引数・繰り返し設定方法

				// Task・Trigger オブジェクトへパラメータを反映する
				this.objTaskTrigger.SetTrigger(ref pTask_Trigger);

				//Task スケジュールファイルの保存
				IntPtr pPrsiFly = IntPtr.Zero;
				Guid IID_IPersistFile = Marshal.GenerateGuidForType(typeof(IPersistFile));
				Marshal.QueryInterface(Marshal.GetIUnknownForObject(objTask), ref IID_IPersistFile, out pPrsiFly);
				objPersistFile = (IPersistFile)Marshal.GetObjectForIUnknown(pPrsiFly);
				objPersistFile.Save(null, true);
				// Run comes after Save, so the task already exists in the scheduler when it is
				// started; the once-only trigger is still saved as well.
				objTask.Run();
			}
			catch (Exception ex)
			{
				EventUtil.ExceptionError("BackupReplication", ex, 10099);
				throw;
			}
			finally
			{
				ReleaseComObject();
			}
		}
		/// <summary>
		/// Creates a task that repeats every Day_interval days from the start date. Errors
		/// propagate to the caller.
		/// </summary>
		public void Task_Day(BackupTask DataObj)
		{
			try
			{
				//TaskScheduler(タスクスケジューラ)オブジェクト作成
				this.objTaskScheduler = (ITaskScheduler)CoCreateInstance(CLSID_CTaskScheduler, null, CLSCTX.CLSCTX_INPROC_SERVER, IID_ITaskScheduler);
				//Task (タスク) オブジェクトの生成
				this.objTask = (ITask)this.objTaskScheduler.NewWorkItem(DataObj.TaskName, CLSID_CTask, IID_ITask);
				//Task オブジェクトに、コマンドラインを指定
				this.objTask.SetApplicationName(DataObj.batFile);
				//Task オブジェクトに、ユーザ名とパスワードを指定
				this.objTask.SetAccountInformation(DataObj.userName, DataObj.passWord);
				//Trigger オブジェクトを生成
				Int16 iNewTrigger;
				this.objTaskTrigger = (ITaskTrigger)objTask.CreateTrigger(out iNewTrigger);
				//Trigger オブジェクト情報を定義
				TaskScheduler.TASK_TRIGGER pTask_Trigger = new TASK_TRIGGER();
				pTask_Trigger.cbTriggerSize = (Int16)Marshal.SizeOf(pTask_Trigger);// Trigger 構造体のサイズ。
				pTask_Trigger.wBeginYear      = (Int16)DataObj.Start_Day.Year;    // Trigger の開始年月日を定義
				pTask_Trigger.wBeginMonth     = (Int16)DataObj.Start_Day.Month;
				pTask_Trigger.wBeginDay       = (Int16)DataObj.Start_Day.Day;
				pTask_Trigger.wStartHour      = DataObj.ExecuteHour;   //Trigger の開始時刻を定義
				pTask_Trigger.wStartMinute    = DataObj.ExecuteMinute;
				// Writes the Daily member of the union that matches TASK_TIME_TRIGGER_DAILY; for
				// example, 2 runs the task every second day at ExecuteHour:ExecuteMinute.
				pTask_Trigger.Type.Daily.DaysInterval = DataObj.Day_interval;
				pTask_Trigger.TriggerType = TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_DAILY;    //引数・繰り返し設定方法

				// Task・Trigger オブジェクトへパラメータを反映する
				this.objTaskTrigger.SetTrigger(ref pTask_Trigger);

				//Task スケジュールファイルの保存
				IntPtr pPrsiFly = IntPtr.Zero;
				Guid IID_IPersistFile = Marshal.GenerateGuidForType(typeof(IPersistFile));
				Marshal.QueryInterface(Marshal.GetIUnknownForObject(objTask), ref IID_IPersistFile, out pPrsiFly);
				objPersistFile = (IPersistFile)Marshal.GetObjectForIUnknown(pPrsiFly);
				objPersistFile.Save(null, true);
			}
			catch (Exception ex)
			{
				// Unlike Task_One and Task_Run, nothing is logged here; the exception goes
				// straight back to the caller.
				throw ex;
			}
			finally
			{
				ReleaseComObject();
			}
		}
		/// <summary>
		/// Creates a task that repeats every Week_interval weeks on the weekdays whose bits are set
		/// in Execute_Week_bit, starting at Start_Day. It uses the same create, trigger and save
		/// path as Task_Day, and errors go back to the caller without logging.
		/// </summary>
		public void Task_Week(BackupTask DataObj)
		{
			try
			{
				//TaskScheduler(タスクスケジューラ)オブジェクト作成
				this.objTaskScheduler = (ITaskScheduler)CoCreateInstance(CLSID_CTaskScheduler, null, CLSCTX.CLSCTX_INPROC_SERVER, IID_ITaskScheduler);
				//Task (タスク) オブジェクトの生成
				this.objTask = (ITask)this.objTaskScheduler.NewWorkItem(DataObj.TaskName, CLSID_CTask, IID_ITask);
				//Task オブジェクトに、コマンドラインを指定
				this.objTask.SetApplicationName(DataObj.batFile);
				//Task オブジェクトに、ユーザ名とパスワードを指定
				this.objTask.SetAccountInformation(DataObj.userName, DataObj.passWord);
				//Trigger オブジェクトを生成
				Int16 iNewTrigger;
				this.objTaskTrigger = (ITaskTrigger)objTask.CreateTrigger(out iNewTrigger);
				//Trigger オブジェクト情報を定義
				TaskScheduler.TASK_TRIGGER pTask_Trigger = new TASK_TRIGGER();
				pTask_Trigger.cbTriggerSize = (Int16)Marshal.SizeOf(pTask_Trigger);// Trigger 構造体のサイズ。
				pTask_Trigger.wBeginYear = (Int16)DataObj.Start_Day.Year;    // Trigger の開始年月日を定義
				pTask_Trigger.wBeginMonth = (Int16)DataObj.Start_Day.Month;
				pTask_Trigger.wBeginDay = (Int16)DataObj.Start_Day.Day;
				pTask_Trigger.wStartHour = DataObj.ExecuteHour;   //Trigger の開始時刻を定義
				pTask_Trigger.wStartMinute = DataObj.ExecuteMinute;
				// Only the Weekly member is written, matching the TASK_TIME_TRIGGER_WEEKLY type
				// set two lines below.
				pTask_Trigger.Type.Weekly.WeeksInterval = DataObj.Week_interval;
				pTask_Trigger.Type.Weekly.rgfDaysOfTheWeek = DataObj.Execute_Week_bit;
				pTask_Trigger.TriggerType = TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_WEEKLY;    //引数・繰り返し設定方法

				// Task・Trigger オブジェクトへパラメータを反映する
				this.objTaskTrigger.SetTrigger(ref pTask_Trigger);

				//Task スケジュールファイルの保存
				IntPtr pPrsiFly = IntPtr.Zero;
				Guid IID_IPersistFile = Marshal.GenerateGuidForType(typeof(IPersistFile));
				Marshal.QueryInterface(Marshal.GetIUnknownForObject(objTask), ref IID_IPersistFile, out pPrsiFly);
				objPersistFile = (IPersistFile)Marshal.GetObjectForIUnknown(pPrsiFly);
				objPersistFile.Save(null, true);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ReleaseComObject();
			}
		}
		/// <summary>
		/// Creates a task that runs on one day of the month, Month_Exe_Days, in the months whose
		/// bits are set in Execute_Month_bit. It follows the same path as Task_Day.
		/// </summary>
		public void Task_Month_One(BackupTask DataObj)
		{
			try
			{
				//TaskScheduler(タスクスケジューラ)オブジェクト作成
				this.objTaskScheduler = (ITaskScheduler)CoCreateInstance(CLSID_CTaskScheduler, null, CLSCTX.CLSCTX_INPROC_SERVER, IID_ITaskScheduler);
				//Task (タスク) オブジェクトの生成
				this.objTask = (ITask)this.objTaskScheduler.NewWorkItem(DataObj.TaskName, CLSID_CTask, IID_ITask);
				//Task オブジェクトに、コマンドラインを指定
				this.objTask.SetApplicationName(DataObj.batFile);
				//Task オブジェクトに、ユーザ名とパスワードを指定
				this.objTask.SetAccountInformation(DataObj.userName, DataObj.passWord);
				//Trigger オブジェクトを生成
				Int16 iNewTrigger;
				this.objTaskTrigger = (ITaskTrigger)objTask.CreateTrigger(out iNewTrigger);
				//Trigger オブジェクト情報を定義
				TaskScheduler.TASK_TRIGGER pTask_Trigger = new TASK_TRIGGER();
				pTask_Trigger.cbTriggerSize = (Int16)Marshal.SizeOf(pTask_Trigger);// Trigger 構造体のサイズ。
				pTask_Trigger.wBeginYear = (Int16)DataObj.Start_Day.Year;    // Trigger の開始年月日を定義
				pTask_Trigger.wBeginMonth = (Int16)DataObj.Start_Day.Month;
				pTask_Trigger.wBeginDay = (Int16)DataObj.Start_Day.Day;
				pTask_Trigger.wStartHour = DataObj.ExecuteHour;   //Trigger の開始時刻を定義
				pTask_Trigger.wStartMinute = DataObj.ExecuteMinute;
				pTask_Trigger.Type.MonthlyDate.rgfMonths = DataObj.Execute_Month_bit;
				// Turns a day number into its single bit: Month_Exe_Days 10 gives 2^9 = 512.
				// Math.Pow works in double and the result is cast back to int.
				pTask_Trigger.Type.MonthlyDate.rgfDays = (int)Math.Pow(2, (DataObj.Month_Exe_Days - 1));
				pTask_Trigger.TriggerType = TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_MONTHLYDATE;    //引数・繰り返し設定方法

				// Task・Trigger オブジェクトへパラメータを反映する
				this.objTaskTrigger.SetTrigger(ref pTask_Trigger);

				//Task スケジュールファイルの保存
				IntPtr pPrsiFly = IntPtr.Zero;
				Guid IID_IPersistFile = Marshal.GenerateGuidForType(typeof(IPersistFile));
				Marshal.QueryInterface(Marshal.GetIUnknownForObject(objTask), ref IID_IPersistFile, out pPrsiFly);
				objPersistFile = (IPersistFile)Marshal.GetObjectForIUnknown(pPrsiFly);
				objPersistFile.Save(null, true);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ReleaseComObject();
			}
		}
		/// <summary>
		/// Creates a task that runs on chosen weekdays of a chosen week of the selected months,
		/// using a monthly-by-weekday trigger. It follows the same path as Task_Day.
		/// </summary>
		public void Task_Month_Interval(BackupTask DataObj)
		{
			try
			{
				//TaskScheduler(タスクスケジューラ)オブジェクト作成
				this.objTaskScheduler = (ITaskScheduler)CoCreateInstance(CLSID_CTaskScheduler, null, CLSCTX.CLSCTX_INPROC_SERVER, IID_ITaskScheduler);
				//Task (タスク) オブジェクトの生成
				this.objTask = (ITask)this.objTaskScheduler.NewWorkItem(DataObj.TaskName, CLSID_CTask, IID_ITask);
				//Task オブジェクトに、コマンドラインを指定
				this.objTask.SetApplicationName(DataObj.batFile);
				//Task オブジェクトに、ユーザ名とパスワードを指定
				this.objTask.SetAccountInformation(DataObj.userName, DataObj.passWord);
				//Trigger オブジェクトを生成
				Int16 iNewTrigger;
				this.objTaskTrigger = (ITaskTrigger)objTask.CreateTrigger(out iNewTrigger);
				//Trigger オブジェクト情報を定義
				TaskScheduler.TASK_TRIGGER pTask_Trigger = new TASK_TRIGGER();
				pTask_Trigger.cbTriggerSize = (Int16)Marshal.SizeOf(pTask_Trigger);// Trigger 構造体のサイズ。
				pTask_Trigger.wBeginYear = (Int16)DataObj.Start_Day.Year;    // Trigger の開始年月日を定義
				pTask_Trigger.wBeginMonth = (Int16)DataObj.Start_Day.Month;
				pTask_Trigger.wBeginDay = (Int16)DataObj.Start_Day.Day;
				pTask_Trigger.wStartHour = DataObj.ExecuteHour;   //Trigger の開始時刻を定義
				pTask_Trigger.wStartMinute = DataObj.ExecuteMinute;
				// All three values are written into the MonthlyDOW member, which the
				// TASK_TIME_TRIGGER_MONTHLYDOW type tells the scheduler to read.
				pTask_Trigger.Type.MonthlyDOW.rgfMonths = DataObj.Execute_Month_bit;
				pTask_Trigger.Type.MonthlyDOW.wWhichWeek = DataObj.Week_Index;
				pTask_Trigger.Type.MonthlyDOW.rgfDaysOfTheWeek = DataObj.Week_Rows;
				pTask_Trigger.TriggerType = TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_MONTHLYDOW;    //引数・繰り返し設定方法

				// Task・Trigger オブジェクトへパラメータを反映する
				this.objTaskTrigger.SetTrigger(ref pTask_Trigger);

				//Task スケジュールファイルの保存
				IntPtr pPrsiFly = IntPtr.Zero;
				Guid IID_IPersistFile = Marshal.GenerateGuidForType(typeof(IPersistFile));
				Marshal.QueryInterface(Marshal.GetIUnknownForObject(objTask), ref IID_IPersistFile, out pPrsiFly);
				objPersistFile = (IPersistFile)Marshal.GetObjectForIUnknown(pPrsiFly);
				objPersistFile.Save(null, true);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				ReleaseComObject();
			}
		}
		/// <summary>
		/// Deletes the named task and returns false when the scheduler reports the task as not
		/// found, otherwise true; exceptions go back to the caller.
		/// </summary>
		public Boolean DeleteTask(string taskName)
		{
			Boolean rtn = false;
			try
			{
				//TaskScheduler(タスクスケジューラ)オブジェクト作成
				this.objTaskScheduler = (ITaskScheduler)CoCreateInstance(CLSID_CTaskScheduler, null, CLSCTX.CLSCTX_INPROC_SERVER, IID_ITaskScheduler);

				if (taskName == null)
				{
					throw new ArgumentNullException("taskName", "taskName を null に指定することはできません。");
				}
				HResult hr = this.objTaskScheduler.Delete(taskName);

				// Only CorFileNotFound gives false; every other HResult, including OK, gives true.
				if (hr == HResult.CorFileNotFound)
				{	//登録されているTASKが存在しない
					rtn = false;
				}
				else
				{	//登録されているTASKが存在する
					rtn = true;
				}
			}
			catch (Exception ex)
			{
				rtn = false;
				throw ex;
			}
			finally
			{
				ReleaseComObject();
			}
			return rtn;
		}

		/// <summary>
		/// Opens the named task and reduces its run data to one BackupTaskStatus; errRetry decides
		/// whether a failed run that has another run scheduled counts as waiting for a retry or as
		/// finished with an error.
		/// </summary>
		public BackupTaskStatus GetTaskStatus(string taskName, Boolean errRetry)
		{
			BackupTaskStatus ret = BackupTaskStatus.Task_GetError;
			try
			{
				//TaskScheduler(タスクスケジューラ)オブジェクト作成
				this.objTaskScheduler = (ITaskScheduler)CoCreateInstance(CLSID_CTaskScheduler, null, CLSCTX.CLSCTX_INPROC_SERVER, IID_ITaskScheduler);
				// Activate stores the task in the objTask field, so the finally block releases it
				// along with the scheduler.
				HResult hr = this.objTaskScheduler.Activate(taskName, IID_ITask, out objTask);
				if (hr == HResult.OK)
				{	//登録されているTASKが存在する
					// MinValue returns a new all-zero instance on each call, so each COM call
					// writes into its own buffer.
					SystemTimeClass MostRecentTime = SystemTimeClass.MinValue;
					//最後に実行した日時取得
					this.objTask.GetMostRecentRunTime(MostRecentTime);
					// A task that has never run ends here, before its status and exit code are
					// read; the return inside try still runs finally.
					if (MostRecentTime.IsInvalid)
					{	//最終実行日時無効
						ret = BackupTaskStatus.Task_Wait;	//未実行
						return ret;
					}
					//次回の実行日時取得
					SystemTimeClass NextRunTime = SystemTimeClass.MinValue;
					this.objTask.GetNextRunTime(NextRunTime);

					TaskStatus stat;
					//実行状況取得
					this.objTask.GetStatus(out stat);
					int exitCode;
					//最終実行での終了コード
					this.objTask.GetExitCode(out exitCode);

					// The exit code of the last run selects the success table or the error table;
					// any nonzero code counts as failure.
					if (exitCode == 0)
					{//最終実行時成功
						// For example, exit code 0, status Ready and a valid next run time give
						// Task_Success_Ready; with no next run time the result is
						// Task_Success_End.
						switch (stat)
						{
							case TaskStatus.Ready:	//実行終了
								ret = BackupTaskStatus.Task_Success_Ready;	//正常時リトライ
								if (NextRunTime.IsInvalid)
								{	//次回実行日時無効
									ret = BackupTaskStatus.Task_Success_End;	//最終回で正常終了
								}
								break;
							case TaskStatus.NotScheduled:
								ret = BackupTaskStatus.Task_Success_End;	//最終回で正常終了
								break;
							case TaskStatus.Running:	//実行中
								ret = BackupTaskStatus.Task_Run;	//実行中
								break;
							default:
								ret = BackupTaskStatus.Task_GetError;	//対象外の変数が返ってきた
								break;
						}
					}
					else
					{	//最終実行時失敗
						// For example, exit code 1, status Ready, a valid next run time and
						// errRetry true give Task_Error_Ready; the same case with errRetry false
						// gives Task_Error_End.
						switch (stat)
						{
							case TaskStatus.Ready:	//実行終了
								ret = BackupTaskStatus.Task_Error_Ready;	//エラー時リトライ
								if (NextRunTime.IsInvalid)
								{	//次回実行日時無効
									ret = BackupTaskStatus.Task_Error_End;	//最終回でエラー
								}
								else if (errRetry == false)
								{
									ret = BackupTaskStatus.Task_Error_End;	//最終回でエラー
								}

								break;
							case TaskStatus.NotScheduled:	//未実行
								ret = BackupTaskStatus.Task_Error_End;	//最終回なのエラー
								break;
							case TaskStatus.Running:	//実行中
								ret = BackupTaskStatus.Task_Run;	//実行中
								break;
							default:
								ret = BackupTaskStatus.Task_GetError;	//対象外の変数が返ってきた
								break;
						}
					}
				}
				else
				{   //登録されているTASKが存在しない
					// Reached for every non-OK result of Activate, not only for an unknown name.
					ret = BackupTaskStatus.Task_Nothing;
				}
			}
			catch (Exception ex)
			{
				ret = BackupTaskStatus.Task_GetError;	//取得時エラー
				throw ex;
			}
			finally
			{
				ReleaseComObject();
			}
			return ret;
		}
		/// <summary>
		/// Releases the COM objects in the order persist file, trigger, task, scheduler. Each
		/// release has its own try, so one failure is logged and the remaining objects are still
		/// released. Each field is set to null, so a second call, such as the one from the
		/// finalizer, does nothing.
		/// </summary>
		private void ReleaseComObject()
		{
			try
			{
				if (this.objPersistFile != null)
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(this.objPersistFile);
					this.objPersistFile = null;
				}
			}
			catch (Exception ex)
			{
				EventUtil.ExceptionError("BackupReplication", ex, 10099);
			}
			try
			{
				if (this.objTaskTrigger != null)
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(this.objTaskTrigger);
					this.objTaskTrigger = null;
				}
			}
			catch (Exception ex)
			{
				EventUtil.ExceptionError("BackupReplication", ex, 10099);
			}
			try
			{
				if (this.objTask != null)
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(this.objTask);
					this.objTask = null;
				}
			}
			catch (Exception ex)
			{
				EventUtil.ExceptionError("BackupReplication", ex, 10099);
			}
			try
			{
				if (this.objTaskScheduler != null)
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(this.objTaskScheduler);
					this.objTaskScheduler = null;
				}
			}
			catch (Exception ex)
			{
				EventUtil.ExceptionError("BackupReplication", ex, 10099);
			}
		}
		/// <summary>
		/// By the time the finalizer runs, each public method has normally already cleared the
		/// fields in its finally block, so this only matters for objects still held by an
		/// interrupted call.
		/// </summary>
		~TaskScheduler()
		{
			//TaskScheduler(タスクスケジューラ)オブジェクト破棄
			this.ReleaseComObject();
		}
	}

	/// <summary>
	/// SYSTEMTIME (8 WORD) のクラス版。ITask が実行日時を書き込むので、呼び出し側は MinValue で
	/// 作った新しいインスタンスを渡し、後で読む。一度も実行されていない日時は全項目 0 のまま。
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	class SystemTimeClass
	{
		/// <summary>
		/// The eight fields follow the order of the Win32 SYSTEMTIME, which the sequential layout
		/// keeps for marshalling.
		/// </summary>
		public ushort wYear;
		public ushort wMonth;
		public ushort wDayOfWeek;
		public ushort wDay;
		public ushort wHour;
		public ushort wMinute;
		public ushort wSecond;
		public ushort wMilliseconds;

		/// <summary>
		/// A property rather than a shared instance, so no two callers ever write into the same
		/// buffer.
		/// </summary>
		public static SystemTimeClass MinValue
		{
			get { return new SystemTimeClass(); }
		}

		/// <summary>
		/// Checks only the date: a buffer the COM call left at zero reports true, and any buffer
		/// with nonzero year, month and day reports false whatever its time fields hold.
		/// </summary>
		public bool IsInvalid
		{
			get { return wYear == 0 || wMonth == 0 || wDay == 0; }
		}
	}
}
