using TeltaTro.Types;
using MiProAddInHelpers.Properties;
using QuantityTypes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace MiProAddInHelpers
{
	/// <summary>
	/// Summary description for TeltaTroProAddInUtilities
	///
	/// The utilities class will be destroyed and re-created for each map session
	/// that is created.
	/// </summary>
	public class TeltaTroProAddInUtilities
	{
	#region members, constants

		/// <summary>
		/// The TeltaTroApplication handle
		/// </summary>
		protected static ITeltaTroPro TeltaTroApplication;

		/// <summary>
		/// The MapBasicApplication handle
		/// </summary>
		protected static IMapBasicApplication MapBasicApplication;

		/// <summary>
		/// Constant string containing the defalt map paging units.
		/// </summary>
		public const string DefaultPaperUnits = "in";

		/// <summary>
		/// Constant string containing the defalt distance units.
		/// </summary>
		public const string DefaultDistanceUnits = "mi";

		#endregion

		#region properties

		/// <summary>
		/// Property containing a system preferences paper units string. Duh!
		/// </summary>
		public static string SystemPaperUnits { get; set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TeltaTroProAddInUtilities"/> class.
		/// </summary>
		/// <param name="teltaTroApplication">The main TeltaTroApplication handle for this TeltaTro Pro session.</param>
		/// <param name="mapBasicApplication">The main MapBasicApplication handle for this TeltaTro Pro session.</param>
		/// <exception cref="System.ArgumentNullException">teltaTroApplication</exception>
		public TeltaTroProAddInUtilities(ITeltaTroPro teltaTroApplication, IMapBasicApplication mapBasicApplication)
		{
			if (teltaTroApplication == null)
			{
				throw new ArgumentNullException("teltaTroApplication");
			}

			TeltaTroApplication = teltaTroApplication;
			MapBasicApplication = mapBasicApplication;

			SystemPaperUnits = GetCurrentPaperUnits();
		}

		/// <summary>
		/// Initializes the specified map information application.
		/// </summary>
		/// <param name="teltaTroApplication">The main TeltaTro application.</param>
		/// <param name="mapBasicApplication">The main MapBasic application.</param>
		/// <exception cref="System.ArgumentNullException">teltaTroApplication</exception>
		public static void Initialize(ITeltaTroPro teltaTroApplication, IMapBasicApplication mapBasicApplication)
		{
			if (teltaTroApplication == null)
			{
				throw new ArgumentNullException("teltaTroApplication");
			}

			TeltaTroApplication = teltaTroApplication;
			MapBasicApplication = mapBasicApplication;

			SystemPaperUnits = GetCurrentPaperUnits();
		}
		#endregion

		#region public methods

		#region layout window info methods

		/// <summary>
		/// Gets the type of the frame.
		/// </summary>
		/// <param name="windowId">The window identifier.</param>
		/// <param name="frameIndex">Index of the frame.</param>
		/// <returns>Returns the FrameType instance for the frame.</returns>
		public static FrameType GetFrameType(int windowId, int frameIndex)
		{
			FrameType frameType = FrameType.Unknown;

			if (windowId > 0 && frameIndex > 0)
			{
				int frameTypeCode;
				string EvalCommand = string.Format("LayoutItemInfo({0},{1},11)", windowId, frameIndex);
				Int32.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), out frameTypeCode);
				frameType = GetFrameType(frameTypeCode);
			}

			return frameType;
		}

		/// <summary>
		/// Gets the type of the frame.
		/// </summary>
		/// <param name="windowId">The window id.</param>
		/// <param name="frameIndex">Index of the frame.</param>
		/// <param name="pageIndex">Index of the page.</param>
		/// <returns>
		/// Returns the FrameType instance for the frame
		/// </returns>
		public static FrameType GetFrameType(int windowId, int frameIndex, int pageIndex)
		{
			FrameType frameType = FrameType.Unknown;

			if (windowId > 0 && frameIndex > 0 && pageIndex > 0)
			{
				int frameTypeCode;
				// The argument order here is window, page, frame, while the method takes frame
				// before page. Callers must pass frameIndex second and pageIndex third.
				string EvalCommand = string.Format("LayoutPageItemInfo({0},{1},{2},11)", windowId, pageIndex, frameIndex);
				Int32.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), out frameTypeCode);
				frameType = GetFrameType(frameTypeCode);
			}

			return frameType;
		}

		/// <summary>
		/// Converts an int to a FrameType instance
		/// </summary>
		/// <param name="frameTypeInt">The frame type int.</param>
		/// <returns></returns>
		private static FrameType GetFrameType(int frameTypeInt)
		{
			// These cases must keep step with the FrameType enum values; an unlisted code becomes
			// Unknown (8).
			switch (frameTypeInt)
			{
				case 0:
					return FrameType.Empty;
				case 1:
					return FrameType.Mapper;
				case 2:
					return FrameType.Browser;
				case 3:
					return FrameType.Legend;
				case 4:
					return FrameType.Text;
				case 5:
					return FrameType.Shape;
				case 6:
					return FrameType.Image;
				case 7:
					return FrameType.Custom;

				default:
					return FrameType.Unknown;
			}
		}

		/// <summary>
		/// Gets the number of layout pages contained in a layout window.
		/// </summary>
		/// <param name="winId">The win id.</param>
		/// <returns></returns>
		public static int GetNumLayoutPages(int winId)
		{
			// A failed parse or a non-positive window id both give 0 pages, so page loops over the
			// result simply do not run.
			if (winId > 0)
			{
				string EvalCommand = string.Format("LayoutInfo({0},11)", winId);
				int numPages;
				Int32.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), out numPages);
				return numPages;
			}
			return 0;
		}

		/// <summary>
		/// Gets the number of items (frames) on the current page in a layout window.
		/// </summary>
		/// <param name="winId">The win id.</param>
		/// <returns></returns>
		public static int GetNumItemsOnPage(int winId)
		{
			if (winId > 0)
			{
				string EvalCommand = string.Format("LayoutInfo({0},1)", winId);
				int numItems;
				Int32.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), out numItems);
				return numItems;
			}
			return 0;
		}

		/// <summary>
		/// Gets the number of items (frames) on a specified page in a layout window.
		/// </summary>
		/// <param name="winId">The win id.</param>
		/// <param name="pageIndex">Index of the page.</param>
		/// <returns></returns>
		public static int GetNumItemsOnPage(int winId, int pageIndex)
		{
			if (winId > 0 && pageIndex > 0)
			{
				// Item index 0 with selector 22 asks for the page's item count, not for a frame.
				// Frames are then addressed from 1 up to this count.
				string EvalCommand = string.Format("LayoutPageItemInfo({0},{1},0,22)", winId, pageIndex);
				int numItems;
				Int32.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), out numItems);
				return numItems;
			}
			return 0;
		}

		/// <summary>
		/// Gets the name of the frame.
		/// </summary>
		/// <param name="windowId">The window id.</param>
		/// <param name="frameIndex">Index of the frame.</param>
		/// <returns></returns>
		public static string GetFrameName(int windowId, int frameIndex)
		{
			string frameName = "";

			if (windowId > 0 && frameIndex > 0)
			{
				string EvalCommand = string.Format("LayoutItemInfo({0},{1},14)", windowId, frameIndex);
				frameName = TeltaTroApplication.EvalMapBasicCommand(EvalCommand);
			}

			return frameName;
		}

		/// <summary>
		/// Gets the name of the frame.
		/// </summary>
		/// <param name="windowId">The window id.</param>
		/// <param name="pageIndex">Index of the page.</param>
		/// <param name="frameIndex">Index of the frame.</param>
		/// <returns></returns>
		public static string GetFrameName(int windowId, int pageIndex, int frameIndex)
		{
			string frameName = "";

			if (windowId > 0 && frameIndex > 0 && pageIndex > 0)
			{
				string EvalCommand = string.Format("LayoutPageItemInfo({0},{1},{2},14)", windowId, pageIndex, frameIndex);
				frameName = TeltaTroApplication.EvalMapBasicCommand(EvalCommand);
			}

			return frameName;
		}

		/// <summary>
		/// Gets the map window identifier from frame.
		/// </summary>
		/// <param name="winId">The win id.</param>
		/// <param name="frameIndex">Index of the frame.</param>
		/// <returns></returns>
		public static int GetMapWindowIdFromFrame(int winId, int frameIndex)
		{
			// winId = 0 is valid if only one page exists in the layout.
			int mapWinId = 0;

			if (winId > 0 && frameIndex > 0)
			{
				// This check is always true inside the outer winId > 0 test, so a zero window id
				// returns 0 and never queries.
				if (winId != 0)
				{
					string EvalCommand = string.Format("LayoutItemInfo({0},{1},5)", winId, frameIndex);

					Int32.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), out mapWinId);
				}

				return mapWinId;
			}

			return 0;
		}

		/// <summary>
		/// Gets the window id from frame.
		/// </summary>
		/// <param name="winId">The win id.</param>
		/// <param name="frameIndex">Index of the frame.</param>
		/// <param name="pageIndex">Index of the page.</param>
		/// <returns></returns>
		public static int GetWindowIdFromFrame(int winId, int frameIndex, int pageIndex)
		{
			if (winId > 0 && frameIndex > 0 && pageIndex > 0)
			{
				string EvalCommand = string.Format("LayoutPageItemInfo({0},{1},{2},5)", winId, pageIndex, frameIndex);
				int mbWinId;
				Int32.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), out mbWinId);

				return mbWinId;
			}

			return 0;
		}

		/// <summary>
		/// Returns the current page number for a provided layout window containing multiple layout pages.
		/// </summary>
		/// <param name="layoutWinId">The layout window identifier.</param>
		/// <returns>Integer - current page index.</returns>
		public static int GetCurrentLayoutPage(int layoutWinId)
		{
			if (layoutWinId > 0)
			{
				string EvalCommand = string.Format("LayoutInfo({0},12)", layoutWinId);
				int pageIndex = 0;
				Int32.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), out pageIndex);

				return pageIndex;
			}

			return 0;
		}

		/// <summary>
		/// Gets the name of the window.
		/// </summary>
		/// <param name="mapWinId">The map window id.</param>
		/// <returns></returns>
		public static string GetWindowName(int mapWinId)
		{
			if (mapWinId > 0)
			{
				string EvalCommand = string.Format("WindowInfo({0},1)", mapWinId);
				string mapName = TeltaTroApplication.EvalMapBasicCommand(EvalCommand);

				return mapName;
			}

			return "";
		}

		/// <summary>
		/// Gets the window WND.
		/// </summary>
		/// <param name="mapWinId">The map window id.</param>
		/// <returns></returns>
		public static int GetWindowWnd(int mapWinId)
		{
			if (mapWinId > 0)
			{
				string EvalCommand = string.Format("WindowInfo({0},12)", mapWinId);
				int wnd;
				Int32.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), out wnd);

				return wnd;
			}

			return 0;
		}

		/// <summary>
		/// Gets the mi pro app window ID.
		/// </summary>
		/// <returns></returns>
		public static int GetMiProAppWindowID()
		{
			string EvalCommand = string.Format("SystemInfo (9)");
			int wnd;
			Int32.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), out wnd);

			return wnd;
		}

		/// <summary>
		/// Gets the map frame information collection.
		/// </summary>
		/// <param name="winId">The win id.</param>
		/// <returns></returns>
		public static List<LayoutMapFrameInfo> GetMapFrameInfoCollection(int winId)
		{
			// The result holds at most one entry per map window id, even when several frames on
			// the page show the same map.
			var mapFrameInfos = new List<LayoutMapFrameInfo>();
			int numItems = GetNumItemsOnPage(winId);

			for (int frameIndex = 1; frameIndex <= numItems; frameIndex++)
			{
				if (GetFrameType(winId, frameIndex) == FrameType.Mapper)
				{
					// Get the map window id from layout frame X (not the window id for the layout itself but for the map frame in the layout)

					int mapFrameWinId = GetMapWindowIdFromFrame(winId, frameIndex);
					// Duplicate map windows are skipped, so the first frame found for each map
					// sets its entry.
					if (mapFrameInfos.Find(px => px.MapWindowID == mapFrameWinId) == null)
					{
						var layoutMapFrameInfo = GetLayoutMapFrameInfo(mapFrameWinId);
						mapFrameInfos.Add(layoutMapFrameInfo);
					}
				}
			}

			return mapFrameInfos;
		}

		/// <summary>
		/// Gets the layout frame identifier.
		/// </summary>
		/// <param name="winId">The win id.</param>
		/// <param name="frameName">Name of the frame.</param>
		/// <param name="frameType">Type of the frame.</param>
		/// <returns></returns>
		public static int GetLayoutFrameID(int winId, string frameName, int frameType)
		{
			// The frame name goes into the command inside double quotes as is. A name holding a
			// quote character changes the command text.
			if (winId > 0 && frameType > 0 && frameName != "")
			{
				string EvalCommand = string.Format("LayoutItemID({0},\"{1}\",{2})", winId, frameName, frameType);

				int frameId;
				Int32.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), out frameId);
				return frameId;
			}

			// -1 marks rejected input; a failed parse of the reply gives 0 instead.
			return -1;
		}

		/// <summary>
		/// Gets the layout frame x position.
		/// </summary>
		/// <param name="winId">The layout or map window id.</param>
		/// <param name="pageIndex">Index of the page.</param>
		/// <param name="frameIndex">Index of the frame.</param>
		/// <returns>Double </returns>
		public static double GetLayoutFrameXPosition(int winId, int pageIndex, int frameIndex)
		{
			var posX = 0.0;

			if (winId > 0 && frameIndex > 0 && pageIndex > 0)
			{
				string EvalCommand = string.Format("LayoutPageItemInfo({0},{1},{2},1)", winId, pageIndex, frameIndex);
				// This parse uses InvariantCulture, like the scale and zoom parses.
				Double.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), NumberStyles.Any, CultureInfo.InvariantCulture, out posX);
			}

			return posX;
		}

		/// <summary>
		/// Gets the layout frame y position.
		/// </summary>
		/// <param name="winId">The layout or map window id.</param>
		/// <param name="pageIndex">Index of the page.</param>
		/// <param name="frameIndex">Index of the frame.</param>
		/// <returns>Double</returns>
		public static double GetLayoutFrameYPosition(int winId, int pageIndex, int frameIndex)
		{
			var posY = 0.0;

			if (winId > 0 && frameIndex > 0 && pageIndex > 0)
			{
				string EvalCommand = string.Format("LayoutPageItemInfo({0},{1},{2}, 2)", winId, pageIndex, frameIndex);
				Double.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), NumberStyles.Any, CultureInfo.InvariantCulture, out posY);
			}
			return posY;
		}

		/// <summary>
		/// Gets the layout frame window width.
		/// </summary>
		/// <param name="winId">The win id.</param>
		/// <param name="pageIndex">Index of the page.</param>
		/// <param name="frameIndex">Index of the frame.</param>
		/// <returns></returns>
		public static double GetLayoutFrameWindowWidth(int winId, int pageIndex, int frameIndex)
		{
			var width = 0.0;

			if (winId > 0 && frameIndex > 0 && pageIndex > 0)
			{
				string EvalCommand = string.Format("LayoutPageItemInfo({0},{1},{2},3)", winId, pageIndex, frameIndex);
				Double.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), NumberStyles.Any, CultureInfo.InvariantCulture, out width);
			}

			return width;
		}

		/// <summary>
		/// Gets the layout frame window height.
		/// </summary>
		/// <param name="winId">The win id.</param>
		/// <param name="pageIndex">Index of the page.</param>
		/// <param name="frameIndex">Index of the frame.</param>
		/// <returns></returns>
		public static double GetLayoutFrameWindowHeight(int winId, int pageIndex, int frameIndex)
		{
			var height = 0.0;

			// Unlike the other position and size getters, a non-positive pageIndex is not rejected
			// here and is passed through to the query.
			if (winId > 0 && frameIndex > 0)
			{
				string EvalCommand = string.Format("LayoutPageItemInfo({0},{1},{2},4)", winId, pageIndex, frameIndex);
				Double.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), NumberStyles.Any, CultureInfo.InvariantCulture, out height);
			}

			return height;
		}

		/// <summary>
		/// Gets the map window frame and page index.
		/// </summary>
		/// <param name="layoutWindowInfo">The layout window information.</param>
		/// <param name="mapWinId">The map window id.</param>
		/// <param name="pageIndex">Index of the page.</param>
		/// <returns>
		/// integer
		/// </returns>
		public static int GetMapWindowFrameAndPageIndex(IWindowInfo layoutWindowInfo, int mapWinId, out int pageIndex)
		{
			// Every page and frame is scanned without stopping early, so when one map appears in
			// several frames the last match, by page then frame, wins. A result of 0 means no
			// match.
			int layoutFrameIndex = 0; // This is a valid 1-based index of a frame on the layout.
			pageIndex = 0; // valid pages start at 1

			// Make sure the Layout window is one.
			if (layoutWindowInfo.WindowType == WindowType.Layout)
			{
				// Get the number of pages in the layout window first
				int numPages = TeltaTroProAddInUtilities.GetNumLayoutPages(layoutWindowInfo.WindowId);
				for (int pi = 1; pi <= numPages; pi++)
				{
					// get the number of frames in the current page
					int numItems = TeltaTroProAddInUtilities.GetNumItemsOnPage(layoutWindowInfo.WindowId, pi);
					for (int fi = 1; fi <= numItems; fi++)
					{
						// is the current frame a map frame
						if (TeltaTroProAddInUtilities.GetFrameType(layoutWindowInfo.WindowId, fi, pi)
							== TeltaTroProAddInUtilities.FrameType.Mapper)
						{
							// get the window id for the frame (if it is a map)
							int frameWinId = TeltaTroProAddInUtilities.GetWindowIdFromFrame(layoutWindowInfo.WindowId, fi, pi);
							// if the window id from the frame matches our map layout for this layout, then we have found it.
							if (frameWinId == mapWinId)
							{
								//we have a match.
								layoutFrameIndex = fi;
								// There is no break here, so later matches overwrite this one.
								pageIndex = pi;
							}
						}
					}
				}
			}

			return layoutFrameIndex;
		}

		/// <summary>
		/// This method is to determine if the current layout has a map on any of its pages.
		/// </summary>
		/// <param name="layoutWindowInfo">The layout window information.</param>
		/// <returns>True if a map exists on the layout, else false.</returns>
		public static bool DoesMapExistOnLayout(IWindowInfo layoutWindowInfo)
		{
			if (layoutWindowInfo != null)
			{
				// Make sure the Layout window is one.
				if (layoutWindowInfo.WindowType == WindowType.Layout)
				{
					// Get the number of pages in the layout window first
					int numPages = TeltaTroProAddInUtilities.GetNumLayoutPages(layoutWindowInfo.WindowId);
					for (int pi = 1; pi <= numPages; pi++)
					{
						// get the number of frames in the current page
						int numItems = TeltaTroProAddInUtilities.GetNumItemsOnPage(layoutWindowInfo.WindowId, pi);
						for (int fi = 1; fi <= numItems; fi++)
						{
							// Is the current frame a map frame
							if (TeltaTroProAddInUtilities.GetFrameType(layoutWindowInfo.WindowId, fi, pi)
								== TeltaTroProAddInUtilities.FrameType.Mapper)
							{
								// This returns on the first map frame found, whichever map it
								// shows.
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the map window frame and page index for all layouts in the current session.
		/// </summary>
		/// <param name="mapWinId">The map window identifier.</param>
		/// <param name="mapFrameIndex">Index of the map frame.</param>
		/// <param name="pageIndex">Index of the page.</param>
		/// <returns></returns>
		public static IWindowInfo GetMapWindowFrameAndPageIndex(int mapWinId, out int mapFrameIndex, out int pageIndex)
		{
			// A result of 0 for both outputs, with a null return, means the map was not found in
			// any layout.
			mapFrameIndex = 0; // This is a valid 1-based index of a frame on the layout.
			pageIndex = 0; // valid pages start at 1

			IWindowInfo wndInfo = null;

			if (mapWinId > 0)
			{
				// loop through all layouts looking for the one with the map - there can only be one iteration hopefully
				foreach (IWindowInfo layoutWindowInfo in TeltaTroApplication.Windows)
				{
					// Make sure the Layout window is one.
					if (layoutWindowInfo.WindowType == WindowType.Layout)
					{
						// Get the number of pages in the layout window first
						int numPages = TeltaTroProAddInUtilities.GetNumLayoutPages(layoutWindowInfo.WindowId);
						for (int pi = 1; pi <= numPages; pi++)
						{
							// get the number of frames in the current page
							int numItems = TeltaTroProAddInUtilities.GetNumItemsOnPage(layoutWindowInfo.WindowId, pi);
							for (int fi = 1; fi <= numItems; fi++)
							{
								// is the current frame a map frame
								if (TeltaTroProAddInUtilities.GetFrameType(layoutWindowInfo.WindowId, fi, pi)
									== TeltaTroProAddInUtilities.FrameType.Mapper)
								{
									// get the window id for the frame (if it is a map)
									int frameWinId = TeltaTroProAddInUtilities.GetWindowIdFromFrame(layoutWindowInfo.WindowId, fi, pi);

									// if the window id from the frame matches our map layout for this layout, then we have found it.
									if (frameWinId == mapWinId)
									{
										//we have a match.
										mapFrameIndex = fi;
										pageIndex = pi;
										wndInfo = layoutWindowInfo;
										// The break only leaves the frame loop. The page and
										// window loops keep going, so a later match in another
										// page or layout overwrites these outputs.
										break;
									}
								}
							}
						}
					}
				}
			}
			return wndInfo;
		}

		/// <summary>
		/// Renames the window.
		/// </summary>
		/// <param name="winId">The win id.</param>
		/// <param name="newName">The new name.</param>
		public void RenameWindow(int winId, string newName)
		{
			if (winId > 0)
			{
				string EvalCommand = string.Format("Set Window {0} Title \"{1}\"", winId, newName);
				TeltaTroApplication.RunMapBasicCommand(EvalCommand, false);
			}
		}

		#endregion

		#region map frame methods

		/// <summary>
		/// Gets the layout map frame information.
		/// </summary>
		/// <param name="mapWinId">The map window identifier.</param>
		/// <param name="useMBX">If true, use MBX to query. Use GBA only as a default.</param>
		/// <returns></returns>
		public static LayoutMapFrameInfo GetLayoutMapFrameInfo(int mapWinId, bool useMBX = false)
		{
			var evalMapScale = 0.0;
			var mapWndDistanceUnits = "";
			var mapName = "";
			var mapFrameInfo = new LayoutMapFrameInfo();

			if (mapWinId > 0)
			{
				// When useMBX is true, no query runs and the returned info has only the window id
				// set, with scale 0 and empty names.
				if (!useMBX)
				{
					string EvalCommand = string.Format("MapperInfo({0},12)", mapWinId);
					mapWndDistanceUnits = TeltaTroApplication.EvalMapBasicCommand(EvalCommand);

					//store the current app distance units as the global access for these utilities. Base in meters is used for MBX access and handled that way.
					string currentMapDistanceUnits = TeltaTroProAddInUtilities.GetCurrentDistanceUnits();

					// MapperInfo scale is reported in the session distance units. This switches
					// them to the map's own units for the scale read, then restores them after it.
					// If anything throws in between, the session units stay changed.
					EvalCommand = string.Format("Set Distance Units \"{0}\"", mapWndDistanceUnits);
					TeltaTroApplication.RunMapBasicCommand(EvalCommand, false);

					EvalCommand = string.Format("MapperInfo({0},2)", mapWinId);
					// The scale is parsed with InvariantCulture because MapBasic returns it with a
					// period decimal separator.
					Double.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), NumberStyles.Any, CultureInfo.InvariantCulture, out evalMapScale);

					EvalCommand = string.Format("WindowInfo({0},1)", mapWinId);
					mapName = TeltaTroApplication.EvalMapBasicCommand(EvalCommand);

					// The saved value went through GetSupportedLengthAbbr, so units that have no
					// match there come back as "mi".
					EvalCommand = string.Format("Set Distance Units \"{0}\"", currentMapDistanceUnits);
					TeltaTroApplication.RunMapBasicCommand(EvalCommand, false);
				}

				mapFrameInfo = new LayoutMapFrameInfo
				{
					MapWindowName = mapName,
					MapWindowID = mapWinId,
					MapDistanceUnits = mapWndDistanceUnits,
					MapScale = evalMapScale,
				};
			}
			return mapFrameInfo;
		}

		/// <summary>
		/// Removes the designer frame.
		/// </summary>
		/// <param name="windowId">The window id.</param>
		/// <param name="frameId">The frame id.</param>
		public static void RemoveDesignerFrame(int windowId, int frameId)
		{
			if (windowId > 0 && frameId > 0)
			{
				string command = string.Format("Remove Designer Frame Window {0} Id {1}", windowId, frameId);
				TeltaTroApplication.RunMapBasicCommand(command, true);
			}
		}

		/// <summary>
		/// Gets the current scale of a map frame of a layout window.
		/// </summary>
		/// <param name="winId">The layout window id.</param>
		/// <param name="frameId">The frame id.</param>
		/// <returns></returns>
		public double GetMapScale(int winId, int frameId)
		{
			// Get the current map ID from the frame ID.
			// We can only get a current scale off of a map frame type, and only by looking at
			// the frame's mapper.
			if (winId > 0 && frameId > 0)
			{
				// Make sure the frame is a map frame
				if (TeltaTroProAddInUtilities.GetFrameType(winId, frameId)
					!= TeltaTroProAddInUtilities.FrameType.Mapper)
				{
					// -1 means the frame is not a map, and 0 means the ids were rejected; a real
					// scale is positive.
					return -1;
				}

				// Get the scale of the frame at index frameId.  This can't be negative!
				// mapper id field 2 is scale.
				int mapWinId = TeltaTroProAddInUtilities.GetMapWindowIdFromFrame(winId, frameId);
				var EvalCommand = string.Format("MapperInfo({0},2)", mapWinId);
				var frameScale = 0.0;
				Double.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), NumberStyles.Any, CultureInfo.InvariantCulture, out frameScale);

				return frameScale;
			}

			return 0;
		}

		#endregion

		#region Universal

		/// <summary>
		/// Get the current page zoom for a layout window.
		/// </summary>
		/// <returns></returns>
		public static double GetLayoutPageZoom(int winId)
		{
			// This returns a percent of the zoom out of 100.  Pro analog is scale.
			if (winId > 0)
			{
				var EvalCommand = string.Format("LayoutInfo({0},8)", winId);
				double pageZoom;
				Double.TryParse(TeltaTroApplication.EvalMapBasicCommand(EvalCommand), NumberStyles.Any, CultureInfo.InvariantCulture, out pageZoom);

				// The zoom is returned as a fraction: a layout at 150 percent gives 1.5.
				return pageZoom / 100;
			}
			return 0;
		}

		/// <summary>
		/// Gets the current paper units.
		/// </summary>
		/// <returns></returns>
		public static string GetCurrentPaperUnits()
		{
			string pageUnitsCommand = "SessionInfo(4)";
			// Unrecognised unit names are normalised to "mi" by GetSupportedLengthAbbr, including
			// for paper units.
			string currPaperUnits = GetSupportedLengthAbbr(TeltaTroApplication.EvalMapBasicCommand(pageUnitsCommand));

			return currPaperUnits;
		}

		/// <summary>
		/// Gets the current distance units.
		/// </summary>
		/// <returns></returns>
		public static string GetCurrentDistanceUnits()
		{
			string distUnitsCommand = "SessionInfo(2)";
			string currDistanceUnits = GetSupportedLengthAbbr(TeltaTroApplication.EvalMapBasicCommand(distUnitsCommand));
			return currDistanceUnits;
		}

		#endregion

		#region Debug Print
		/// <summary>
		/// Method to print to the TeltaTro output console when debugging.
		/// </summary>
		/// <param name="message">The message.</param>
		[Conditional("DEBUG")]
		public static void DebugPrintToMiPro(string message)
		{
			// The message goes into a quoted MapBasic string as is, and CHR$(13) ends the line.
			// Because of the Conditional attribute, calls compile away in non-DEBUG builds.
			string printoutput = string.Format("Print \"{0}\" + CHR$(13)", message);
			if (TeltaTroApplication != null)
			{
				TeltaTroApplication.RunMapBasicCommand(printoutput, false);
			}
		}

		#endregion

		/// <summary>
		/// Converts inches to wpf pixels.
		/// </summary>
		/// <param name="inches">The inches.</param>
		/// <returns></returns>
		public static double InchesToWpfPixels(double inches)
		{
			if (double.IsNaN(inches))
			{
				return Double.NaN;
			}
			// This uses a fixed 96 per inch and ignores the monitor DPI, so 2.5 in gives 240.
			return inches * GetWpfDeviceIndPixel;
		}

		/// <summary>
		/// Gets the WPF device ind pixel.
		/// </summary>
		/// <value>
		/// The device independant pixel value used in WPF: 1/96 of inch.
		/// </value>
		public static double GetWpfDeviceIndPixel
		{
			get { return 96; }
		}

		/// <summary>
		/// Finds the front or first layout designer.
		/// </summary>
		/// <returns></returns>
		public static ILayoutDesigner FindFrontOrFirstLayoutDesigner()
		{
			// Only the front document window counts, and only if it is a layout; otherwise the
			// first document layout is used. The result is null if none exists or if its control
			// is not an ILayoutDesigner.
			IWindowInfo frontWindow = TeltaTroApplication.DockingManager.FrontDocumentWindow;
			if (frontWindow != null && frontWindow.WindowType == WindowType.Layout)
			{
				return frontWindow.GetDocumentControl() as ILayoutDesigner;
			}
			return
				TeltaTroApplication.Windows.Select(win => win)
					.Where(window => window != null && window.IsDocumentWindow && window.WindowType == WindowType.Layout)
					.Select(window => window.GetDocumentControl() as ILayoutDesigner).FirstOrDefault();
		}

		/// <summary>
		/// Gets the front layout designer window information.
		/// </summary>
		/// <returns></returns>
		public static IWindowInfo GetFrontLayoutDesignerWindowInfo()
		{
			// Get the front-most document window if it's a layout, otherwise get the
			// first layout window in the collection.
			IWindowInfo frontWindow = TeltaTroApplication.DockingManager.FrontDocumentWindow;
			if (frontWindow != null && frontWindow.WindowType == WindowType.Layout)
			{
				return frontWindow;
			}

			return
				TeltaTroApplication.Windows.Select(win => win)
					.Where(window => window != null && window.IsDocumentWindow && window.WindowType == WindowType.Layout)
					.FirstOrDefault();
		}

		/// <summary>
		/// Gets the front window information.
		/// </summary>
		/// <returns></returns>
		public static IWindowInfo GetFrontWindowInfo()
		{
			// Get the front-most document window if it's a layout, otherwise get the
			// first window in the collection.
			IWindowInfo frontWindow = TeltaTroApplication.DockingManager.FrontDocumentWindow;
			if (frontWindow != null && frontWindow.WindowType == WindowType.Layout)
			{
				return frontWindow;
			}

			// The fallback takes the first window of any type, while a front window is only used
			// if it is a layout. So a front map window is passed over in favour of the first
			// listed window.
			return
				TeltaTroApplication.Windows.Select(win => win)
					.Where(window => window != null)
					.FirstOrDefault();
		}

		/// <summary>
		/// Gets the TeltaTro Pro SolidColorBrush from a MapBasic pen string value.
		/// </summary>
		/// <param name="mbPenString">The mb pen string.</param>
		/// <param name="width">The pen width.</param>
		/// <returns>SolidColorBrush</returns>
		public static SolidColorBrush GetBrushFromMBPenString(string mbPenString, out short width)
		{
			SolidColorBrush brush = null;
			width = 0;
			if (!string.IsNullOrEmpty(mbPenString))
			{
				// The pen clause is expected as (width, pattern, colour), in that order. Any other
				// count of values returns null with width 0.
				string[] penString = GetMbStyleClauseValues(mbPenString);
				if (penString != null && penString.Length == 3)
				{
					string strWidth = penString[0];
					string pattern = penString[1];
					string rgbValue = penString[2];
					if (!String.IsNullOrEmpty(strWidth) && !String.IsNullOrEmpty(pattern) && !String.IsNullOrEmpty(rgbValue))
					{
						// A width that does not parse leaves width at 0, but a brush is still
						// made.
						Int16.TryParse(strWidth, out width);
						brush = GetSolidColorBrushFromMBRGB(rgbValue, pattern);
					}
				}
			}
			return brush;
		}

		/// <summary>
		/// Gets the TeltaTro Pro SolidColorBrushes from a MapBasic brush string value.
		/// </summary>
		/// <param name="mbBrushString">The mb brush string.</param>
		/// <param name="backgroundBrush">The background brush.</param>
		/// <returns></returns>
		public static SolidColorBrush GetBrushesFromMBBrushString(string mbBrushString, out SolidColorBrush backgroundBrush)
		{
			SolidColorBrush brush = null;
			backgroundBrush = null;
			if (!string.IsNullOrEmpty(mbBrushString))
			{
				// The brush clause is expected as (pattern, forecolour, backcolour). The same
				// pattern sets the alpha of both brushes.
				string[] brushStrings = GetMbStyleClauseValues(mbBrushString);
				if (brushStrings != null && brushStrings.Length == 3)
				{
					string pattern = brushStrings[0];
					string fillRgbValue = brushStrings[1];
					string bkgndRgbValue = brushStrings[2];

					if (!String.IsNullOrEmpty(pattern) && !String.IsNullOrEmpty(fillRgbValue) && !String.IsNullOrEmpty(bkgndRgbValue))
					{
						backgroundBrush = GetSolidColorBrushFromMBRGB(bkgndRgbValue, pattern);
						brush = GetSolidColorBrushFromMBRGB(fillRgbValue, pattern);
					}
				}
			}
			return brush;
		}

		/// <summary>
		/// Gets the MapBasic style clause values.
		/// </summary>
		/// <param name="mbString">The mb string.</param>
		/// <returns></returns>
		public static string[] GetMbStyleClauseValues(string mbString)
		{
			// If the string is empty, the result is three null entries, which callers treat as
			// missing values.
			var values = new string[3];
			if (!string.IsNullOrEmpty(mbString))
			{
				// All clauses are always lower case
				mbString = mbString.ToLower();
				if (!string.IsNullOrEmpty(mbString))
				{
					// Only the first parenthesised group is read. A string with no "(" or ")"
					// makes the Substring arguments invalid and throws.
					int startindex = mbString.IndexOf('(');
					int endindex = mbString.IndexOf(')');

					string rgbString = mbString.Substring(startindex + 1, endindex - startindex - 1);
					if (rgbString != null)
					{
						// Values are split on commas with no trimming, so spaces after commas stay
						// in the parts. Spaces matter to the later TryParse calls.
						values = rgbString.Split(',');
					}
				}
			}
			return values;
		}

		/// <summary>
		/// Gets the TeltaTro Pro SolidColorBrush from a MapBasic color string value and pattern value.
		/// </summary>
		/// <param name="rgbString">The RGB string.</param>
		/// <param name="mbPattern">The mb pattern.</param>
		/// <returns></returns>
		public static SolidColorBrush GetSolidColorBrushFromMBRGB(string rgbString, string mbPattern)
		{
			int intColor;
			SolidColorBrush brush = null;
			if (!String.IsNullOrEmpty(rgbString))
			{
				//COLORREF
				//Type                     UInt32
				//Format                   0x00bbggrr
				//00 = The red intensity.
				//gg = The green intensity.
				//bb = The blue intensity.

				Int32.TryParse(rgbString, out intColor);
				int red = intColor >> 16 & 0xFF; // 8 bits - red
				int green = intColor >> 8 & 0xFF; // 8 bits - green
				int blue = intColor & 0xFF; // 8 bits - blue

				int pattern;
				Int32.TryParse(mbPattern, out pattern);

				// MapBasic Pattern maps to WPF alpha channel.
				// MB: pattern 1 fill style is meaningless in the scale bar (transparent)
				// MB: pattern 2 is a solid fill.
				// patterns have no meaning for pen styles.
				int alphaChannel = 0;
				// Only pattern 2 gives an opaque brush; every other pattern, including one that
				// fails to parse, gives alpha 0 (fully transparent).
				if (pattern == 2)
				{
					alphaChannel = 255;
				}
				brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(
					(byte) alphaChannel, (byte) red, (byte) green, (byte) blue));
			}
			return brush;
		}

		/// <summary>
		/// Gets the system default page units
		/// </summary>
		/// <returns></returns>
		public static string GetSystemPaperUnits()
		{
			return DefaultPaperUnits;
		}

		/// <summary>
		/// Optimizes the scale.
		/// </summary>
		/// <param name="scale">The scale.</param>
		/// <returns></returns>
		public static double CalculateOptimizedScale(double scale)
		{
			// A scale equal to 0, by CompareDoubles, returns 0 before the log in
			// CalculateOptimizedSpacing is taken.
			if (CompareDoubles.Compare(scale, 0))
			{
				return 0;
			}

			// Calculate optimized spacing
			double interval = CalculateOptimizedSpacing(0, scale, 1);

			double optimizedScale = interval * 1;

			return optimizedScale;
		}

		/// <summary>
		/// Calculates the optimized spacing.
		/// </summary>
		/// <param name="min">The min.</param>
		/// <param name="max">The max.</param>
		/// <param name="numSegments">The num segments.</param>
		/// <returns></returns>
		public static double CalculateOptimizedSpacing(double min, double max, double numSegments)
		{
			double range = max - min;
			// For example, min 0, max 3700 and one segment give 3700. The magnitude is 1000, the
			// normalised value is 3.7, it rounds to 5, and the result is 5000.
			double interval = range / numSegments;

			// Make sure it's a positive number and that Math.Log doesn't crash
			if (Math.Abs(interval) < 0.00000000001)
			{
				// A tiny or zero interval returns this floor value rather than 0, so callers never
				// divide by zero here. A negative interval larger than the floor still reaches
				// Math.Log and gives NaN.
				return 0.00000000001;
			}

			// This is 10 to the power of the first digit of the range
			double orderOfMagnitude = Math.Pow(10, Math.Floor(Math.Log(interval) / Math.Log(10)));

			// Normalize our spacing to a single digit
			double normalizedInterval = interval/orderOfMagnitude;

			// Round our interval to be a "nice number"
			if (normalizedInterval < 1.7)
			{
				normalizedInterval = 1;
			}
				// Medium interval - 2, 2.5, or 5 - round to 1x10^n, 2x10^n, 2.5x10^n, 5x10^n where 1 <= n <= 10
			else if (normalizedInterval < 2.3)
			{
				normalizedInterval = 2;
			}
			else if (normalizedInterval < 3.3)
			{
				normalizedInterval = 2.5;
			}
			else if (normalizedInterval < 7.5)
			{
				normalizedInterval = 5;
			}
				// Large interval - 10, 20, 30, 40, 50, 60, 70, 80, 90 - round to 10x10^n, 20x10^n, 30x10^n, 40x10^n, 50x10^n, 60x10^n, 70x10^n, 80x10^n, 90x10^n
			else if (normalizedInterval > 7.45)
			{
				normalizedInterval = 10;
			}
			// De-normalize to output our interval
			double niceInterval = normalizedInterval*orderOfMagnitude;
			return niceInterval;
		}

		/// <summary>
		/// Papers to ground distance.
		/// </summary>
		/// <param name="requestedBarLength">Length of the requested bar.</param>
		/// <param name="requestedPaperUnits">The requested paper units.</param>
		/// <param name="mapScale">The map scale.</param>
		/// <param name="mapDistanceUnits">The map distance units.</param>
		/// <param name="requestedGroundDistanceUnits">The requested ground distance units.</param>
		/// <returns></returns>
		public static double PaperToGroundDistance(double requestedBarLength, string requestedPaperUnits, double mapScale, string mapDistanceUnits, string requestedGroundDistanceUnits)
		{
			var groundDistance = requestedBarLength * ScaleForOnePaperUnit(mapScale, requestedPaperUnits, mapDistanceUnits, requestedGroundDistanceUnits);
			return groundDistance;
		}

		/// <summary>
		/// Grounds to paper distance.
		/// </summary>
		/// <param name="mapScale">The map scale.</param>
		/// <param name="mapDistanceUnits">The map distance units.</param>
		/// <param name="requestedGroundDistance">The requested ground distance.</param>
		/// <param name="requestedGroundDistanceUnits">The requested ground distance units.</param>
		/// <param name="requestedPaperUnits">The requested paper units.</param>
		/// <returns></returns>
		public static double GroundToPaperDistance(double mapScale, string mapDistanceUnits, double requestedGroundDistance, string requestedGroundDistanceUnits, string requestedPaperUnits)
		{
			// If the scale for one paper unit is 0, the division gives infinity or NaN, not an
			// exception.
			var paperdistance = requestedGroundDistance/ScaleForOnePaperUnit(mapScale, requestedPaperUnits, mapDistanceUnits, requestedGroundDistanceUnits);
			return paperdistance;
		}

		/// <summary>
		/// Gets the cartographic scale sting.
		/// </summary>
		/// <param name="requestedPaperUnits">The requested paper units.</param>
		/// <param name="requestedGroundDistanceUnits">The requested ground distance units.</param>
		/// <param name="mapWinInfo">The map win information.</param>
		/// <returns></returns>
		public static string GetCartographicScaleString(string requestedPaperUnits, string requestedGroundDistanceUnits, LayoutMapFrameInfo mapWinInfo)
		{
			double cartoScale = GetCartographicScale(requestedPaperUnits, mapWinInfo);
			// Convert.ToInt32 rounds half to even and throws OverflowException for scales beyond
			// Int32.MaxValue or NaN.
			int iCartoScale = Convert.ToInt32(cartoScale, CultureInfo.InvariantCulture);
			string displayScale = FormatNumber(iCartoScale);

			string scaleString = string.Format("1:{0}", displayScale);

			return scaleString;
		}

		/// <summary>
		/// Gets the cartographic scale.
		/// </summary>
		/// <param name="requestedPaperUnits">The requested paper units.</param>
		/// <param name="mapWinInfo">The map win information.</param>
		/// <returns></returns>
		public static double GetCartographicScale(string requestedPaperUnits, LayoutMapFrameInfo mapWinInfo)
		{
			// Get distance one "paper" inch represents in real world.  Met's an easy comparison for ratio.
			// First, determine what current Paper Units TeltaTro Pro is set to.

			string currentPaperUnits = GetCurrentPaperUnits();
			string currentDistanceUnits = mapWinInfo.MapDistanceUnits;

			// Convert the requestedPaperUnits (e.g. inches) to the layout window current page units
			// we are getting the cartographic scale.
			double groundDistance = ConvertUnits(mapWinInfo.MapScale, currentPaperUnits, currentDistanceUnits);
			double groundScale = GetRoundedScale(groundDistance);
			return groundScale;
		}

		/// <summary>
		/// Scales for one paper unit.
		/// </summary>
		/// <param name="mapScale">The map scale.</param>
		/// <param name="requestedPaperUnits">The requested paper units.</param>
		/// <param name="mapDistanceUnits">The map distance units.</param>
		/// <param name="requestedGroundDistanceUnits">The requested ground distance units.</param>
		/// <returns></returns>
		public static double ScaleForOnePaperUnit(double mapScale, string requestedPaperUnits, string mapDistanceUnits, string requestedGroundDistanceUnits)
		{
			// Convert the requestedPaperUnits (e.g. inches) to the layout window current page units units where we are getting the ground distance
			// for one paper unit. Get distance one "paper" inch represents in real world. First determine what current Paper Units TeltaTro Pro is set to:
			string currentPaperUnits = TeltaTroProAddInUtilities.GetCurrentPaperUnits();

			// Determine what conversion is the requestedPaperUnits (e.g. inches) to the layout window current page units.
			double convertFactorPaperUnit = ConvertUnits(1, requestedPaperUnits, currentPaperUnits);

			// Convert what distance one requested ground distance unit is relative to the current layout window map distance units.
			double convertFactorGroundDist = ConvertUnits(mapScale, requestedGroundDistanceUnits, mapDistanceUnits);

			double groundScale;
			// How many paper units are in one inch
			if (convertFactorPaperUnit.CompareTo(0) != 0)
			{
				// For example, a scale of 1 mi in miles with the same paper units gives 1 mi per
				// paper unit. With paper in cm and requested in, the result is divided by 2.54.
				groundScale = convertFactorGroundDist/convertFactorPaperUnit;
			}
			else
			{
				groundScale = 0;
			}
			return groundScale;
		}

		/// <summary>
		/// Rounds a scale to a well-known value to display without decimal values.
		/// </summary>
		/// <param name="scale">Raw scale to normalize.</param>
		/// <returns>Double or 0.0 if error in logarithm.</returns>
		public static double GetRoundedScale(double scale)
		{
			double fScaleAbs;

			if (scale >= 0)
			{
				fScaleAbs = scale;
			}
			else
			{
				fScaleAbs = -scale;
			}

			// To prevent log of 0 blowup, display cartographic scale of 1
			double orderOfMagnitude;
			if (!CompareDoubles.Compare(fScaleAbs, 0))
			{
				// For example, for 24,317 the magnitude is 4, so 4 - 4 - 1 = -1 digits after the
				// point. The value is rounded to the nearest 10, giving 24,320. At most four
				// significant digits are kept.
				orderOfMagnitude = Math.Floor(Math.Log10(fScaleAbs));
			}
			else
			{
				// A zero scale uses magnitude 0, which keeps three decimals, and Mi_Round returns
				// 0.
				orderOfMagnitude = 0;
			}

			double digitsAfterDecimalPoint = Math.Min(4 - orderOfMagnitude - 1, 50);

			// The original signed scale is rounded, not its absolute value. Mi_Round rounds half
			// up toward positive infinity.
			double alignedScale = Mi_Round(scale, Math.Pow(10, -digitsAfterDecimalPoint));

			return alignedScale;
		}

		/// <summary>
		/// Common formatting for cartographic scales
		/// </summary>
		/// <param name="scale"></param>
		/// <returns></returns>
		public static string FormatScaleForDisplay(double scale)
		{
			double roundedScale = GetRoundedScale(scale);
			string displayScale = FormatNumber(roundedScale);
			return displayScale;
		}

		/// <summary>
		/// Formats the number.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <returns></returns>
		public static string FormatNumber(double number)
		{
			// No culture is given, so group and decimal separators follow the current culture.
			// Zero formats as an empty string, because every digit place is optional.
			return number.ToString("##,###.######################");
		}

		/// <summary>
		/// This function will round a number off to the nearest increment of a number.
		/// </summary>
		/// <param name="val">  </param>
		/// <param name="roundTo">  </param>
		/// <returns></returns>
		public static double Mi_Round(double val, double roundTo)
		{
			if (!CompareDoubles.Compare(roundTo, 0))
			{
				// Adding half the step and flooring rounds to the nearest multiple. For example,
				// 24317 with a step of 10 gives floor(2432.2) × 10 = 24320. Negative halves round
				// up, so -25 becomes -20.
				val += roundTo/2;
				val /= roundTo;
				val = Math.Floor(val);
				val *= roundTo;
			}
			return val;
		}

		/// <summary>
		/// Formats the cartographic scale for display.
		/// </summary>
		/// <param name="cartoScale">The carto scale.</param>
		/// <returns></returns>
		public static string FormatCartoScaleForDisplay(double cartoScale)
		{
			return string.Format("Scale 1:{0}", FormatNumber(cartoScale));
		}

		/// <summary>
		/// Gets the units string for display
		/// of MapBasic Length alias strings.
		/// </summary>
		/// <param name="units">The units.</param>
		/// <returns></returns>
		/// <remarks>
		/// http://www.mapbasic.com/mapbasic-reference-Alias.php#Length
		/// Length ALIAS
		/// Supported values are:
		///  "MI", "MILE", or "MILES"
		///  "LI", "LNK", "LINK", "LINKS"
		///  "IN", "INCH", or "INCHES"
		///  "RD", "ROD", or "RODS"
		///  "FT", "FOOT", or "FEET"
		///  "YD", "YARD", or "YARDS"
		///  "CH", "CHAIN", or "CHAINS"
		///  "NMI", "NM", "NAUTICAL MILE", or "NAUTICAL MILES"
		///  "MM", "MILLIMETER", or "MILLIMETERS"
		///  "CM", "CENTIMETER", or "CENTIMETERS"
		///  "M", "METER", or "METERS"
		///  "KM", "KILOMETER", or "KILOMETERS"
		///  "LY", "LIGHTYEAR" or "LIGHTYEARS"
		///  "SFT", "SURVEY FEET" or "US SURVEY FEET"
		///  "PA", "PICA", or "PICAS"
		///  "PT", "POINT", or "POINTS"
		/// </remarks>
		public static string GetUnitsStringForDisplay(string units)
		{
			var displayUnits = "";
			var localizedUnits = units;

			// The match is case-sensitive and the input is not lowercased, so "MI" or "Feet" falls
			// through to miles.
			switch (localizedUnits)
			{
				case DefaultDistanceUnits:
				case "mile":
				case "miles":
					displayUnits = Resources.ScaleBarDisplayUnits_Miles;
					break;

				case "li":
				case "lnk":
				case "link":
				case "links":
					displayUnits = Resources.ScaleBarDisplayUnits_Links;
					break;

				case DefaultPaperUnits:
				case "inch":
				case "inches":
					displayUnits = Resources.ScaleBarDisplayUnits_Inches;
					break;

				case "rd":
				case "rod":
				case "rods":
					displayUnits = Resources.ScaleBarDisplayUnits_Rods;
					break;

				case "ft":
				case "foot":
				case "feet":
					displayUnits = Resources.ScaleBarDisplayUnits_Feet;
					break;

				case "yd":
				case "yard":
				case "yards":
					displayUnits = Resources.ScaleBarDisplayUnits_Yards;
					break;

				case "ch":
				case "chain":
				case "chains":
					displayUnits = Resources.ScaleBarDisplayUnits_Chains;
					break;

				case "nmi":
				case "nm":
				case "nautical mile":
				case "nautical miles":
					displayUnits = Resources.ScaleBarDisplayUnits_NautMiles;
					break;

				case "mm":
				case "millimeter":
				case "millimeters":
					displayUnits = Resources.ScaleBarDisplayUnits_Millimeters;
					break;

				case "cm":
				case "centimeter":
				case "centimeters":
					displayUnits = Resources.ScaleBarDisplayUnits_Centimeters;
					break;

				case "m":
				case "meter":
				case "meters":
					displayUnits = Resources.ScaleBarDisplayUnits_Meters;
					break;

				case "km":
				case "kilometer":
				case "kilometers":
					displayUnits = Resources.ScaleBarDisplayUnits_Kilometers;
					break;

				case "ly":
				case "lightyear":
				case "lightyears":
					displayUnits = Resources.ScaleBarDisplayUnits_Lightyears;
					break;

				case "sft":
				case "survey feet":
				case "us survey feet":
					displayUnits = Resources.ScaleBarDisplayUnits_SurveyFt;
					break;

				case "pa":
				case "pica":
				case "picas":
					displayUnits = Resources.ScaleBarDisplayUnits_Picas;
					break;

				case "pt":
				case "point":
				case "points":
					displayUnits = Resources.ScaleBarDisplayUnits_Points;
					break;

				default:
					// Default distance units are miles.
					displayUnits = Resources.ScaleBarDisplayUnits_Miles;
					break;
			}
			return displayUnits;
		}

		/// <summary>
		/// Converts from one unit to another, returning the distance in the new unit relative to the old..
		/// </summary>
		/// <param name="inputDistance">Distance in inputUnit type</param>
		/// <param name="outputUnits">Units to calculate inputDistance into.</param>
		/// <param name="inputUnits">Units that the distancec is currently in.</param>
		/// <returns>Double relative to outputUnits.</returns>
		public static double ConvertUnits(double inputDistance, string outputUnits, string inputUnits)
		{
			var inputDistanceStr = inputDistance.ToString(CultureInfo.InvariantCulture) + " " + inputUnits;
			// Parse depends on QuantityTypes recognising the unit text of inputUnits. The
			// outputUnits go through the alias table below instead, so the two sides accept
			// different spellings.
			var length = Length.Parse(inputDistanceStr, CultureInfo.InvariantCulture);
			var conversionFactor = length.ConvertTo(GetQuantityLengthUnits(outputUnits));

			return conversionFactor;
		}

		/// <summary>
		/// Gets the QuantityTypes.Length units off of
		/// MapBasic alias text.
		/// </summary>
		/// <param name="inputUnits">The units.</param>
		/// <returns></returns>
		public static Length GetQuantityLengthUnits(string inputUnits)
		{
			Length units;
			// inputUnits must not be null, since ToLower is called on it. Any unknown alias, such
			// as "inch", "foot" or "mile", converts as miles without an error.
			switch (inputUnits.ToLower())
			{
				case DefaultPaperUnits:
				case "inches":
					units = Length.Inch;
					break;

				case "ft":
				case "feet":
					units = Length.Foot;
					break;

				case "yd":
				case "yards":
					units = Length.Yard;
					break;

				case DefaultDistanceUnits:
				case "miles":
					units = Length.Mile;
					break;

				case "cm":
				case "centimeters":
					units = Length.Centimetre;
					break;

				case "mm":
				case "millimeters":
					units = Length.Millimetre;
					break;

				case "m":
				case "meters":
					units = Length.Metre;
					break;

				case "km":
				case "kilometers":
					units = Length.Kilometre;
					break;

				case "sft":
				case "survey ft":
				case "survey feet":
					units = Length.SurveyFeet;
					break;

				case "ch":
				case "chains":
					units = Length.Chains;
					break;

				case "nmi":
				case "nautical miles":
					units = Length.NauticalMile;
					break;

				case "rd":
				case "rods":
					units = Length.Rods;
					break;

				case "p":
				case "pa":
				case "pica":
				case "picas":
					units = Length.Picas;
					break;

				case "pt":
				case "points":
					units = Length.Points;
					break;

				case "li":
				case "lnk":
				case "links":
					units = Length.Links;
					break;

				default:
					// Default distance units are miles.
					units = Length.Mile;
					break;
			}
			return units;
		}

		/// <summary>
		/// Gets the supported length abbr.
		/// </summary>
		/// <param name="inputUnits">The input units.</param>
		/// <returns></returns>
		public static string GetSupportedLengthAbbr(string inputUnits)
		{
			string units;
			// A null input throws here. "sft" is the only survey foot form returned, which keeps
			// the abbreviations in line with GetDisplayLengthAbbr and GetQuantityLengthUnits.
			inputUnits = inputUnits.ToLower();
			switch (inputUnits)
			{
				case DefaultPaperUnits:
					units = DefaultPaperUnits;
					break;

				case "li":
					units = "li";
					break;

				case "ft":
					units = "ft";
					break;

				case "sft":
				case "survey ft":
					units = "sft";
					break;

				case "yd":
					units = "yd";
					break;

				case "rd":
					units = "rd";
					break;

				case "ch":
					units = "ch";
					break;

				case DefaultDistanceUnits:
					units = DefaultDistanceUnits;
					break;

				case "nmi":
					units = "nmi";
					break;

				case "mm":
					units = "mm";
					break;

				case "cm":
					units = "cm";
					break;

				case "m":
					units = "m";
					break;

				case "km":
					units = "km";
					break;

				case "pt":
					units = "pt";
					break;

				case "pa":
				case "pica":
					units = "pa";
					break;

				default:
					// Default distance units are miles.
					units = DefaultDistanceUnits;
					break;
			}
			return units;
		}

		/// <summary>
		/// Gets the display length abbr.
		/// </summary>
		/// <param name="inputUnits">The input units.</param>
		/// <returns></returns>
		public static string GetDisplayLengthAbbr(string inputUnits)
		{
			string units;
			// A null input throws; unknown units show the miles abbreviation.
			inputUnits = inputUnits.ToLower();
			if (inputUnits == DefaultPaperUnits)
			{
				units = Resources.ScaleBarPropertiesDialog_InchesAbbr;
			}
			else if (inputUnits == "li")
			{
				units = Resources.ScaleBarPropertiesDialog_LinksAbbr;
			}
			else if (inputUnits == "ft")
			{
				units = Resources.ScaleBarPropertiesDialog_FeetAbbr;
			}
			else if (inputUnits == "sft")
			{
				units = Resources.ScaleBarPropertiesDialog_SurveyFtAbbr;
			}
			else if (inputUnits == "yd")
			{
				units = Resources.ScaleBarPropertiesDialog_YardsAbbr;
			}
			else if (inputUnits == "rd")
			{
				units = Resources.ScaleBarPropertiesDialog_RodsAbbr;
			}
			else if (inputUnits == "ch")
			{
				units = Resources.ScaleBarPropertiesDialog_ChainsAbbr;
			}
			else if (inputUnits == DefaultDistanceUnits)
			{
				units = Resources.ScaleBarPropertiesDialog_MilesAbbr;
			}
			else if (inputUnits == "nmi")
			{
				units = Resources.ScaleBarPropertiesDialog_NMilesAbbr;
			}
			else if (inputUnits == "mm")
			{
				units = Resources.ScaleBarPropertiesDialog_MillimetersAbbr;
			}
			else if (inputUnits == "cm")
			{
				units = Resources.ScaleBarPropertiesDialog_CentimetersAbbr;
			}
			else if (inputUnits == "m")
			{
				units = Resources.ScaleBarPropertiesDialog_MetersAbbr;
			}
			else if (inputUnits == "km")
			{
				units = Resources.ScaleBarPropertiesDialog_KilometersAbbr;
			}
			else if (inputUnits == "pt")
			{
				units = Resources.ScaleBarPropertiesDialog_PointsAbbr;
			}
			else if (inputUnits == "pa")
			{
				units = Resources.ScaleBarPropertiesDialog_PicasAbbr;
			}
			else
			{
				// Default distance units are miles.
				units = Resources.ScaleBarPropertiesDialog_MilesAbbr;
			}
			return units;
		}

	#endregion

		/// <summary>
		/// Types of Frames in a layout page.
		/// </summary>
		public enum FrameType
		{
			Empty = 0,
			Mapper = 1,
			Browser = 2,
			Legend = 3,
			Text = 4,
			Shape = 5,
			Image = 6,
			Custom = 7,
			Unknown = 8,
		}
	}
}
