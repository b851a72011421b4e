/*
 * Chooses how the LCD moves between items: automatic cycling or button presses.
 */
using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public enum BT_LCD_CHANGE_MODE {
		AUTO = 0,	// 自動サイクル
		BUTTON,	// ボタンを押す
	}
}
