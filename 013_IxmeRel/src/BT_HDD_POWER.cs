/*
 * Drive power state; zero is a no-meaning default.
 */
using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public enum BT_HDD_POWER {
		HP_IGNORE = 0,// 意味無し
		HP_POWER_ON,	// 電源ON
		HP_POWER_OFF,	// 電源OFF
	}
}
