/*
 * Event data giving the session mode and whether the traceability session succeeded; both values
 * are set once in the constructor.
 */
using System;

namespace Traceability
{
    public class TraceabilitySessionEventArgs : EventArgs
    {
        public TraceabilitySessionEventArgs(TraceabilitySessionMode sessionMode, bool success)
        {
            SessionMode = sessionMode;
            Success = success;
        }

        public TraceabilitySessionMode SessionMode { get; private set; }
        public bool Success { get; private set; }
    }
}
