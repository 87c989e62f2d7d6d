/*
 * Wraps the host application's MapBasic evaluator so the raster add-in can run commands, query
 * window, layer and style state, and open raster files as tables. Nearly everything goes through
 * EvalMapBasicCommand, which returns a string reply, and ExecuteMapBasicCommand, which runs a
 * statement with a debug flag read once from the registry; both swallow exceptions, so callers see
 * an empty string or nothing rather than an error. Opening a raster first makes sure a .tab exists
 * beside it, then picks Open Table, Map From or Add Map statements from the OpenFileInto
 * preference, resolving the layer alias through MiUtility's table list. Several helpers change
 * session state (current pen, brush, coordinate system) and set the saved value back afterwards,
 * so their command order matters.
 */
namespace TeltaTro.RasterEngine.OM
{
    using TeltaTro.RasterEngine.UI.Preferences;
    using TeltaTro.RasterEngine.UI.Resources;
    using TeltaTro.Types;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.ExceptionServices;
    using System.Text;

    /// <summary>
    /// Provide utility to handle Map Basic Commands.
    /// </summary>
    public class MiMapBasicUtility
    {
        /// <summary>
        /// Evaluated once, when the class is first used, and passed to every RunMapBasicCommand
        /// call made through ExecuteMapBasicCommand; later changes to the registry value are not
        /// seen by this process.
        /// </summary>
        private static bool _printProDebugMessage = MiMapBasicUtility.IsMapBasicDebugEnabled;

        private static bool IsMapBasicDebugEnabled
        {
            get
            {
                // True only when the LocalMachine key exists and its EnableMapbasicLogging value
                // is a nonzero integer; a missing key, a missing value (read as 0), a value that
                // fails the int cast, or any access error all leave this false.
                bool enableMapbasicLogging = false;
                try
                {
                    Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\TeltaTro\TeltaTro\Raster\200", false);
                    if (registryKey != null)
                        enableMapbasicLogging = ((int)registryKey.GetValue("EnableMapbasicLogging", 0)) != 0;
                }
                catch
                { }
                return enableMapbasicLogging;
            }
        }

        /// <summary>
        /// Execute map basic command and return result
        /// </summary>
        /// <param name="cmd">Executes the specified map basic command</param>
        public static String EvalMapBasicCommand(string cmd)
        {
            try
            {
                // A null or empty command and an unset MiApp both fall through to the empty-string
                // return, so callers cannot tell a blank reply from a command that was not run or
                // that failed.
                if (!String.IsNullOrEmpty(cmd))
                {
                    if (MiApplication.MiApp != null)
                        return MiApplication.MiApp.EvalMapBasicCommand(cmd);
                }
            }
            catch (Exception exp)
            {
                String message = String.Format(Strings.ResourceManager.GetString("MIMapBasicUtility_EvalMapBasicCommandError"), cmd) + "\n" + exp.Message;
            }
            return string.Empty;
        }
 
        /// <summary>
        /// Execute given map basic command.
        /// </summary>
        /// <param name="cmd">Executes the specified map basic command</param>
        public static void ExecuteMapBasicCommand(string cmd)
        {
            try
            {
                if (!String.IsNullOrEmpty(cmd))
                {
                    // MiApp is not checked for null here; any failure, including a null
                    // application, is caught below and the method returns normally.
                    MiApplication.MiApp.RunMapBasicCommand(cmd, _printProDebugMessage);
                }
            }
            catch (Exception exp)
            {
                String message = String.Format("Error in executing-ExecuteMapBasicCommand- Map Basic Command ={0}", cmd) + "\n" + exp.Message;
            }
        }

