/*
 * Power supply health, with zero as the no-meaning default.
 */
using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public enum BT_PSU_STATUS {
		PS_IGNORE = 0,
		PS_UNKNOW,		// 取得失敗 
		PS_FINE,			// 故障無し
		PS_BROKEN,		// 故障あり
	}
}
