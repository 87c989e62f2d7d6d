/*
 * Drives a geocoding view hosted in a Win32 window. The constructor links the controller and the
 * view, sets the language, confidence and an empty address, and copies the best-view flag from the
 * shared BingGeocodeControl preference. When an HwndSource is given, its hook passes resize
 * messages to OnHwndSourceSize. ViewInfo is filled lazily by OnFindLocation for the current
 * address, and Reset clears the address, the selected location and the info's contents.
 */
using System;
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.MiBingGeocode;

namespace TeltaTro.MelsaNex.Controllers
{
	public partial class BgController : IBgController
	{
		/// <summary>
		/// Help context id that ShowHelp casts to uint and passes to OpenHelpContext.
		/// </summary>
		private static int IDD_MOVEMAPTO_HELP = 10100;

		public static long TmpBgParent;

		private long _win;

		private System.Windows.Interop.HwndSource _hwndSource;

		private IBgView _BgView;

		private BgControl _bgControl;

		private BgViewInfo _viewInfo;

		private TeltaTro.MelsaNex.MiBingGeocode.MiLocation _selectedLocation;

		private string _currentAddress;

		private string _confidence;

		private string _lang;

		private ViewType _bestView;

		public virtual TeltaTro.MelsaNex.MiBingGeocode.MiLocation CurrentLocation
		{
			get
			{
				return _selectedLocation;
			}
			set
			{
				// After construction or Reset no location is held, so the first assignment stores
				// a new MiLocation built from the value's name, center and best view; later
				// assignments keep the caller's own instance.
				if (_selectedLocation == null)
				{
					_selectedLocation = new TeltaTro.MelsaNex.MiBingGeocode.MiLocation(value.Name, value.Center, value.BestView);
				}
				else
				{
					_selectedLocation = value;
				}
			}
		}

		public virtual string CurrentAddress => _currentAddress;

		public virtual string Lang
		{
			get
			{
				return _lang;
			}
			set
			{
				_lang = value;
			}
		}

		public virtual ViewType Type
		{
			set
			{
				_bestView = value;
				// Writes through to the shared preference, so this choice is what the next
				// controller's constructor reads.
				if (value == ViewType.BestView)
				{
					TeltaTro.MelsaNex.Preferences.ProPrefs.BingGeocodeControl.ZoomToBestView = true;
				}
				else
				{
					TeltaTro.MelsaNex.Preferences.ProPrefs.BingGeocodeControl.ZoomToBestView = false;
				}
			}
		}

		public virtual BgViewInfo ViewInfo
		{
			get
			{
				// Computed once; Reset only clears the object, so later reads return the cleared
				// instance rather than searching again.
				if (_viewInfo == null)
				{
					_viewInfo = OnFindLocation(_currentAddress);
				}
				return _viewInfo;
			}
		}

		public virtual IBgView BgView => _BgView;

		public System.Windows.Interop.HwndSource BgHwndSource => _hwndSource;

		public long Win
		{
			get
			{
				return _win;
			}
			set
			{
				_win = value;
			}
		}

		public BgController(System.Windows.Interop.HwndSource hwndSource, IBgView bgView, bool bDockable)
		{
			_hwndSource = hwndSource;
			_BgView = bgView;
			_viewInfo = null;
			bgView.BgController = this;
			_confidence = "Low";
			_currentAddress = "";
			_lang = "en-US";
			if (TeltaTro.MelsaNex.Preferences.ProPrefs.BingGeocodeControl.ZoomToBestView)
			{
				_bestView = ViewType.BestView;
				_BgView.BestView = true;
			}
			else
			{
				_bestView = ViewType.ExactView;
				_BgView.BestView = false;
			}
			if (BgHwndSource != null)
			{
				BgHwndSource.AddHook(HwndSourceHookHandler);
			}
		}

		public virtual void ShowHelp()
		{
			TeltaTro.MelsaNex.Interop.InteropUtility.OpenHelpContext((uint)IDD_MOVEMAPTO_HELP);
		}

		public virtual void Reset()
		{
			_viewInfo?.Clear();
			_currentAddress = "";
			_selectedLocation = null;
		}

		public virtual unsafe System.Collections.ObjectModel.ObservableCollection<string> GetHistoryRequests(string address)
		{
			bool isPipelined;
			// The flag passed to BingGeocode is false when Module1.dto() returns null, and
			// otherwise is whatever Module1.dtn returns for it.
			if (Module1.dto() != null)
			{
				isPipelined = Module1.dtn(Module1.dto(), Module1.cdo, false);
			}
			else
			{
				isPipelined = false;
			}
			return new TeltaTro.MelsaNex.MiBingGeocode.BingGeocode(isPipelined).GetHistoryRequests(address);
		}

		private IntPtr HwndSourceHookHandler(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			IntPtr handle = _hwndSource.Handle;
			// Message 5 is the Win32 WM_SIZE notification, and only a resize of this source's own
			// window triggers the handler.
			if (hwnd == handle && msg == 5)
			{
				OnHwndSourceSize();
			}
			// Leaving handled false lets every message continue to the window's normal processing.
			handled = false;
			return System.IntPtr.Zero;
		}
	}
}
