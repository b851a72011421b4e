/*
 * Whether a drive is present; zero carries no meaning.
 */
using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public enum BT_HDD_STATUS {
		HS_IGNORE = 0,	// 意味無し
		HS_PRESENCE,		// HDDあり
		HS_ABSENCE,			// HDDなし
	}
}
