using System.Runtime.InteropServices;

namespace IxmeRel {
	/// <summary>
	/// hddNo is zero-based, unlike BT_HDD_LOCATION where HDD1 is 1.
	/// </summary>
	[ComVisibleAttribute(true)]
	public struct BT_SMART_DRIVE_DATA {
		// HDD位置(0:HDD1 1:HDD2 ... )
		public int hddNo;
		// HDD状態フラグ(0:異常 1:正常)
		public bool isGood;
		// イベントログに出力するメッセージ
		public string eventLogMessage;
		// 製品ページに書く常駐監視のメッセージ
		public string testResult;

		// SMART項目リスト
		// .Length で個数を取得して回すと良い
		public BT_SMART_ITEM[] itemList;
	}
}
