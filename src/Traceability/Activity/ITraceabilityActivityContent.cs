using ActivitiesInterface;

namespace Traceability.Activity
{
    /// <summary>
    /// What the host hands the traceability activity.
    /// </summary>
    public interface ITraceabilityActivityContent : IActivityContent
    {
    }

    public enum TraceabilityActivityStep
    {
        StartTraceabilitySession
    }
}
