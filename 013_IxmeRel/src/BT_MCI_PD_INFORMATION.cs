using System.Runtime.InteropServices;

namespace IxmeRel {
	/// <summary>
	/// logicalDriveDiskGroup holds 0xFF for a hot spare, so check state before treating it as a
	/// group index.
	/// </summary>
	[ComVisibleAttribute(true)]
	public struct BT_MCI_PD_INFORMATION {
		// WWN
		public string wwn;
		// 温度
		public int temperature;
		// メディアエラー数
		public uint mediaErrorCount;
		// その他のエラー数
		public uint otherErrorCount;
		//状態
		public BT_MCI_PD_STATE state;
		//論理ドライブとして利用されているかどうか
		public bool isLogicalDrive;
		// ディスクグループ番号(HOTSPARE の場合は0xFF)
		public int logicalDriveDiskGroup;
		// 物理ドライブの製品名
		public string productName;
		// 物理ドライブの原容量 [Bytes]
		public double rawSize;
		//セクタサイズ（バイト単位）
		public int SectorSize;
		//総セクタ数
		public ulong TotalSectorSize;
	}
}
