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

        /// <summary>
        /// Raised when the activity finishes done.
        /// </summary>
        public event EventHandler Done;

        /// <summary>
        /// Raised when the activity finishes unsuccessfully.
        /// </summary>
        public event EventHandler FinishedUnsuccessfully;

        public abstract string Name { get; }

        /// <summary>
        /// The host's start: resets the activity, then lets it begin its work.
        /// </summary>
        public void Start()
        {
            ResetActivity();
            Execute();
        }

        protected abstract void ResetActivity();

        protected abstract void Execute();

        protected void InvokeDone(SuccessPurpose purpose)
        {
            Done?.Invoke(this, EventArgs.Empty);
        }

        protected void FinishAsUnsuccessful()
        {
            FinishedUnsuccessfully?.Invoke(this, EventArgs.Empty);
        }
    }
}
