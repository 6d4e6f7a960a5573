namespace FeaturesHandler
{
    /// <summary>
    /// One slot of a device's traceability log. A slot whose SessionTimeStamp is 0 is empty.
    /// </summary>
    public class TraceabilityRecord
    {
        public int SessionTimeStamp { get; set; }
        public int ProgrammerId { get; set; }
        public int InterfaceId { get; set; }
        public long UserId { get; set; }
        public int ProgrammerVersionMajor { get; set; }
        public int ProgrammerVersionMinor { get; set; }
        public int ProgrammerVersionMicro { get; set; }
        public int ProgrammerVersionUpdate { get; set; }
    }
}