        /// <summary>
        /// Opens the given file in a Map Window.
        /// </summary>
        /// <param name="fileName">String of the full path of the file to be opened.</param>
        public void OpenMapWindow(string fileName)
        {
            // The OpenFileInto raster preference is read at call time, so a change in preferences
            // applies to the next open.
            OpenMapWindow(fileName, PreferenceManager.GetPreferences().RasterFiles.OpenFileInto);
        }
        /// <summary>
        /// Opens the given file in a Map Window.
        /// </summary>
        /// <param name="fileName">Name of the Raster File.</param>
        /// <param name="mapperPreference">Preference to open the raster file</param>
        public void OpenMapWindow(string fileName, OpenFileInto mapperPreference)
        {
            try
            {
                // Returns the .tab path beside the raster, registering one first if none exists; a
                // registration failure throws, the catch at the end absorbs it, and nothing is
                // opened.
                String actualTableFile = ConverttoTab(fileName);

                string openTab = "Open Table \"" + actualTableFile + "\"";
                String mapFrom = string.Empty;
                String layerName = string.Empty;
                // Fallback table name taken from the original file, e.g. C:\data\5scan.tif gives
                // 5scan, which the digit check turns into _5scan; an empty name makes tableName[0]
                // throw, which the outer catch absorbs.
                string tableName = Path.GetFileNameWithoutExtension(fileName);

                // Check if the first character is a number, then add "_" at the beginning.
                // This would avoid the error while opening the raster file in mapper.
	               
                if (Char.IsDigit(tableName[0]))
                    tableName = "_" + tableName;

                // Check the preference setting
                switch (mapperPreference)
                {
                    // NoView opens the table without displaying it; Automatic (last case) appends
                    // View Automatic to the same Open Table statement instead of issuing a second
                    // command.
                    case OpenFileInto.NoView:
                        ExecuteMapBasicCommand(openTab);
                        break;

                    case OpenFileInto.NewMapper:
                        ExecuteMapBasicCommand(openTab);
                        // Prefer the alias recorded in MiUtility's table list for this exact .tab
                        // path; the derived name is used only when no entry matches.
                        layerName = GetTableNameForTabFile(actualTableFile);
                        if (!string.IsNullOrEmpty(layerName))
                            tableName = layerName;

                        // Creates a new map window showing the table; the table must already be
                        // open, hence the Open Table call just above.
                        mapFrom = "Map From  \"" + tableName + "\"";
                        ExecuteMapBasicCommand(mapFrom);
                        break;

                    case OpenFileInto.CurrentMapper:
                        ExecuteMapBasicCommand(openTab);

                        layerName = GetTableNameForTabFile(actualTableFile);
                        if (!string.IsNullOrEmpty(layerName))
                            tableName = layerName;

			             // Adds the table as a layer to an existing map window instead of creating
			             // a new one.
			             ExecuteMapBasicCommand("Add Map Auto Layer \"" + tableName + "\"");
                        break;

                    case OpenFileInto.Automatic:
                        ExecuteMapBasicCommand(openTab + "View Automatic");
                        break;
                }
            }
            catch (Exception)
            {
                //Macthes with teltatro raster's error
                //No action.
            }
        }

        /// <summary>
        /// Opens the given Tab file in a Map Window.
        /// </summary>
        /// <param name="fileName">Name of the Tab File.</param>
        public void OpenMapWindowForTabFile(string fileName)
        {
            try
            {
                // Same flow as OpenMapWindow, but fileName is expected to be a .tab already, so no
                // registration step runs and the preference always comes from PreferenceManager.
                string openTab = "Open Table \"" + fileName + "\"";
                string mapFrom = string.Empty;
                string tableName = Path.GetFileNameWithoutExtension(fileName);

                // Same leading-digit rule as in OpenMapWindow, e.g. 7roads becomes _7roads.
                if (Char.IsDigit(tableName[0]))
                    tableName = "_" + tableName;

                // Check the preference setting
                switch (PreferenceManager.GetPreferences().RasterFiles.OpenFileInto)
                {
                    case OpenFileInto.NoView:
                        ExecuteMapBasicCommand(openTab);
                        break;

                    case OpenFileInto.NewMapper:
                        ExecuteMapBasicCommand(openTab);
                        string layerName = GetTableNameForTabFile(fileName);
                        if (!string.IsNullOrEmpty(layerName))
                            tableName = layerName;

                        mapFrom = "Map From  \"" + tableName + "\"";
                        ExecuteMapBasicCommand(mapFrom);
                        break;

                    case OpenFileInto.CurrentMapper:
                        ExecuteMapBasicCommand(openTab);
                        String tableFile = GetTableNameForTabFile(fileName);
                        if (!string.IsNullOrEmpty(tableFile))
                            tableName = tableFile;

                        ExecuteMapBasicCommand("Add Map Auto Layer \"" + tableName + "\"");
                        break;

                    case OpenFileInto.Automatic:
                        ExecuteMapBasicCommand(openTab + "View Automatic");
                        break;
                }
            }
            //Macthes with teltatro raster's error
            catch (Exception)
            {
                //No action.
            }
        }

