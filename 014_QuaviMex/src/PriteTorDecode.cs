/*
 * Turns the delimited text from the hardware interface into arrays of structs for PriteTorWrapper.
 * Each Decode_ method splits its input on ':' into records and each record on ',' into positional
 * fields. It allocates one struct per record and parses the fields in a fixed order; the SMART
 * decoder also splits a nested item list on '&' and '$'. A parse failure is caught and logged per
 * record, so later records are still decoded, while the failing record keeps the fields parsed
 * before the failure and defaults for the rest. The methods share only the delimiter constants and
 * keep no state.
 */
using System;
using SelreNex;

namespace QuaviMex
{
	public class PriteTorDecode
	{
		/// <summary>
		/// Record and field delimiters are fixed, and every field is found by its position. A value
		/// that contains one of these characters would be split, and every later field of that
		/// record would shift by one.
		/// </summary>
		private const char PERIOD_CHAR = ':';		// 要素毎の区切り
		private const char SEPARATE_CHAR = ',';		// データ毎の区切り
		/// <summary>
		/// Used only for the SMART item list. '&amp;' ends each item and '$' separates the fields
		/// inside an item.
		/// </summary>
		private const char ARRAY_SEPARATE_CHAR = '$';		// 配列要素内のデータ区切り
		private const char ARRAY_PERIOD_CHAR = '&';		// 配列要素の区切り
		/// <summary>
		/// 温度情報
		/// Decode
		/// </summary>
		/// <param name="_strTi">温度情報</param>
		/// <param name="_ti">温度情報構造体</param>
		public static void Decode_TempInformation( 
			string _strTi, 
			out BT_TEMP_INFORMATION[] _ti
		)
		{
			Logger.Debug("Decode_TempInformation()");

			// Assigned before Split so the out parameter is already an empty array if Split
			// throws, for example on a null input. Split sits outside the try, so that exception
			// reaches the caller.
			_ti = new BT_TEMP_INFORMATION[0];

			char[] seperator = new char[] { PERIOD_CHAR };
			string[] str = _strTi.Split(seperator);

			// string.Split always returns at least one element, so an empty input still yields one
			// record. For that record Enum.Parse fails on "", so it stays TL_IGNORE with temp 0.
			if (str.Length > 0)
			{
				_ti = new BT_TEMP_INFORMATION[str.Length];
			
				for (int i = 0; i < str.Length; i++) 
				{
					// Defaults are written before parsing. A field that is missing or fails to
					// parse therefore leaves an IGNORE or zero value instead of a partial one.
					_ti[i].location = BT_TEMP_LOCATION.TL_IGNORE;
					_ti[i].temp = 0;

					string[] a = str[i].Split(new char[]{SEPARATE_CHAR});

					// The try is inside the loop, so one malformed record is logged and the loop
					// goes on with the next. Fields are parsed in order: a record whose second
					// field is not a number keeps its parsed location and temp 0.
					try 
					{
						if (a.Length > 0)
						{
							// Enum.Parse accepts either a member name or a numeric string, and
							// with this overload the case of the name must match.
							_ti[i].location = (BT_TEMP_LOCATION)Enum.Parse(typeof(BT_TEMP_LOCATION), a[0]);
						}
						if (a.Length > 1)
						{
							// Int32.Parse allows negative readings. A value outside the int range
							// throws and leaves temp at 0.
							_ti[i].temp = Int32.Parse(a[1]);
						}
					}
					catch (System.Exception e) 
					{
						Logger.ExceptionError(e);
					}
				}
			}
		}

		/// <summary>
		/// ファン情報
		/// Decode
		/// </summary>
		/// <param name="_strFi">ファン情報</param>
		/// <param name="_fi">ファン情報構造体</param>
		public static void Decode_FanInformation(
			string _strFi,
			out BT_FAN_INFORMATION[] _fi
		)
		{
			Logger.Debug("Decode_FanInformation()");

			_fi = new BT_FAN_INFORMATION[0];
			char[] seperator = new char[] { PERIOD_CHAR };
			string[] str = _strFi.Split(seperator);

			if (str.Length > 0)
			{
				_fi = new BT_FAN_INFORMATION[str.Length];

				for (int i = 0; i < str.Length; i++) 
				{
					_fi[i].location = BT_FAN_LOCATION.FL_IGNORE;
					_fi[i].speed = 0;

					string[] a = str[i].Split(new char[]{SEPARATE_CHAR});

					try 
					{
						if (a.Length > 0)
						{
							_fi[i].location = (BT_FAN_LOCATION)Enum.Parse(typeof(BT_FAN_LOCATION), a[0]);
						}
						if (a.Length > 1)
						{
							// UInt32.Parse rejects negative numbers, so a speed such as "-5"
							// throws and leaves speed at 0.
							_fi[i].speed = UInt32.Parse(a[1]);
						}
					}
					catch (System.Exception e) 
					{
						Logger.ExceptionError(e);
					}
				}
			}

		}

