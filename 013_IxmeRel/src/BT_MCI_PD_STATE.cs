using System.Runtime.InteropServices;

namespace IxmeRel {
	//物理ドライブの状態
	[ComVisibleAttribute(true)]
	public enum BT_MCI_PD_STATE {
		// 意味無し
		PDS_IGNORE = 0,
		// 状態不明
		PDS_UNKNOWN,
		// オンライン
		PDS_ONLINE,
		// 未構成 (良)
		PDS_UNCONFIGUREDGOOD,
		// ホットスペア
		PDS_HOTSPARE,
		// 縮退
		PDS_FAILED,
		// リビルド中
		PDS_REBUILD,
		// 未構成 (不良)
		PDS_UNCONFIGUREDBAD,
		// ディスク不在
		PDS_MISSING,
		// 保護状態 (オフライン)
		PDS_OFFLINE,
	}
}
