namespace TeltaTro.MelsaNex.Controllers
{
    public partial class ThematicController : TeltaTroPro.IThematicController
    {
        private bool _isUpdating;
        /// <summary>
        /// Finds the layer definition for a MapBasic window id and layer id. Returns null when
        /// there is no layer-control controller, no map definition for the window or no layer that
        /// matches. The loop stops at the first layer whose Id equals layerId, is not a CMS layer
        /// and has a ThemeDefinition.
        /// </summary>
        private TeltaTro.MelsaNex.Dialogs.LayerDefinition GetLayerDefinition(int mapWindowId, int layerId) {
            var controller = DialogControllers.LcController;
            TeltaTro.MelsaNex.Dialogs.LayerDefinition layerDefinition = null;
            if (controller != null) {
                // mapWindowId is a MapBasic window id, so it is converted to the internal window
                // id before the map definition lookup.
                var mapDefinition = controller.MapDefFromMapId(TeltaTro.MelsaNex.MapWindowManager.WindowIDFromMapBasicWindowID(mapWindowId));
                if (mapDefinition != null) {
                    for (int i = 0; i < mapDefinition.Layers.Count; i++) {
                        layerDefinition = mapDefinition.Layers[i];
                        if (layerDefinition != null) {
                            // A layer with the right Id but of CMS type, or with no theme
                            // definition, does not stop the loop, so scanning goes on past it.
                            if ((layerId == layerDefinition.Id) && (layerDefinition.Type != TeltaTro.MelsaNex.Dialogs.LayerType.CmsLayer) && layerDefinition.ThemeDefinition != null) {
                                break;
                            }
                        }
                        // Not the layer asked for: a scan that ends without a match returns null.
                        layerDefinition = null;
                    }
                }
            }
        
            return layerDefinition;
        }
        
        /// <summary>
        /// Sets or Gets a thematic controller Updating state.
        /// </summary>
        public virtual bool IsUpdating {
            get { return _isUpdating; }
            set { _isUpdating = value; }
        }
        
        /// <summary>
        /// Gets the model for the provided mapId and layerId. 
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <returns>
        /// Returns thematic model for the provided <see cref="mapWindowId"/> and <see cref="layerId"/>.
        /// If it exists, otherwise returns null.
        /// </returns>
        public virtual unsafe TeltaTro.MelsaNex.Models.ThemeModelBase GetThemeModel(int mapWindowId, int layerId, bool isRefetch) {
            // With isRefetch the cached model on the layer definition is bypassed, and a new model
            // is built from the native view layer. The result is null when no view layer handle is
            // found.
            if (isRefetch) {
                TeltaTro.MelsaNex.Models.ThemeModelBase refetchModel = null;
                // This lookup takes the converted window id. GetThematicHandle elsewhere in this
                // class is given the MapBasic id unchanged.
                nuint handle = TeltaTro.MelsaNex.Interop.InteropUtility.GetViewLayerHandle(TeltaTro.MelsaNex.MapWindowManager.WindowIDFromMapBasicWindowID(mapWindowId), layerId);
                if (handle != 0) {
                     refetchModel = TeltaTro.MelsaNex.Interop.ThemeInteropUtility.CreateThematicModel(handle);
                }
                return refetchModel;
            }
            // Without isRefetch, the model already attached to the layer definition is returned as
            // is. Nothing native is read.
            var definition = GetLayerDefinition(mapWindowId, layerId);
            if (definition != null) {
                var threDef = definition.ThemeDefinition;
                if (threDef != null && threDef.ThemeModel != null) {
                    return threDef.ThemeModel;
                }
            }
        
            return null;
        }
        