		/// <summary>
		/// ファン回転数
		/// Decode
		/// </summary>
		/// <param name="_strFs">ファン回転数文字列</param>
		/// <param name="_fs">ファン回転数</param>
		public static void Decode_FanSpeed(
			string _strFs,
			out UInt32[] _fs
		)
		{
			Logger.Debug("Decode_FanInformation()");
			
			// Records here are bare numbers with no ',' fields. The new array is zero-filled, so
			// an entry that fails to parse stays 0: "1200:x:900" gives [1200, 0, 900].
			_fs = new UInt32[0];
			char[] seperator = new char[] { PERIOD_CHAR };
			string[] str = _strFs.Split(seperator);

			if (str.Length > 0)
			{
				_fs = new UInt32[str.Length];

				for (int i = 0; i < str.Length; i++) 
				{
					try 
					{
						_fs[i] = UInt32.Parse(str[i]);
					}
					catch (System.Exception e) 
					{
						Logger.ExceptionError(e);
					}

				}
			}
		}

		/// <summary>
		/// HDD情報
		/// Decode
		/// </summary>
		/// <param name="_strHi">HDD情報文字列</param>
		/// <param name="_hi">HDD情報構造体</param>
		public static void Decode_HddInformation(
			string _strHi,
			out BT_HDD_INFORMATION[] _hi
		)
		{
			Logger.Debug("Decode_HddInformation()");

			_hi = new BT_HDD_INFORMATION[0];

			char[] seperator = new char[] { PERIOD_CHAR };
			string[] str = _strHi.Split(seperator);

			if (str.Length > 0)
			{
				_hi = new BT_HDD_INFORMATION[str.Length];
			
				for (int i = 0; i < str.Length; i++) 
				{
					_hi[i].location = BT_HDD_LOCATION.HL_IGNORE;
					_hi[i].power = BT_HDD_POWER.HP_IGNORE;
					_hi[i].presence = BT_HDD_STATUS.HS_IGNORE;
					_hi[i].hd_Capacity = 0;
					_hi[i].hd_ModelName = "";
					_hi[i].errstatus = BT_HDD_ERR_STTS.HES_IGNORE;

					// Positional fields are location, power, presence, capacity, model name and
					// error status. A record with only three fields keeps capacity 0, an empty
					// model name and HES_IGNORE.
					string[] a = str[i].Split(new char[]{SEPARATE_CHAR});

					try 
					{
						if (a.Length > 0)
						{
							_hi[i].location = (BT_HDD_LOCATION)Enum.Parse(typeof(BT_HDD_LOCATION), a[0]);
						}
						if (a.Length > 1)
						{
							_hi[i].power = (BT_HDD_POWER)Enum.Parse(typeof(BT_HDD_POWER), a[1]);
						}
						if (a.Length > 2)
						{
							_hi[i].presence = (BT_HDD_STATUS)Enum.Parse(typeof(BT_HDD_STATUS), a[2]);
						}
						if (a.Length > 3)
						{
							_hi[i].hd_Capacity = Int64.Parse(a[3]);
						}
						if (a.Length > 4)
						{
							// The model name is copied unchanged with no trimming.
							_hi[i].hd_ModelName = a[4];
						}
						if (a.Length > 5)
						{
							_hi[i].errstatus = (BT_HDD_ERR_STTS)Enum.Parse(typeof(BT_HDD_ERR_STTS), a[5]);
						}
					}
					catch (System.Exception e) 
					{
						Logger.ExceptionError(e);
					}
				}
			}
		}

