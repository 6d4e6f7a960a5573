using CommLayerInterface;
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
    }
}