        /// <summary>
        /// Gets the thematic layer type. 
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <returns>
        /// Returns thematic type of the thematic model for the provided <see cref="mapWindowId"/> and <see cref="layerId"/>.
        /// </returns>
        public virtual TeltaTro.MelsaNex.Dialogs.ThemeType? GetThemeType(int mapWindowId, int layerId) {
            // Stays null when the layer has no thematic handle, so callers can tell "no theme"
            // apart from any theme type.
            TeltaTro.MelsaNex.Dialogs.ThemeType? themeType = null;
        
            // The MapBasic window id goes straight to GetThematicHandle here, with no conversion.
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer != 0) {
                // The native type code is cast directly to Dialogs.ThemeType. The enum values must
                // therefore match the codes returned by ThmGetType.
                themeType = (TeltaTro.MelsaNex.Dialogs.ThemeType)TeltaTro.MelsaNex.Interop.InteropUtility.ThmGetType(hThmLayer);
            }
        
            return themeType;
        }
        
        /// <summary>
        /// Checks if the provided mapId and layerId satisfy all the conditions to 
        /// qualify as a valid thematic layer. 
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="hasValidThemeModel">
        /// [Out] <see cref="Boolean"/> True if a theme model is present, else false
        /// </param>
        /// <returns>
        /// Return true if a valid ThematicModel is found else false.
        /// If found, <see cref="layerType"/>, <see cref="themeType"/> and <see cref="hViewLayer"/> will be provided as out parameters                
        /// </returns>
        public virtual unsafe bool IsValidThematicLayer(int mapWindowId, int layerId, out TeltaTro.MelsaNex.Dialogs.LayerType layerType, out TeltaTro.MelsaNex.Dialogs.ThemeType themeType, out bool hasValidThemeModel, out nuint hViewLayer) {
            // Every out parameter gets a default first, because some paths return before assigning
            // them.
            layerType = default(TeltaTro.MelsaNex.Dialogs.LayerType);
            themeType = default(TeltaTro.MelsaNex.Dialogs.ThemeType);
            hasValidThemeModel = false;
            hViewLayer = 0;
            // A false return hides the thematic menu. True requires a matching layer definition
            // that also carries a theme model.
            var layerDefinition = GetLayerDefinition(mapWindowId, layerId);
            if (layerDefinition == null) {
                return false; // Hide thematic menu if no valid layer is found.
            }
        
            // layerType is filled in whenever a layer definition is found, even when the method
            // then returns false.
            layerType = layerDefinition.Type;
        
            if (layerDefinition.ThemeDefinition != null) {
                // hViewLayer is set as soon as a theme definition exists, even when there is no
                // model and the method returns false. MapId is cast to nuint for the native call.
                hViewLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetViewLayerHandle((nuint)layerDefinition.MapId, layerDefinition.Id);
                if (layerDefinition.ThemeDefinition.ThemeModel != null) {
                    hasValidThemeModel = true;
                    themeType = layerDefinition.ThemeDefinition.ThemeModel.ThematicType;
                    return true; // Valid thematic layer is found.
                }
            }
        
            hasValidThemeModel = false;
            return false; // Hide thematic menu if no valid layer is found.
        }
        
        /// <summary>
        /// Shows the expression dialog for the provided mapId and layerId. 
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="expName">
        /// [In][Out] <see cref="String"/> The expression string to be displayed in the dialog.
        /// On OK, return the updated value.
        /// </param>
        /// <returns>
        /// Returns true if user has selected OK, else false.
        /// </returns>
        public virtual bool ThemeShowExpressionDialog(int mapWindowId, int layerId, ref string expName) {
            bool validExpression=false;
        
            // Returns false without showing any dialog when the layer has no thematic handle.
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer != 0) {
                uint FTypes;
                nuint hRefTbl;
                // FTypes and the reference table are read once and reused for every round of the
                // dialog loop.
                FTypes = TeltaTro.MelsaNex.Interop.InteropUtility.GetFTypesRequired(hThmLayer);
                hRefTbl = TeltaTro.MelsaNex.Interop.InteropUtility.ThmGetRefTable(hThmLayer);
                
                // The dialog is shown again each time the entered expression fails validation. The
                // loop ends on a valid expression or when the dialog returns false, which gives
                // false. The flag passed depends only on whether FTypes equals 1.
                while (!validExpression && TeltaTro.MelsaNex.Interop.InteropUtility.ShowExpressionDialog(ref expName, hRefTbl, (uint)((FTypes == 1u) ? 8 : 0))) {
                    validExpression = ThemeIsExpressionValid(FTypes, hRefTbl, ref expName);
                }
            }
        