		/// <summary>
		/// 物理ドライブ情報
		/// Decode
		/// </summary>
		/// <param name="_strPi">物理ドライブ情報文字列</param>
		/// <param name="_pi">物理ドライブ情報構造体</param>
		public static void Decode_PDInformation(
			string _strPi,
			out BT_MCI_PD_INFORMATION[] _pi
		)
		{
			Logger.Debug("Decode_PDInformation()");

			_pi = new BT_MCI_PD_INFORMATION[0];

			char[] seperator = new char[] { PERIOD_CHAR };
			string[] str = _strPi.Split(seperator);

			if (str.Length > 0)
			{
				_pi = new BT_MCI_PD_INFORMATION[str.Length];

				for (int i = 0; i < str.Length; i++)
				{
					_pi[i].wwn  = "";
					_pi[i].temperature = 0;
					_pi[i].mediaErrorCount = 0;
					_pi[i].otherErrorCount = 0;
					_pi[i].state = BT_MCI_PD_STATE.PDS_IGNORE;
					_pi[i].isLogicalDrive = false;
					_pi[i].productName = "";
					_pi[i].rawSize = 0;

					// Positional fields are wwn, temperature, media errors, other errors, state,
					// logical-drive flag, product name, raw size, sector size and total sector
					// size.
					string[] a = str[i].Split(new char[]{SEPARATE_CHAR});

					try 
					{
						if (a.Length > 0)
						{
							_pi[i].wwn = a[0];
						}
						if (a.Length > 1)
						{
							_pi[i].temperature = Int32.Parse(a[1]);
						}
						if (a.Length > 2)
						{
							_pi[i].mediaErrorCount = UInt32.Parse(a[2]);
						}
						if (a.Length > 3)
						{
							_pi[i].otherErrorCount = UInt32.Parse(a[3]);
						}
						if (a.Length > 4)
						{
							_pi[i].state = (BT_MCI_PD_STATE)Enum.Parse(typeof(BT_MCI_PD_STATE), a[4]);
						}
						if (a.Length > 5)
						{
							_pi[i].isLogicalDrive = Boolean.Parse(a[5]);
						}
						if (a.Length > 6)
						{
							_pi[i].productName = a[6];
						}
						if (a.Length > 7)
						{
							// Double.Parse follows the current culture's number format, so the
							// decimal separator expected in rawSize depends on it.
							_pi[i].rawSize = Double.Parse(a[7]);
						}
						if (a.Length > 8) {
							// SectorSize and TotalSectorSize get no explicit reset above. When
							// their fields are absent they keep the zero of the newly allocated
							// array.
							_pi[i].SectorSize = Int32.Parse(a[8]);
						}
						if (a.Length > 9) {
							_pi[i].TotalSectorSize = UInt64.Parse(a[9]);
						}
					}
					catch (System.Exception e) 
					{
						Logger.ExceptionError(e);
					}
				}
			}
		}

		/// <summary>
		/// 論理ドライブ情報
		/// Decode
		/// </summary>
		/// <param name="_strLi">論理ドライブ情報文字列</param>
		/// <param name="_li">論理ドライブ情報構造体</param>
		public static void Decode_LDInformation(
			string _strLi,
			out BT_MCI_LD_INFORMATION[] _li
		)
		{
			Logger.Debug("Decode_LDInformation()");

			_li = new BT_MCI_LD_INFORMATION[0];

			char[] seperator = new char[] { PERIOD_CHAR };
			string[] str = _strLi.Split(seperator);

			if (str.Length > 0)
			{
				_li = new BT_MCI_LD_INFORMATION[str.Length];
	
				for (int i = 0; i < str.Length; i++)
				{
					_li[i].state = BT_MCI_LD_STATE.PLS_IGNORE;
					_li[i].initialize = false;
					_li[i].checkConsistency = false;
					_li[i].migration = false;

					string[] a = str[i].Split(new char[]{SEPARATE_CHAR});

					try 
					{
						if (a.Length > 0)
						{
							_li[i].state = (BT_MCI_LD_STATE)Enum.Parse(typeof(BT_MCI_LD_STATE), a[0]);
						}
						if (a.Length > 1)
						{
							// Boolean.Parse accepts only "True" or "False" in any case. "1"
							// throws, which leaves this flag and the ones after it false.
							_li[i].initialize = Boolean.Parse(a[1]);
						}
						if (a.Length > 2)
						{
							_li[i].checkConsistency = Boolean.Parse(a[2]);
						}
						if (a.Length > 3)
						{
							_li[i].migration = Boolean.Parse(a[3]);
						}
					}
					catch (System.Exception e) 
					{
						Logger.ExceptionError(e);
					}
				}
			}
		}

		/// <summary>
		/// CMOS情報
		/// Decode
		/// </summary>
		/// <param name="_strCi">CMOS文字列</param>
		/// <param name="_ci">CMOS情報構造体</param>
		public static void Decode_CMOSInformation(
			string _strCi,
			out BT_CMOS_INFORMATION[] _ci
		)
		{
			Logger.Debug("Decode_CMOSInformation()");

			_ci = new BT_CMOS_INFORMATION[0];

			char[] seperator = new char[] { PERIOD_CHAR };
			string[] str = _strCi.Split(seperator);

			if (str.Length > 0)
			{
				_ci = new BT_CMOS_INFORMATION[str.Length];
				for (int i = 0; i < str.Length; i++)
				{
					// Unlike the other decoders, this one writes no defaults. Missing fields stay
					// at the enum zero value, which is CA_POWER_UNKNOWN for acpower and CG_UNKNOWN
					// for Gbe_lan_boot.
					string[] a = str[i].Split(new char[]{SEPARATE_CHAR});

					try 
					{
						if (a.Length > 0)
						{
							_ci[i].acpower = (BT_CMOS_ACPOWER)Enum.Parse(typeof(BT_CMOS_ACPOWER), a[0]);
						}
						if (a.Length > 1)
						{
							_ci[i].wol = (BT_CMOS_WOL)Enum.Parse(typeof(BT_CMOS_WOL), a[1]);
						}
						if (a.Length > 2) {
							_ci[i].Gbe_lan_boot= (BT_CMOS_GBE_LAN_BOOT)Enum.Parse(typeof(BT_CMOS_GBE_LAN_BOOT),a[2]);
						}
					}
					catch (System.Exception e) 
					{
						Logger.ExceptionError(e);
					}
				}
			}
		}

