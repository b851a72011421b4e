/*
 * Drive fault state; zero is the no-meaning default value.
 */
using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public enum BT_HDD_ERR_STTS {
		HES_IGNORE = 0,	// 意味なし
		HES_UNKNOW,			// 正常値が得られなかった
		HES_NORMAL,			// 故障無し
		HES_FAIL,				// 故障あり
	}
}
