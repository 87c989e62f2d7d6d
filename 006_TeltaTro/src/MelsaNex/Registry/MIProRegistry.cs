using System;
using Microsoft.Win32;
using System.Security;
using System.Runtime.InteropServices;

namespace TeltaTro.MelsaNex.Registry
{

/// <summary>
/// Static helper for reading values from the registry; the private constructor stops it from being
/// created.
/// </summary>
public partial class MIProRegistry
{
	//
	// Function:
	//     GetBooleanCommonValue
	//
	// Description:
	//	   Reads the HKEY_CURRENT_USER\Software\Teltatro\SubKey\TeltaTro Professional\Version\Value subkey for
	//	   a boolean value.
	// Inputs:
	//	   SubKey - base key to open
	//     Value - value to read
	// Input/Output:
	//	   Data - value data to return
	//
	// Return Value:
	//     True  - if successful
	//     False - error
	//
	//
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool GetBooleanCommonValue(string SubKey, string Value, ref bool Data)
	{
		bool returnValue;
		Int32 intData = 0;

	
	
		if ( GetIntCommonValue( SubKey, Value, ref intData ))
		{
			// Any nonzero DWORD counts as true. Data is left unchanged when the read fails.
			Data = ( intData != 0);
			returnValue = true;
		}
		else
			returnValue = false;
		
		return returnValue;
	}
	
	//
	// Function:
	//     GetBooleanCommonValue
	//
	// Description:
	//	   Reads the HKEY_CURRENT_USER\Software\Teltatro\TeltaTro Professional\Version\Value subkey for
	//	   a boolean value.
	// Inputs:
	//     Value - value to read
	// Input/Output:
	//	   Data - value data to return
	//
	// Return Value:
	//     True  - if successful
	//     False - error
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool GetBooleanCommonValue(string Value, ref bool Data)
	{
		bool returnValue;
		Int32 intData = 0;

	
	
		// A null subkey means the value is read from the base key.
		if ( GetIntCommonValue( null, Value, ref intData ))
		{
			Data = ( intData != 0);
			returnValue = true;
		}
		else
			returnValue = false;
		
		return returnValue;
	}
	
	  	
	//
	// Function:
	//     GetBooleanVersionValue
	//
	// Description:
	//	   Reads the HKEY_CURRENT_USER\Software\Teltatro\SubKey\TeltaTro Professional\Version\Value subkey for
	//	   a boolean value.
	// Inputs:
	//	   SubKey - base key to open
	//     Value - value to read
	// Input/Output:
	//	   Data - value data to return
	//
	// Return Value:
	//     True  - if successful
	//     False - error
	//
	//
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool GetBooleanVersionValue(string SubKey, string Value, ref bool Data)
	{
		bool returnValue;
		Int32 intData = 0;

	
	
		// Same steps as the common variant, but the value is read from the version key.
		if ( GetIntVersionValue( SubKey, Value, ref intData ))
		{
			Data = ( intData != 0);
			returnValue = true;
		}
		else
			returnValue = false;
		
		return returnValue;
	}

	//
	// Function:
	//     GetBooleanVersionValue
	//
	// Description:
	//	   Reads the HKEY_CURRENT_USER\Software\Teltatro\TeltaTro Professional\Version\Value subkey for
	//	   a boolean value.
	// Inputs:
	//     Value - value to read
	// Input/Output:
	//	   Data - value data to return
	//
	// Return Value:
	//     True  - if successful
	//     False - error
	//
	//
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool  GetBooleanVersionValue(string Value, ref bool Data)
	{
		bool returnValue;
		Int32 intData = 0;

	
	
		// A null subkey means the value is read from the version key itself.
		if ( GetIntVersionValue( null, Value, ref intData ))
		{
			Data = ( intData != 0);
			returnValue = true;
		}
		else
			returnValue = false;
		
		return returnValue;
	}

	///////////////////////////////////////////////////////////////////
	//
	// Function:
	//     GetIntCommonValue
	//
	// Description:
	//	   Reads a DWORD out of the HKEY_CURRENT_USER\Software\Teltatro\TeltaTro Professional\Version subkey.
	//
	// Inputs:
	//     valueName - name of value to read
	// Input/Output:
	//	   data - data to return
	//
	// Return Value:
	//     True   - if successful
	//     False - error
	//
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool GetIntCommonValue(string Value, ref int Data)
	{
		// The null goes first as SubKey, followed by Value.
		return GetIntCommonValue( null, Value, ref Data );
	}

	///////////////////////////////////////////////////////////////////
	//
	// Function:
	//     GetIntVersionValue
	//
	// Description:
	//	   Reads a DWORD out of the HKEY_CURRENT_USER\Software\Teltatro\TeltaTro Professional\Version subkey.
	//
	// Inputs:
	//     valueName - name of value to read
	// Input/Output:
	//	   data - data to return
	//
	// Return Value:
	//     True   - if successful
	//     False - error
	//
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool GetIntVersionValue(string Value, ref int Data)
	{
		// The null goes first as SubKey, followed by Value.
		return GetIntVersionValue( null, Value, ref Data );
	}

	/////////////////////////////////////////////
	//
	// Default Constructor.
	//
	private  MIProRegistry ()
	{}

	/////////////////////////////////////////////
	//
	// GetIntValue
	//
	//   Description:  This code opens the subkey specified for the registry path specified and puts the value
	//  stored in the subkey into the data parameter.  The data type expected is an integer.
	//
	//  Inputs:
	//
	//  HKEY registryKey - The base registry key with open permissions.
	//  LPCTSTR SubKey - The subkey to the base registry key being opened.
	//  LPCTSTR value - The value whose data we wish to retrieve.  
	//
	//  Outputs:
	//
	//  Data - this holds the value for the registry key being read in.
	//
	[return: MarshalAs(UnmanagedType.U1)]
	private static bool GetIntValue(RegistryKey registryKey, string SubKey, string Value, ref int Data)
	{
		RegistryKey subKey;
		bool retVal = false;

		// OpenSubKey returns null when the key is missing; that case gives false instead of an
		// exception.
		subKey = registryKey.OpenSubKey(SubKey);
		if(null != subKey)
		{
			// Only DWORD values are accepted. Strings or QWORDs give false and leave Data
			// unchanged.
			if ((null != subKey.GetValue(Value)) && (subKey.GetValueKind(Value) == RegistryValueKind.DWord))
			{
				// A DWORD comes back boxed as int, so the cast is exact.
				Data = (int)subKey.GetValue(Value);
				retVal = true;
			}
			
		}

		return retVal;
	}
}
}
