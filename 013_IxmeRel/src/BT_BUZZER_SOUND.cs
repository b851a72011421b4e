using System.Runtime.InteropServices;

namespace IxmeRel
{
	/// <summary>
	/// Values start at zero and count up by one, so inserting a member shifts every later number
	/// seen by COM clients.
	/// </summary>
	[ComVisibleAttribute( true )]
	public enum BT_BUZZER_SOUND
	{
		// ブザー停止
		STOP = 0,	
		// 起動音
		BOOT,
		// ボタン音
		BUTTON,
		// BIOS from ON OFF OFF
		ON,
		// BIOS from ON OFF OFF
		ON3OFF3,
		// BIOS from ON OFF OFF
		ON5OFF3,
		// 長門遺産
		MUSIC,
		// 未実装 追加希望の同期音
		FINEPIX
	}
}