        /// <summary>
        /// Returns the FrontWindow() reply as text; callers treat "0" as no front window, while a
        /// failed evaluation gives an empty string rather than "0".
        /// </summary>
        public static string GetFrontWindowId
        {
            get
            {
                return MiMapBasicUtility.EvalMapBasicCommand(String.Format("FrontWindow()"));
            }
        }

        /// <summary>
        /// Returns the number of layers in the given map window
        /// </summary>
        /// <param name="windowId"></param>
        public int GetLayerCountByWindowId(int windowId)
        {
            // A blank reply, including one from a failed evaluation, maps to 0 layers; a
            // non-numeric reply makes Int32.Parse throw to the caller.
            string layerCount = MiMapBasicUtility.EvalMapBasicCommand(String.Format("MapperInfo({0},{1})", windowId, (int)MapBasicEnums.MapperInfoTypes.MISF_MAPPERINFO_LAYERS));
            if (!String.IsNullOrWhiteSpace(layerCount))
                return Int32.Parse(layerCount);
            else
                return 0;
        }

        /// <summary>
        /// Asks for the table name of layer layerId in window windowId and hands back the raw
        /// reply.
        /// </summary>
        public string GetTableAliasByLayerId(int windowId, int layerId)
        {
            string tableAlias = MiMapBasicUtility.EvalMapBasicCommand(String.Format("LayerInfo({0},{1},{2})", windowId, layerId, (int)MapBasicEnums.LayerInfoTypes.MILAYER_INFO_TABLENAME));
            //No validation for empty string
            return tableAlias;
        }

        /// <summary>
        /// Same query shape as GetTableAliasByLayerId but for the layer type code, returned as its
        /// string form; windowId is a string so a FrontWindow reply can be passed straight in.
        /// </summary>
        public string FindLayerType(string windowId, int layerId)
        {
            string layertype = MiMapBasicUtility.EvalMapBasicCommand(String.Format("LayerInfo({0},{1},{2})", windowId, layerId, (int)MapBasicEnums.LayerInfoTypes.MILAYER_INFO_TYPE));
            //No validation for empty string
            return layertype;
        }

        /// <summary>
        /// Saves the session's current pen, seeds it with selectedPen when given, runs menu command
        /// 501, then reads CurrentPen() attributes into a dictionary keyed by the
        /// PEN_STYLE_ATTRIBUTES member names (color, index, pattern, width, interleaved) and sets
        /// the saved pen back. Values stay as the host's string replies; a failed query stores an
        /// empty string.
        /// </summary>
        public Dictionary<string, string> ShowLineStyleDialog(string selectedPen)
        {
            string defaultCurrentPen = MiMapBasicUtility.EvalMapBasicCommand("CurrentPen()");
            if (!string.IsNullOrEmpty(selectedPen))
            {
                MiMapBasicUtility.ExecuteMapBasicCommand("Set Style " + selectedPen);
            }

            MiMapBasicUtility.ExecuteMapBasicCommand("Run Menu Command 501");
            selectedPen = MiMapBasicUtility.EvalMapBasicCommand("CurrentPen()");
            Dictionary<string, string> properties = new Dictionary<string, string>();
            // Every attribute query reads CurrentPen() after the menu command, so the results
            // reflect whatever pen that command left current.
            string attribute = string.Format("StyleAttr(CurrentPen(), {0})", (int)MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_COLOR);
            string colorValue = MiMapBasicUtility.EvalMapBasicCommand(attribute);

            properties.Add(MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_COLOR.ToString(), colorValue);

            attribute = string.Format("StyleAttr(CurrentPen(), {0})", (int)MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_INDEX);
            properties.Add(MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_INDEX.ToString(), MiMapBasicUtility.EvalMapBasicCommand(attribute));

            attribute = string.Format("StyleAttr(CurrentPen(), {0})", (int)MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_PATTERN);
            properties.Add(MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_PATTERN.ToString(), MiMapBasicUtility.EvalMapBasicCommand(attribute));

            attribute = string.Format("StyleAttr(CurrentPen(), {0})", (int)MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_WIDTH);
            properties.Add(MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_WIDTH.ToString(), MiMapBasicUtility.EvalMapBasicCommand(attribute));

            attribute = string.Format("StyleAttr(CurrentPen(), {0})", (int)MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_INTERLEAVED);
            properties.Add(MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_INTERLEAVED.ToString(), MiMapBasicUtility.EvalMapBasicCommand(attribute));

            // Restore current pen style
            MiApplication.MiApp.RunMapBasicCommand("Set Style " + defaultCurrentPen, true);

            return properties;
        }

