/*
 * Wraps a native hardware-monitoring library, HWMApi.dll, through P/Invoke so that callers can
 * read temperatures, fans, drive presence and power and the power button, and can set fan speed
 * and drive power. Each operation opens its own handle with wha_open(MATSU) and compares it with
 * OP_FAILURE cast to a pointer. It then calls one or more native functions and copies any returned
 * records out of a CoTaskMem buffer into a managed array, walking the buffer one Marshal.SizeOf
 * stride at a time. The buffer is freed and the handle closed in finally blocks, or in line where
 * there is no buffer. The board id is cached in m_board_id after its first read, and setFanSpeed
 * uses that id to choose which fans to drive.
 */
using System;
using System.Runtime.InteropServices; // for DLL import
using SelreNex;

namespace MatsuWrapperLibrary
{
	#region EnumSettings

	/// <summary>
	/// プラットフォームEnum
	/// (matsu.h)
	/// </summary>
	public enum HW_PLATFORM
	{
		/// <summary>
		/// Members take implicit values 0, 1, 2 and so on in declaration order, and the number is
		/// what reaches wha_open, so reordering the members changes what is sent; only MATSU is
		/// passed anywhere here.
		/// </summary>
		TS_BOX2BAY,  // BOX 2
		TS_BOX4BAY,  // BOX 4
		TS_BOX6BAY,  // BOX 6
		TS_BOX8BAY,  // BOX 8
		TS_1U4BAY,	// 1U4BAY
		MATSU
	}

	/// <summary>
	/// 温度情報取得対象Enum
	/// (matsu.h)
	/// </summary>
	public enum TEMP_LOCATION
	{
		/// <summary>
		/// TL_ALL is 0 and is the location getTemperatureInformation requests, asking for every
		/// sensor in one buffer.
		/// </summary>
		TL_ALL,	//2019/07/08 ALLを追加
		TL_CPU1,
		TL_CPU2,
		TL_SYSTEM
	}

	/// <summary>
	/// ファンの位置情報Enum
	/// (matsu.h)
	/// </summary>
	public enum FAN_LOCATION
	{
		/// <summary>
		/// getFanInformation passes FL_ALL to read all fans at once; setFanSpeed only ever targets
		/// the bay and rear locations.
		/// </summary>
		FL_ALL,		/* for 電源OFF時 */
		FL_LEFT_REAR,
		FL_RIGHT_REAR,
		FL_BAY1,
		FL_BAY2,
		FL_NONE
	}

	/// <summary>
	/// ファン速度情報Enum
	/// (matsu.h)
	/// </summary>
	public enum FAN_SPEED
	{
		FS_FULL,
		FS_HIGH,
		FS_SLOW,
		FS_STOP
	}

	/// <summary>
	/// HDD位置情報Enum
	/// (matsu.h)
	/// </summary>
	public enum HDD_LOCATION
	{
		/// <summary>
		/// HL_ALL is what getHddInformation requests, while setHddPower passes a single drive
		/// location through unchanged.
		/// </summary>
		HL_ALL, //2019/07/08 ALLを追加
		HL_HDD1,
		HL_HDD2,
		HL_HDD3,
		HL_HDD4,
		HL_HDD5,
		HL_HDD6,
		HL_HDD7,
		HL_HDD8
	}

	/// <summary>
	/// HDD在/不在情報Enum
	/// (matsu.h)
	/// </summary>
	public enum HDD_STATUS
	{
		HS_PRESENCE,
		HS_ABSENCE
	}

	/// <summary>
	/// HDD電源状態Enum
	/// (matsu.h)
	/// </summary>
	public enum HDD_POWER
	{
		HP_POWER_ON,
		HP_POWER_OFF
	}

	/// <summary>
	/// 電源ボタン押下状態Enum
	/// </summary>
	public enum BUTTON_STATUS
	{
		/// <summary>
		/// getPowerButtonStatus stores BN_UNKNOWN before calling the native code, so a failed open
		/// leaves the caller with this value.
		/// </summary>
		BN_UNKNOWN,
		BN_NOT_PRESSED,
		BN_PRESSED
	}

	#endregion

	#region whaapi 構造体設定

	/// <summary>
	/// wha_getTemperatureInformation用構造体
	/// (matsu.h)
	/// </summary>
	public struct TEMP_INFORMATION
	{
		/// <summary>
		/// Both fields are 4 bytes and the struct is laid out sequentially, so Marshal.SizeOf gives
		/// 8; that size is the stride used to step through the native buffer.
		/// </summary>
		public TEMP_LOCATION location;
		public int temp;
	}

