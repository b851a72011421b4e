/*
 * Holds only the RAID mode, as a COM-visible struct.
 */
using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public struct BT_RAID_INFORMATION {
		public BT_RAID_MODE mode;
	}
}
