using System.Runtime.InteropServices;

namespace IxmeRel {
	/// <summary>
	/// Zero means no meaning; numbering is implicit, so new members belong at the end to keep
	/// existing values stable.
	/// </summary>
	[ComVisibleAttribute(true)]
	public enum BT_FAN_LOCATION {
		FL_IGNORE = 0,	// 意味は無し
		FL_LEFT_REAR,		// 左背面FAN
		FL_RIGHT_REAR,	// 右背面FAN
		FL_BAY1,				// BAY1 FAN
		FL_BAY2,				// BAY2 FAN
		FL_NONE,		// FANなし
		FL_SYSTEM1,		// SYSTEM1
		FL_SYSTEM2,		// SYSTEM2
		FL_SYSTEM3,		// SYSTEM3
	}
}
