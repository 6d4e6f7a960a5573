/*
 * Holds the results of a read traceability log: its records, a session count and the last
 * unknown-configuration timestamp.
 */
using System.Collections.Generic;

namespace Traceability
{
    public class TraceabilityFormData
    {
        public TraceabilityFormData()
        {
            // The list starts empty and has a private setter, so callers add to this one list
            // rather than replacing it.
            TraceabilityRecords = new List<TraceabilityFormRecord>();
        }
        public List<TraceabilityFormRecord> TraceabilityRecords { get; private set; }
        public int SessionCount { get; set; }
        public int LastUnknownConfigurationTimeStamp { get; set; }
    }
}