        /// <summary>
        /// Same save, seed, run, read, restore sequence as ShowLineStyleDialog, for brush and
        /// border pen: three brush attributes and four border-pen attributes (no interleave) share
        /// one dictionary keyed by enum member names, so the pen keys match those returned by the
        /// line dialog.
        /// </summary>
        public Dictionary<string, string> ShowRegionStyleDialog(string selectedBrush, string selectedBorderPen)
        {
            string defaultCurrentBrush = MiMapBasicUtility.EvalMapBasicCommand("CurrentBrush()");
            string defaultCurrentBorderPen = MiMapBasicUtility.EvalMapBasicCommand("CurrentBorderPen()");

            if (!string.IsNullOrEmpty(selectedBrush))
            {
                MiMapBasicUtility.ExecuteMapBasicCommand("Set Style " + selectedBrush);
            }

            if (!string.IsNullOrEmpty(selectedBorderPen))
            {
                // Both seeds are applied before the dialog opens, brush first.
                MiMapBasicUtility.ExecuteMapBasicCommand("Set Style " + selectedBorderPen);
            }

            // Run Menu Command 502 will launch Area Style MB Dialog
            MiMapBasicUtility.ExecuteMapBasicCommand("Run Menu Command 502");
            selectedBrush = MiMapBasicUtility.EvalMapBasicCommand("CurrentBrush()");
            selectedBorderPen = MiMapBasicUtility.EvalMapBasicCommand("CurrentBorderPen()");

            string styleAttributes = "StyleAttr(CurrentBrush(), {0})";
            string attribute;
            Dictionary<string, string> properties = new Dictionary<string, string>();

            //Brush Attributes
            attribute = string.Format(styleAttributes, (int)MapBasicEnums.BRUSH_STYLE_ATTRIBUTES.BRUSH_PATTERN);
            // Each key is the enum member's name, e.g. "BRUSH_PATTERN", and each value is the
            // unparsed reply.
            properties.Add(MapBasicEnums.BRUSH_STYLE_ATTRIBUTES.BRUSH_PATTERN.ToString(), MiMapBasicUtility.EvalMapBasicCommand(attribute));

            attribute = string.Format(styleAttributes, (int)MapBasicEnums.BRUSH_STYLE_ATTRIBUTES.BRUSH_FORECOLOR);
            properties.Add(MapBasicEnums.BRUSH_STYLE_ATTRIBUTES.BRUSH_FORECOLOR.ToString(), MiMapBasicUtility.EvalMapBasicCommand(attribute));

            attribute = string.Format(styleAttributes, (int)MapBasicEnums.BRUSH_STYLE_ATTRIBUTES.BRUSH_BACKCOLOR);
            properties.Add(MapBasicEnums.BRUSH_STYLE_ATTRIBUTES.BRUSH_BACKCOLOR.ToString(), MiMapBasicUtility.EvalMapBasicCommand(attribute));

            // Pen Attributes
            styleAttributes = "StyleAttr(CurrentBorderPen(), {0})";

            attribute = string.Format(styleAttributes, (int)MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_COLOR);
            properties.Add(MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_COLOR.ToString(), MiMapBasicUtility.EvalMapBasicCommand(attribute));

            attribute = string.Format(styleAttributes, (int)MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_INDEX);
            properties.Add(MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_INDEX.ToString(), MiMapBasicUtility.EvalMapBasicCommand(attribute));

            attribute = string.Format(styleAttributes, (int)MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_PATTERN);
            properties.Add(MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_PATTERN.ToString(), MiMapBasicUtility.EvalMapBasicCommand(attribute));

            attribute = string.Format(styleAttributes, (int)MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_WIDTH);
            properties.Add(MapBasicEnums.PEN_STYLE_ATTRIBUTES.PEN_WIDTH.ToString(), MiMapBasicUtility.EvalMapBasicCommand(attribute));

            // Restore current pen style
            MiMapBasicUtility.ExecuteMapBasicCommand("Set Style " + defaultCurrentBrush);
            // Border pen is restored after the brush, mirroring the order in which they were
            // seeded.
            MiMapBasicUtility.ExecuteMapBasicCommand("Set Style " + defaultCurrentBorderPen);

            return properties;
        }

