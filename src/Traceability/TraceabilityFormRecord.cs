/*
 * Defines the record kinds in a traceability log: empty slots, and non-empty records holding
 * programmer and interface types. Non-empty records are either known, with order, version and
 * session time, or unknown, with only a configuration timestamp.
 */
using System;
using System.Runtime.InteropServices;

namespace Traceability
{
    public abstract class TraceabilityFormRecord
    {
    }

    public class TraceabilityEmptyRecord : TraceabilityFormRecord
    {
    }

    public class TraceabilityNonEmptyRecord : TraceabilityFormRecord
    {
        public TraceabilityProgrammerType ProgrammerType { get; set; }
        public TraceabilityInterfaceType InterfaceType { get; set; }
    }

    public class TraceabilityKnownRecord : TraceabilityNonEmptyRecord
    {
        public bool ExpertUserSoftwareKey { get; set; }
        public OrderInformation OrderInformation { get; set; }
        public Utility.SimpleVersion ProgrammerVersionNumber { get; set; }
        public DateTime SessionTimeStamp { get; set; }
    }

    /// <summary>
    /// An unknown record keeps just an integer timestamp in place of the known record's details.
    /// </summary>
    public class TraceabilityUnknownRecord : TraceabilityNonEmptyRecord
    {
        public int UnknownConfigurationTimeStamp { get; set; }
    }
}
