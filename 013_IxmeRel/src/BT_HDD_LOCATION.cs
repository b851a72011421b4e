/*
 * Drive slots are numbered directly: HL_HDD1 is 1 through HL_HDD12 at 12, then HL_ALL is 13.
 */
using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public enum BT_HDD_LOCATION {
		HL_IGNORE = 0,
		HL_HDD1,
		HL_HDD2,
		HL_HDD3,
		HL_HDD4,
		HL_HDD5,
		HL_HDD6,
		HL_HDD7,
		HL_HDD8,
		HL_HDD9,
		HL_HDD10,
		HL_HDD11,
		HL_HDD12,
		HL_ALL,
	}
}
