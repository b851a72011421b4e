using System.Runtime.InteropServices;

namespace IxmeRel {
	/// <summary>
	/// The three flags are independent, so a volume may report several activities at once.
	/// </summary>
	[ComVisibleAttribute(true)]
	public struct BT_MCI_LD_INFORMATION {
		// 状態
		public BT_MCI_LD_STATE state;

		// 初期化中
		public bool initialize;
		// 整合性チェック中
		public bool checkConsistency;
		// Migration 状態(構成数変更/RAIDレベル変更 中)
		public bool migration;
	}
}
