/*
 * Starts TraceabilityActivity on an attached device: when traceability is unsupported it raises
 * Done after recording step StartTraceabilitySession, and when it is supported the licence
 * lookup's exception escapes Start.
 */
using System;
using CommLayerInterface;
using Stubs;
using Traceability.Activity;
using Xunit;

public class TraceabilityActivityTests
{
    [Fact]
    public void Start_OnUnsupportedDevice_FinishesDone()
    {
        var manager = new StubCommunicationManager(CommType.Serial);
        var content = new StubActivityContent { CommunicationManager = manager, Device = TraceabilityControllerTests.AttachDevice(manager, false) };
        var activity = new TraceabilityActivity(content, false);
        var done = false;
        activity.Done += (sender, args) => done = true;

        activity.Start();

        Assert.True(done);
        Assert.Equal("StartTraceabilitySession", content.CurrentStep);
    }

    [Fact]
    public void Start_OnSupportedDevice_StopsAtTheLicenceRefusal()
    {
        var manager = new StubCommunicationManager(CommType.Serial);
        var content = new StubActivityContent { CommunicationManager = manager, Device = TraceabilityControllerTests.AttachDevice(manager, true) };

        // The exception leaves Start itself, so nothing inside the activity catches it.
        Assert.Throws<ContextMarshalException>(() => new TraceabilityActivity(content, false).Start());
    }
}
