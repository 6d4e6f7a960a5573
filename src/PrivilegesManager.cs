/*
 * Exposes license and privilege queries from the native PrivilegesWin32 library to managed code
 * through cdecl P/Invoke, and most public members forward straight to one native export. Native
 * strings are copied into managed strings and then released with the matching native free
 * function. Native tables of name/value entries are walked into a Dictionary by Convert. Native
 * change notifications reach subscribers through a delegate field: the constructor hooks it,
 * OnPrivilegesChanged raises PrivilegesChangedEvent, and the finalizer unhooks the same instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal class PrivilegesManager : LicenseBase
{
	#region FunctionsImpementedInPrivilegeWin32Dll

	/// <summary>
	/// Declared cdecl so the function pointer the marshaller builds for this delegate matches how
	/// the native side calls it.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate void PrivilegesChangedCallback(bool result);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	public static extern void CreateCliLicense([MarshalAs(UnmanagedType.LPStr)] string guid);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	public static extern void CreateWorkflowLicense();

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	public static extern void CreateEngineeringLicense([MarshalAs(UnmanagedType.LPStr)] string guid);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	public static extern void CreateDevelopmentLicense([MarshalAs(UnmanagedType.LPStr)] string guid);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	public static extern void DisposeLicense();

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	public static extern void DebugAddOperationOnFeatureWin32(FeatureOperation operation, Feature feature);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	public static extern void DebugAddOperationOnPluginWin32(PluginOperation operation, Plugin plugin);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	public static extern void DebugActivateWin32();

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void HookToPrivilegesChangedEventWin32(PrivilegesChangedCallback func);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void UnHookToPrivilegesChangedEventWin32(PrivilegesChangedCallback func);

	/// <summary>
	/// I1 marshals the return as a single byte; without it the default Win32 BOOL marshalling reads
	/// four bytes.
	/// </summary>
	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool GetIsActivatedWin32();

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool GetIsDeactivatedByUserWin32();

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void SetIsDeactivatedByUserWin32([MarshalAs(UnmanagedType.I1)] bool value);

	/// <summary>
	/// SizeParamIndex = 1 makes the marshaller size the array from the second argument, and I4
	/// passes each enum value as a 32-bit integer.
	/// </summary>
	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void SetDisplayableLicenseDetailsFeaturesToSkipWin32([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] [In] Feature[] features, int numberOfFeaturesToSkip);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void SetDisplayableLicenseDetailsPluginsToSkipWin32([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 1)] [In] Plugin[] plugins, int numberOfPluginsToSkip);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void ForceUpdateWin32();

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern bool DeActivateWin32();

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern ProxyUpdateResult UpdateProxySettings32([MarshalAs(UnmanagedType.LPStr)] string address);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern LicenseGenuineResult GetIsLicenseGenuineWin32([MarshalAs(UnmanagedType.I1)] bool forceCheck);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool OperationAllowedOnFeatureWin32(Feature feature, FeatureOperation operation);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool OperationAllowedOnPluginWin32(Plugin plugin, PluginOperation operation);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool ShowAllowedOnFeatureWin32(Feature feature);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.I1)]
	private static extern bool ShowAllowedOnPluginWin32(Plugin plugin);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr GetDisplayablePrivilegesWin32();

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr GetDisplayablePluginPrivilegesWin32();

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr GetDisplayableLicenseDetailsWin32();

	/// <summary>
	/// CharSet.Ansi matches the PtrToStringAnsi calls that read the returned pointer.
	/// </summary>
	[DllImport("PrivilegesWin32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr GetDisplayableBackdoorCodeWin32();

	[DllImport("PrivilegesWin32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr GetDisplayablePluginBackdoorCodeWin32();

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr GetOrderNumberWin32();

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void FreeDisplayableDetailsWin32(IntPtr properties);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void FreeDisplayableBackdoorCodeWin32(IntPtr backdoorCode);

	[DllImport("PrivilegesWin32.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void FreeOrderNumberWin32(IntPtr orderNumber);

	#endregion

	/// <summary>
	/// The delegate is stored in a field before it is handed to native code, because the function
	/// pointer built for it stays valid only while the delegate is reachable.
	/// </summary>
	internal PrivilegesManager()
	{
		eventHandler = OnPrivilegesChanged;
		HookToPrivilegesChangedEventWin32(eventHandler);
	}

	/// <summary>
	/// Runs at garbage collection on the finalizer thread and unhooks with the exact delegate
	/// instance that was registered.
	/// </summary>
	~PrivilegesManager()
	{
		UnHookToPrivilegesChangedEventWin32(eventHandler);
	}

	public event EventHandler<ResultEventArgs> PrivilegesChangedEvent;

	public bool IsActivated
	{
		// Each read calls into native code; nothing is cached here.
		get { return GetIsActivatedWin32(); }
	}

	public bool IsDeactivatedByUser
	{
		get { return GetIsDeactivatedByUserWin32(); }
		set { SetIsDeactivatedByUserWin32(value); }
	}

	/// <summary>
	/// The list must be non-null, since ToArray is called on it. An empty list sends a zero-length
	/// array with a count of 0. The count comes from the list, so it always equals the array
	/// length.
	/// </summary>
	public void ForceUpdateSkippingFeatures(List<Feature> featuresToSkip)
	{
		var featuresParam = featuresToSkip.ToArray();
		SetDisplayableLicenseDetailsFeaturesToSkipWin32(featuresParam, featuresToSkip.Count);
	}

	public void ForceUpdateSkippingPlugins(List<Plugin> pluginsToSkip)
	{
		var pluginsParam = pluginsToSkip.ToArray();
		SetDisplayableLicenseDetailsPluginsToSkipWin32(pluginsParam, pluginsToSkip.Count);
	}

	public void ForceUpdate() 
	{
		ForceUpdateWin32();
	}

	public bool DeActivate()
	{
		return DeActivateWin32();
	}

	public ProxyUpdateResult UpdateProxySettings(string address)
	{
		return UpdateProxySettings32(address);
	}

	public LicenseGenuineResult GetIsLicenseGenuine(bool forceCheck)
	{
		return GetIsLicenseGenuineWin32(forceCheck);
	}

	public bool IsOperationAllowedOnFeature(Feature feature, FeatureOperation operation)
	{
		return OperationAllowedOnFeatureWin32(feature, operation);
	}

	public bool IsOperationAllowedOnPlugin(Plugin plugin, PluginOperation operation)
	{
		return OperationAllowedOnPluginWin32(plugin, operation);
	}

	public bool IsFeatureDisplayAllowed(Feature feature)
	{
		return ShowAllowedOnFeatureWin32(feature);
	}

	public bool IsPluginDisplayAllowed(Plugin plugin)
	{
		return ShowAllowedOnPluginWin32(plugin);
	}

	/// <summary>
	/// Convert copies the table into managed strings and frees the native memory, so callers never
	/// hold native pointers.
	/// </summary>
	public Dictionary<string, string> GetDisplayablePrivileges()
	{
		IntPtr properties = GetDisplayablePrivilegesWin32();
		return Convert(properties);
	}

	public Dictionary<string, string> GetDisplayablePluginPrivileges()
	{
		IntPtr properties = GetDisplayablePluginPrivilegesWin32();
		return Convert(properties);
	}

	public Dictionary<string, string> GetDisplayableLicenseDetails()
	{
		IntPtr properties = GetDisplayableLicenseDetailsWin32();
		return Convert(properties);
	}

	/// <summary>
	/// The string is copied before the native buffer is freed, because the pointer is invalid
	/// afterwards. A null pointer makes PtrToStringAnsi return null, which becomes the exception
	/// only after the free has run.
	/// </summary>
	public string GetDisplayableBackdoorCode()
	{
		string identity;
		IntPtr backdoorCode = GetDisplayableBackdoorCodeWin32();
		try
		{
			identity = Marshal.PtrToStringAnsi(backdoorCode);
		}
		finally
		{
			FreeDisplayableBackdoorCodeWin32(backdoorCode);
		}
		if (identity == null)
		{
			throw new ContextMarshalException("Failed to retrieve the backdoor code from the license manager.");
		}
		return identity;
	}

	/// <summary>
	/// The result matches GetDisplayableBackdoorCode, but the null check and throw sit inside the
	/// try, so the finally still frees the buffer before the exception leaves. The same native free
	/// function is used as for the non-plugin code.
	/// </summary>
	public string GetDisplayablePluginBackdoorCode()
	{
		IntPtr backdoorCode = GetDisplayablePluginBackdoorCodeWin32();
		try
		{
			string identity = Marshal.PtrToStringAnsi(backdoorCode);
			if (identity == null)
			{
				throw new ContextMarshalException("Failed to retrieve the backdoor code from the license manager.");
			}
			return identity;
		}
		finally
		{
			FreeDisplayableBackdoorCodeWin32(backdoorCode);
		}
	}

	/// <summary>
	/// Follows the same copy, free, then null-check order as GetDisplayableBackdoorCode, with the
	/// order number's own free function.
	/// </summary>
	public string GetOrderNumber()
	{
		string orderNumber;
		IntPtr orderNumberPtr = GetOrderNumberWin32();
		try
		{
			orderNumber = Marshal.PtrToStringAnsi(orderNumberPtr);
		}
		finally
		{
			FreeOrderNumberWin32(orderNumberPtr);
		}
		if (orderNumber == null)
		{
			throw new ContextMarshalException("Failed to retrieve the order number from the license manager.");
		}
		return orderNumber;
	}

	/// <summary>
	/// Reads a DetailsTable header holding an entry count and a pointer to a contiguous array of
	/// DetailEntry structures. It then copies each entry into the dictionary and frees the whole
	/// table through the original pointer.
	/// </summary>
	private Dictionary<string, string> Convert(IntPtr pointer)
	{
		int numberOfDetails;
		Dictionary<string, string> dictionary;
		IntPtr details;
		object unmanagedInformation = Marshal.PtrToStructure(pointer, typeof(DetailsTable));
		// When the header cannot be read, the table is freed before throwing so the native
		// allocation is still released.
		if (unmanagedInformation != null)
		{
			DetailsTable unmanagedProperties = (DetailsTable) unmanagedInformation;
			dictionary = new Dictionary<string, string>();
			details = unmanagedProperties.Details;
			numberOfDetails = unmanagedProperties.NumberOfDetails;
		}
		else
		{
			FreeDisplayableDetailsWin32(pointer);
			throw new ContextMarshalException("Failed to retrieve the license details from the license manager.");
		}
		int index = 0;
		// A count of zero skips the loop and returns an empty dictionary after the free.
		while (index < numberOfDetails)
		{
			// PtrToStructure copies the entry's string fields into managed strings, so the values
			// stay usable after the table is freed.
			object information = Marshal.PtrToStructure(details, typeof(DetailEntry));
			if (information == null)
			{
				FreeDisplayableDetailsWin32(pointer);
				throw new ContextMarshalException("Failed to retrieve the license details from the license manager.");
			}
			DetailEntry unmanagedInformation2 = (DetailEntry) information;
			// Add throws ArgumentException if two entries share a Name.
			dictionary.Add(unmanagedInformation2.Name, unmanagedInformation2.Details);
			// Steps to the next entry by the marshalled size of DetailEntry. For example, the
			// third entry is read at Details plus twice that size. The address is widened to Int64
			// so the arithmetic holds for both 32- and 64-bit pointers.
			details = (IntPtr) details.ToInt64() + Marshal.SizeOf(typeof(DetailEntry));
			index += 1;
		}
		// Freed only after every entry has been copied, since the entries live inside this
		// allocation.
		FreeDisplayableDetailsWin32(pointer);
		return dictionary;
	}

	/// <summary>
	/// Receives the native notification and republishes it as a managed event carrying the native
	/// result flag.
	/// </summary>
	private void OnPrivilegesChanged(bool result)
	{
		// Copying the event to a local avoids a null reference if the last handler is removed
		// between the check and the call.
		EventHandler<ResultEventArgs> tmp = PrivilegesChangedEvent;
		// With no subscribers the notification is dropped.
		if (tmp == null)
		{
			return;
		}
		tmp(this, new ResultEventArgs(result));
	}

	/// <summary>
	/// Holds the hooked delegate for this object's lifetime so the garbage collector cannot reclaim
	/// it while native code may still call it.
	/// </summary>
	private readonly PrivilegesChangedCallback eventHandler;
}
