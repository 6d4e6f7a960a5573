/*
 * Tests TraceabilityController against a stub communication manager. Records are written to a stub
 * device through the manager, then the controller's ReadTraceabilityLog or StartSession is called.
 * The outcome is checked through the LogRead and SessionStarted events and the TraceabilityData
 * property. A device that reports no traceability support, or a manager on a Tcp link, is expected
 * to answer success even though no device is attached.
 */
using System;
using CommLayerInterface;
using FeaturesHandler;
using NetworkLayout;
using Stubs;
using Traceability;
using Xunit;

public class TraceabilityControllerTests
{
    /// <summary>
    /// Creates a stub device on a fresh network node and attaches it, so manager calls addressed to
    /// that node reach it; supportsTraceability sets what the device reports.
    /// </summary>
    internal static StubDevice AttachDevice(StubCommunicationManager manager, bool supportsTraceability)
    {
        var device = new StubDevice(new NetworkNode(), supportsTraceability);
        manager.Attach(device);
        return device;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)] // no device given: the node selected in the network layout
    public void ReadTraceabilityLog_ShowsTheDeviceHistory(bool useSelectedNode)
    {
        var manager = new StubCommunicationManager(CommType.Serial);
        var device = AttachDevice(manager, true);
        // Expected back as LastUnknownConfigurationTimeStamp, so the read log must carry the
        // device's internal time code.
        device.InternalTimeCode = 777;
        // Selecting this node lets the null-device case resolve to the same device.
        manager.GetNetworkLayout(CommType.Serial).SelectedNode = device.Node;
        var timeStamp = (int)OrderIdCodec.ToTimeStamp(new DateTime(2026, 12, 1, 8, 15, 0));
        // The test expects the four records back in write order, typed by content. This first one
        // (time stamp, ProgrammerId 0) reads as unknown and the default one as empty. The last two
        // read as known, with order information formatted as "1234-5" and "C42".
        manager.WriteTraceabilityRecord(device.Node, new TraceabilityRecord { SessionTimeStamp = 5000, ProgrammerId = 0, InterfaceId = 1 });
        manager.WriteTraceabilityRecord(device.Node, new TraceabilityRecord());
        manager.WriteTraceabilityRecord(device.Node, new TraceabilityRecord { SessionTimeStamp = timeStamp, ProgrammerId = 1, InterfaceId = 1, UserId = 123405 });
        manager.WriteTraceabilityRecord(device.Node, new TraceabilityRecord { SessionTimeStamp = timeStamp, ProgrammerId = 2, InterfaceId = 1, UserId = 1000002000042 });
        var controller = new TraceabilityController(manager);
        // Stays null if LogRead is never raised, so Assert.True fails instead of passing by
        // default.
        bool? success = null;
        controller.LogRead += (sender, args) => success = args.Success;

        controller.ReadTraceabilityLog(useSelectedNode ? null : device);

        Assert.True(success);
        Assert.Equal(4, controller.TraceabilityData.SessionCount);
        Assert.Equal(777, controller.TraceabilityData.LastUnknownConfigurationTimeStamp);
        Assert.Collection(controller.TraceabilityData.TraceabilityRecords,
            record => Assert.Equal(5000, Assert.IsType<TraceabilityUnknownRecord>(record).UnknownConfigurationTimeStamp),
            record => Assert.IsType<TraceabilityEmptyRecord>(record),
            record => Assert.Equal("1234-5", Assert.IsType<TraceabilityKnownRecord>(record).OrderInformation.ToString()),
            record => Assert.Equal("C42", Assert.IsType<TraceabilityKnownRecord>(record).OrderInformation.ToString()));
    }

    [Fact]
    public void StartSession_OnSupportedDevice_StopsAtTheLicenceRefusal()
    {
        var manager = new StubCommunicationManager(CommType.Serial);
        var device = AttachDevice(manager, true);

        // The read after the throw checks that no session was recorded before StartSession failed.
        Assert.Throws<ContextMarshalException>(() => new TraceabilityController(manager).StartSession(device, TraceabilityProgrammerType.Unknown, false));
        Assert.Equal(0, manager.ReadTraceabilityLog(device.Node).SessionCount);
    }

    [Theory]
    [InlineData(false, TraceabilitySessionMode.SessionStarting)]
    [InlineData(true, TraceabilitySessionMode.SessionDataVerification)]
    public void UnsupportedDevice_AnswersTrueWithoutTouchingIt(bool verify, TraceabilitySessionMode expectedMode)
    {
        // The device is not attached: any call reaching it would fail.
        var device = new StubDevice(new NetworkNode(), false);
        // Both calls must raise their events with success, and only verify decides the reported
        // session mode.
        var controller = new TraceabilityController(new StubCommunicationManager(CommType.Serial));
        TraceabilitySessionEventArgs started = null;
        bool? logRead = null;
        controller.SessionStarted += (sender, args) => started = args;
        controller.LogRead += (sender, args) => logRead = args.Success;

        controller.StartSession(device, TraceabilityProgrammerType.Unknown, verify);
        controller.ReadTraceabilityLog(device);

        Assert.Equal(expectedMode, started.SessionMode);
        Assert.True(started.Success);
        Assert.True(logRead);
    }

    [Fact]
    public void ReadTraceabilityLog_OnNonSerialLink_DisabledHandlerAnswersTrueWithNoData()
    {
        // The device is not attached: the session handler would answer false.
        var device = new StubDevice(new NetworkNode(), true);
        // On a Tcp manager the read reports success yet leaves TraceabilityData null.
        var controller = new TraceabilityController(new StubCommunicationManager(CommType.Tcp));
        bool? logRead = null;
        controller.LogRead += (sender, args) => logRead = args.Success;

        controller.ReadTraceabilityLog(device);

        Assert.True(logRead);
        Assert.Null(controller.TraceabilityData);
    }
}
