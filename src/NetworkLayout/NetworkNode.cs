namespace NetworkLayout
{
    /// <summary>
    /// A node of the network, where a device may answer.
    /// </summary>
    public class NetworkNode
    {
        public DeviceProperties DeviceProperties { get; set; }
    }

    public class DeviceProperties
    {
        /// <summary>
        /// Null when the device did not say.
        /// </summary>
        public bool? SupportsZentevikTraceability { get; set; }
    }

    /// <summary>
    /// The nodes of the network on one link.
    /// </summary>
    public class NodeLayout
    {
        public NetworkNode SelectedNode { get; set; }
    }
}
