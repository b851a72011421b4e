using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public enum BT_TEMP_LOCATION {
		TL_IGNORE = 0,	// 意味無し
		TL_CPU1,				// CPU1温度
		TL_CPU2,				// CPU2温度
		TL_SYSTEM,			// システム温度
		TL_SYSTEM2,			// システム温度
		TL_HDD1,				// HDD温度
		TL_HDD2,				// HDD温度
	}
}
