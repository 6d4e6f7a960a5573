/*
 * Implements ITraceabilityController without touching any device. Starting a session or reading
 * the log raises its event at once with success true, and the data is an empty form.
 */
using FeaturesHandler;
using System;
using CommLayer;
using NetworkLayout;

namespace Traceability
{
	public class NullTraceabilityController : ITraceabilityController
	{
		public event EventHandler<TraceabilitySessionEventArgs> SessionStarted;

		public event EventHandler<TraceabilityEventArgs> LogRead;

		public TraceabilityFormData TraceabilityData
		{
			// A new empty instance is built on each get, so callers never share one or see any
			// records.
			get { return new TraceabilityFormData(); }
		}

		public void StartSession(DeviceLayerInterface.IDevice device, TraceabilityProgrammerType programmerType, bool verifySessionData)
		{
			OnSessionStarted(verifySessionData);
		}

		public void ReadTraceabilityLog(DeviceLayerInterface.IDevice device)
		{
			OnLogRead(new TraceabilityEventArgs(true));
		}

		private void OnSessionStarted(Boolean verifySessionData)
		{
			if (SessionStarted != null)
			{
				SessionStarted(this, new TraceabilitySessionEventArgs(verifySessionData ? TraceabilitySessionMode.SessionDataVerification : TraceabilitySessionMode.SessionStarting, true));
			}
		}

		private void OnLogRead(TraceabilityEventArgs traceabilityEventArgs)
		{
			// Copied to a local so that a handler removed after the null check cannot leave a null
			// delegate to be called.
			EventHandler<TraceabilityEventArgs> eventHandler = LogRead;

			if (eventHandler == null)
				return;

			eventHandler(this, traceabilityEventArgs);
		}
	}
}
