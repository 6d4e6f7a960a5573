/*
 * Runs a traceability session start as an activity. Execute builds a fresh controller from the
 * content's communication manager, subscribes to its SessionStarted event and starts the session.
 * The handler unsubscribes, then either reports success through InvokeDone or records the exit
 * code, step name and message on the content and finishes unsuccessfully.
 */
using System;
using ActivitiesInterface;
using Traceability;

namespace Traceability.Activity
{
    public class TraceabilityActivity : ActivitiesInterface.Activity
    {
        private readonly ITraceabilityActivityContent _activityContent;
        /// <summary>
        /// Replaced on every Execute and kept so the completion handler can detach from the same
        /// instance.
        /// </summary>
        private TraceabilityController _traceabilityController;

        public TraceabilityActivity(ITraceabilityActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name { get { return TraceabilityStrings.ActivityName; } }

        protected override void ResetActivity()
        {
           _activityContent.SetCurrentStep(Enum.GetName(typeof(TraceabilityActivityStep), TraceabilityActivityStep.StartTraceabilitySession));
        }

        protected override void Execute()
        {
            _traceabilityController = new TraceabilityController(_activityContent.CommunicationManager);
            // Subscribing before StartSession means a session that reports its result during that
            // call is still caught.
            _traceabilityController.SessionStarted += TraceabilityControllerStarted;
            _traceabilityController.StartSession(_activityContent.Device, _activityContent.ProgrammerType, _activityContent.VerifySessionData);
        }

        void TraceabilityControllerStarted(object sender, TraceabilitySessionEventArgs args)
        {
            // Detaching first stops this handler from running again for a later event from the
            // same controller.
            _traceabilityController.SessionStarted -= TraceabilityControllerStarted;
            if (args.Success)
            {
                InvokeDone(new SuccessPurpose());
            }
            else
            {
                SetStepAndExit(TraceabilityActivityStep.StartTraceabilitySession, ExitCode.TraceabilityError, TraceabilityStrings.GenericErrorMessage);
            }
        }

        private void SetStepAndExit(TraceabilityActivityStep step, ExitCode code, string logMessage)
        {
            // The exit code and step/message are stored before FinishAsUnsuccessful, so they are
            // already set when the activity ends.
            _activityContent.LastExitCode = code;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(TraceabilityActivityStep), step), logMessage);
            FinishAsUnsuccessful();
        }
    }
}
