/*
 * Queries and reshapes the current map selection by sending MapBasic expressions and commands
 * through MiMapBasicUtility. The selection is reached through the table name that SelectionInfo(2)
 * returns. The type checks read the first object's type with ObjectInfo and then close that table.
 * The coordinate readers switch the coordinate system with a Set command, read values, and put
 * back the saved setting in a finally block. CreateTempTableFromSelection runs CheckSelection and
 * then CheckPolygonSelected before committing the selection to a file.
 */
namespace TeltaTro.RasterEngine.OM
{
    using System;
    using System.IO;
    using System.Linq;
    using TeltaTro.RasterEngine.UI.Resources;

    /// <summary>
    /// Class For Selection Utility Module
    /// </summary>
    public class MiSelectionUtility
    {
        #region Zoom to Extent

        /// <summary>
        /// Method to check selection status
        /// </summary>
        /// <returns>true or false</returns>
        public bool CheckSelection()
        {
            int numberOfselectedObjects;
            // TryParse leaves the count at 0 when the evaluated result is not an integer, so an
            // unreadable reply is treated as no selection.
            int.TryParse(MiMapBasicUtility.EvalMapBasicCommand(string.Format("SelectionInfo({0})", 3)), out numberOfselectedObjects);
            // Any nonzero value gives true, a negative one included; only an exact 0 gives false.
            if (numberOfselectedObjects != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to zoom to selected raster object.
        /// </summary>
        /// <param name="filename">filename param</param>
        /// <param name="rasterCoordinate">mapper coordinate for the original mapper window which contains the raster to be exported</param>
        /// <returns>string array containing values describing Xmin,Xmax,Ymin and Ymax </returns>
        public string[] GetRasterMapExtent(string filename, string rasterCoordinate = "")
        {
            // Zeros are returned unchanged when no front window exists or when any step below
            // throws, so callers cannot tell a real zero extent from a failure.
            var resultarray = new[] { "0", "0", "0", "0" };
            var setonce = false;
            var coordSave = "";
            string rasterdatasetnotopenerror = Strings.ResourceManager.GetString("MIMapBasicUtility_RasterDataSetNotOpenError");
            try
            {
                // Get current window Id
                var windowid = MiMapBasicUtility.GetFrontWindowId;

                // The front window id comes back as a string, and "0" is taken to mean there is no
                // window to read an extent from.
                if (windowid == "0")
                {
                    // no mapper window open to zoom to

                    return resultarray;
                }

                // check if raster file is open
                var interestedMiTable = MiUtility.Instance.TableList.FirstOrDefault(v => v.ImageFileName.Equals(filename, StringComparison.OrdinalIgnoreCase));

                // The file must match an ImageFileName in MiUtility.Instance.TableList, ignoring
                // case; otherwise the resource error message is thrown, caught below, shown to the
                // user, and zeros are returned.
                if (interestedMiTable == null)
                {
                    throw new Exception(rasterdatasetnotopenerror);
                }
                else
                {
                    // The window's current projection is read before the Set command runs, so the
                    // value saved for the finally block is the setting in effect before this
                    // method changed it.
                    var coordinate = MiMapBasicUtility.EvalMapBasicCommand(string.Format("MapperInfo({0},{1})", windowid, (int)MapBasicEnums.MapperInfoTypes.MISF_MAPPERINFO_PROJECTION));
                    MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Set  {0} ", rasterCoordinate));
                    // The flag is raised only after the Set command returns, so the finally block
                    // restores the coordinate system only when this method has switched it.
                    setonce = true;
                    coordSave = coordinate;
                    // All four values are read while the raster's coordinate system is active, so
                    // they are expressed in that system rather than in the window's own one.
                    var minX = MiMapBasicUtility.EvalMapBasicCommand(string.Format("MapperInfo({0},{1})", windowid, 5));
                    var minY = MiMapBasicUtility.EvalMapBasicCommand(string.Format("MapperInfo({0},{1})", windowid, 6));
                    var maxX = MiMapBasicUtility.EvalMapBasicCommand(string.Format("MapperInfo({0},{1})", windowid, 7));
                    var maxY = MiMapBasicUtility.EvalMapBasicCommand(string.Format("MapperInfo({0},{1})", windowid, 8));

                    // Slots 0 to 3 hold the results of MapperInfo codes 5, 6, 7 and 8, in the
                    // order minX, minY, maxX, maxY.
                    resultarray[0] = minX;
                    resultarray[1] = minY;
                    resultarray[2] = maxX;
                    resultarray[3] = maxY;
                }
            }
            catch (Exception exception)
            {
                // Errors are shown to the user and not rethrown; execution then reaches the
                // finally block and returns whatever the result array holds.
                MiApplication.ExceptionUtility.DisplayMessage(exception);
            }
            finally
            {
                if (setonce)
                {
                    MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Set {0}", coordSave));
                }
            }

            return resultarray;
        }

        #endregion Zoom to Extent

        #region Client Side Overlay Logic

        /// <summary>
        /// Method to check if a polyline is selected in a mapper window
        /// </summary>
        /// <returns>true or false</returns>
        public bool CheckRectangleSelected()
        {
            // An empty name means nothing is selected, and the method returns false without
            // touching any table.
            var intermediateTableName = MiMapBasicUtility.EvalMapBasicCommand(string.Format("SelectionInfo({0})", 2));
            if (!string.IsNullOrEmpty(intermediateTableName))
            {
                int objectType;
                // The type is read before the table is closed, because ObjectInfo refers to the
                // table by name and needs it to be open.
                int.TryParse(MiMapBasicUtility.EvalMapBasicCommand(string.Format("ObjectInfo({0}.obj,{1})", intermediateTableName, 1)), out objectType);
                try
                {
                    // A failure to close is swallowed, so the type that was already read is still
                    // returned.
                    MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Close Table {0}", intermediateTableName));
                }
                catch (Exception)
                {
                }

                // Type 8 is also accepted by CheckPolygonSelected, so a selection of this type
                // passes both checks.
                const int PolylineRegion = 8;
                return objectType == PolylineRegion;
            }

            return false;
        }

        /// <summary>
        /// Method to get all selected rectangle (polyline - drawn using Add Region tool) extents.
        /// </summary>
        /// <param name="windowid">Window Id</param>
        /// <param name="rasterCoordinate">mapper coordinate for the original mapper window which contains the raster to be exported</param>
        /// <returns>array of xmin,ymin,xmax,ymax</returns>
        public string[] GetSelectedRectangleCoordinates(int windowid = 0, string rasterCoordinate = "")
        {
            // Entries stay null unless a type 8 object is found; this differs from
            // GetRasterMapExtent, which returns "0" strings.
            string[] selectedRectXy = new string[4];
            var setonce = false;
            var coordSave = "";
            var intermediateTableName = "";
            try
            {
                // When no window id is passed, the front window id is used; if it cannot be
                // parsed, windowid stays 0.
                if (windowid == 0)
                {
                    int.TryParse(MiMapBasicUtility.GetFrontWindowId, out windowid);
                }

                int numberOfResults;
                // An unparsable count counts as 0, which skips the whole read, and the empty array
                // is returned.
                int.TryParse(MiMapBasicUtility.EvalMapBasicCommand(string.Format("SelectionInfo({0})", 3)), out numberOfResults);

                if (numberOfResults > 0)
                {
                    // The table name is kept in the outer variable so that the finally block can
                    // close it even when a later step throws.
                    intermediateTableName = MiMapBasicUtility.EvalMapBasicCommand(string.Format("SelectionInfo({0})", 2));
                    if (!string.IsNullOrEmpty(intermediateTableName))
                    {
                        int column1;
                        int.TryParse(MiMapBasicUtility.EvalMapBasicCommand(string.Format("ObjectInfo({0}.obj,{1})", intermediateTableName, 1)), out column1);
                        const int PolylineRegion = 8;
                        if (column1 == PolylineRegion)
                        {
                            // The saved coordinate setting comes from MapperInfo code 22 of the
                            // chosen window, and the finally block re-applies it.
                            var coordinate = MiMapBasicUtility.EvalMapBasicCommand(string.Format("MapperInfo({0},{1})", windowid, 22));
                            MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Set {0}", rasterCoordinate));
                            setonce = true;
                            coordSave = coordinate;
                            // ObjectGeography codes 1 to 4 give the selected object's bounds in
                            // the raster coordinate system that was just set.
                            var minX = MiMapBasicUtility.EvalMapBasicCommand(string.Format("ObjectGeography({0}.obj,{1})", intermediateTableName, 1));
                            var minY = MiMapBasicUtility.EvalMapBasicCommand(string.Format("ObjectGeography({0}.obj,{1})", intermediateTableName, 2));
                            var maxX = MiMapBasicUtility.EvalMapBasicCommand(string.Format("ObjectGeography({0}.obj,{1})", intermediateTableName, 3));
                            var maxY = MiMapBasicUtility.EvalMapBasicCommand(string.Format("ObjectGeography({0}.obj,{1})", intermediateTableName, 4));

                            selectedRectXy[0] = minX;
                            selectedRectXy[1] = minY;
                            selectedRectXy[2] = maxX;
                            selectedRectXy[3] = maxY;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The coordinate system is restored first, then the selection table is closed, and
                // this close only runs when the table name is known.
                if (setonce)
                {
                    MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Set {0}", coordSave));
                }

                if (!string.IsNullOrEmpty(intermediateTableName))
                {
                    MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("close table {0}", intermediateTableName));
                }
            }

            // Every exception in the try block is swallowed, so callers only see null entries when
            // something fails.
            return selectedRectXy;
        }

        /// <summary>
        /// Method to check selection object type is polygon
        /// </summary>
        /// <returns>true or false</returns>
        public bool CheckPolygonSelected()
        {
            // The table reached through SelectionInfo(2) is closed before the type is compared, so
            // later callers must evaluate SelectionInfo(2) again to reach it.
            var intermediateTableName = MiMapBasicUtility.EvalMapBasicCommand(string.Format("SelectionInfo({0})", 2));
            if (!string.IsNullOrEmpty(intermediateTableName))
            {
                int objectType;
                int.TryParse(MiMapBasicUtility.EvalMapBasicCommand(string.Format("ObjectInfo({0}.obj,{1})", intermediateTableName, 1)), out objectType);
                try
                {
                    MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Close Table {0}", intermediateTableName));
                }
                catch (Exception)
                {
                }

                // Types 7 and 8 both count as a polygon; any other type, or an unparsable one read
                // as 0, gives false.
                const int PolygonRegion = 7;
                if (objectType == PolygonRegion)
                {
                    return true;
                }

                const int RoundedRectangleRegion = 8;
                if (objectType == RoundedRectangleRegion)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Method to check selection object type is Line
        /// </summary>
        /// <returns>true or false</returns>
        public bool CheckLineSelected()
        {
            // Same sequence as CheckPointSelected: read the type, close the table, then compare.
            var intermediateTableName = MiMapBasicUtility.EvalMapBasicCommand(string.Format("SelectionInfo({0})", 2));
            if (!string.IsNullOrEmpty(intermediateTableName))
            {
                int objectType;
                int.TryParse(MiMapBasicUtility.EvalMapBasicCommand(string.Format("ObjectInfo({0}.obj,{1})", intermediateTableName, 1)), out objectType);
                try
                {
                    MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Close Table {0}", intermediateTableName));
                }
                catch (Exception)
                {
                }

                // Only type 3 is accepted.
                const int LineRegion = 3;
                return objectType == LineRegion;
            }

            return false;
        }

        /// <summary>
        /// Method to check if a point is selected in a mapper window
        /// </summary>
        /// <returns>true or false</returns>
        public bool CheckPointSelected()
        {
            // Same sequence as CheckLineSelected: read the type, close the table, then compare.
            var intermediateTableName = MiMapBasicUtility.EvalMapBasicCommand(string.Format("SelectionInfo({0})", 2));
            if (!string.IsNullOrEmpty(intermediateTableName))
            {
                int objectType;
                int.TryParse(MiMapBasicUtility.EvalMapBasicCommand(string.Format("ObjectInfo({0}.obj,{1})", intermediateTableName, 1)), out objectType);
                try
                {
                    MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Close Table {0}", intermediateTableName));
                }
                catch (Exception)
                {
                }

                // Only type 5 is accepted.
                const int PointRegion = 5;
                return objectType == PointRegion;
            }

            return false;
        }

        /// <summary>
        /// Method to create temp table from selection
        /// </summary>
        /// <param name="filename">file name given from the user persepctive</param>
        /// <param name="windowid">window in question</param>
        ///  <param name="rowId"> rowId of the table</param>
        ///  <param name="tempPath">when temppath is specified it will create the temp table at that location</param>
        /// <returns>returns the intermediateTableName</returns>
        public string CreateTempTableFromSelection(string filename, int windowid, int rowId = -1, string tempPath = "")
        {
            // Progress bars are turned off for the commit below and turned back on just before the
            // method returns.
            MiMapBasicUtility.ExecuteMapBasicCommand("Set ProgressBars off");

            int selIndex;
            // A rowId of -1 means no row was given, so CommandInfo(2) is used instead.
            if (rowId == -1)
            {
                int.TryParse(MiMapBasicUtility.EvalMapBasicCommand(string.Format("CommandInfo({0})", 2)), out selIndex);
            }
            else
            {
                selIndex = rowId;
            }

            // The file name is appended directly, so tempPath must end with a directory separator;
            // for example, D:\out\ gives D:\out\Selection.Tab. Path.GetTempPath already ends with
            // one.
            var pathName = string.IsNullOrWhiteSpace(tempPath) ? Path.GetTempPath() : tempPath;
            var fileName = "Selection.Tab";
            var intermediateTableName = pathName + fileName;

            // An empty string is returned when there is no selection or when the selection is not
            // of polygon type 7 or 8.
            if (CheckSelection())
            {
                if (CheckPolygonSelected())
                {
                    // CheckPolygonSelected has already closed the table it looked at, so the
                    // selection table name is fetched again here before the commit.
                    var intermediateTableName1 = MiMapBasicUtility.EvalMapBasicCommand(string.Format("SelectionInfo({0})", 2));

                    if (!string.IsNullOrEmpty(intermediateTableName1))
                    {
                        // The selection is written to the target path as a table, and the
                        // intermediate table is then closed; a failed close is ignored.
                        MiMapBasicUtility.ExecuteMapBasicCommand(
                            string.Format("Commit table {0} As \"{1}\" ", intermediateTableName1, intermediateTableName));
                        try
                        {
                            MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Close Table {0}", intermediateTableName1));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    // Callers treat an empty result as meaning that no table file was written.
                    intermediateTableName = string.Empty;
                }
            }
            else
            {
                intermediateTableName = string.Empty;
            }

            // The returned path is the one built above even when the selection table name came
            // back empty and no commit ran.
            MiMapBasicUtility.ExecuteMapBasicCommand("Set ProgressBars on");
            return intermediateTableName;
        }

        /// <summary>
        /// Method to get selected point coordinates for Point selection.
        /// </summary>
        /// <param name="rasterCoordinate">mapper coordinate for the original mapper window which contains the raster to be exported</param>
        /// <returns>array of xmin,ymin</returns>
        public string[] GetSelectedPointCoordinatesXy(string rasterCoordinate = "")
        {
            // Only two entries, X then Y; both stay null when nothing is selected or a step fails.
            string[] selectedPointXy = new string[2];

            var setonce = false;
            var coordSave = "";
            var intermediateTableName = "";

            try
            {
                // Unlike the rectangle reader, this method does not check the object type, so it
                // reads the first two ObjectGeography values of any selected object.
                intermediateTableName = MiMapBasicUtility.EvalMapBasicCommand(string.Format("SelectionInfo({0})", 2));

                if (!string.IsNullOrEmpty(intermediateTableName))
                {
                    // Here the front window id is used as a string directly, with no parse and no
                    // check for "0".
                    var windowid = MiMapBasicUtility.GetFrontWindowId;

                    // The current projection is saved before the raster coordinate system is set,
                    // so that the finally block can restore it.
                    var coordinate = MiMapBasicUtility.EvalMapBasicCommand(string.Format("MapperInfo({0},{1})", windowid, (int)MapBasicEnums.MapperInfoTypes.MISF_MAPPERINFO_PROJECTION));
                    MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Set {0}", rasterCoordinate));

                    setonce = true;
                    coordSave = coordinate;
                    // ObjectGeography codes 1 and 2 are read while the raster coordinate system is
                    // active.
                    var tableObjectX = MiMapBasicUtility.EvalMapBasicCommand(string.Format("ObjectGeography({0}.obj,{1})", intermediateTableName, 1));
                    var tableObjectY = MiMapBasicUtility.EvalMapBasicCommand(string.Format("ObjectGeography({0}.obj,{1})", intermediateTableName, 2));

                    selectedPointXy[0] = tableObjectX;
                    selectedPointXy[1] = tableObjectY;
                }
            }
            catch (Exception exception)
            {
                // The error is shown to the user and not rethrown, and whatever values were filled
                // in before the failure are returned.
                MiApplication.ExceptionUtility.DisplayMessage(exception);
            }
            finally
            {
                // The coordinate system is restored before the selection table is closed.
                if (setonce)
                {
                    MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Set {0}", coordSave));
                }

                // The selection table is closed only when its name is known.
                if (!string.IsNullOrEmpty(intermediateTableName))
                {
                    MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Close Table {0}", intermediateTableName));
                }
            }

            return selectedPointXy;
        }

        /// <summary>
        /// Method to get selected object type from mapper window
        /// </summary>
        private MapBasicEnums.OBJ_INFO_TYPE GetSelectedObjectType
        {
            get
            {
                // The property opens the selection table on every read and closes it again, so
                // each access queries the application anew.
                var intermediateTableName = MiMapBasicUtility.EvalMapBasicCommand(string.Format("SelectionInfo({0})", 2));
                if (!string.IsNullOrEmpty(intermediateTableName))
                {
                    int objType;
                    // An unparsable type leaves objType at 0, and that 0 is cast to the enum as
                    // is.
                    int.TryParse(MiMapBasicUtility.EvalMapBasicCommand(string.Format("ObjectInfo({0}.obj,{1})", intermediateTableName, 1)), out objType);
                    try
                    {
                        MiMapBasicUtility.ExecuteMapBasicCommand(string.Format("Close Table {0}", intermediateTableName));
                    }
                    catch (Exception)
                    {
                    }

                    // The cast performs no range check, so any integer the application returns
                    // becomes an enum value, even one with no named member.
                    return (MapBasicEnums.OBJ_INFO_TYPE)objType;
                }

                // An empty selection table name maps to OBJ_TYPE_NULL, not to a cast of 0.
                return MapBasicEnums.OBJ_INFO_TYPE.OBJ_TYPE_NULL;
            }
        }

        #endregion Client Side Overlay Logic
    }
}