        /// <summary>
        /// Walks layers 1..N of the front window and collects the raster file path of every
        /// displayed layer whose type code is 4 or 2; returns null when FrontWindow() reports "0",
        /// and an empty array when no layer qualifies.
        /// </summary>
        public string[] GetCurrentVisibleGridLayers()
        {
            List<string> visibleGridLayersList = new List<string>();
            string windowId = MiMapBasicUtility.GetFrontWindowId;
            if (windowId == "0")
                return null;

            // The layer count is parsed with Int32.Parse, so an empty or non-numeric reply throws
            // out of this method.
            int layerCount = Int32.Parse(MiMapBasicUtility.EvalMapBasicCommand(String.Format("MapperInfo({0}, {1})", windowId, (int)(MapBasicEnums.MapperInfoTypes.MISF_MAPPERINFO_LAYERS))));

            for (int layerID = 1; layerID <= layerCount; layerID++)
            {
                int layerVis;
                // A display or type reply that does not parse as an integer skips the layer rather
                // than failing the whole walk.
                if (Int32.TryParse(MiMapBasicUtility.EvalMapBasicCommand(String.Format("LayerInfo({0},{1}, {2})", windowId, layerID, (int)MapBasicEnums.LayerInfoTypes.MILAYER_INFO_DISPLAY)), out layerVis))
                {
                    if (layerVis == 0)
                        continue; //Skip invisible layers

                    int layerType;
                    if (Int32.TryParse(MiMapBasicUtility.EvalMapBasicCommand(String.Format("LayerInfo({0},{1}, {2})", windowId, layerID, (int)MapBasicEnums.LayerInfoTypes.MILAYER_INFO_TYPE)), out layerType))
                    {
                        if (layerType == 4 || layerType == 2) //Raster and Grid are visible. Other are not supported.
                        {
                            string tableName = MiMapBasicUtility.EvalMapBasicCommand(String.Format("LayerInfo({0},{1}, {2})", windowId, layerID, (int)MapBasicEnums.LayerInfoTypes.MILAYER_INFO_TABLENAME));
                            // The table name is inserted unquoted into the RasterTableInfo
                            // expression, and the reply is added to the list even if empty.
                            string fileName = MiMapBasicUtility.EvalMapBasicCommand(String.Format("RasterTableInfo({0}, {1})", tableName, (int)MapBasicEnums.RasterTableInfoTypes.MIRASTERTABLE_RASTER_PATHNAME));
                            visibleGridLayersList.Add(fileName);
                        }
                    }
                }
            }

            return visibleGridLayersList.ToArray();
        }

