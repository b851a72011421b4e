using System.Runtime.InteropServices;

namespace IxmeRel {
	/// <summary>
	/// Ordered from stopped to full, so each value is one step faster than the previous.
	/// </summary>
	[ComVisibleAttribute(true)]
	public enum BT_FAN_SPEED {
		FS_STOP = 0,		// 停止
		FS_LOWEST,			// 最低回転数
		FS_SLOW,			// 遅い
		FS_MIDDLE,			// 普通
		FS_HIGH,			// 速い
		FS_FULL,			// 最高回転数
	}
}
