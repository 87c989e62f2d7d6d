using System;
using System.Globalization;
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.MiBingGeocode;
using TeltaTro.MelsaNex.NativeInterop;

namespace TeltaTro.MelsaNex.Controllers
{
	/// <summary>
	/// The half of the find-address controller that asks the Bing Locations service (016) for an
	/// address, moves the map to the place chosen, and fits the panel to its window.
	/// </summary>
	public partial class BgController
	{
		/// <summary>
		/// Finds the places that match the address; an empty address clears the list. A failed
		/// request is shown to the user and leaves the list empty.
		/// </summary>
		public virtual unsafe BgViewInfo OnFindLocation(string findLocation)
		{
			if (string.IsNullOrEmpty(findLocation))
			{
				Reset();
				return _viewInfo ?? (_viewInfo = new BgViewInfo());
			}
			FeatureLicense* licence = Module1.dto();
			BingGeocode geocode = new BingGeocode(licence != null && Module1.dtn(licence, Module1.cdo, false));
			int connectTimeout, sendTimeout, receiveTimeout;
			Module1.GetWebTimeouts(out connectTimeout, out sendTimeout, out receiveTimeout);
			bool bSuccess;
			_viewInfo = geocode.GeocodeLocation(findLocation, connectTimeout, sendTimeout, receiveTimeout, out bSuccess);
			_currentAddress = findLocation;
			_selectedLocation = null;
			if (!bSuccess)
			{
				InteropUtility.ShowMessage(geocode.ErrorMsg);
			}
			return _viewInfo;
		}

		/// <summary>
		/// Moves the front map to the chosen place: centred on it at the map's scale, or zoomed
		/// to the place's best view. Coordinates are longitude/latitude.
		/// </summary>
		public virtual void OnDoubleClick()
		{
			MiLocation location = _selectedLocation;
			if (location == null)
			{
				return;
			}
			InteropUtility.RunMapBasicCommand("Set CoordSys Earth Projection 1, 104", true, false);
			if (_bestView == ViewType.BestView && location.BestView != null)
			{
				MiPoint sw = location.BestView.SouthWest, ne = location.BestView.NorthEast;
				double y = (sw.Y + ne.Y) / 2;
				InteropUtility.RunMapBasicCommand(string.Format(CultureInfo.InvariantCulture,
					"Set Map Window FrontWindow() Center ({0}, {1}) Zoom Distance({2}, {1}, {3}, {1}, \"mi\") Units \"mi\"",
					(sw.X + ne.X) / 2, y, sw.X, ne.X), true, false);
			}
			else
			{
				InteropUtility.RunMapBasicCommand(string.Format(CultureInfo.InvariantCulture,
					"Set Map Window FrontWindow() Center ({0}, {1})", location.Center.X, location.Center.Y), true, false);
			}
		}

		/// <summary>
		/// The panel's window was resized: the view takes the window's size, in WPF units.
		/// </summary>
		private void OnHwndSourceSize()
		{
			RECT rect = new RECT();
			if (TeltaTro.MelsaNex.NativeInterop.NativeMethods.GetWindowRect(new HWND(_hwndSource.Handle), ref rect))
			{
				_BgView.Width = (rect.right - rect.left) / _BgView.HorizontalScaleFactor;
				_BgView.Height = (rect.bottom - rect.top) / _BgView.VerticalScaleFactor;
			}
		}
	}
}
