// Stand-in for a device: it keeps a traceability log of a fixed number of slots, empty at first.
// Each written record takes the next slot, wrapping round, and adds one to the session count; it
// answers with what was written to it.
using DeviceLayerInterface;
using FeaturesHandler;
using NetworkLayout;

namespace Stubs
{
    public class StubDevice : IDevice
    {
        private const int SLOT_COUNT = 8;

        private readonly TraceabilityRecord[] _slots = new TraceabilityRecord[SLOT_COUNT];
        private int _nextSlot;
        private int _sessionCount;

        public StubDevice(NetworkNode node, bool supportsTraceability)
        {
            Node = node;
            Node.DeviceProperties = new DeviceProperties { SupportsZentevikTraceability = supportsTraceability };
            for (var slot = 0; slot < SLOT_COUNT; slot++)
                _slots[slot] = new TraceabilityRecord();
        }

        public NetworkNode Node { get; }

        public DeviceProperties DeviceProperties
        {
            get { return Node.DeviceProperties; }
        }

        /// <summary>
        /// Stands for a configuration changed by an unknown tool.
        /// </summary>
        public int InternalTimeCode { get; set; }

        internal void Write(TraceabilityRecord record)
        {
            _slots[_nextSlot] = record;
            _nextSlot = (_nextSlot + 1) % SLOT_COUNT;
            _sessionCount++;
        }

        internal TraceabilityData ReadLog()
        {
            var data = new TraceabilityData { SessionCount = _sessionCount, InternalTimeCode = InternalTimeCode };
            data.TraceabilityRecords.AddRange(_slots);
            return data;
        }
    }
}
