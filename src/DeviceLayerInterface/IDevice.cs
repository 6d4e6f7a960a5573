using NetworkLayout;

namespace DeviceLayerInterface
{
    /// <summary>
    /// A device connected at a node of the network.
    /// </summary>
    public interface IDevice
    {
        DeviceProperties DeviceProperties { get; }
        NetworkNode Node { get; }
    }
}