        /// <summary>
        /// Saves the session coordinate system, switches it to the front window's, reads the last
        /// click from CommandInfo(1) and CommandInfo(2) formatted to fifteen decimal places, then
        /// sets the saved system back; the switch must come before the reads so the values are in
        /// the window's coordinates.
        /// </summary>
        public string[] GetClickedCoordinates()
        {
            string[] clickCoord = new string[2];

            string appCoordSys = MiMapBasicUtility.EvalMapBasicCommand("SessionInfo(1)");
            MiMapBasicUtility.ExecuteMapBasicCommand("Run Command \"Set Coordsys Window FrontWindow()\"");
            string x = "FORMAT$(CommandInfo(1),\".###############\")";
            clickCoord[0] = MiMapBasicUtility.EvalMapBasicCommand(x);
            string y = "FORMAT$(CommandInfo(2),\".###############\")";
            clickCoord[1] = MiMapBasicUtility.EvalMapBasicCommand(y);
            // The SessionInfo(1) reply is reused as the body of a Set statement, so it must be a
            // complete CoordSys clause for the restore to work.
            MiMapBasicUtility.ExecuteMapBasicCommand(String.Format("Set {0}", appCoordSys));
            return clickCoord;
        }

        /// <summary>
        /// Builds a point in the mapper coordinate system, switches the session to rasterCoordsys,
        /// and reads the point's X and Y back with ObjectGeography in that now-current system; then
        /// frees the variable and restores the saved session coordsys.
        /// </summary>
        public static string[] ConvertPointToRasterCoordsys(string mapperCoordsys, string rasterCoordsys, double pointX, double pointY)
        {
            string appCoordSys = MiMapBasicUtility.EvalMapBasicCommand("SessionInfo(1)");
            // Map basic command fails for Non Map projection when no bounds is added to MapperCoordsys
            if (!string.IsNullOrEmpty(mapperCoordsys) && mapperCoordsys.Contains("NonEarth"))
            {
                if (!mapperCoordsys.Contains("Bounds"))
                    mapperCoordsys = mapperCoordsys + " Bounds (-1000000,-1000000) (1000000,1000000)";              
            }
            string[] coordinates = new string[2];
            string mapperCoordSys = String.Format("Set {0}", mapperCoordsys);
            string rasterCoordSys = String.Format("Set {0}", rasterCoordsys);
            // en-us formatting keeps a period as decimal separator whatever the thread culture,
            // e.g. 1234.5 is written "1234.5", never "1234,5".
            string createPoint = String.Format(CultureInfo.GetCultureInfo("en-us"), "CreatePoint({0}, {1})", pointX, pointY);

            // All four statements go in one command so the Dim'd variable pto exists when the
            // later evaluations read it; it stays alive until the UnDim below, and the raster
            // coordsys remains set until the final restore.
            MiMapBasicUtility.ExecuteMapBasicCommand(mapperCoordSys + "\n"
                                                + "Dim pto as object" + "\n"
                                                + "pto = " + createPoint + "\n"
                                                + rasterCoordSys);
            coordinates[0] = MiMapBasicUtility.EvalMapBasicCommand("ObjectGeography(pto,1)");
            coordinates[1] = MiMapBasicUtility.EvalMapBasicCommand("ObjectGeography(pto,2)");

            MiMapBasicUtility.ExecuteMapBasicCommand("UnDim pto");
            MiMapBasicUtility.ExecuteMapBasicCommand(String.Format("Set {0}", appCoordSys));
            return coordinates;
        }

        /// <summary>
        /// Throws with a localized message when FrontWindow() reports "0"; otherwise returns the
        /// front window's projection clause as MapperInfo reports it.
        /// </summary>
        public static string GetMapperCoordinateSystem()
        {
            string noFrontWindowMessage = Strings.ResourceManager.GetString("MIMapBasicUtility_NoFrontWindow");
            string windowId = MiMapBasicUtility.GetFrontWindowId;
            if (windowId == "0")
                throw new Exception(noFrontWindowMessage);

            return MiMapBasicUtility.EvalMapBasicCommand(String.Format("MapperInfo({0},{1})", windowId, (int)MapBasicEnums.MapperInfoTypes.MISF_MAPPERINFO_PROJECTION));
        }

