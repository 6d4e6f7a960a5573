/*
 * Drives a session through the handler from HandlerFactory and through TraceabilityFacade against
 * StubCommunicationManager, then reads the device log back with TraceabilityController. The verify
 * flag selects SessionStarting or SessionDataVerification in the started event, and a node with no
 * attached device makes the session report failure.
 */
using System;
using CommLayerInterface;
using FeaturesHandler;
using NetworkLayout;
using Stubs;
using Traceability;
using Utility;
using Xunit;

public class SessionTraceabilityControllerTests
{
    [Theory]
    [InlineData(false, TraceabilitySessionMode.SessionStarting)]
    [InlineData(true, TraceabilitySessionMode.SessionDataVerification)]
    public void ProgramDevice_RecordsTheSessionOnTheDevice(bool verify, TraceabilitySessionMode expectedMode)
    {
        var manager = new StubCommunicationManager(CommType.Serial);
        var device = TraceabilityControllerTests.AttachDevice(manager, true);
        var handler = HandlerFactory.CreateHandler(manager);
        TraceabilitySessionEventArgs started = null;
        handler.SessionStartedEvent += (sender, args) => started = args;
        var before = DateTime.Now;
        // `before` is rounded down to the minute because stored timestamps keep only minutes, so
        // without this InRange would fail whenever the session lands in the same minute as the
        // test start.
        before = before.AddTicks(-(before.Ticks % TimeSpan.TicksPerMinute));

        handler.ProgramDevice(manager, device.Node, (TraceabilityProgrammerType)1, TraceabilityInterfaceType.Serial, new SimpleVersion(1, 2, 3, 4), "1234-5", verify);

        Assert.Equal(expectedMode, started.SessionMode);
        Assert.True(started.Success);
        var controller = new TraceabilityController(manager);
        controller.ReadTraceabilityLog(device);
        // Only one of the eight slots was written, so exactly one known record is expected.
        var record = Assert.IsType<TraceabilityKnownRecord>(Assert.Single(controller.TraceabilityData.TraceabilityRecords));
        Assert.Equal("1234-5", record.OrderInformation.ToString());
        Assert.Equal((TraceabilityProgrammerType)1, record.ProgrammerType);
        Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { record.ProgrammerVersionNumber.Major, record.ProgrammerVersionNumber.Minor, record.ProgrammerVersionNumber.Micro, record.ProgrammerVersionNumber.Update });
        Assert.InRange(record.SessionTimeStamp, before, DateTime.Now);
    }

    [Theory]
    [InlineData(false, TraceabilitySessionMode.SessionStarting)]
    [InlineData(true, TraceabilitySessionMode.SessionDataVerification)]
    public void ProgramDevice_AtNodeWithNoDevice_ReportsFailure(bool verify, TraceabilitySessionMode expectedMode)
    {
        var manager = new StubCommunicationManager(CommType.Serial);
        var handler = HandlerFactory.CreateHandler(manager);
        TraceabilitySessionEventArgs started = null;
        handler.SessionStartedEvent += (sender, args) => started = args;

        // This fresh node was never attached, so the manager's write returns false.
        handler.ProgramDevice(manager, new NetworkNode(), (TraceabilityProgrammerType)1, TraceabilityInterfaceType.Serial, new SimpleVersion(1, 2, 3, 4), "1234-5", verify);

        Assert.Equal(expectedMode, started.SessionMode);
        Assert.False(started.Success);
    }

    [Theory]
    [InlineData(true, true)]   // from the last slot: finds the matching record
    [InlineData(false, false)] // from the first slot: finds the other record with this timestamp
    public void VerifySession_ChecksTheFirstRecordWithTheTimeStampInSearchOrder(bool reversedSearch, bool expected)
    {
        var manager = new StubCommunicationManager(CommType.Serial);
        var device = TraceabilityControllerTests.AttachDevice(manager, true);
        var facade = new TraceabilityFacade(manager);
        // Both sessions share timestamp 5000, so slot 0 holds user 100 and slot 1 holds user 200.
        facade.StartSession(1, 3, 100, new SimpleVersion(1, 2, 3, 4), 5000, device.Node);
        facade.StartSession(1, 3, 200, new SimpleVersion(1, 2, 3, 4), 5000, device.Node);
        bool? verified = null;
        facade.SessionDataVerified += (sender, args) => verified = args.Success;

        // Searching in reverse finds slot 1 (user 200) and passes, while a forward search stops at
        // slot 0, whose UserId of 100 fails the check.
        facade.VerifySession(1, 3, 200, new SimpleVersion(1, 2, 3, 4), 5000, device.Node, reversedSearch);

        Assert.Equal(expected, verified);
    }
}