	/// <summary>
	/// wha_getFanInformation用構造体
	/// (matsu.h)
	/// </summary>
	public struct FAN_INFORMATION
	{
		/// <summary>
		/// Same 8-byte layout as TEMP_INFORMATION: a 4-byte enum and a 4-byte uint.
		/// </summary>
		public FAN_LOCATION location;
		public uint speed;
	}

	/// <summary>
	/// wha_set/getHDDPresence/Power用HDO情報構造体
	/// (matsu.h)
	/// </summary>
	public struct HDD_INFORMATION
	{
		public HDD_LOCATION location;
		//2019/08/26 union統合
		public HDD_POWER power;
		/// <summary>
		/// With three 4-byte fields the marshaled size is 12 bytes, so a full eight-drive buffer is
		/// 96 bytes.
		/// </summary>
		public HDD_STATUS presence;
	}
	#endregion

	//*******************************************************************************
	/// <summary>
	/// ハード共通DLLのラッパークラス
	/// </summary>

	public class MatsuWrapper
	{
		//*******************************************************************************

		/// <summary>
		/// 温度取得できるセンサーを3カ所持つ
		/// </summary>
		public const int TEMP_ARRAY_COUNT = 3;

		/// <summary>
		/// 電源状態変更できるファンの数＝4
		/// </summary>
		public const int FAN_ARRAY_COUNT = 4;

		/// <summary>
		/// HDDは8カ所まで取得できる
		/// </summary>
		public const int HDD_ARRAY_COUNT = 8;

		/// <summary>
		/// wha_getBoardIDで取得した値を格納しておく用変数
		/// </summary>
		private int m_board_id;

		/// <summary>
		/// DLLコールバック情報
		/// </summary>
		#region DLLコールバック情報

		[DllImport("HWMApi.dll")]
		private static extern IntPtr wha_open(HW_PLATFORM hw_platform);

		[DllImport("HWMApi.dll")]
		private static extern int wha_close(IntPtr handle);

		[DllImport("HWMApi.dll")]
		private static extern int wha_getBoardID(IntPtr handle, ref int fiBuf);

		/// <summary>
		/// The size is passed by reference in bytes; callers set it to the allocated buffer size
		/// but never read back any value the native side writes into it.
		/// </summary>
		[DllImport("HWMApi.dll")]
		private static extern int wha_getFanInformation(IntPtr handle, FAN_LOCATION fan_loc, IntPtr fiBuf, ref int fiBufSize);

		[DllImport("HWMApi.dll")]
		private static extern int wha_setFanSpeed(IntPtr handle, FAN_LOCATION fan_loc, FAN_SPEED fan_speed);

		[DllImport("HWMApi.dll")]
		private static extern int wha_getTemperatureInformation(IntPtr handle, TEMP_LOCATION temp_loc, IntPtr tiBuf, ref int tiBufSize);

		[DllImport("HWMApi.dll")]
		private static extern int wha_getHDDPower(IntPtr handle, HDD_LOCATION hdd_loc, IntPtr fiBuf, ref int fiBufSize);

		[DllImport("HWMApi.dll")]
		private static extern int wha_getHDDPresence(IntPtr handle, HDD_LOCATION hdd_loc, IntPtr fiBuf, ref int fiBufSize);

		[DllImport("HWMApi.dll")]
		private static extern int wha_setHDDPower(IntPtr handle, HDD_LOCATION hdd_loc, HDD_POWER hdd_power);

		[DllImport("HWMApi.dll")]
		private static extern int wha_getPowerButtonStatus(IntPtr handle, ref BUTTON_STATUS pPwr_btn_status);

		#endregion

		/// <summary>
		/// OP_FAILURE also serves as the failed-handle marker: a handle equal to (IntPtr)(-1) from
		/// wha_open is treated as an open failure.
		/// </summary>
		public const int OP_SUCCESS = 0;
		public const int OP_FAILURE = -1;
		public const int BUFFER_UNDERFLOW = 1;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MatsuWrapper()
		{
			// -1 means "not read yet", and getBoardId only goes to the hardware while the field
			// holds it.
			m_board_id = -1;	// 最初は-1で初期化しておく
		}

