/*
 * A dispatch-only COM interface with a fixed GUID for reading error text and reporting errors.
 * Each operation has two forms: one plain and one aimed at a named pipe.
 */
using System;
using System.Runtime.InteropServices;

namespace RsyncModule
{
    [
        InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
        Guid("64C67D73-97FE-43dc-98CF-AC18254937C6")
    ]
    public interface IBufController {
        string GetAcpError();
        bool NotificationError(int ei, byte code, int targetType, int target, bool errorRecovery, string occurrenceDateTime);
        string GetAcpErrorByPipeName(String pipeName);
        bool NotificationErrorByPipeName(int ei, byte code, int targetType, int target, bool errorRecovery, string occurrenceDateTime, string pipeName);
    }
}
