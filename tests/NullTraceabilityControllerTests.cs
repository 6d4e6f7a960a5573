/*
 * Checks that NullTraceabilityController, given null devices, raises SessionStarted with the mode
 * chosen by the verify flag and Success true, raises LogRead with true, and exposes an empty
 * record list.
 */
using Traceability;
using Xunit;

public class NullTraceabilityControllerTests
{
    [Theory]
    [InlineData(false, TraceabilitySessionMode.SessionStarting)]
    [InlineData(true, TraceabilitySessionMode.SessionDataVerification)]
    public void AnswersTrueWithEmptyData(bool verify, TraceabilitySessionMode expectedMode)
    {
        var controller = new NullTraceabilityController();
        TraceabilitySessionEventArgs started = null;
        bool? logRead = null;
        controller.SessionStarted += (sender, args) => started = args;
        controller.LogRead += (sender, args) => logRead = args.Success;

        // The null device shows that neither answer depends on a device.
        controller.StartSession(null, TraceabilityProgrammerType.Unknown, verify);
        controller.ReadTraceabilityLog(null);

        Assert.Equal(expectedMode, started.SessionMode);
        Assert.True(started.Success);
        Assert.True(logRead);
        Assert.Empty(controller.TraceabilityData.TraceabilityRecords);
    }
}
