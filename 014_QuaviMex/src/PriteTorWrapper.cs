/*
 * Gives callers one object over the IPriteTor hardware interface, turning its exceptions into
 * logged false returns and its text results into structs. The static constructor reads the LCD and
 * buzzer support flags once. The instance constructor creates a PriteTorClass, keeps it as
 * IPriteTor and caches the platform type. Each public method presets its outputs and calls one
 * interface method inside a try. The information getters pass the returned string to the matching
 * PriteTorDecode method only when that call returned true. Dispose releases the interface when it
 * is a COM object.
 */
using System;
using System.Runtime.InteropServices;		//リソース開放で使う
using QuaviMex;
using LanbeLixLibrary;
using SelreNex;

namespace QuaviMex
{
	/// <summary>
	/// IDisposable is implemented only to release the reference held in ibuftrans; Dispose touches
	/// nothing else.
	/// </summary>
	public class PriteTorWrapper : IDisposable
	{
		/// <summary>
		/// LCD機能サポート状態
		/// </summary>
		private static readonly bool supportLcd = false;
		/// <summary>
		/// ブザー機能サポート状態
		/// </summary>
		private static readonly bool supportBuzzer = false;

		/// <summary>
		/// Filled once in the constructor. GetPlatform returns this cached copy without calling the
		/// interface again.
		/// </summary>
		BT_NAS_PLATFORM platformType;				//プラットフォーム情報
		/// <summary>
		/// bt and ibuftrans point at the same object. Every call goes through ibuftrans, which is
		/// also the reference Dispose releases.
		/// </summary>
		PriteTorClass bt;		// CLASS
		IPriteTor ibuftrans = null;			// IF

		/// <summary>
		/// Runs once, before the type is first used. A missing setting defaults to "true", so LCD
		/// and buzzer calls are forwarded unless the file says otherwise. A value Boolean.Parse
		/// cannot read, such as "yes", throws here and the type fails to initialize.
		/// </summary>
		static PriteTorWrapper()
		{
			// 機能設定ファイルの取得
			LanbeLixLibrary.FeatureSettingFile fs = new LanbeLixLibrary.FeatureSettingFile();

			// 設定ファイルから機能サポートの有無を取得
			supportLcd = Boolean.Parse(fs.getValue("SUPPORT_LCD", "true"));
			supportBuzzer = Boolean.Parse(fs.getValue("SUPPORT_BUZZER", "true"));
		}


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PriteTorWrapper()
		{
		
			// These lines have no try. A failure creating the class or reading the platform
			// reaches the caller instead of being logged, and no wrapper is returned.
			bt = new PriteTorClass();		// CLASS
			ibuftrans = (IPriteTor)bt;	// IF

			ibuftrans.getPlatform(out platformType);
		}

		#region IDisposable メンバ

		/// <summary>
		/// Only the interface reference is released, and ibuftrans keeps pointing at it afterwards.
		/// bt refers to the same object, so it needs no separate release.
		/// </summary>
		public void Dispose()
		{
			if (Marshal.IsComObject(ibuftrans)) Marshal.ReleaseComObject(ibuftrans);	// the stand-in PriteTorClass is no COM object
		}

		#endregion

		/// <summary>
		/// プラットフォーム情報の取得
		/// </summary>
		/// <param name="_platform"></param>
		public void GetPlatform(out BT_NAS_PLATFORM _platform)
		{
			_platform = platformType;
		}

		/// <summary>
		/// HDD数の取得
		/// </summary>
		/// <param name="_num">HDD数</param>
		/// <returns>成否</returns>
		public bool GetMaxHdd(out int _num)
		{
			// Outputs are set before the try so the out parameter is assigned on every path. num
			// is copied out after the try, so _num carries whatever the interface left in num, or
			// 0 if it was never assigned.
			_num = 0;
			bool ret = false;
			int num = 0;

			try
			{
				ret = ibuftrans.getMaxHdd(out num);
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}
		
			_num = num;
			return ret;
		}

