using System;
using System.Collections.Generic;
using System.Linq;

namespace TeltaTro.RasterEngine.OM
{
    /// <summary>
    /// MapperUtility class for Map-related functions.
    /// </summary>
    public class MapperUtility
    {

        /// <summary>
        /// Add new Mapper Window
        /// </summary>
        /// <param name="item"> Window object of type IWindowInfo</param>
        public void AddMapperWindow(TeltaTro.Types.IWindowInfo item)
        {
            // Failures while wrapping or registering the window are swallowed, so a bad window is
            // simply left untracked.
            try
            {

                var currentWindow = new MiWindow(item);
                MiUtility.Instance.AddWindow(currentWindow);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Remove a Mapper Window
        /// </summary>
        /// <param name="windowId"> Window object to be removed</param>
        public void RemoveMapperWindow(int windowId)
        {
            try
            {
                MiUtility.Instance.RemoveWindow(windowId);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// To identify the already opened mapper windows and add the same to Win list.
        /// </summary>
        public void FindAlreadyOpenedWindows()
        {
            var tableUtility = new TableUtility();
            try
            {
                int frontWindowId;
                // If the front window id does not parse, frontWindowId stays 0 and no window is
                // made active in the loop below.
                int.TryParse(MiMapBasicUtility.GetFrontWindowId, out frontWindowId);
                foreach (var item in MiApplication.MiApp.Windows)
                {
                    // Only document windows of Mapper type are tracked; every other window kind is
                    // skipped.
                    if (item.IsDocumentWindow == false) continue;
                    // Check for Mapper Window
                    if (item.WindowType != TeltaTro.Types.WindowType.Mapper) continue;
                    var currentWindow = new MiWindow(item);
                    // The window's layer names are registered as tables before the window is
                    // added, so tracked windows refer to known tables.
                    tableUtility.AddNewTableList(currentWindow.AssociatedLayers.Select(v => { return v.LayerName; }));
                    MiUtility.Instance.AddWindow(currentWindow);
                    // The active window is set while scanning, because SetActiveMapperWindow only
                    // accepts windows already in the window list.
                    if (frontWindowId == item.WindowId)
                        SetActiveMapperWindow(item.WindowId);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Gets all the layers in a particular Window.
        /// </summary>
        /// <param name="windowId">Window for which Layers are being retrieved.</param>
        /// <returns>Collection of Layers.</returns>
        public IList<IMiLayer> GetAllLayersInMapperWindow(int windowId)
        {
            // Layer numbers start at 1 and run up to the layer count; a window with no layers
            // yields an empty list.
            IList<IMiLayer> layerList = new List<IMiLayer> { };
            var mapbasicUtility = new MiMapBasicUtility();
            int layerCount = mapbasicUtility.GetLayerCountByWindowId(windowId);

            for (int layerId = 1; layerId <= layerCount; layerId++)
            {
                string tableAlias = mapbasicUtility.GetTableAliasByLayerId(windowId, layerId);
                // A layer whose table alias is not in the tracked table list keeps its position
                // but gets an empty name. For example, with three layers where the second table is
                // untracked, the names are alias1, "", alias3.
                var tableFound = MiUtility.Instance.TableList.Any(v => v.TableAlias == tableAlias);
                if (!tableFound)
                    tableAlias = string.Empty;
                var miLayer = new MiLayer(layerId, tableAlias);
                layerList.Add(miLayer);
            }

            return layerList;
        }

        /// <summary>
        /// Update properties of Window for which Layer Add call has come.
        /// </summary>
        /// <param name="windowId">Window whose properties have to be updated.</param>
        public void UpdateMapperWindowForLayerAdd(int windowId)
        {
            try
            {
                IList<IMiLayer> layerList = GetAllLayersInMapperWindow(windowId);
                var miWindow = MiUtility.Instance.WindowList.FirstOrDefault(v => v.WindowId == windowId);

                if (miWindow != null)
                {
                    // The whole layer list is rebuilt from the application rather than patched, so
                    // layer numbers follow the current order.
                    miWindow.AssociatedLayers = layerList;
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Update properties of Window for which Layer Delete call has come.
        /// </summary>
        /// <param name="windowId">Window whose properties have to be updated.</param>
        /// <param name="layerId">LayerId which has been deleted.</param>
        public void UpdateMapperWindowForLayerRemove(int windowId, int layerId)
        {
            try
            {
                var miWindow = MiUtility.Instance.WindowList.FirstOrDefault(v => v.WindowId == windowId);

                if (miWindow != null)
                {
                    var miLayer = miWindow.AssociatedLayers.FirstOrDefault(v => v.LayerNumber == layerId);

                    if (miLayer != null)
                    {
                        // The layer entry is removed; the list is then rebuilt from the application
                        // so the remaining entries follow the current layer numbers.
                        miWindow.AssociatedLayers.Remove(miLayer);
                    }
                    miWindow.AssociatedLayers = GetAllLayersInMapperWindow(windowId);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every tracked window is rebuilt, whatever alias is passed, so layers of the closed table
        /// lose their names on the next rebuild.
        /// </summary>
        public void RemoveAllLayersForClosedTable(string tablealias)
        {
            foreach(var window in MiUtility.Instance.WindowList)
            {
                var layerList = GetAllLayersInMapperWindow(window.WindowId);
                window.AssociatedLayers = layerList;
            }
        }

        /// <summary>
        /// Check if a MiWindow belongs to MiUtility or not .
        /// </summary>
        /// <param name="windowId"></param>
        /// <returns></returns>
        public bool IsMiWindowExist(int windowId)
        {
            return MiUtility.Instance.WindowList.Any(w => w.WindowId == windowId);
        }

        /// <summary>
        /// Update current window in Mi-Utility.
        /// </summary>
        /// <param name="windowId">Window whose properties have to be updated.</param>
        public void SetActiveMapperWindow(int windowId)
        {

            // Windows not yet tracked are ignored, so a window must be added before it can become
            // active.
            var currentWindow = MiUtility.Instance.WindowList.FirstOrDefault(w => w.WindowId == windowId);
            if (currentWindow == null)
            {
                return;
            }
            // Re-activating the current window returns early, so the change event is not raised
            // twice for the same window.
            if (MiUtility.Instance.CurrentActiveWindow != null && MiUtility.Instance.CurrentActiveWindow.WindowId == currentWindow.WindowId)
            {
                return;
            }

            MiUtility.Instance.CurrentActiveWindow = currentWindow;
            // Listeners are notified after CurrentActiveWindow is set, so handlers that read it
            // see the new window.
            MiUtility.Instance.OnFrontWindowChanged(MiUtility.Instance.CurrentActiveWindow);
            MiMapBasicUtility.SetUserControlInActive(windowId);

        }

        /// <summary>
        /// Debug method for debugging the present state of MapUtility.
        /// </summary>
        public void PrintWindowsAndLayers()
        {
            try
            {

                foreach (var window in MiUtility.Instance.WindowList)
                {
                    foreach (var layer in window.AssociatedLayers)
                    {
                    }
                }

                var currentWindow = MiUtility.Instance.CurrentActiveWindow;

            }
            catch (Exception)
            {
            }
        }

        public void PrintOpenedTables()
        {
            try
            {
                foreach (var table in MiUtility.Instance.TableList)
                {
                }
            }
            catch (Exception)
            {
            }
        }


    }
}
