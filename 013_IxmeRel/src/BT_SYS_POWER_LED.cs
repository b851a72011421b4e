using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public enum BT_SYS_POWER_LED {
		SPL_IGNORE = 0,		// 意味なし
		SPL_OFF,					// 消灯
		SPL_ON,						// 点灯
		SPL_BLINK,				// 点滅
	}
}
