using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using NetworkLayout;
using Utility;

namespace FeaturesHandler
{
    /// <summary>
    /// Starts, verifies and reads traceability sessions on the devices the communication manager
    /// reaches. Each call raises its event before it returns.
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

        /// <summary>
        /// The log read by the last ReadTraceabilityLog; null when no device answered.
        /// </summary>
        public TraceabilityData TraceabilityData { get; private set; }

        /// <summary>
        /// Writes the session to the node's device as one record.
        /// </summary>
        public void StartSession(int programmerType, int interfaceType, long userId, SimpleVersion programmerVersion, int timeStamp, NetworkNode node)
        {
            var record = CreateRecord(programmerType, interfaceType, userId, programmerVersion, timeStamp);
            Raise(SessionStarted, _commManager.WriteTraceabilityRecord(node, record));
        }

        /// <summary>
        /// Reads the node's log back and checks the record with this timestamp, searching from the
        /// last slot towards the first when reversedSearch is true, else from the first.
        /// </summary>
        public void VerifySession(int programmerType, int interfaceType, long userId, SimpleVersion programmerVersion, int timeStamp, NetworkNode node, bool reversedSearch)
        {
            var expected = CreateRecord(programmerType, interfaceType, userId, programmerVersion, timeStamp);
            var data = _commManager.ReadTraceabilityLog(node);
            var verified = false;

            if (data != null)
            {
                IEnumerable<TraceabilityRecord> records = data.TraceabilityRecords;
                if (reversedSearch)
                    records = records.Reverse();

                var found = records.FirstOrDefault(record => record.SessionTimeStamp == timeStamp);
                verified = found != null
                    && found.ProgrammerId == expected.ProgrammerId
                    && found.InterfaceId == expected.InterfaceId
                    && found.UserId == expected.UserId
                    && found.ProgrammerVersionMajor == expected.ProgrammerVersionMajor
                    && found.ProgrammerVersionMinor == expected.ProgrammerVersionMinor
                    && found.ProgrammerVersionMicro == expected.ProgrammerVersionMicro
                    && found.ProgrammerVersionUpdate == expected.ProgrammerVersionUpdate;
            }

            Raise(SessionDataVerified, verified);
        }

        public void ReadTraceabilityLog(NetworkNode node)
        {
            TraceabilityData = _commManager.ReadTraceabilityLog(node);
            Raise(TraceabilityLogRead, TraceabilityData != null);
        }

        private static TraceabilityRecord CreateRecord(int programmerType, int interfaceType, long userId, SimpleVersion programmerVersion, int timeStamp)
        {
            return new TraceabilityRecord
            {
                SessionTimeStamp = timeStamp,
                ProgrammerId = programmerType,
                InterfaceId = interfaceType,
                UserId = userId,
                ProgrammerVersionMajor = programmerVersion.Major,
                ProgrammerVersionMinor = programmerVersion.Minor,
                ProgrammerVersionMicro = programmerVersion.Micro,
                ProgrammerVersionUpdate = programmerVersion.Update
            };
        }

        private void Raise(EventHandler<TraceabilityEventArgs> handler, bool success)
        {
            if (handler != null)
                handler(this, new TraceabilityEventArgs(success));
        }
    }
}
