/*
 * Holds a logical drive state plus three flags for COM; by default each flag is false and the
 * state is PLS_IGNORE.
 */
using System;
using System.Runtime.InteropServices;

namespace DebugWrapperLibrary
{
    [ComVisible(true)]
    public struct DEBUG_LD_INFORMATION
    {
        public DEBUG_LD_STATE state;
        public Boolean initialize;
        public Boolean checkConsistency;
        public Boolean migration;
    };
}