		/// <summary>
		/// CPUファンの数の取得
		/// </summary>
		/// <param name="_num">CPUファンの数</param>
		/// <returns>成否</returns>
		public bool GetNumberOfFan(out int _num)
		{
			// A false return covers both an interface failure and a thrown exception, which is
			// only logged. The caller cannot tell the two apart.
			_num = 0;
			bool ret = false;
			int num = 0;

			try
			{
				ret = ibuftrans.getNumberOfFan(out num);
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			_num = num;
			return ret;
		}

		/// <summary>
		/// プロダクトID取得命令を発行
		/// </summary>
		/// <returns></returns>
		public bool GetProductID(out string _str)
		{
			// _str comes back as an empty string when the interface throws before assigning its
			// output.
			_str = "";
			bool ret = false;
			string str = "";

			try
			{
				ret = ibuftrans.getProductID(out str);
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			_str = str;
			return ret;
		}

		/// <summary>
		/// モデル名を取得
		/// </summary>
		/// <param name="_str"></param>
		/// <returns></returns>
		public bool GetModelName(out string _str)
		{
			_str = "";
			bool ret = false;
			string str = "";

			try
			{
				ret = ibuftrans.getModelName(out str);
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			_str = str;
			return ret;
		}

		/// <summary>
		/// ドライブの最高温度を取得
		/// </summary>
		/// <param name="_temp">温度</param>
		/// <returns>成否</returns>
		public bool GetMaxDriveTemperature(
			out int _temp
		)
		{
			bool result = false;
			_temp = 0;

			try
			{
				// The out parameter goes straight to the interface here, with no local. The caller
				// sees the 0 set above only if the interface never assigned it.
				result = ibuftrans.getMaxDriveTemperature(out _temp);
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// CPUの最高温度を取得
		/// </summary>
		/// <param name="_temp">温度</param>
		/// <returns>成否</returns>
		public bool GetMaxCpuTemperature(
			out int _temp
		)
		{
			bool result = false;
			_temp = 0;

			try
			{
				result = ibuftrans.getMaxCpuTemperature(out _temp);
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// 温度情報を取得
		/// </summary>
		/// <param name="_ti">温度情報</param>
		/// <returns>成否</returns>
		public bool GetTemperatureInformation(
			out BT_TEMP_INFORMATION[] _ti
		)
		{
			_ti = new BT_TEMP_INFORMATION[0];
			bool result = false;
			string tempinfomation = "";

			try 			
			{
				// Decoding runs only after a true result; on false, _ti stays the empty array from
				// above. An exception thrown inside the decode is logged below, and result keeps
				// the value the interface returned.
				result =ibuftrans.getTemperatureInformation(out tempinfomation);
				if( result == true )
				{
					PriteTorDecode.Decode_TempInformation(tempinfomation,out _ti);
				}
			}
			catch(System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// 最低回転数を取得
		/// </summary>
		/// <param name="_speed">回転数</param>
		/// <returns>成否</returns>
		public bool GetMinFanSpeed(
			out uint _speed
		)
		{
			bool result = false;
			_speed = 0;

			try
			{
				// _speed is 0 when the interface throws before setting it.
				result = ibuftrans.getMinFanSpeed(out _speed);
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// ファン情報を取得
		/// </summary>
		/// <param name="_fi">ファン情報</param>
		/// <returns>成否</returns>
		public bool GetFanInformation(
			out BT_FAN_INFORMATION[] _fi
		)
		{
			_fi = new BT_FAN_INFORMATION[0];
			bool result = false;
			string faninfomation = "";

			try
			{
				result = ibuftrans.getFanInformation(out faninfomation);
				if( result == true )
				{
					// _fi is passed through as the decoder's out parameter, so the decoder's
					// empty-array default also reaches the caller if it throws.
					PriteTorDecode.Decode_FanInformation(faninfomation, out _fi);
				}
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// ファン回転数を取得
		/// </summary>
		/// <param name="_fs">ファン回転数</param>
		/// <returns>成否</returns>
		public bool GetFanSpeed(
			out UInt32[] _fs
		)
		{
			_fs = new UInt32[0];
			bool result = false;
			string fanSpeed = "";

			try
			{
				result = ibuftrans.getFanSpeed(out fanSpeed);
				if( result == true )
				{
					// Decode_FanSpeed expects bare numbers between ':'. Entries it cannot parse
					// come back as 0 in their position.
					PriteTorDecode.Decode_FanSpeed(fanSpeed, out _fs);
				}
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}
				
			return result;
		}

		/// <summary>
		/// ファンスピードを設定
		/// </summary>
		/// <param name="_fs">ファンスピード</param>
		/// <returns>成否</returns>
		public bool SetFanSpeed(
			BT_FAN_SPEED _fs
		)
		{
			bool result = false;

			try
			{
				result =ibuftrans.setFanSpeed(_fs);
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// FAN設定をSTOPに設定されているか
		/// </summary>
		/// <param name="_stop"></param>
		/// <returns></returns>
		public bool IsFanSetStop(out bool _stop)
		{
			bool result = false;
			_stop = false;
			
			try
			{
				// A false return means the state could not be read. _stop then stays false and
				// does not mean the fan is running.
				result = ibuftrans.isFanSetStop(out _stop);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// 電源状態を取得
		/// </summary>
		/// <param name="_state">電源状態</param>
		/// <returns>成否</returns>
		public bool GetPsuStatus(
			out BT_PSU_STATUS _state
		)
		{
			// PS_IGNORE is what the caller sees when the interface throws before setting the
			// status.
			_state = BT_PSU_STATUS.PS_IGNORE;
			bool result = false;
			try
			{
				result = ibuftrans.getPsuStatus(out _state);
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// HDD情報を取得
		/// </summary>
		/// <param name="_hi">HDD情報</param>
		/// <returns>成否</returns>
		public bool GetHddInformation(
			out BT_HDD_INFORMATION[] _hi
		)
		{
			_hi = new BT_HDD_INFORMATION[0];
			bool result = false;
			string hddinfomation = "";

			try
			{
				result = ibuftrans.getHddInformation(out hddinfomation);
				if( result == true )
				{
					// Each HDD record carries its own location field. The array order follows the
					// text and is not sorted by slot.
					PriteTorDecode.Decode_HddInformation(hddinfomation, out _hi);
				}
			}
			catch(System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// 物理ドライブ情報の取得
		/// </summary>
		/// <param name="_pi">物理ドライブ情報</param>
		/// <returns>成否</returns>
		public bool GetPDInformation(out BT_MCI_PD_INFORMATION[] _pi)
		{
			_pi = new BT_MCI_PD_INFORMATION[0];
			bool result = false;
			string pdinfo = "";

			try
			{
				result = ibuftrans.getPDInformation(out pdinfo);

				if( result == true )
				{
					// The decoded array can hold logical-drive entries too; each entry's
					// isLogicalDrive field tells them apart.
					PriteTorDecode.Decode_PDInformation(pdinfo, out _pi);
				}
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// 論理ドライブ情報取得
		/// </summary>
		/// <param name="_li">論理ドライブ情報</param>
		/// <returns>成否</returns>
		public bool GetLDInformation(out BT_MCI_LD_INFORMATION[] _li)
		{
			_li = new BT_MCI_LD_INFORMATION[0];
			bool result = false;
			string ldinfo = "";

			try
			{
				result = ibuftrans.getLDInformation(out ldinfo);
				if( result == true )
				{
					PriteTorDecode.Decode_LDInformation(ldinfo, out _li);
				}
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// 電源ボタンの状態を取得する
		/// </summary>
		/// <param name="pwr_btn_status"></param>
		/// <returns></returns>
		public bool GetPowerButtonStatus(out BT_BUTTON_STATUS pwr_btn_status)
		{
			// BN_UNKNOWN stays in place when the interface throws before reporting a button state.
			pwr_btn_status = BT_BUTTON_STATUS.BN_UNKNOWN;
			bool result = false;
			
			try
			{
				result = ibuftrans.getPowerButtonStatus(out pwr_btn_status);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// CMOSの情報を取得する
		/// </summary>
		/// <param name="_ci">CMOS情報</param>
		/// <returns>成否</returns>
		public bool GetCMOSInformation(
			out BT_CMOS_INFORMATION _ci
		)
		{
			// default gives the zero value of each field, so CA_POWER_UNKNOWN and CG_UNKNOWN when
			// nothing is decoded.
			_ci = default(BT_CMOS_INFORMATION);
			BT_CMOS_INFORMATION[] ci = new BT_CMOS_INFORMATION[0];
			bool result = false;
			string cmosinformation = "";

			try
			{
				result = ibuftrans.getCMOSInformation(out cmosinformation);
				if( result == true )
				{
					PriteTorDecode.Decode_CMOSInformation(cmosinformation, out ci);
					// Only the first record is returned, and any further ':' records are dropped.
					// Split always yields at least one record, so a true result always fills _ci;
					// an empty string gives CA_POWER_UNKNOWN.
					if (ci.Length > 0)
					{
						_ci = ci[0];
					}
				}
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// CMOSのACPOWERを設定する
		/// </summary>
		/// <param name="_ca">AC電源設定</param>
		/// <returns></returns>
		public bool SetCMOSACPower(
			BT_CMOS_ACPOWER _ca
		)
		{
			bool result = false;

			try
			{
				result = ibuftrans.setCMOSACPower(_ca);
			}
			catch (System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// マイコンにコマンドを発行する
		/// </summary>
		/// <param name="_arg">マイコンに発行するコマンド</param>
		/// <returns>成否</returns>
		public bool execMiconapl(string _arg)
		{
			bool result = false;

			try
			{
				// The command string is passed through unchanged and only the boolean outcome is
				// kept. execMiconaplEx also returns the exit code and output.
				result = ibuftrans.execMiconapl(_arg);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// シリアルポートの初期化
		/// </summary>
		/// <returns></returns>
		public bool InitializeSerialPort()
		{
			bool result = false;
			
			try
			{
				result = ibuftrans.initializeSerialPort();
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// ブート終了
		/// </summary>
		/// <returns></returns>
		public bool BootEnd()
		{
			bool result = false;

			try
			{
				result = ibuftrans.bootEnd();
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// 各LEDを制御に切り替え
		/// </summary>
		/// <param name="_item">LED種類</param>
		/// <returns>成否</returns>
		public bool SetLedMiconControl(
			BT_LED_ITEM _item
		)
		{
			bool result = false;
			try
			{
				// _item chooses which LED is switched.
				result =ibuftrans.setLedMiconControl(_item);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// 各LEDを点灯
		/// </summary>
		/// <param name="item">LED種類</param>
		/// <returns>成否</returns>
		public bool SetLedOnOff(BT_LED_ITEM item)
		{
			bool result = false;
			
			try
			{
				result = ibuftrans.setLedOnOff(item);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// 各LEDを点滅
		/// </summary>
		/// <param name="item">LED種類</param>
		/// <returns>成否</returns>
		public bool SetLedBlinkOnOff(BT_LED_ITEM item)
		{
			bool result = false;
			
			try 
			{
				result = ibuftrans.setLedBlinkOnOff(item);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}
			
			return result;
		}

		/// <summary>
		/// 各LEDの明るさを制御
		/// </summary>
		/// <param name="luminance">明るさ</param>
		/// <returns>成否</returns>
		public bool SetLedLuminance(int luminance)
		{
			bool result = false;
			try 
			{
				result = ibuftrans.setLedLuminance(luminance);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}
			return result;
		}

		/// <summary>
		/// HDD LEDを制御
		/// </summary>
		/// <param name="_power"></param>
		/// <param name="_error"></param>
		/// <returns>成否</returns>
		public bool SetHddLedOnOff(BT_HDD_LED_ITEM _power, BT_HDD_LED_ITEM _error)
		{
			bool result = false;
			
			try
			{
				// Both HDD LED settings go to the interface in a single call.
				result = ibuftrans.setHddLedOnOff(_power, _error);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// LCDのバッファにセット
		/// </summary>
		/// <param name="item">左上や表示内容</param>
		/// <param name="content">文字列</param>
		/// <returns>成否</returns>
		public bool SetLcdBuffer(BT_LCD_ITEM item, string content)
		{
			// When LCD support is off, the call is skipped and reported as success. A true result
			// therefore does not show that anything reached the LCD; the same holds for every LCD
			// method below.
			if (!supportLcd) {
				return true;
			}

			bool result = false;
			try
			{
				result = ibuftrans.setLcdBuffer(item, content);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}
			return result;
		}

		/// <summary>
		/// LCDの表示項目を設定
		/// </summary>
		/// <param name="item">表示項目</param>
		/// <returns>成否</returns>
		public bool SetLcdDisplayItem(BT_LCD_ITEM item)
		{
			if (!supportLcd) {
				return true;
			}

			bool result = false;
			try
			{
				result = ibuftrans.setLcdDisplayItem(item);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// LCDのバッファの内容を表示
		/// </summary>
		/// <param name="item">バッファの場所</param>
		/// <returns>成否</returns>
		public bool SetLcdDisplayBuffer(BT_LCD_ITEM item)
		{
			if (!supportLcd) {
				return true;
			}

			bool result = false;
			try
			{
				result = ibuftrans.setLcdDisplayBuffer(item);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// LCDの明るさを制御
		/// </summary>
		/// <param name="luminance">明るさの度合</param>
		/// <returns>成否</returns>
		public bool SetLcdLuminance(int luminance)
		{
			if (!supportLcd) {
				return true;
			}

			bool result = false;
			try
			{
				result = ibuftrans.setLcdLuminance(luminance);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}
			return result;
		}

		/// <summary>
		/// LCDの表示モード切替
		/// </summary>
		/// <param name="mode">表示モード</param>
		/// <returns>成否</returns>
		public bool SetLcdChangeMode(BT_LCD_CHANGE_MODE mode)
		{
			if (!supportLcd) {
				return true;
			}

			bool result = false;

			try
			{
				result = ibuftrans.setLcdChangeMode(mode);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// ブザーの鳴動
		/// </summary>
		/// <param name="sound">種類</param>
		/// <returns>成否</returns>
		public bool BuzzerOn(BT_BUZZER_SOUND sound)
		{
			// As with the LCD methods, true is returned without sounding anything when buzzer
			// support is off.
			if (!supportBuzzer) {
				return true;
			}

			bool result = false;

			try 
			{
				result = ibuftrans.buzzerOn(sound);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// HDDのPOWER制御
		/// </summary>
		/// <param name="_loc">Slot</param>
		/// <param name="_on">ON</param>
		/// <returns>成否</returns>
		public bool SetHddPower(BT_HDD_LOCATION _loc, bool _on)
		{
			bool result = false;
			
			try
			{
				// _loc chooses the slot and _on the power state, both passed through unchanged.
				result = ibuftrans.setHddPower(_loc, _on);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}
			
			return result;
		}

		/// <summary>
		/// ImHere開始
		/// </summary>
		/// <returns>成否</returns>
		public bool ImHereStart()
		{
			bool result = false;
			
			try
			{
				result = ibuftrans.imHereStart();
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}
		
		/// <summary>
		/// ImHere停止
		/// </summary>
		/// <returns>成否</returns>
		public bool ImHereStop()
		{
			bool result = false;
			
			try 
			{
				result = ibuftrans.imHereStop();
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}
			
			return result;
		}

		/// <summary>
		/// マイコンにコマンドを発行(戻り値の標準出力付)
		/// </summary>
		/// <param name="_arg">マイコンに発行するコマンド</param>
		/// <param name="_exitcode">ExitCode</param>
		/// <param name="_standardoutput">標準出力</param>
		/// <returns>成否</returns>
		public bool execMiconaplEx(
			string _arg,
			out int _exitcode,
			out string _standardoutput
		)
		{
			bool result = false;
			_exitcode = 0;
			_standardoutput = "";

			try
			{
				// Both outputs are preset, so they hold 0 and "" when the interface throws before
				// setting them.
				result = ibuftrans.execMiconaplEx(_arg, out _exitcode, out _standardoutput);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// 対象ディスクを"Unconfigured Good"に設定
		/// </summary>
		/// <returns>成否</returns>
		public bool changePdUnconfiguredGood(BT_HDD_LOCATION _loc)
		{
			bool result = false;
			
			try
			{
				result = ibuftrans.changePdUnconfiguredGood(_loc);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}
			
			return result;
		}

		/// <summary>
		/// ディスクリスキャン
		/// </summary>
		/// <returns>成否</returns>
		public bool RescanDisk()
		{
			bool result = false;

			try 
			{
				result = ibuftrans.rescanDisk();
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}
			
			return result;
		}

		/// <summary>
		/// diskpartでRAIDボリュームの状態を取得する(標準出力付)
		/// </summary>
		///<param name="_standardoutput">標準出力</param>
		///<returns>成否</returns>
		public bool GetVolumeStatus(
			out string _standardoutput
		)
		{
			bool result = false;
			_standardoutput="";

			try
			{
				// The output text is returned unparsed. _standardoutput is "" if the call throws
				// before it is set.
				result = ibuftrans.getVolumeStatus(out _standardoutput);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// ディスク一覧を取得する(標準出力付)
		/// </summary>
		///<param name="_standardoutput">標準出力</param>
		///<returns>成否</returns>
		public bool GetListDisk(
			out string _standardoutput
		)
		{
			bool result = false;
			_standardoutput="";

			try
			{
				result = ibuftrans.getListDisk(out _standardoutput);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// ディスクの詳細を取得する(標準出力付)
		/// </summary>
		/// <param name="_diskNo">ディスク番号</param>
		///<param name="_standardoutput">標準出力</param>
		///<returns>成否</returns>
		public bool GetDetailDisk(
			UInt32 _diskNo,
			out string _standardoutput
		)
		{
			bool result = false;
			_standardoutput="";

			try
			{
				// _diskNo is passed through unchanged. Its range is checked only by the interface,
				// if at all.
				result = ibuftrans.getDetailDisk(_diskNo,out _standardoutput);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// CreateRaid前処理
		/// </summary>
		/// <returns></returns>
		public bool formatRaidVolume()
		{
			bool result = false;

			try
			{
				result = ibuftrans.formatRaidVolume();
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// RAID方式毎の計算式による容量取得
		/// </summary>
		/// <param name="Ri">RAID情報</param>
		/// <returns></returns>
		public bool getRaidMode(ref BT_RAID_MODE Ri)
		{
			bool result = false;
			
			try
			{
				// Ri is passed by ref, so the caller's struct is both the input to and the output
				// of the interface call.
				result = ibuftrans.getRaidMode(ref Ri);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// RAIDの容量取得
		/// </summary>
		/// <param name="size">RAID容量(MB)</param>
		/// <returns></returns>
		public bool getRaidVolumeSize(out int size)
		{
			bool result = false;
			size = 0;
			
			try 
			{
				// size is 0 when the interface throws before assigning it.
				result = ibuftrans.getRaidVolumeSize(out size);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// RAID Buildを行う
		/// </summary>
		/// <param name="raidType">RAIDタイプ</param>
		/// <param name="sizeType">ブロックサイズ</param>
		/// <param name="sectorsizeType">セクターサイズ</param>
		/// <returns></returns>
		public bool createRaid(int raidType, int sizeType, int sectorsizeType)
		{
			bool result = false;

			try
			{
				// The ints are cast to uint without a range check. In the default unchecked
				// context, -1 becomes 4294967295 before it reaches the interface.
				result = ibuftrans.createRaid((uint)raidType, (uint)sizeType, (uint)sectorsizeType);
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// RAIDボリュームのクリア
		/// </summary>
		/// <returns>成否</returns>
		public bool cleanRaidVolume()
		{
			bool result = false;

			try
			{
				result = ibuftrans.cleanRaidVolume();
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// RAIDビルダーを使用したRAIDの作成
		/// </summary>
		/// <returns>成否</returns>
		public bool createRaidUseRaidBuilder()
		{
			bool result = false;
			
			try 
			{
				result = ibuftrans.createRaidUseRaidBuilder();
			}
			catch( System.Exception e )
			{
				Logger.ExceptionError(e);
			}
			
			return result;
		}

		/// <summary>
		/// スマート情報取得
		/// </summary>
		/// <param name="hddNo">物理ドライブ番号</param>
		/// <param name="_si">スマート情報</param>
		/// <returns>成否</returns>
		public bool GetSmartInformation(int hddNo, out BT_SMART_DRIVE_DATA[] _si)
		{
			_si = new BT_SMART_DRIVE_DATA[0];
			bool result = false;
			string smartInformation = String.Empty;

			try
			{
				result = ibuftrans.getSmartInfomation(hddNo,out smartInformation);
				if( result == true )
				{
					// The array may hold several records. Each record's hddNo is parsed from the
					// returned text, not copied from the hddNo argument.
					PriteTorDecode.Decode_SmartInformation(smartInformation,out _si);
				}
			}
			catch(System.Exception e)
			{
				Logger.ExceptionError(e);
			}

			return result;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <returns>成否</returns>
		public bool setInitialize()
		{
			bool result = false;
			try
			{
				// As with the other calls, an exception is only logged and false is returned.
				result = ibuftrans.setInitialize();
			}
			catch(System.Exception e)
			{
				Logger.ExceptionError(e);
			}
			return result;
		}
	}
}
