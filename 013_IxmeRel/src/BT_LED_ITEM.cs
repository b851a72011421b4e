using System;
using System.Runtime.InteropServices;

namespace IxmeRel
{
	/// <summary>
	/// Each member is a single bit, so items combine with bitwise OR; OFF is zero and clears
	/// everything when combined alone.
	/// </summary>
	[ComVisibleAttribute( true )]
	[FlagsAttribute()]
	public enum BT_LED_ITEM
	{
		// 消灯
		OFF = 0x00,
		// パワー
		POWER = 0x01,
		// パワー(青)
		POWER2 = 0x02,
		// インフォメーション
		INFO = 0x04,
		// エラー
		ERROR = 0x08,
		// リンク
		LINK = 0x10,
		// ファンクションボタン
		FUNC = 0x20,
		// LCD 赤
		LCDRED = 0x40,
		// LCD 緑
		LCDGREEN = 0x80,
		// LCD 青
		LCDBLUE = 0x100,
		// ドライブ>パワー
		HDDPOWER = 0x200,
		// ドライブ>エラー
		HDDERROR = 0x400,
	}
}
