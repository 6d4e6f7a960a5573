// Stand-in for the host program's workflow framework (ActivitiesInterface): only what the
// traceability activity uses.
using System;

namespace ActivitiesInterface
{
    public enum ExitCode
    {
        TraceabilityError
    }

    /// <summary>
    /// Why an activity finished done.
    /// </summary>
    public class SuccessPurpose
    {
    }

    /// <summary>
    /// What the host hands every activity.
    /// </summary>
    public interface IActivityContent
    {
        void SetCurrentStep(string step);
        ExitCode LastExitCode { get; set; }
        Tuple<string, string> StepAndGuiMessage { get; set; }
    }

    /// <summary>
    /// A step of the host's workflow.
    /// </summary>
    public abstract class Activity
    {
        protected Activity(IActivityContent content, bool waitForUserInput)
        {
        }

        public abstract string Name { get; }

        protected abstract void ResetActivity();

        protected void InvokeDone(SuccessPurpose purpose)
        {
        }

        protected void FinishAsUnsuccessful()
        {
        }
    }
}