		/// <summary>
		/// ボード情報取得
		/// </summary>
		/// <param name="_id">格納される対象</param>
		/// <returns>-1で失敗</returns>
		public int getBoardId(ref int _id)
		{
			// The out value is reset first, so on an open failure the caller gets -1 together with
			// OP_FAILURE.
			_id = -1;
			int ret = OP_FAILURE;
			if (m_board_id == -1)
			{
				var handle = wha_open(HW_PLATFORM.MATSU);
				if (handle != (IntPtr)OP_FAILURE)
				{
					// The id is written straight into the cache field, so once this branch runs,
					// later calls take the else branch and never open the hardware again.
					wha_getBoardID(handle, ref m_board_id);
					wha_close(handle);
					_id = m_board_id;
					ret = OP_SUCCESS;
				}
				else
				{
					Logger.Error("getBoardId wha_open failed(" + handle + ")");
				}
			}
			else
			{
				// Cached path: no handle is opened and OP_SUCCESS is returned with the stored id.
				_id = m_board_id;
				ret = OP_SUCCESS;
			}

			return ret;
		}

		/// <summary>
		/// 温度情報取得
		/// </summary>
		/// <param name="fiBuf">格納対象</param>
		/// <returns>成否</returns>
		public int getTemperatureInformation(ref TEMP_INFORMATION[] fiBuf)
		{
			int ret = OP_FAILURE;

			var handle = wha_open(HW_PLATFORM.MATSU); //ハードを開く
			if (handle == (IntPtr)OP_FAILURE)
			{
				Logger.Error("getTemperatureInformation wha_open failed(" + handle + ")");
				return ret;
			}

			TEMP_LOCATION loc = TEMP_LOCATION.TL_ALL;
			int structSize = Marshal.SizeOf(typeof(TEMP_INFORMATION));//InteropServices
			// With an 8-byte struct and three sensors this requests 24 bytes, and the same count
			// is passed to the native call as the buffer size.
			int tiBufSize = structSize * TEMP_ARRAY_COUNT;
			IntPtr tiBufPointer = Marshal.AllocCoTaskMem(tiBufSize);
			IntPtr ret_p = tiBufPointer;
			try
			{
				if (wha_getTemperatureInformation(handle, loc, tiBufPointer, ref tiBufSize) == OP_SUCCESS)
				{
					//ポインタから構造体に変換
					fiBuf = new TEMP_INFORMATION[TEMP_ARRAY_COUNT];	// 定義されている回数分確保する ＊
					for (int i = 0; i < TEMP_ARRAY_COUNT; i++)
					{
						fiBuf[i] = new TEMP_INFORMATION();
						fiBuf[i] = (TEMP_INFORMATION)Marshal.PtrToStructure(tiBufPointer, typeof(TEMP_INFORMATION));
						// ret_p keeps the start address so the finally block frees the block that
						// was allocated, not the advanced pointer.
						tiBufPointer = IntPtr.Add(tiBufPointer, structSize);
						Logger.Information("Temp = " + fiBuf[i].location + ", " + fiBuf[i].temp);
					}

					ret = OP_SUCCESS;
				}
				else
				{
					Logger.Error("getTemperatureInformation wha_getTemperatureInformation failed");
				}
			}
			catch (Exception ex)
			{
				// Marshaling errors are logged and swallowed, so ret stays OP_FAILURE and the
				// finally block still runs.
				Logger.ExceptionError(ex);
			}
			finally
			{
				//アンマネージ領域を開放する
				try
				{
					Marshal.FreeCoTaskMem(ret_p);
				}
				catch (Exception ex)
				{
					Logger.ExceptionError(ex);
				}
				// Closing in finally means every path past a successful open releases the handle,
				// including the exception path.
				wha_close(handle); //ハードを閉じる
			}

			return ret;
		}

