// Runs the traceability module with the stand-ins (see README): does the caller's and the host's part.
using System;
using CommLayerInterface;
using FeaturesHandler;
using NetworkLayout;
using Stubs;
using Traceability;
using Traceability.Activity;

/// <summary>
/// Exercises the traceability controller on one device that supports traceability and one that does
/// not, then the activity and the null controller, printing each event as it arrives.
/// </summary>
internal static class Program
{
    // Minutes since year 1 (UTC), as the device stores session times.
    private const int SESSION_TIME_STAMP = 1065390000;

    private static void Main()
    {
        var manager = new StubCommunicationManager(CommType.Serial);
        // InternalTimeCode equals the first record's timestamp, 60 minutes before the numbered
        // session, which is the time a configuration changed by an unknown tool is set to.
        var supportedDevice = new StubDevice(new NetworkNode(), true) { InternalTimeCode = SESSION_TIME_STAMP - 60 };
        var unsupportedDevice = new StubDevice(new NetworkNode(), false);
        // Attach keys devices by their node, so the two distinct NetworkNode objects keep the
        // devices apart; a node that was never attached gives no answer.
        manager.Attach(supportedDevice);
        manager.Attach(unsupportedDevice);

        // A small history: an unknown configuration (programmer id 0), a numeric order and an alphabetic one.
        manager.WriteTraceabilityRecord(supportedDevice.Node, new TraceabilityRecord { SessionTimeStamp = SESSION_TIME_STAMP - 60, InterfaceId = 1 });
        // UserId 123405 splits into order 1234 and sub-order 5 (the last two digits), so this
        // record should read back as order 1234-5.
        manager.WriteTraceabilityRecord(supportedDevice.Node, new TraceabilityRecord { SessionTimeStamp = SESSION_TIME_STAMP, ProgrammerId = 1, InterfaceId = 1, UserId = 123405, ProgrammerVersionMajor = 2, ProgrammerVersionMinor = 1 });
        // 1000002000042 is 10^12 + 2 × 10^6 + 42, the alphabetic packing of prefix c and order 42,
        // shown as C42; it is written 30 minutes after the previous session.
        manager.WriteTraceabilityRecord(supportedDevice.Node, new TraceabilityRecord { SessionTimeStamp = SESSION_TIME_STAMP + 30, ProgrammerId = 2, InterfaceId = 2, UserId = 1000002000042, ProgrammerVersionMajor = 2, ProgrammerVersionMinor = 2 });

        var controller = new TraceabilityController(manager);
        // Handlers go on before any call, so an event raised before the call returns is still
        // seen.
        controller.LogRead += (sender, args) => Console.WriteLine("Log read: " + args.Success);
        controller.SessionStarted += (sender, args) => Console.WriteLine("Session started: " + args.SessionMode + ", " + args.Success);

        controller.ReadTraceabilityLog(supportedDevice);
        // After a single write, SessionTraceabilityControllerTests expects exactly one record from
        // an eight-slot log, so empty slots should not appear in this list.
        foreach (var record in controller.TraceabilityData.TraceabilityRecords)
            Console.WriteLine("  " + Describe(record));
        // StubDevice adds one per write, so it reports three here whatever the slots hold.
        Console.WriteLine("Session count: " + controller.TraceabilityData.SessionCount);
        Console.WriteLine("Last unknown configuration timestamp: " + controller.TraceabilityData.LastUnknownConfigurationTimeStamp);

        Console.WriteLine("Starting a session on the supported device:");
        try
        {
            // The cast picks programmer type 1, since the enum names only Unknown (0).
            controller.StartSession(supportedDevice, (TraceabilityProgrammerType)1, false);
        }
        catch (ContextMarshalException exception)
        {
            // TraceabilityActivityTests expects the same ContextMarshalException for a supported
            // device, and catching it here lets the example go on.
            Console.WriteLine("  The licence library refused: " + exception.Message);
        }

        Console.WriteLine("Starting a session on the unsupported device:");
        // This call has no catch, because the unsupported path is expected to finish without
        // reaching the licence refusal.
        controller.StartSession(unsupportedDevice, (TraceabilityProgrammerType)1, false);

        // Only the link and the device are set, so ProgrammerType stays Unknown and
        // VerifySessionData stays false.
        var content = new StubActivityContent { CommunicationManager = manager, Device = unsupportedDevice };
        var activity = new TraceabilityActivity(content, false);
        activity.Done += (sender, args) => Console.WriteLine("Activity finished done at step " + content.CurrentStep);
        activity.FinishedUnsuccessfully += (sender, args) => Console.WriteLine("Activity finished unsuccessfully: " + content.StepAndGuiMessage);
        // Start resets the activity and then runs it; for this device TraceabilityActivityTests
        // expects Done, with CurrentStep set to StartTraceabilitySession.
        activity.Start();

        var nullController = new NullTraceabilityController();
        nullController.SessionStarted += (sender, args) => Console.WriteLine("Traceability off, session started: " + args.SessionMode + ", " + args.Success);
        nullController.LogRead += (sender, args) => Console.WriteLine("Traceability off, log read: " + args.Success);
        // The null controller is expected to answer without a device, and true asks for the
        // verification mode.
        nullController.StartSession(null, TraceabilityProgrammerType.Unknown, true);
        nullController.ReadTraceabilityLog(null);
        Console.WriteLine("Traceability off, records: " + nullController.TraceabilityData.TraceabilityRecords.Count);
    }

    private static string Describe(TraceabilityFormRecord record)
    {
        // A known record is tested first and an unknown one second, so any other record type falls
        // through to "Empty".
        var known = record as TraceabilityKnownRecord;
        if (known != null)
        {
            var version = known.ProgrammerVersionNumber;
            return "Known: order " + known.OrderInformation + ", programmer " + known.ProgrammerType + ", interface " + known.InterfaceType
                + ", version " + version.Major + "." + version.Minor + "." + version.Micro + "." + version.Update + ", time " + known.SessionTimeStamp;
        }

        var unknown = record as TraceabilityUnknownRecord;
        if (unknown != null)
            return "Unknown configuration: programmer " + unknown.ProgrammerType + ", interface " + unknown.InterfaceType + ", timestamp " + unknown.UnknownConfigurationTimeStamp;

        return "Empty";
    }
}