        /// <summary>
        /// Three paths: when rasterCoordinate is given and differs from the mapper's projection,
        /// (x, y) are converted into it; otherwise either the last click is read from CommandInfo
        /// (callCmndInfo true) or x and y are formatted with the invariant culture, e.g. x = 12.5
        /// gives "12.5". x and y are ignored on the CommandInfo path.
        /// </summary>
        public static string[] GetClickedCoordinatesForRaster(string rasterCoordinate = null, double x = 0, double y = 0, bool callCmndInfo = true)
        {
            string[] clickCoord = new string[2];
            string noFrontWindowMessage = Strings.ResourceManager.GetString("MIMapBasicUtility_NoFrontWindow");
            string windowId = MiMapBasicUtility.GetFrontWindowId;
            if (windowId == "0")
                throw new Exception(noFrontWindowMessage);

            string mapperCoordinate = MiMapBasicUtility.EvalMapBasicCommand(String.Format("MapperInfo({0},{1})", windowId, (int)MapBasicEnums.MapperInfoTypes.MISF_MAPPERINFO_PROJECTION));
            // string.Equals is an ordinal comparison, so two clauses that differ only in spacing
            // or case still take the conversion path.
            if (!string.IsNullOrEmpty(rasterCoordinate) && !mapperCoordinate.Equals(rasterCoordinate))
                clickCoord = ConvertPointToRasterCoordsys(mapperCoordinate, rasterCoordinate, x, y);
            else
            {
                if (callCmndInfo)
                {
                    string X = "FORMAT$(CommandInfo(1),\".###############\")";
                    clickCoord[0] = MiMapBasicUtility.EvalMapBasicCommand(X);
                    string Y = "FORMAT$(CommandInfo(2),\".###############\")";
                    clickCoord[1] = MiMapBasicUtility.EvalMapBasicCommand(Y);
                }
                else
                {
                    clickCoord[0] = x.ToString(CultureInfo.InvariantCulture);
                    clickCoord[1] = y.ToString(CultureInfo.InvariantCulture);
                }
            }
            return clickCoord;
        }

