/*
 * Hands a traceability call's success flag to its event handlers.
 */
using System;

namespace FeaturesHandler
{
    public class TraceabilityEventArgs : EventArgs
    {
        public TraceabilityEventArgs(bool success)
        {
            Success = success;
        }

        public bool Success { get; }
    }
}
