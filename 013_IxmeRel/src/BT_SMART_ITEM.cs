using System.Runtime.InteropServices;

namespace IxmeRel {
	/// <summary>
	/// Each instance is one SMART attribute row; value, worst and thresh are integers, while the
	/// remaining columns stay as text.
	/// </summary>
	[ComVisibleAttribute(true)]
	// 項目数 n
	// Rawvalueに入ってる値を取得して保存していく
	// id:項目ID
	// name:項目名（GUI用）
	// flag:フラグ（意味は公開しない）
	// value:項目値（0xFD）
	// worst:項目値の過去最低値
	// thresh:項目最低値
	// type:Pre-FailかOld_Ageか監視用の記述
	// updated:常駐監視フラグか監視用の記述
	// whenfailed:故障中か、故障していたか、故障済みか
	// rawvalue:生データ（内部利用）
	public struct BT_SMART_ITEM {
		public int id ;
		public string name;
		public string flag;
		public int value;
		public int worst;
		public int thresh;
		public string type;
		public string updated;
		public string whenfailed;
		public string rawvalue;
	}
}
