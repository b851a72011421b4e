/*
 * Describes one drive slot: its location, power, presence, capacity, model name and fault state.
 */
using System.Runtime.InteropServices;

namespace IxmeRel {
	[ComVisibleAttribute(true)]
	public struct BT_HDD_INFORMATION {
		public BT_HDD_LOCATION location;
		public BT_HDD_POWER power;
		public BT_HDD_STATUS presence;
		
		// HDD容量
		public long hd_Capacity;
		// HDD型番
		public string hd_ModelName;

		/// <summary>
		/// Fault state of this drive.
		/// </summary>
		public BT_HDD_ERR_STTS errstatus;
	}
}