            return validExpression;
        }
        
        /// <summary>
        /// Shows the join dialog for the provided mapId and layerId. 
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="expName">
        /// [In][Out] <see cref="String"/> The expression string to be displayed in the dialog.
        /// On OK, return the updated value.
        /// </param>
        /// <returns>
        /// Returns true if user has selected OK, else false.
        /// </returns>
        public virtual bool ThemeShowJoinDialog(int mapWindowId, int layerId, ref string expName) {
            bool validExpression = false;
        
            // Same loop as ThemeShowExpressionDialog. Here no dialog is shown when either the
            // thematic handle or the reference table handle is zero.
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer != 0) {
                uint FTypes;
                nuint hRefTbl;
                FTypes = TeltaTro.MelsaNex.Interop.InteropUtility.GetFTypesRequired(hThmLayer);
                hRefTbl = TeltaTro.MelsaNex.Interop.InteropUtility.ThmGetRefTable(hThmLayer);
                if (hRefTbl != 0) {
                    // FTypes is passed through unchanged here, unlike the expression dialog, which
                    // maps it to a flag.
                    while (!validExpression && TeltaTro.MelsaNex.Interop.InteropUtility.ShowJoinDialog(ref expName, hRefTbl, FTypes)) {
                        validExpression = ThemeIsExpressionValid(FTypes, hRefTbl, ref expName);
                    }
                    return validExpression;
                }
            }
        
            return false;
        }
        
        /// <summary>
        /// Rescans the  provided mapId and layerId to refresh the Theme Values 
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <returns>
        /// Returns true if rescan succeeded, else false.
        /// </returns>
        public virtual unsafe bool ThemeRescanData(int mapWindowId, int layerId) {
            // True means only that a thematic handle was found. The outcome of ThmRecalc is not
            // inspected.
            bool result = false;
        
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer != 0) {
                // The second argument is false on this path.
                TeltaTro.MelsaNex.Interop.InteropUtility.ThmRecalc(hThmLayer, false);
                result = true;
            }
        
            return result;
        }
        
        /// <summary>
        /// Checks if the provided mapid and layer satisfy all the conditions to store theme as default theme.
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <returns>Returns true if default theme can be stored, else false.
        /// </returns>
        public virtual unsafe bool ThemeCanStoreDefaultTheme(int mapWindowId, int layerId) {
            // True only when a thematic handle exists and CanHaveThemeMetadata returns nonzero.
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer != 0) {
                if (TeltaTro.MelsaNex.Interop.InteropUtility.CanHaveThemeMetadata(hThmLayer) != 0) {
                    return true; 
                }
            }
        
            return false;
        }
        
        /// <summary>
        /// Shows the save as template dialog for the provided mapId and layerId.
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        public virtual void ThemeShowSaveAsTemplateDialog(int mapWindowId, int layerId) {
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer != 0) {
                TeltaTro.MelsaNex.Interop.ThemeInteropUtility.ShowThemeSaveAsTemplateDialog(hThmLayer);
            }
        }
        
        /// <summary>
        /// Saves theme as default if <see cref="saveDefaultTheme"/> is true
        /// else replaces default theme.
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="saveDefaultTheme">
        /// <see cref="Boolean"/> - Store the theme as default if true, else replace the default theme if exists
        /// </param>
        /// <returns>
        /// Returns true if SetThmMetadata succeeded, otherwise false.
        /// </returns>
        public virtual unsafe bool ThemeSaveDefaultTheme(int mapWindowId, int layerId, bool saveDefaultTheme) {
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer != 0) {
                
                // Despite the name, a nonzero value from the write or remove call is treated as
                // success and makes the method return true. Zero, or no handle, gives false.
                short saveFailed = 0;
                
                // The two branches pass mirrored flag pairs to SetThmMetadata, (1, 0) and (0, 1),
                // before their write or remove call.
                if (saveDefaultTheme) {
                    // Save layer as default theme
                    TeltaTro.MelsaNex.Interop.InteropUtility.SetThmMetadata(hThmLayer, 1, 0); // Store Default Theme
                    saveFailed = TeltaTro.MelsaNex.Interop.InteropUtility.WriteDefaultThemeMetaData(hThmLayer);
                }
                else {
                    // Replace default theme with built-in theme.
                    TeltaTro.MelsaNex.Interop.InteropUtility.SetThmMetadata(hThmLayer, 0, 1); // Replacing Default Theme
                    saveFailed = TeltaTro.MelsaNex.Interop.InteropUtility.RemoveDefaultThemeMetadata(hThmLayer, 0);
                } 
                if (saveFailed != 0) {
                    return true;
                }
            }
        
            return false;
        }
        
        /// <summary>
        /// Set number of ranges for a Range Theme.
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="ranges">
        /// [Input] <see cref="int"/> - Range count to be set
        /// </param>
        /// <returns>
        /// Returns true if the ranges count updated succefully. Otherwise false.
        /// </returns>
        public virtual unsafe bool ThemeRangeSetNumberofRanges(int mapWindowId, int layerId, int ranges) {
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer != 0) {
                // A zero pointer is passed for the range values, so only the range count is
                // supplied to the recalculation.
                System.IntPtr useRangeValues = System.IntPtr.Zero;
                // The nonzero result of ThmRecalcRangeSettings is the success signal. The 0
                // argument is fixed on this path.
                if (TeltaTro.MelsaNex.Interop.InteropUtility.ThmRecalcRangeSettings(hThmLayer, ranges, 0, (nuint)(nint)useRangeValues) != 0) {
                    return true; 
                }
            }
        
            return false;
        }
        
        /// <summary>
        /// Return Symbol size list for Graduated Symbol theme, that is used in the dialog to check allowable sizes.
        /// </summary>
        /// <returns>
        /// Symbol Size <see cref="List<ushort>"/> for Graduated Symbol Situated based on map window type.
        /// </returns>
        public virtual unsafe System.Collections.Generic.List<ushort> ThemeGraduatedSymbolGetSymbolSizeList() {
            // Takes no window or layer, so the list is the same for every map.
            var symbolSizeList = new System.Collections.Generic.List<ushort>();
            // The list comes from a MapBasic string resource of semicolon-separated numbers. For
            // example, "8;12;18" gives [8, 12, 18]. An empty or non-numeric entry, such as one
            // left by a trailing semicolon, makes UInt16.Parse throw FormatException. A value
            // above 65535 makes it throw OverflowException.
            var splitText = new System.Collections.Generic.List<string>(new string(TeltaTro.MelsaNex.Interop.InteropUtility.GetMapBasicString(6370)).Split(";".ToCharArray()));
            foreach (string sizeText in splitText) {
                symbolSizeList.Add(System.UInt16.Parse(sizeText));
            }
            return symbolSizeList;
        }
        
        /// <summary>
        /// Sets HalfPie value for a Pie Theme.
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="isHalfPie">
        /// [Input] <see cref="int"/> - halfPie value to be set into theme model.
        /// </param>
        /// <returns>
        /// Returns true if value for Halpie Theme set succefully. Otherwise false.
        /// </returns>
        public virtual unsafe bool ThemePieSetHalfPie(int mapWindowId, int layerId, short isHalfPie) {
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            // This and the other setters below write only when the new value differs from the
            // current one. True means the theme was changed. False means there was no handle or
            // the value was already set.
            if (hThmLayer!= 0 && (TeltaTro.MelsaNex.Interop.InteropUtility.ThmPieGetHalfPie(hThmLayer) != isHalfPie))
            {
                TeltaTro.MelsaNex.Interop.InteropUtility.ThmPieSetHalfPie(hThmLayer,isHalfPie);
                return true;
            }
            return false ;
        }

        /// <summary>
        /// Sets StartAngle value for a Pie Theme.
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="startAngle">
        /// [Input] <see cref="int"/> - StartAngle value to be set into theme model.
        /// </param>
        /// <returns>
        /// Returns true if value for StartAngle set succefully. Otherwise false.
        /// </returns>
        public virtual unsafe bool ThemePieSetStartAngle(int mapWindowId, int layerId, short startAngle) { 
            // Same write-only-on-change rule as ThemePieSetHalfPie. The angle is passed to native
            // code unchecked.
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer != 0 && (TeltaTro.MelsaNex.Interop.InteropUtility.ThmPieGetStartAngle(hThmLayer) != startAngle))
            {
                TeltaTro.MelsaNex.Interop.InteropUtility.ThmPieSetStartAngle(hThmLayer,startAngle);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Gets Clockwise value for a Pie Theme.
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="clockWise">
        /// [Out] <see cref="Boolean"/> - Clockwise value read from theme model.
        /// </param>
        public virtual unsafe void ThemePieGetClockwise(int mapWindowId, int layerId, out bool clockWise) {
            // Stays false when the layer has no thematic handle, so "no theme" reads as
            // counter-clockwise.
            clockWise = false;
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer != 0) {
                // Any nonzero native value counts as clockwise.
                clockWise = TeltaTro.MelsaNex.Interop.InteropUtility.ThmPieGetClockwise(hThmLayer) != 0;
            }
        }
        
        /// <summary>
        /// Sets Clockwise value for a Pie Theme.
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="clockWise">
        /// [Input] <see cref="Boolean"/> - Clockwise value to be Set into theme model.
        /// </param>
        /// <returns>
        /// Returns true if value for Clockwise set succefully. Otherwise false.
        /// </returns>
        public virtual unsafe bool ThemePieSetClockwise(int mapWindowId, int layerId, bool clockWise) {
            bool dataConditionModified = false;

            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer != 0) {
                // The native value is reduced to true or false before comparing, so a native value
                // of, say, 2 still matches clockWise == true, and nothing is written.
                if ((TeltaTro.MelsaNex.Interop.InteropUtility.ThmPieGetClockwise(hThmLayer) != 0) != clockWise) {
                    var newClkWiseValue = ((clockWise) ? 1 : 0);
                    // Always written as 1 or 0, whatever nonzero value was stored before.
                    TeltaTro.MelsaNex.Interop.InteropUtility.ThmPieSetClockwise(hThmLayer, (short)newClkWiseValue);
                    dataConditionModified = true;
                }
            }
            return dataConditionModified;
        }
        
        /// <summary>
        /// Gets the default minimum and maximum length for bars
        /// </summary>
        /// <param name="minHeight">
        /// [Out] <see cref="Double"/> - Gets the default minmum height value in Inches
        /// </param>
        /// <param name="maxHeight">
        /// [Out] <see cref="Double"/> - Gets the default maximum height value in Inches
        /// </param>
        public virtual void ThemeBarGetDefaultHeightRange(out double minHeight, out double maxHeight) {
            // Fixed defaults in inches, not read from any theme. Bars range from 0.1 to 10 inches
            // high.
            minHeight = 0.1;
            maxHeight = 10;
        }
        
        /// <summary>
        /// Gets the default minimum and maximum widths for bars
        /// </summary>
        /// <param name="minWidth">
        /// [Out] <see cref="Double"/> - Gets the default minmum width value in Inches
        /// </param>
        /// <param name="maxWidth">
        /// [Out] <see cref="Double"/> - Gets the default maximum width value in Inches
        /// </param>
        public virtual void ThemeBarGetDefaultWidthRange(out double minWidth, out double maxWidth) {
            // Widths have a lower upper bound than heights: 0.1 to 4 inches.
            minWidth = 0.1;
            maxWidth = 4;
        }
        
        /// <summary>
        /// Sets the Dot color in Dot Density Theme.
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="color">
        /// <see cref="System.Windows.Media.Color"/> - Dot color to be set
        /// </param>
        /// <returns>
        /// Returns true if handle is valid and color is set successfully, else false.
        /// </returns>
        public virtual unsafe bool ThemeDotdensitySetColor(int mapWindowId, int layerId, System.Windows.Media.Color color) {
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer!= 0)
            {
                // Packs the color as 0x00RRGGBB and drops alpha. For example, R=0x12, G=0x34,
                // B=0x56 gives 0x123456. Unlike the other setters, it writes and returns true even
                // when the color is unchanged.
                TeltaTro.MelsaNex.Interop.InteropUtility.ThmDotDensitySetColor(hThmLayer,(uint)color.B | ((uint)color.R<<16 | ((uint)color.G<<8)));
                return true;
            }
            return false ;
        }
        
        /// <summary>
        /// Sets dot size and the number of values per dot in a dot density theme.
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="size">
        /// <see cref="int"/> - Dot size to be set
        /// </param>
        /// <param name="unitsPerDot">
        /// <see cref="double"/> - Value per dot to be set
        /// </param>
        /// <returns>
        /// Returns true if handle is valid and dot size and value per dot are set successfully, else false.
        /// </returns>
        public virtual unsafe bool ThemeDotDensitySetSizeAndValueAtMaxSize(int mapWindowId, int layerId, int size, double unitsPerDot) {
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            if (hThmLayer != 0) {
                // If either value differs, both are written. unitsPerDot is compared with exact
                // double equality, so any tiny difference counts as a change.
                if (TeltaTro.MelsaNex.Interop.InteropUtility.ThmDotDensityGetDotSize(hThmLayer) != size || TeltaTro.MelsaNex.Interop.InteropUtility.ThmDotDensityGetValuePerDot(hThmLayer) != unitsPerDot)
                {
                    // Size is written before value per dot, and neither is range-checked here.
                    TeltaTro.MelsaNex.Interop.InteropUtility.ThmDotDensitySetDotSize(hThmLayer,size);
                    TeltaTro.MelsaNex.Interop.InteropUtility.ThmDotDensitySetValuePerDot(hThmLayer,unitsPerDot);
                    return true;
                }
            }
            return false ;
        }
        
        /// <summary>
        /// Sets dot style to be sqaure or dot in a dot density theme.
        /// </summary>
        /// <param name="mapWindowId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="isSquare">
        ///  <see cref="boolean"/> - set to square if isSquare is true else set to round.
        /// </param>
        /// <returns>
        /// Returns true if handle is valid and dot style is set successfully, else false.
        /// </returns>
        public virtual unsafe bool ThemeDotDensitySetChartTypeMethod(int mapWindowId, int layerId, bool isSquare) {
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapWindowId, layerId);
            // The native short is compared against 1 or 0 derived from isSquare. A stored value
            // other than 0 or 1 therefore always counts as a change.
            if (hThmLayer != 0 && (TeltaTro.MelsaNex.Interop.InteropUtility.ThmDotDensityGetDotSquare(hThmLayer) != ((isSquare)?  1 : 0))) 
            {
                TeltaTro.MelsaNex.Interop.InteropUtility.ThmDotDensitySetDotSquare(hThmLayer,(short)((isSquare) ? 1 : 0));
                // Round dots are kept at least 2 in size, while square dots may be smaller. For
                // example, switching to round with size 1 raises it to 2. This happens only when
                // the style actually changes to round.
                if( !isSquare && TeltaTro.MelsaNex.Interop.InteropUtility.ThmDotDensityGetDotSize( hThmLayer ) < 2 )
                {
                    TeltaTro.MelsaNex.Interop.InteropUtility.ThmDotDensitySetDotSize( hThmLayer, 2 );
                }
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Sets apply attribute illustrated by an enum value 
        /// 1 for Background, 2 for Text and 3 for Both.
        /// </summary>
        /// <param name="mapId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="applyAttr">
        ///  [in] - <see cref="int"/> to be set before closing dialog.
        /// </param>
        public virtual unsafe bool ThemeValueSetApplyAttribute(int mapId, int layerId, int applyAttr) { 
            // Only range and individual-value themes have an apply attribute. Any other type
            // returns false and writes nothing.
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapId, layerId);
        
            if (hThmLayer != 0) 
            { 
                var themeType = TeltaTro.MelsaNex.Interop.InteropUtility.ThmGetType(hThmLayer);
                byte value;
                switch (themeType)
                {
                    case (int) TeltaTro.MelsaNex.Interop.ThemeType.THM_RANGE:
                        value = TeltaTro.MelsaNex.Interop.InteropUtility.ThmRangeGetApplyAttribute(hThmLayer);
                        break;
                    case (int) TeltaTro.MelsaNex.Interop.ThemeType.THM_INDIVIDUALVALUE:
                        value = TeltaTro.MelsaNex.Interop.InteropUtility.ThmIndValueGetApplyAttribute(hThmLayer);
                        break;
                    default:
                        return false;
                }
                // The comparison is done as an int, then the value is cast to byte for the write.
                // An input of 257 therefore never matches the stored value and is written as 1.
                if( value != applyAttr)
                {
                    // The default case has already returned, so the else branch always means a
                    // range theme.
                    if( themeType == (int) TeltaTro.MelsaNex.Interop.ThemeType.THM_INDIVIDUALVALUE)
                    {
                        TeltaTro.MelsaNex.Interop.InteropUtility.ThmIndValueSetApplyAttribute(hThmLayer,(byte)applyAttr);
                    }
                    else
                    {
                        TeltaTro.MelsaNex.Interop.InteropUtility.ThmRangeSetApplyAttribute(hThmLayer,(byte)applyAttr);
                    }
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Gets apply attribute illustrated by an enum value 
        /// 1 for Background, 2 for Text and 3 for Both.
        /// </summary>
        /// <param name="mapId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="applyAttr">
        ///  [out] - <see cref="int"/> to get apply attribute.
        /// </param>
        public virtual unsafe void ThemeValueGetApplyAttribute(int mapId, int layerId, out int applyAttr) {
            // 0 is returned when there is no handle or the theme type has no apply attribute. 0
            // lies outside the 1 to 3 values described above.
            applyAttr = 0;
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapId, layerId);
        
            if (hThmLayer != 0) 
            { 
                var themeType = TeltaTro.MelsaNex.Interop.InteropUtility.ThmGetType(hThmLayer);
                byte value;
                switch (themeType)
                {
                    case (int) TeltaTro.MelsaNex.Interop.ThemeType.THM_RANGE:
                        value = TeltaTro.MelsaNex.Interop.InteropUtility.ThmRangeGetApplyAttribute(hThmLayer);
                        break;
                    case (int) TeltaTro.MelsaNex.Interop.ThemeType.THM_INDIVIDUALVALUE:
                        value = TeltaTro.MelsaNex.Interop.InteropUtility.ThmIndValueGetApplyAttribute(hThmLayer);
                        break;
                    default:
                        applyAttr = 0;
                        return;
                }
                // The native byte widens to int unchanged.
                applyAttr = value;
            }
        }
        
        /// <summary>
        /// Sets Style Replace value as true if theme layer needs to replace layer style 
        /// otherwise sets it to false.
        /// </summary>
        /// <param name="mapId">
        /// <see cref="int"/> - The id of the map window to search in
        /// </param>
        /// <param name="layerId">
        /// <see cref="int"/> - The id of the layer to search for
        /// </param>
        /// <param name="replaceStyle">
        ///  [in] - <see cref="boolean"/> to be set before closing dialog.
        /// </param>
        /// <returns>
        /// Returns true if theme is applied successfully.
        /// </returns>
        public virtual unsafe bool ThemeValueSetReplaceLayerStyle(int mapId, int layerId, bool replaceStyle) { 
            nuint hThmLayer = TeltaTro.MelsaNex.Interop.InteropUtility.GetThematicHandle(mapId, layerId);
        
            if (hThmLayer != 0)
            {
                // Any nonzero native value counts as replacing the layer style.
                bool styleReplace = (TeltaTro.MelsaNex.Interop.InteropUtility.ThmGetStyleReplace(hThmLayer) != 0)? true : false;
                if (styleReplace != replaceStyle)
                {
                    var newStyleReplace = (replaceStyle) ? 1 : 0;
                    // Always written as 1 or 0.
                    TeltaTro.MelsaNex.Interop.InteropUtility.ThmSetStyleReplace(hThmLayer,(short)newStyleReplace);
                    return true;
                }
            }
            return false;
        }
    }
}
