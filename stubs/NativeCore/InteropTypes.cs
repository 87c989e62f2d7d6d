// Stand-in for the native core of the application (not in the tree): the managed enums of the
// core's interop half (InteropUtility) that 006 names.
namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>The core's folders (InteropUtility.GetSpecialProFolder).</summary>
    public enum SpecialFolders
    {
        Preferences,
        AppDataFolder,
        LocalAppDataFolder,
        TempFolder,
    }

    /// <summary>The units InteropUtility.DateTimeAdd counts in.</summary>
    public enum DateTimeUnit
    {
        Day,
        Week,
        Month,
        Year,
        Hour,
        Minute,
        Second,
        Decade,
        Century,
    }

    /// <summary>The kind of style swatch the core draws (InteropUtility.GetStyleSwatch).</summary>
    public enum StyleSwatchType
    {
    }
}
