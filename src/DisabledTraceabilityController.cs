/*
 * Stands in for traceability when it is switched off. Programming and log reads touch no device
 * and report success at once through the base class, and form data is null.
 */
using FeaturesHandler;
using System;

using CommLayer;
using NetworkLayout;
using Utility;
using Traceability;

class DisabledTraceabilityController : TraceabilityHandlerBase
{
	internal override TraceabilityFormData FormData
	{
		get { return null; }
	}

	internal override void ProgramDevice(ICommunicationManager commManager, NetworkNode node, TraceabilityProgrammerType programmerType, TraceabilityInterfaceType interfaceType, SimpleVersion programmerVersion, String orderString, Boolean verifySessionData)
	{
		// Reports the mode the caller asked for, with success always true.
		OnSessionStarted(verifySessionData ? TraceabilitySessionMode.SessionDataVerification : TraceabilitySessionMode.SessionStarting, true);
	}

	internal override void ReadTraceabilityLog(ICommunicationManager commManager, NetworkNode node)
	{
		OnTraceabilityLogRead(new TraceabilityEventArgs(true));
	}
}
