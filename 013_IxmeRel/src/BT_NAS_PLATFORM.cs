using System.Runtime.InteropServices;

namespace IxmeRel
{
	/// <summary>
	/// Zero is UNKNOWN, so a default value never matches a real platform.
	/// </summary>
	[ComVisibleAttribute( true )]
	public enum BT_NAS_PLATFORM
	{
		// 不明が何かに阻害されている
		UNKNOWN = 0,
		// マツ Q220/R110/N410
		MATSU,
		// キリ R510/R120
		KIRI,
		// スギ Q500/N510/Q120/Q520/R520
		SUGI,
		// 内部開発向け
		BIOS,
		// 共通API名を呼ぶとダイアログが出ます
		DEBUG,
	}
}
