/*
 * Combinable flags that choose where a report goes; Log and Both are the same value, 3.
 */
using System;

namespace Priberex.Reporting
{
    [Flags]
    public enum ReportingMode
    {
        None = 0,

        LocalLog = 1,
        GlobalLog = 2,
        ShowToUser = 4,

        Log = LocalLog | GlobalLog,
        Both = LocalLog | GlobalLog,
        LogAndShowToUser = LocalLog | GlobalLog | ShowToUser,
    }
}
