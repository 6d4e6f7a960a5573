using CommLayerInterface;
using FeaturesHandler;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// The communication layer: the current link and the network of devices it reaches.
    /// </summary>
    public interface ICommunicationManager
    {
        CommType CurrentCommType { get; }

        /// <summary>
        /// The layout of the network on the given link; its SelectedNode is the node picked in the
        /// "Select network node" dialog.
        /// </summary>
        NodeLayout GetNetworkLayout(CommType commType);

        /// <summary>
        /// Reads the traceability log of the device at the node; null when no device answers there.
        /// </summary>
        TraceabilityData ReadTraceabilityLog(NetworkNode node);

        /// <summary>
        /// Writes one record to the traceability log of the device at the node; false when no device
        /// answers there.
        /// </summary>
        bool WriteTraceabilityRecord(NetworkNode node, TraceabilityRecord record);
    }
}
