/*
 * Values are ordinal, not RAID level numbers: RAID_5 is 4, RAID_10 is 6.
 */
using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public enum BT_RAID_MODE : int {
		RAID_UNKNOWN = 0,
		RAID_0 = 1,
		RAID_1 = 2,
		RAID_3 = 3,
		RAID_5 = 4,
		RAID_6 = 5,
		RAID_10 = 6,
	}
}