		/// <summary>
		/// ファン情報取得
		/// </summary>
		/// <param name="tiBuf"></param>
		/// <returns></returns>
		public int getFanInformation(ref FAN_INFORMATION[] tiBuf)
		{
			int ret = OP_FAILURE;

			var handle = wha_open(HW_PLATFORM.MATSU); //ハードを開く
			if (handle == (IntPtr)OP_FAILURE)
			{
				Logger.Error("getFanInformation wha_open failed(" + handle + ")");
				return ret;
			}

			FAN_LOCATION loc = FAN_LOCATION.FL_ALL;
			int structSize = Marshal.SizeOf(typeof(FAN_INFORMATION));//InteropServices
			// Four fans at 8 bytes each gives a 32-byte request.
			int fiBufSize = structSize * FAN_ARRAY_COUNT;
			IntPtr fiBufPointer = Marshal.AllocCoTaskMem(fiBufSize);
			// The start address is kept so the free in finally targets the allocated block after
			// the loop has moved fiBufPointer forward.
			IntPtr ret_p = fiBufPointer;
			try
			{
				if (wha_getFanInformation(handle, loc, fiBufPointer, ref fiBufSize) == OP_SUCCESS)
				{
					//ポインタから構造体に変換
					tiBuf = new FAN_INFORMATION[FAN_ARRAY_COUNT];
					for (int i = 0; i < FAN_ARRAY_COUNT; i++)
					{
						tiBuf[i] = new FAN_INFORMATION();
						tiBuf[i] = (FAN_INFORMATION)Marshal.PtrToStructure(fiBufPointer, typeof(FAN_INFORMATION));
						fiBufPointer = IntPtr.Add(fiBufPointer, structSize);
						Logger.Information("Fan = " + tiBuf[i].location + ", " + tiBuf[i].speed);
					}

					ret = OP_SUCCESS;
				}
				else
				{
					Logger.Error("getFanInformation wha_getFanInformation failed");
				}
			}
			catch (Exception ex)
			{
				Logger.ExceptionError(ex);
			}
			finally
			{
				//アンマネージ領域を開放する
				try
				{
					Marshal.FreeCoTaskMem(ret_p);
				}
				catch (Exception ex)
				{
					Logger.ExceptionError(ex);
				}
				wha_close(handle); //ハードを閉じる
			}

			return ret;
		}

		/// <summary>
		/// ファンスピード変更
		/// </summary>
		/// <param name="fan_speed"></param>
		public int setFanSpeed(FAN_SPEED fan_speed)
		{
			Logger.Information("FanSpeed = " + fan_speed);
			var handle = wha_open(HW_PLATFORM.MATSU); //ハードを開く
			if (handle == (IntPtr)OP_FAILURE)
			{
				Logger.Error("setFanSpeed wha_open failed(" + handle + ")");
				return OP_FAILURE;
			}

			int boardId = 0;
			// If the id is not yet cached, this opens and closes a second handle while the one
			// above is still open; a failure leaves boardId at -1.
			getBoardId(ref boardId);

			if (handle == (IntPtr)OP_FAILURE)
			{
				wha_close(handle); //ハードを閉じる
				return OP_FAILURE;
			}

			// ボードの状態に合わせ、変更できるファン数が異なるため、先に分けておく
			int result1 = OP_FAILURE;
			int result2 = OP_FAILURE;
			// Example: id 1 sets only FL_BAY1 and forces result2 to success; id 4 sets both rear
			// fans; any other id, including 3 or -1, touches no fan and leaves both results at
			// OP_FAILURE, so the method reports failure.
			switch (boardId)
			{
				// 0～2の場合1FANを変更
				case 0:
				case 1:
				case 2:
					result1 = wha_setFanSpeed(handle, FAN_LOCATION.FL_BAY1, fan_speed);
					Logger.Information("SetFanSpeed FAN_FL_BAY1 = " + fan_speed);
					result2 = OP_SUCCESS;
					break;

				// 4の場合は2FANを変更
				case 4:
					result1 = wha_setFanSpeed(handle, FAN_LOCATION.FL_RIGHT_REAR, fan_speed);
					Logger.Information("SetFanSpeed FL_RIGHT_REAR = " + fan_speed);
					result2 = wha_setFanSpeed(handle, FAN_LOCATION.FL_LEFT_REAR, fan_speed);
					Logger.Information("SetFanSpeed FL_LEFT_REAR = " + fan_speed);
					break;

				default:
					break;
			}

			// The handle is closed before the results are checked, so both the success and failure
			// returns release it.
			wha_close(handle); //ハードを閉じる
			if (result1 == OP_SUCCESS && result2 == OP_SUCCESS)
			{
				return OP_SUCCESS;
			}

			Logger.Error("setFanSpeed wha_setFanSpeed failed(ret1:" + result1 + ")");
			Logger.Error("setFanSpeed wha_setFanSpeed failed(ret2:" + result2 + ")");
			return OP_FAILURE;
		}

