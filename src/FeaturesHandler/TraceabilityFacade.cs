using System;
using CommLayer;
using NetworkLayout;
using Utility;

namespace FeaturesHandler
{
    /// <summary>
    /// Starts, verifies and reads traceability sessions on the devices the communication manager
    /// reaches.
    /// </summary>
    public class TraceabilityFacade
    {
        private readonly ICommunicationManager _commManager;

        public TraceabilityFacade(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        public event EventHandler<TraceabilityEventArgs> SessionStarted;
        public event EventHandler<TraceabilityEventArgs> SessionDataVerified;
        public event EventHandler<TraceabilityEventArgs> TraceabilityLogRead;

        public TraceabilityData TraceabilityData { get; private set; }

        public void StartSession(int programmerType, int interfaceType, long userId, SimpleVersion programmerVersion, int timeStamp, NetworkNode node)
        {
            throw new NotImplementedException();
        }

        public void VerifySession(int programmerType, int interfaceType, long userId, SimpleVersion programmerVersion, int timeStamp, NetworkNode node, bool reversedSearch)
        {
            throw new NotImplementedException();
        }

        public void ReadTraceabilityLog(NetworkNode node)
        {
            throw new NotImplementedException();
        }
    }
}
