/*
 * Declares a COM dispatch interface with a fixed GUID, so late-bound callers reach its members by
 * name. One pair of members reads and reports errors in general, and the other pair does the same
 * for a given pipe name.
 */
using System;
using System.Runtime.InteropServices;

namespace RsyncModule
{
	[Guid("64C67D73-97FE-43dc-98CF-AC18254937C6")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IBufController
	{
#region 汎用 IF

		string GetAcpError();

		bool NotificationError(
			int             ei,
			byte            code,
			int             targetType,      
			int             target,			
			bool            errorRecovery,
			string          occurrenceDateTime
		);
#endregion

#region 自働録画 IF
		string GetAcpErrorByPipeName(
			string          pipeName
		);

		bool NotificationErrorByPipeName(
			int             ei,
			byte            code,
			int             targetType,
			int             target,
			bool            errorRecovery,
			string          occurrenceDateTime,
			string          pipeName
		);
#endregion
	}
}
