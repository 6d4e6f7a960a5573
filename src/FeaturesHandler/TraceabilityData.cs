using System.Collections.Generic;

namespace FeaturesHandler
{
    /// <summary>
    /// A device's traceability log: its slots in the device's order.
    /// </summary>
    public class TraceabilityData
    {
        public TraceabilityData()
        {
            TraceabilityRecords = new List<TraceabilityRecord>();
        }

        public List<TraceabilityRecord> TraceabilityRecords { get; private set; }
        public int SessionCount { get; set; }
        public int InternalTimeCode { get; set; }
    }
}
