using System;

namespace TeltaTro.RasterEngine.UI.Preferences
{
    /// <summary>
    /// Stores the user preferences for the application. This class can be serialized to the TeltaTro Raster preferences XML file.
    /// </summary>
    [Serializable]
    public class Preferences: ICloneable
    {
        /// <summary>
        /// Gets or sets the version of the preferences file the class was created for.
        /// </summary>
        public ulong Version { get; set; }
        /// <summary>
        /// Contains the user preferences for display form options
        /// </summary>
        public DisplayPreferences Display { get; set; }
        /// <summary>
        /// Contains the user preferences for appearance of document and dockable windows
        /// </summary>
        public WindowsPreferences Windows { get; set; }
        /// <summary>
        /// Cotains the user preferences for working with raster files
        /// </summary>
        public RasterFilesPreferences RasterFiles { get; set; }
        /// <summary>
        /// Contains the user preferences for working with analyzing input data.
        /// </summary>
        public ProcessingAndAnalysisPreferences ProcessingAndAnalysis { get; set; }

        /// <summary>
        /// Creates a new instance of the class with default preference values.
        /// </summary>
        public Preferences()
        {
            // Zero is the lowest value, so any shipped file with a Version of 1 or more replaces a
            // user file built from these defaults.
            Version = 0;
            Display = new DisplayPreferences();
            Windows = new WindowsPreferences();
            RasterFiles = new RasterFilesPreferences();
            ProcessingAndAnalysis = new ProcessingAndAnalysisPreferences();
        }

        /// <summary>
        /// Returns a cloned instance of the class.
        /// </summary>
        /// <returns>Cloned instance.</returns>
        public object Clone()
        {
            // Each section is cloned too, so the copy shares no mutable section with the source. A
            // section deserialized as null makes this throw.
            return new Preferences
                       {
                           Version = Version,
                           Display = Display.Clone() as DisplayPreferences,
                           Windows = Windows.Clone() as WindowsPreferences,
                           RasterFiles = RasterFiles.Clone() as RasterFilesPreferences,
                           ProcessingAndAnalysis = ProcessingAndAnalysis.Clone() as ProcessingAndAnalysisPreferences
                       };
        }
    }

    /// <summary>
    /// Stores the user preferences for display form options. This class can be serialized to the TeltaTro Raster preferences XML file.
    /// </summary>
    [Serializable]
    public class DisplayPreferences: ICloneable
    {
        /// <summary>
        /// Gets or sets whether change are applied automatically.
        /// </summary>
        public bool AutoApplyChanges { get; set; }
        /// <summary>
        /// Gets or sets whether the band unit is displayed.
        /// </summary>
        public bool ShowBandUnit { get; set; }
        /// <summary>
        /// Gets or set whether to show the color name.
        /// </summary>
        public bool ShowColorName { get; set; }

        /// <summary>
        /// Initializes a new instance of the class. Sets the default values.
        /// </summary>
        public DisplayPreferences()
        {
            // Defaults are also what XmlSerializer leaves in place for elements missing from the
            // file, since it runs this constructor first.
            AutoApplyChanges = true;
            ShowBandUnit = true;
            ShowColorName = true;
        }

        /// <summary>
        /// Returns a cloned instance of the class.
        /// </summary>
        /// <returns>Cloned instance.</returns>
        public object Clone()
        {
            // All members are value types, so copying them field by field yields a fully
            // independent instance.
            return new DisplayPreferences
                       {
                           AutoApplyChanges = AutoApplyChanges,
                           ShowBandUnit = ShowBandUnit,
                           ShowColorName = ShowColorName
                       };
        }
    }

    /// <summary>
    /// Identifies whether to dock or float documents
    /// </summary>
    [Serializable]
    public enum WindowMode
    {
        /// <summary>
        /// Dock documents on the TeltaTro Pro docking manager
        /// </summary>
        Docked,
        /// <summary>
        /// Float documents
        /// </summary>
        Floating
    }

