using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace TeltaTro.MelsaNex.Registry
{

public partial class MIProRegistry
{
	// The product's key under HKEY_CURRENT_USER\Software\Teltatro, below SubKey when one is given.
	private static string ProductKey(string SubKey)
	{
		return @"Software\Teltatro\" + (string.IsNullOrEmpty(SubKey) ? "" : SubKey + @"\") + "TeltaTro Professional";
	}

	//
	// Reads a DWORD value of the product's key (below SubKey when one is given).
	//
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool GetIntCommonValue(string SubKey, string Value, ref int Data)
	{
		return GetIntValue(Microsoft.Win32.Registry.CurrentUser, ProductKey(SubKey), Value, ref Data);
	}

	//
	// Reads a DWORD value of this version's key under the product's key.
	//
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool GetIntVersionValue(string SubKey, string Value, ref int Data)
	{
		return GetIntValue(Microsoft.Win32.Registry.CurrentUser, ProductKey(SubKey) + @"\" + TeltaTro.Constants.ConstantsC.TeltaTroVersion(), Value, ref Data);
	}
}
}
