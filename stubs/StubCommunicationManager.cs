// Stand-in for the communication layer and the link that reaches the devices: one link of the
// type its creator chooses, the network layout on it, and the devices attached to its nodes. A
// node with no device gives no answer.
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using FeaturesHandler;
using NetworkLayout;

namespace Stubs
{
    public class StubCommunicationManager : ICommunicationManager
    {
        private readonly NodeLayout _layout = new NodeLayout();
        private readonly Dictionary<NetworkNode, StubDevice> _devices = new Dictionary<NetworkNode, StubDevice>();

        public StubCommunicationManager(CommType commType)
        {
            CurrentCommType = commType;
        }

        public CommType CurrentCommType { get; }

        public NodeLayout GetNetworkLayout(CommType commType)
        {
            return _layout;
        }

        public void Attach(StubDevice device)
        {
            _devices[device.Node] = device;
        }

        public TraceabilityData ReadTraceabilityLog(NetworkNode node)
        {
            return _devices.TryGetValue(node, out var device) ? device.ReadLog() : null;
        }

        public bool WriteTraceabilityRecord(NetworkNode node, TraceabilityRecord record)
        {
            if (!_devices.TryGetValue(node, out var device))
                return false;

            device.Write(record);
            return true;
        }
    }
}
