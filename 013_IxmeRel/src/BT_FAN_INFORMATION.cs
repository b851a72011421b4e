/*
 * Pairs a fan position with that fan's speed reading.
 */
using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public struct BT_FAN_INFORMATION {
		public BT_FAN_LOCATION location;
		public uint speed;
	}
}