		/// <summary>
		/// HDD情報取得
		/// </summary>
		/// <param name="fiBufResult"></param>
		/// <returns></returns>
		public int getHddInformation(ref HDD_INFORMATION[] fiBufResult)
		{
			int ret = OP_FAILURE;

			var handle = wha_open(HW_PLATFORM.MATSU); //ハードを開く
			if (handle == (IntPtr)OP_FAILURE)
			{
				Logger.Error("getHddInformation wha_open failed(" + handle + ")");
				return ret;
			}

			HDD_LOCATION loc = HDD_LOCATION.HL_ALL;
			int structSize = Marshal.SizeOf(typeof(HDD_INFORMATION));   // サイズを取得
			// The same fiBufSize variable is passed by reference to both native calls, so the
			// power call receives whatever the presence call left in it.
			int fiBufSize = structSize * HDD_ARRAY_COUNT;   // 構造体のサイズ＊int回数を設定
			IntPtr pPresenceBuffer = Marshal.AllocCoTaskMem(structSize * HDD_ARRAY_COUNT);  // アンマネージ領域を割り当て
			IntPtr pPowerBuffer = Marshal.AllocCoTaskMem(structSize * HDD_ARRAY_COUNT);  // アンマネージ領域を割り当て
			// Start addresses are saved because the read loops advance both pointers, and the
			// finally block must free the original blocks.
			IntPtr pPresenceBuffer_Ret = pPresenceBuffer;
			IntPtr pPowerBuffer_Ret = pPowerBuffer;
			try
			{
				// HDD存在情報取得
				HDD_INFORMATION[] presence;
				presence = new HDD_INFORMATION[HDD_ARRAY_COUNT];
				{
					if (wha_getHDDPresence(handle, loc, pPresenceBuffer, ref fiBufSize) == OP_SUCCESS)
                    {
						for (int i = 0; i < HDD_ARRAY_COUNT; ++i)
						{
							presence[i] = new HDD_INFORMATION();    // 念のため初期化しておく
							presence[i] = (HDD_INFORMATION)Marshal.PtrToStructure(pPresenceBuffer, typeof(HDD_INFORMATION));    // PtrからHDD_INFORMATION構造体へ変換
							pPresenceBuffer = IntPtr.Add(pPresenceBuffer, structSize);     // 次のアドレスへ
							Logger.Information("Hdd = " + presence[i].location + ", " + presence[i].presence);
						}
                    }
					else
					{
						Logger.Error("getHddInformation wha_getHDDPresence failed");
						// Returning inside try still runs finally, so both buffers are freed and
						// the handle closed on this early exit.
						return OP_FAILURE;
					}
				}

				// HDD電源情報取得
				HDD_INFORMATION[] power;
				power = new HDD_INFORMATION[HDD_ARRAY_COUNT];
				{
					if (wha_getHDDPower(handle, loc, pPowerBuffer, ref fiBufSize) == OP_SUCCESS)
					{
						for (int i = 0; i < HDD_ARRAY_COUNT; ++i)
						{
							power[i] = new HDD_INFORMATION();   // 念のため初期化しておく
							power[i] = (HDD_INFORMATION)Marshal.PtrToStructure(pPowerBuffer, typeof(HDD_INFORMATION));   // PtrからHDD_INFORMATION構造体へ変換
							pPowerBuffer = IntPtr.Add(pPowerBuffer, structSize);    // 次のアドレスへ
							Logger.Information("Pow = " + power[i].location + ", " + power[i].power);
						}
					}
					else
					{
						Logger.Error("getHddInformation wha_getHDDPower failed");
						return OP_FAILURE;
					}
				}
				// 存在⇔電源 情報を作る
				fiBufResult = new HDD_INFORMATION[HDD_ARRAY_COUNT];
				for (int i = 0; i < HDD_ARRAY_COUNT; ++i)
				{
					fiBufResult[i].location = presence[i].location;
					fiBufResult[i].presence = presence[i].presence;
					fiBufResult[i].power = power[i].power;
				}

				ret = OP_SUCCESS;
			}
			catch (Exception ex)
			{
				Logger.ExceptionError(ex);
			}
			finally
			{
				//アンマネージ領域を開放する
				try
				{
					Marshal.FreeCoTaskMem(pPowerBuffer_Ret);
				}
				catch (Exception ex)
				{
					Logger.ExceptionError(ex);
				}
				try
				{
					Marshal.FreeCoTaskMem(pPresenceBuffer_Ret);
				}
				catch (Exception ex)
				{
					Logger.ExceptionError(ex);
				}
				wha_close(handle); //ハードを閉じる
			}

			return ret;
		}
		
