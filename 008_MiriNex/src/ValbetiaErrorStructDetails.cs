using System.Collections.Generic;

namespace MiriNex
{
    /// <summary>
    /// Shared, process-wide lists with no locking here; every caller reads and writes the same two
    /// instances.
    /// </summary>
    public class ValbetiaErrorStructDetails
    {
        /// <summary>
        /// Data management structure of error status.
        /// </summary>
        public static List<ValbetiaErrorStructDetail> errStatusList = new List<ValbetiaErrorStructDetail>();

        /// <summary>
        /// Data management structure of information status.
        /// </summary>
        public static List<ValbetiaErrorStructDetail> infoStatusList = new List<ValbetiaErrorStructDetail>();
    }
}
