/*
 * Base class for the raster add-in's entry point: Initialize wires the host application into
 * MiApplication, hooks a message box for unhandled exceptions, scans existing tables and map
 * windows, subscribes to host events and then calls the overridable AddIn_StartUp. Two static
 * collections, the window list and the user-control map, are shared with MiMapBasicUtility and
 * kept in step by the add and remove methods. MapBasic selection changes arrive through
 * OnObjSelChange and are re-raised as MiObjSelChange, while the MapBasic-side handler is switched
 * through a reference count.
 */
namespace TeltaTro.RasterEngine.OM
{
    using TeltaTro.Events;
    using TeltaTro.RasterEngine.UI.Preferences;
    using TeltaTro.RasterEngine.UI.Resources;
    using TeltaTro.Types;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public class MiProAddInBase : IMiProfessionalAddIn
    {
        public static IDictionary<RasterAddInWindowType, UserControl> RasterUserControlList = new Dictionary<RasterAddInWindowType, UserControl>();
        public static IList<IMiWindow> AddInWindowInfoList = new List<IMiWindow>();

        private static int _selChangeHandlerCounter = 0;
        private const string CurrentUserRegistryPath = @"Software\TeltaTro\TeltaTro\Professional\1520\Tools64\40000"; // internal only
        private const string PassiveSelectionEventHandlingRegistryKey = "EnablePassiveSelectionEventHandling";  // internal only
        private MiProEventsSubscriber _miProEventsSubscriber;

        public event EventHandler<MiObjSelChangeEventArgs> MiObjSelChange;

        public virtual void AddIn_StartUp()
        {
        }

        public virtual void Initialize(ITeltaTroPro teltaTroApplication, string mbxname)
        {
            AppDomain.CurrentDomain.UnhandledException += AppDomainExceptionHandler;

            // Register pack URI scheme - this is done to get logos from PACK resources
            System.UriParser.Register(new System.GenericUriParser(System.GenericUriParserOptions.GenericAuthority), "pack", -1);

            // MiApp is set first because MiMapBasicUtility's commands depend on it.
            MiApplication.MiApp = teltaTroApplication;
            MiApplication.MiAppEvents = TeltaTroEvents.InitializeEvents(teltaTroApplication, null);

            // ThisApplication must be set before the selection-handler and marker methods are
            // used, since they call MapBasic subroutines through it.
            ThisApplication = teltaTroApplication.GetMapBasicApplication(mbxname);
            var tableUtility = new TableUtility();
            tableUtility.FindAndAddAllTables();
            // Populate the existing map windows.
            var mapperUtility = new MapperUtility();
            mapperUtility.FindAlreadyOpenedWindows();
            _miProEventsSubscriber = new MiProEventsSubscriber();
            _miProEventsSubscriber.Subscribe();
            AddIn_StartUp();
        }

        public virtual void AddIn_ShutDown()
        {
            try
            {
                // Tracked windows are closed through the host before the window list is cleaned
                // and the handler forced off; any exception ends shutdown at that point without a
                // message.
                _miProEventsSubscriber.UnSubscribe();
                foreach (IWindowInfo v in AddInWindowInfoList)
                {
                    if (v != null)
                    {
                        IWindowInfo targetWindow = MiApplication.MiApp.Windows.FromId(v.WindowId);
                        if (targetWindow != null)
                        {
                            targetWindow.Close(false);
                        }
                    }
                }

                MiUtility.Instance.CleanUpWindowList();
                ForceObjSelChangeHandlerOff();
            }
            catch (Exception)
            {
            }
        }

       

        public virtual void RasterAddIn_About()
        {
        }

        public virtual void RasterAddIn_Help()
        {
        }

        public IMapBasicApplication ThisApplication { get; set; }

        public void AddToAddinWindowList(IMiWindow miWindow)
        {
            AddInWindowInfoList.Add(miWindow);
        }

        public void ClearAddInWindowsList()
        {
            AddInWindowInfoList.Clear();
        }

        public void RemoveFromAddinWindowList(int windowId)
        {
            var win = AddInWindowInfoList.FirstOrDefault(w => w.WindowId == windowId);
            if (win != null)
            {
                // Also drops the user control stored under the entry's window type; an unknown ID
                // changes nothing.
                RasterUserControlList.Remove(win.AddInWindowType);
                AddInWindowInfoList.Remove(win);
            }
        }

        /// <summary>
        /// Force object slection change handler OFF
        /// </summary>
        private void ForceObjSelChangeHandlerOff()
        {
            // Resets the count so the next enable starts from one, however many enables were
            // outstanding.
            _selChangeHandlerCounter = 0;
            ThisApplication.CallMapBasicSubroutine("EnableSelChangedHandler", new string[] { "0" }); // 0 OFF
        }

        /// <summary>
        /// MapBasic command handler to turn object selection change ON/OFF
        /// </summary>
        /// <param name="bEnable"></param>
        public virtual void EnableObjSelChangeHandler(bool bEnable)
        {
            // Reference-counted: each enable increments and sends "1"; a disable sends "0" only
            // when the count reaches zero. E.g. enable, enable, disable leaves the count at 1 and
            // the handler on; a disable at count 0 does nothing.
            if (bEnable)
            {
                _selChangeHandlerCounter ++;
                ThisApplication.CallMapBasicSubroutine("EnableSelChangedHandler", new string[] { "1" });
            }
            else
            {
                if (_selChangeHandlerCounter > 0)
                {
                    _selChangeHandlerCounter --;
                    if (_selChangeHandlerCounter == 0)
                    {
                        ThisApplication.CallMapBasicSubroutine("EnableSelChangedHandler",
                            new string[] { "0" });
                    }
                }
            }
        }

        /// <summary>
        /// Cilent marker symbol to indicate selcted pixel
        /// </summary>
        /// <param name="symbolCode"></param>
        /// <param name="size"></param>
        /// <param name="r"> [0-255]</param>
        /// <param name="g"> [0-255]</param>
        /// <param name="b"> [0-255]</param>
        public virtual void ChangeSymbolStyle(int symbolCode, decimal size, int r, int g, int b )
        {
            // Arguments go in code, r, g, b, size order, not parameter order; size uses the
            // invariant culture so 12.5 is passed as "12.5".
            ThisApplication.CallMapBasicSubroutine("ChangeSymbolStyle",
                new string[] { symbolCode.ToString(),r.ToString(), g.ToString(), b.ToString(),size.ToString(CultureInfo.InvariantCulture) });
        }

        public virtual void ShowMarkerOnMap(MiPoint p)
        {
            // A null point sends two empty strings.
            ThisApplication.CallMapBasicSubroutine("ShowMarkerOnMap",
                new string[] { p == null?"":p.X.ToString(CultureInfo.InvariantCulture), p==null?"":p.Y.ToString(CultureInfo.InvariantCulture)});
        }

        public virtual void OnObjSelChange(int selectionType, int objType, 
            string[] rasterLayerPaths, MiPoint[] points, int selectedObjIndex)
        {
            try
            {
                MiObjSelChangeEventArgs e = new MiObjSelChangeEventArgs(selectionType);
                e.SelectedObjIndex = selectedObjIndex;

                if (rasterLayerPaths != null)
                {
                    e.VisibleRasterLayers.AddRange(rasterLayerPaths);
                }

                // Enum.ToObject accepts any integer, so an objType with no matching member still
                // yields a value instead of throwing.
                e.ObjectType = (MapBasicEnums.OBJ_INFO_TYPE)Enum.ToObject(
                    typeof(MapBasicEnums.OBJ_INFO_TYPE), objType);

                if (points != null)
                {

                    foreach (var p in points)
                    {
                        e.Points.Add(new System.Windows.Point( p.X, p.Y));
                    }
                }

                // Copying the delegate before the null check keeps a subscriber that leaves
                // between check and call from causing a null invocation.
                EventHandler<MiObjSelChangeEventArgs> handler = MiObjSelChange;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
            catch (Exception ex)
            {
                // Note that we don't log this exception - exceptions occur quite often and so logging won't be desirable.
                MiApplication.ExceptionUtility.DisplayMessage(ex);
            }
        }

        private static void AppDomainExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            string errorMessage = ((Exception)args.ExceptionObject).Message;

            MessageBox.Show(errorMessage, Strings.ResourceManager.GetString("TeltaTro_Raster_Title"), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        #region Private static members

        private static string ReadCurrentUserRegistry(string inputkey, string registrypath)
        {

            RegistryKey softwareKey = Registry.CurrentUser.OpenSubKey(registrypath);
            if (softwareKey == null)
                return string.Empty;

            // Empty when the key is missing, null when the value is absent or not a string; the
            // caller treats both as unset.
            string readKey = softwareKey.GetValue(inputkey) as string;
            softwareKey.Close();
            return readKey;
        }

        public static bool PassiveSelectionEventHandlingEnabled
        {
            get
            {
                // Unset or blank means enabled; otherwise only the exact string "1" enables it, so
                // "0" or any other text disables.
                string passiveSelModeRegistryValue = ReadCurrentUserRegistry(PassiveSelectionEventHandlingRegistryKey, CurrentUserRegistryPath);
                if (string.IsNullOrWhiteSpace(passiveSelModeRegistryValue))
                    return true;
                else
                    return (passiveSelModeRegistryValue == "1");
            }
        }

    #endregion
    }
}