        public static void RegisterFileToTab(string fileName, string tabFileName)
        {
            //Second parameter is Tab File name
            MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Register Table \"{0}\" TYPE ASCII Delimiter 44 Titles Charset " +
                "\"WindowsLatin1\" Into \"{1}\" ", fileName, tabFileName));
        }

        public static string SelectProjectionInfo()
        {
            // Executes chooseprojection map basic function and shows the projection information dialog.
            // Returns the selected coordsys.
            return MiMapBasicUtility.EvalMapBasicCommand(String.Format("ChooseProjection$(\"\",0)"));
        }

        public static string SelectProjectionInfo(string coOrdinateSysString)
        {
            //This code implemented to make sure the coordinate system name is appearing in the title bar
            //Since the projection name is not listed in menu item & dialog based.
            try
            {
                // '\x22' is a double quote, so the expression reads CoordSysName$(" clause ") with
                // a space on each side inside the quotes; an empty reply or an exception falls
                // back to the clause itself.
                string projectionName = MiMapBasicUtility.EvalMapBasicCommand(String.Format("CoordSysName$({0} {1} \")", '\x22', coOrdinateSysString));
                if (string.IsNullOrEmpty(projectionName))
                    projectionName = coOrdinateSysString;

                return projectionName;
            }
            catch (Exception)
            {
                return coOrdinateSysString;
            }
        }

        #region UserControlWindow functions and methods.

        /// <summary>
        /// Looks up the add-in window registered under windowId in
        /// MiProAddInBase.AddInWindowInfoList; an unknown ID or any lookup error gives false.
        /// </summary>
        public static bool IsUserControlActive(int windowId)
        {
            try
            {
                var userControlWindow = MiProAddInBase.AddInWindowInfoList.FirstOrDefault(v => v.WindowId == windowId);
                if (userControlWindow != null)
                {
                    return userControlWindow.IsActive;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// For a registered ID, shows the window, marks its entry active and then clears IsActive
        /// on every entry with a different ID; an unknown ID does nothing.
        /// </summary>
        public static void SetUserControlActive(int windowId)
        {
            var userControlWindow = MiProAddInBase.AddInWindowInfoList.FirstOrDefault(v => v.WindowId == windowId);
            if (userControlWindow != null)
            {
                MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("set window {0} show", windowId));
                userControlWindow.IsActive = true;
                SetUserControlInActive(userControlWindow.WindowId);
            }
        }

        public static void SetUserControlInActive(int windowId)
        {
            // Entries matching windowId are left as they are, active or not.
            IMiWindow[] userControlList = MiProAddInBase.AddInWindowInfoList.Where(v => v.WindowId != windowId).ToArray();
            if (userControlList.Any())
                userControlList.ToList().ForEach(v => { v.IsActive = false; });
        }

        /// <summary>
        /// Bring task manager window to front (if not already open, it opens it - it is in front by default)
        /// </summary>
        public static void SetOperationProgressTaskBarActive()
        {
            bool taskWindowVisible = false;  // safe default
            // Opens the task manager window when no RasterTaskProgressWindow is tracked in
            // MiUtility's window list, or when its host window is not found or not visible; a
            // visible tracked window is left alone.
            bool taskWindowExists = MiUtility.Instance.WindowList.Any(x => x != null && x.WindowType == WindowType.RasterTaskProgressWindow);
            MiWindow taskWnd = MiUtility.Instance.WindowList.FirstOrDefault(x => x != null && x.WindowType == WindowType.RasterTaskProgressWindow);
            try
            {
                if (taskWnd != null)
                {
                    IWindowInfo reference = MiApplication.MiApp.Windows.FirstOrDefault(x => x.WindowId == taskWnd.WindowId);
                    if (reference != null)
                    {
                        taskWindowVisible = reference.Visible;
                    }
                }

                if (!taskWindowExists || !taskWindowVisible)
                    MiMapBasicUtility.ExecuteMapBasicCommand("Open Window TaskManager");
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region Support functions

        /// <summary>
        /// Returns the .tab path beside the raster, e.g. C:\img\a.tif gives C:\img\a.tab,
        /// registering the raster interactively into it when that file does not exist. The
        /// attribute lets the catch below also receive corrupted-state exceptions, which are
        /// rethrown as a plain Exception whose message holds the localized text, the file name and
        /// the original message.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private static string ConverttoTab(string filename)
        {
            string fileType;
            try
            {
                
                    fileType = Path.ChangeExtension(filename, ".tab");
                if (!File.Exists(fileType))
                {
                    fileType = Path.ChangeExtension(filename, ".tab");
                    ExecuteMapBasicCommand(string.Format("Register Table \"{0}\" type raster interactive into \"{1}\"", filename, fileType));
                    
                }
            }
            catch (Exception ex)
            {
                string errormsg = string.Format(Strings.ResourceManager.GetString("MIMapBasicUtility_ConvertToTabError"),filename);
                if (!string.IsNullOrEmpty(ex.Message))
                    errormsg = errormsg + ":\n" + ex.Message;
                throw new Exception(errormsg);
            }
            return fileType;
        }

      

        private static string GetTableName(string filename)
        {
            IMiTable  miTable = MiUtility.Instance.TableList.FirstOrDefault(v => v.ImageFileName.ToLower().Equals(filename, StringComparison.CurrentCultureIgnoreCase));
            if (miTable != null)
            {
                return miTable.TableAlias;
            }

            return string.Empty;

        }

        /// <summary>
        /// Returns the alias of the first table in MiUtility's table list whose TableFileName
        /// matches filename ignoring case, or an empty string when none matches; callers then keep
        /// the name they derived from the file.
        /// </summary>
        private static string GetTableNameForTabFile(string filename)
        {
            IMiTable miTable = MiUtility.Instance.TableList.FirstOrDefault(v => v.TableFileName.ToLower().Equals(filename, StringComparison.CurrentCultureIgnoreCase));

            if (miTable != null)
            {
                return miTable.TableAlias;
            }

            return string.Empty;

        }
        #endregion
    }
}
