using System;
using System.Linq;
using QuaviMex;

namespace IxmeRel
{
	/// <summary>
	/// Encodes the structs the server returns into the delimited text that QuaviMex.PriteTorDecode
	/// reads back: records separated by ':', fields by ','; SMART item lists put '&amp;' after every
	/// item and '$' between item fields. Enum fields are written by member name. A ':' or ',' inside
	/// a text field (model name, message) is not escaped, as the decoder has no escape either.
	/// </summary>
	public class PriteTorEncode
	{
		private const string PERIOD_CHAR = ":";			// 要素毎の区切り
		private const string SEPARATE_CHAR = ",";		// データ毎の区切り
		private const string ARRAY_SEPARATE_CHAR = "$";	// 配列要素内のデータ区切り
		private const string ARRAY_PERIOD_CHAR = "&";	// 配列要素の区切り

		/// <summary>
		/// 温度情報 Encode
		/// </summary>
		public static string Encode_TempInformation(BT_TEMP_INFORMATION[] _ti)
		{
			return Join(_ti.Select(t => Fields(t.location, t.temp)));
		}

		/// <summary>
		/// ファン情報 Encode
		/// </summary>
		public static string Encode_FanInformation(BT_FAN_INFORMATION[] _fi)
		{
			return Join(_fi.Select(f => Fields(f.location, f.speed)));
		}

		/// <summary>
		/// ファン回転数 Encode
		/// </summary>
		public static string Encode_FanSpeed(UInt32[] _fs)
		{
			return Join(_fs.Select(s => s.ToString()));
		}

		/// <summary>
		/// HDD情報 Encode
		/// </summary>
		public static string Encode_HddInformation(BT_HDD_INFORMATION[] _hi)
		{
			return Join(_hi.Select(h => Fields(h.location, h.power, h.presence, h.hd_Capacity, h.hd_ModelName, h.errstatus)));
		}

		/// <summary>
		/// 物理ドライブ情報 Encode (logicalDriveDiskGroup is not carried, as the decoder has no field for it)
		/// </summary>
		public static string Encode_PDInformation(BT_MCI_PD_INFORMATION[] _pi)
		{
			return Join(_pi.Select(p => Fields(p.wwn, p.temperature, p.mediaErrorCount, p.otherErrorCount, p.state,
				p.isLogicalDrive, p.productName, p.rawSize, p.SectorSize, p.TotalSectorSize)));
		}

		/// <summary>
		/// 論理ドライブ情報 Encode
		/// </summary>
		public static string Encode_LDInformation(BT_MCI_LD_INFORMATION[] _li)
		{
			return Join(_li.Select(l => Fields(l.state, l.initialize, l.checkConsistency, l.migration)));
		}

		/// <summary>
		/// CMOS情報 Encode
		/// </summary>
		public static string Encode_CMOSInformation(BT_CMOS_INFORMATION[] _ci)
		{
			return Join(_ci.Select(c => Fields(c.acpower, c.wol, c.Gbe_lan_boot)));
		}

		/// <summary>
		/// SMART情報 Encode
		/// </summary>
		public static string Encode_SmartInfomation(BT_SMART_DRIVE_DATA[] _si)
		{
			return Join(_si.Select(s => Fields(s.hddNo, s.isGood, s.eventLogMessage, s.testResult,
				string.Concat((s.itemList ?? new BT_SMART_ITEM[0]).Select(i => string.Join(ARRAY_SEPARATE_CHAR,
					i.id, i.name, i.flag, i.value, i.worst, i.thresh, i.type, i.updated, i.whenfailed, i.rawvalue) + ARRAY_PERIOD_CHAR)))));
		}

		private static string Fields(params object[] _fields)
		{
			return string.Join(SEPARATE_CHAR, _fields);
		}

		private static string Join(System.Collections.Generic.IEnumerable<string> _records)
		{
			return string.Join(PERIOD_CHAR, _records);
		}
	}
}