		/// <summary>
		/// HDDの電源切り替え(ハードのみ、USB接続で確認済)
		/// </summary>
		/// <param name="loc"></param>
		/// <param name="power"></param>
		public int setHddPower(HDD_LOCATION loc, HDD_POWER power)
		{
			Logger.Information("HDDLocation = " + loc + ", Power = " + power);
			int ret_code = OP_FAILURE;
			var handle = wha_open(HW_PLATFORM.MATSU); //ハードを開く
			if (handle == (IntPtr)OP_FAILURE)
			{
				Logger.Error("setHddPower wha_open failed(" + handle + ")");
				return ret_code;
			}
			// 変更前にchk 
			int structSize = Marshal.SizeOf(typeof(HDD_INFORMATION));       // サイズを取得
			// Only one record is requested because a single drive location is queried, so a
			// 12-byte buffer is enough.
			int tiLength = structSize;                                      // tiに入るのは１つ
			IntPtr ptr = Marshal.AllocCoTaskMem(structSize);                // アンマネージ領域を割り当て
			HDD_INFORMATION ti;
			IntPtr ret_p = ptr;
			try
			{
				ret_code = wha_getHDDPresence(handle, loc, ptr, ref tiLength);
				if (ret_code != OP_SUCCESS)
				{
					Logger.Error("setHddPower wha_getHDDPresence failed(" + handle + ")");
					return ret_code;
				}
				ti = (HDD_INFORMATION)Marshal.PtrToStructure(ptr, typeof(HDD_INFORMATION));
				// At this point ret_code is OP_SUCCESS, so a drive reported absent makes the
				// method return success without any power change.
				if (ti.presence == HDD_STATUS.HS_ABSENCE)
				{
					// HDDが取り外し状態であるためこのままリターンしておく
					return ret_code;
				}

				ret_code = wha_setHDDPower(handle, loc, power);
				if (ret_code != OP_SUCCESS)
				{
					Logger.Error("setHddPower wha_setHDDPower failed(" + handle + ")");
					return ret_code;
				}

				// 結果の確認
				int retry = 0;
				// Polls until the reported power equals the requested one. retry runs 0 to 49
				// through the check, giving at most 50 polls 100 ms apart (about 5 seconds), and
				// on the 51st pass it is 50 and the loop ends as a timeout with OP_FAILURE.
				do
				{
					if (retry++ >= 50)
					{
						Logger.Error("setHddPower wha_getHDDPower timeout(" + handle + ")");
						ret_code = OP_FAILURE;
						break;
					}

					// wait
					System.Threading.Thread.Sleep(100);

					// The single-record buffer and length from the presence check are reused for
					// every power poll.
					ret_code = wha_getHDDPower(handle, loc, ptr, ref tiLength);
					if (ret_code != OP_SUCCESS)
					{
						Logger.Error("setHddPower wha_getHDDPower failed(" + handle + ")");
						// A failed poll leaves the native error code in ret_code, which is what
						// the method returns.
						break;
					}
					ti = (HDD_INFORMATION)Marshal.PtrToStructure(ptr, typeof(HDD_INFORMATION));
				} while (ti.power != power);
			}
			catch (Exception ex)
			{
				Logger.ExceptionError(ex);
			}
			finally
			{
				//アンマネージ領域を開放する
				try
				{
					Marshal.FreeCoTaskMem(ret_p);
				}
				catch (Exception ex)
				{
					Logger.ExceptionError(ex);
				}
				wha_close(handle); //ハードを閉じる
			}

			return ret_code;
		}

		/// <summary>
		/// 電源ボタン押下情報取得
		/// <para> DLLのインターフェースを利用しているAPIがハングするので代替策として実装</para>
		/// </summary>
		/// <param name="pwr_btn_status"></param>
		public int getPowerButtonStatus(ref BUTTON_STATUS pwr_btn_status)
		{
			pwr_btn_status = BUTTON_STATUS.BN_UNKNOWN;

			// -1 equals OP_FAILURE, so an open failure returns the same code the other methods
			// use.
			int result = -1;
			var handle = wha_open(HW_PLATFORM.MATSU); //ハードを開く
			if (handle == (IntPtr)OP_FAILURE)
			{
				Logger.Error("getPowerButtonStatus() : wha_open() failed(" + handle + ")");
				return result;
			}

			// The native return code is passed through unchanged, and the status is written
			// directly into the caller's variable.
			result = wha_getPowerButtonStatus(handle, ref pwr_btn_status);
			if (result != OP_SUCCESS)
            {
				Logger.Error("getPowerButtonStatus() : wha_getPowerButtonStatus() failed(" + handle + ")");			}

			// Closed on both the success and failure paths, since the failure branch above only
			// logs and does not return.
			wha_close(handle);

			return result;
		}
	}
}
