// Stand-in for the content the host program hands the traceability activity: what the session
// needs, and where the activity leaves its step and exit code.
using System;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using Traceability;
using Traceability.Activity;

namespace Stubs
{
    public class StubActivityContent : ITraceabilityActivityContent
    {
        public ICommunicationManager CommunicationManager { get; set; }
        public IDevice Device { get; set; }
        public TraceabilityProgrammerType ProgrammerType { get; set; }
        public bool VerifySessionData { get; set; }

        public string CurrentStep { get; private set; }
        public ExitCode LastExitCode { get; set; }
        public Tuple<string, string> StepAndGuiMessage { get; set; }

        public void SetCurrentStep(string step)
        {
            CurrentStep = step;
        }
    }
}
