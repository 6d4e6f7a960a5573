using System;
using DeviceLayerInterface;
using FeaturesHandler;

namespace Traceability
{
    /// <summary>
    /// Starts traceability sessions on devices and reads their traceability history.
    /// </summary>
    public interface ITraceabilityController
    {
        event EventHandler<TraceabilitySessionEventArgs> SessionStarted;
        event EventHandler<TraceabilityEventArgs> LogRead;

        TraceabilityFormData TraceabilityData { get; }

        void StartSession(IDevice device, TraceabilityProgrammerType programmerType, bool verifySessionData);
        void ReadTraceabilityLog(IDevice device);
    }
}
