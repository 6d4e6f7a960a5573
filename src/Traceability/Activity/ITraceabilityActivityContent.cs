using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;

namespace Traceability.Activity
{
    /// <summary>
    /// What the host hands the traceability activity.
    /// </summary>
    public interface ITraceabilityActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; }

        /// <summary>
        /// Null means the node selected in the network layout.
        /// </summary>
        IDevice Device { get; }

        TraceabilityProgrammerType ProgrammerType { get; }
        bool VerifySessionData { get; }
    }

    public enum TraceabilityActivityStep
    {
        StartTraceabilitySession
    }
}
