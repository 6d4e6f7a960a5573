using CommLayer;
using FeaturesHandler;

/// <summary>
/// Internal static class to create the handler implementation for the current communication type
/// </summary>
internal static class HandlerFactory
{
    /// <summary>
    /// Creates the TraceabilityHandlerBase implementation giving the communication type
    /// </summary>
    /// <param name="commManager">Communication manager</param>
    /// <returns>TraceabilityHandlerBase instance</returns>
    internal static TraceabilityHandlerBase CreateHandler(
        ICommunicationManager commManager)
    {
        var commType = commManager.CurrentCommType;

        // Only serial connections get a working session handler; every other type, including
        // unknown ones, gets the disabled one.
        if (commType == CommLayerInterface.CommType.Serial)
        {
            return new SessionTraceabilityController();
        }

        return new DisabledTraceabilityController();
     
    }
}
