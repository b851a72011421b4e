/*
 * Drive error LED state, with zero as a no-meaning default.
 */
using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public enum BT_HDD_ERR_LED {
		HEL_IGNORE = 0,		// 意味なし
		HEL_OFF,					// 消灯
		HEL_ON,						// 点灯
	}
}
