namespace CommLayerInterface
{
    /// <summary>
    /// The kind of link the communication layer reaches the devices through.
    /// </summary>
    public enum CommType
    {
        Pickit2,
        Pop,
        Pic,
        Serial,
        Tcp,
        Pickit4,
        Local,
        Wireless
    }
}
