// Stand-in for the native core of the application (not in the tree): the C structs, handles and
// enums of the core that Module1's remaining files (Module1.cs, Module1.LayoutWindow.cs, Module1.LegendDesignerAndContextMenus.cs,
// Module1.ServicesAndEvents.cs, TeltaTro.Application.cs) and CoreControllerImpl pass around. They are only ever
// handed back to the core, so the structs stay empty; the enums hold the members 006 names.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 1)] public struct HBITMAP__ { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct _GUID { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct OgrDataset { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct WebPixelLimits { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct webgeocodeserverinfodialoginfo { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct webgeocodeopendialoginfo { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct geocodeoptions { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct exprlist { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct LayoutDesignerFrameProperties { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct GenericGeocodeClient { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct Gml2Writer { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct LPNT { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct InternalRegisteredFunction { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct ProWFSCapabilities { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct ProWFSClient { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct WFSFeatureType { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct WpfBitmapTileManagerUnmanagedABC { }
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct tagPadButton { }

/// <summary>A geocoding client of the core.</summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
public struct GeocodeClient
{
    /// <summary>The kind of geocoding service a client talks to.</summary>
    public enum eServiceType
    {
        eGeneric,
    }
}

/// <summary>A web geocoding service of the geocode dialogs (the item data of their service list).</summary>
public enum eGeocodeService
{
}

/// <summary>How a WFS server is asked.</summary>
public enum HttpRequestType
{
    Get,
    Post,
}

/// <summary>Whether the application's .config forces subscription licensing on or off.</summary>
public enum MIProductForcedLicensingMode
{
    notcached,
    forceon,
    forceoff,
}

/// <summary>What saving a workspace asks the user (the workspace preference's option).</summary>
public enum eWorkspacePromptOption
{
}