    /// <summary>
    /// Stores the user perferences for appearance of document and dockable windows. This class can be serialized to the TeltaTro Raster preferences XML file.
    /// </summary>
    [Serializable]
    public class WindowsPreferences: ICloneable
    {
        /// <summary>
        /// Gets or sets whether to open documents docked or floated
        /// </summary>
        public WindowMode WindowMode { get; set; }
        /// <summary>
        /// Gets or sets whether to perserve the scale for the lastest document being selected
        /// </summary>
        public bool PreserveScale { get; set; }
        /// <summary>
        /// Gets or sets whether to round decimals
        /// </summary>
        public bool RestrictDecimals { get; set; }
        /// <summary>
        /// Gets or sets the number of decimals to round to
        /// </summary>
        public int DecimalPrecision { get; set; }

        /// <summary>
        /// Initialize a new instance with default values
        /// </summary>
        public WindowsPreferences()
        {
            WindowMode = WindowMode.Docked;
            PreserveScale = true;
            RestrictDecimals = false;
            // Used only when RestrictDecimals is true; no range is enforced, so a negative value
            // from the file is accepted as is.
            DecimalPrecision = 5;
        }

        /// <summary>
        /// Returns a clone of the preferences
        /// </summary>
        /// <returns>Cloned instance.</returns>
        public object Clone()
        {
            return new WindowsPreferences
                       {
                           WindowMode = WindowMode,
                           PreserveScale = PreserveScale,
                           RestrictDecimals = RestrictDecimals,
                           DecimalPrecision = DecimalPrecision
                       };
        }
    }

    /// <summary>
    /// Identifies where to place the image when opened
    /// </summary>
    public enum OpenFileInto
    {
        /// <summary>
        /// Place image in new mapper
        /// </summary>
        NewMapper,
        /// <summary>
        /// Place file in current mapper
        /// </summary>
        CurrentMapper,
        /// <summary>
        /// Automatically open mapper
        /// </summary>
        Automatic,
        /// <summary>
        /// Do not add to a mapper
        /// </summary>
        NoView
    }

    /// <summary>
    /// Stores the user perferences for working with raster files. This class can be serialized to the TeltaTro Raster preferences XML file.
    /// </summary>
    [Serializable]
    public class RasterFilesPreferences : ICloneable
    {
        /// <summary>
        /// Gets or sets the holds the default output format for the display dialog
        /// </summary>
        public String DefaultOutputFormat { get; set; }

        /// <summary>
        /// Gets or sets whether to display raster on complete
        /// </summary>
        public bool DisplayRasterOnCompletion { get; set;}
        /// <summary>
        /// Gets or sets whether to where to open the new file
        /// </summary>
        public OpenFileInto OpenFileInto { get; set; }

        /// <summary>
        /// Create an instance of the preferences class
        /// </summary>
        public RasterFilesPreferences()
        {
            // Stored as a plain string and not checked against any list of known formats.
            DefaultOutputFormat = "MI_MRR";
            DisplayRasterOnCompletion = true;
            // Serialized by member name, so renaming an OpenFileInto member breaks files that
            // contain the old name.
            OpenFileInto = OpenFileInto.Automatic;
        }

        /// <summary>
        /// Returns a clone of the preferences object.
        /// </summary>
        public object Clone()
        {
            // Strings are immutable, so sharing DefaultOutputFormat between the original and the
            // copy is harmless.
            return new RasterFilesPreferences
                       {
                           DefaultOutputFormat = DefaultOutputFormat,
                           DisplayRasterOnCompletion = DisplayRasterOnCompletion,
                           OpenFileInto = OpenFileInto
                       };
        }
    }

    /// <summary>
    /// Stores the user preferences for working with anlyzing input. This class can be serialized to the TeltaTro Raster preferences XML file.
    /// </summary>
    [Serializable]
    public class ProcessingAndAnalysisPreferences : ICloneable
    {
        /// <summary>
        /// Gets or sets the sampling frequency to use for excuting processing algorithms. A value of 1 means sample every pixel. Default value is 100.
        /// </summary>
        public uint SampleFrequency { get; set; }

        /// <summary>
        /// Create an instance of the preferences class
        /// </summary>
        public ProcessingAndAnalysisPreferences()
        {
            // Unsigned, so negative values cannot be stored, but zero is not rejected here.
            SampleFrequency = 100;
        }

        /// <summary>
        /// Returns a clone of the preferences object.
        /// </summary>
        public object Clone()
        {
            return new ProcessingAndAnalysisPreferences
            {
                SampleFrequency = SampleFrequency
            };
        }
    }
}