		/// <summary>
		/// ドライブのスマート情報
		/// Decode
		/// </summary>
		/// <param name="_strSi">物理ドライブ番号+スマート情報</param>
		/// <param name="_si">ドライブスマートデータ構造体</param>
		public static void Decode_SmartInformation(
			string _strSi,
			out BT_SMART_DRIVE_DATA[] _si
		)
		{
			Logger.Debug("Decode_SmartInformation()");

			_si = new BT_SMART_DRIVE_DATA[0];

			char[] seperator = new char[] { PERIOD_CHAR };
			string[] str = _strSi.Split(seperator);

			if (str.Length > 0)
			{
				_si = new BT_SMART_DRIVE_DATA[str.Length];
				
				for (int i = 0; i < str.Length; i++)
				{
					// Fields are hddNo, isGood, eventLogMessage and testResult, then the item list
					// in the fifth field.
					string[] a = str[i].Split(new char[]{SEPARATE_CHAR});

					try 
					{
						if (a.Length > 0)
						{
							_si[i].hddNo = Int32.Parse(a[0]);
						}
						if (a.Length > 1)
						{
							_si[i].isGood = Boolean.Parse(a[1]);
						}
						if (a.Length > 2)
						{
							_si[i].eventLogMessage = a[2];
						}
						if (a.Length > 3)
						{
							_si[i].testResult = a[3];
						}
						// With fewer than five fields, or when an earlier field fails to parse,
						// itemList is never assigned and stays null.
						if (a.Length >4)
						{
							char[] c = new char[] {ARRAY_PERIOD_CHAR};
							// The list is split on '&' and the last piece is dropped, so each item
							// is expected to end with '&'. "a&b&" gives three pieces and two
							// items; an empty list field gives one piece and a zero-length
							// itemList.
							string[] arryStr = a[4].Split(c);
							_si[i].itemList = new BT_SMART_ITEM[arryStr.Length-1];
							for (int j = 0;j<arryStr.Length-1;j++ )
							{
								string ArrStr = arryStr[j];
								char[] d = new char[] { ARRAY_SEPARATE_CHAR };
								// Item fields are id, name, flag, value, worst, thresh, type,
								// updated, whenfailed and rawvalue. Only id, value, worst and
								// thresh are parsed as numbers; rawvalue stays text.
								string[] alistStr = ArrStr.Split(d);
								if (alistStr.Length > 0)
								{
									// A parse failure here goes to the record's catch. The
									// remaining items of this record are abandoned and their slots
									// stay default.
									_si[i].itemList[j].id = Int32.Parse(alistStr[0]);
								}
								if (alistStr.Length > 1)
								{
									_si[i].itemList[j].name = alistStr[1];
								}
								if (alistStr.Length > 2)
								{
									_si[i].itemList[j].flag = alistStr[2];
								}
								if (alistStr.Length > 3)
								{
									_si[i].itemList[j].value = Int32.Parse(alistStr[3]);
								}
								if (alistStr.Length > 4)
								{
									_si[i].itemList[j].worst = Int32.Parse(alistStr[4]);
								}
								if (alistStr.Length > 5)
								{
									_si[i].itemList[j].thresh = Int32.Parse(alistStr[5]);
								}
								if (alistStr.Length > 6)
								{
									_si[i].itemList[j].type = alistStr[6];
								}
								if (alistStr.Length > 7)
								{
									_si[i].itemList[j].updated = alistStr[7];
								}
								if (alistStr.Length > 8)
								{
									_si[i].itemList[j].whenfailed = alistStr[8];
								}
								if (alistStr.Length > 9)
								{
									_si[i].itemList[j].rawvalue =alistStr[9];
								}
							}
						}
					}
					catch (System.Exception e) 
					{
						Logger.ExceptionError(e);
					}
				}
			}
		}
	}
}
