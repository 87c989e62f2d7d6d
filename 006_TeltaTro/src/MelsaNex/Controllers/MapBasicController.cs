/*
 * Keeps one static map from native window handle to MapBasicController, so code given only a
 * window number can find that window's controller. The constructor creates the map if it is absent
 * but does not register the new controller. RegisterWindow adds an entry, GetController reads it,
 * UnregisterWindow drops one entry, and UnregisterAll disposes every controller and discards the
 * map.
 */
using System;
using System.Collections.Generic;
using TeltaTro.MelsaNex.Controls;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// Controller for MapBasic windows.
    /// </summary>
    public partial class MapBasicController : IMapBasicController
    {
        #region Constructor

        public MapBasicController(IMapBasicView mapBasicView)
        {
            _mapBasicView = mapBasicView;

            // The shared map is created lazily, which also recreates it after UnregisterAll has
            // set it to null.
            if (_windowControllerMap == null)
            {
                _windowControllerMap = new System.Collections.Generic.Dictionary<IntPtr, MapBasicController>();
            }
        }

        #endregion Constructor

        #region Public Methods

        public static MapBasicController GetController(long win)
        {
            // Return the controller for this window.

            if (_windowControllerMap != null)
            {
                // win is cast to IntPtr. In a 32-bit process, a value outside the int range makes
                // that cast throw OverflowException.
                if (_windowControllerMap.ContainsKey((IntPtr)win))
                {
                    return _windowControllerMap[(IntPtr)win];
                }
            }

            return null; // unable to find controller
        }

        public static void RegisterWindow(long win, MapBasicController controller)
        {
            //Add window-controller entry to map.

            IntPtr key = (IntPtr)win;
            // Dictionary.Add throws when the window is already registered. It also needs a map
            // created by a constructor since the last UnregisterAll.
            _windowControllerMap.Add(key, controller);
        }

        public static void UnregisterAll()
        {
            // Dispose the controllers.
            if (_windowControllerMap != null)
            {
                // A controller's Dispose must not call UnregisterWindow here, because changing the
                // map while enumerating it throws.
                foreach (var controller in _windowControllerMap)
                {
                    if (controller.Value is IDisposable)
                    {
                        ((IDisposable)controller.Value).Dispose();
                    }
                }
                _windowControllerMap.Clear();
                if(_windowControllerMap is IDisposable)
                {
                    ((IDisposable)_windowControllerMap).Dispose();
                }
                _windowControllerMap = null;
            }
        }

        public static void UnregisterWindow(long win)
        {
            // Remove the controller for this window.

            MapBasicController controller = GetController(win);

            if (_windowControllerMap != null)
            {
                // remove window-controller entry from map.

                IntPtr key = (IntPtr)win;

                // Unknown windows are ignored. Removing an entry does not dispose its controller.
                if (_windowControllerMap.ContainsKey(key))
                {
                    _windowControllerMap.Remove(key);
                }
            }
        }

        #endregion Public Methods

        #region Private Data

        private static Dictionary<IntPtr, MapBasicController> _windowControllerMap = null;
        private IMapBasicView _mapBasicView;

        #endregion Private Data
    }
}
