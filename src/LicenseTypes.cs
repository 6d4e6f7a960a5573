using System;
using System.Runtime.InteropServices;

// Types of the native licence library's interface (PrivilegesWin32.dll), as PrivilegesManager
// passes and reads them.

public enum Feature
{
}

public enum FeatureOperation
{
}

public enum Plugin
{
}

public enum PluginOperation
{
}

public enum ProxyUpdateResult
{
}

public enum LicenseGenuineResult
{
}

/// <summary>
/// A native table of NumberOfDetails consecutive DetailEntry structures starting at Details.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct DetailsTable
{
    public IntPtr Details;
    public int NumberOfDetails;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
internal struct DetailEntry
{
    [MarshalAs(UnmanagedType.LPStr)]
    public string Name;
    [MarshalAs(UnmanagedType.LPStr)]
    public string Details;
}
