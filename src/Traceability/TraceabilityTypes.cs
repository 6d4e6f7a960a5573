/*
 * Traceability enums; interface names follow CommType but lack Local, so Wireless is 6 here but 7
 * there.
 */
namespace Traceability
{
    public enum TraceabilityProgrammerType
    {
        Unknown
    }

    public enum TraceabilityInterfaceType
    {
        Pickit2,
        Pop,
        Pic,
        Serial,
        Tcp,
        Pickit4,
        Wireless,
        Unknown
    }

    public enum TraceabilitySessionMode
    {
        SessionStarting,
        SessionDataVerification
    }
}
