using Traceability;
using System;
using Utility;
using System.Linq;
using NetworkLayout;
using CommLayer;
using FeaturesHandler;

/// <summary>
/// Base class composed with abstract methods. Derived classes are concrete implementations
/// </summary>
internal abstract class TraceabilityHandlerBase
{
    /// <summary>
    /// Traceability Session started event
    /// </summary>
    internal event EventHandler<TraceabilitySessionEventArgs> SessionStartedEvent;

    /// <summary>
    /// Traceability log read event
    /// </summary>
    internal event EventHandler<TraceabilityEventArgs> TraceabilityLogReadEvent;

    /// <summary>
    /// Traceability form data
    /// </summary>
    internal abstract TraceabilityFormData FormData { get; }

    protected void OnSessionStarted(TraceabilitySessionMode sessionMode, bool success)
    {
        // Copied to a local so an unsubscribe on another thread between the null check and the
        // call cannot cause a null reference.
        var handler = SessionStartedEvent;
        if (handler == null)
        {
            return;
        }

        // Raised synchronously on the caller's thread; subscribers run before this returns.
        handler(this, new TraceabilitySessionEventArgs(sessionMode, success));
    }

    protected void OnTraceabilityLogRead(TraceabilityEventArgs traceabilityEventArgs)
    {
        // Same local copy pattern as OnSessionStarted to avoid a race with unsubscribing.
        var handler = TraceabilityLogReadEvent;
        if (handler == null)
        {
            return;
        }

        handler(this, traceabilityEventArgs);
    }

    /// <summary>
    /// Abstract method to start traceability session
    /// </summary>
    /// <param name="commManager">Communication manager</param>
    /// <param name="node">Network Node</param>
    /// <param name="programmerType">Programmer Type</param>
    /// <param name="interfaceType">Traceability Interface Type</param>
    /// <param name="programmerVersion">Programmer Version</param>
    /// <param name="orderString">Order String</param>
    abstract internal void ProgramDevice(ICommunicationManager commManager, NetworkNode node,
        TraceabilityProgrammerType programmerType, TraceabilityInterfaceType interfaceType,
        SimpleVersion programmerVersion, string orderString, bool verifySessionData);

    /// <summary>
    /// Abstract method to retrieve traceability data from node
    /// </summary>
    /// <param name="commManager">Communication manager</param>
    /// <param name="node">Node</param>
    abstract internal void ReadTraceabilityLog(ICommunicationManager commManager, NetworkNode node);
}
