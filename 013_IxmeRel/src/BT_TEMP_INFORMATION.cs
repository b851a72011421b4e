/*
 * Pairs a temperature sensor location with its reading.
 */
using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public struct BT_TEMP_INFORMATION {
		// 位置
		public BT_TEMP_LOCATION location;
		// 温度
		public int temp;
	}
}
