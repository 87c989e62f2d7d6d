/*
 * Connects one legend designer window in the core to its legend data (a MapLegendProvider) and,
 * when there is one, to a WPF view. Most calls come from the core with a frame number. The number
 * is turned into the provider's LegendInfo or TextFrameInfo, and the change goes to the view if
 * there is one; otherwise it goes straight to the LegendControl or to the stored info. A static
 * map from core window ids to controllers is shared by every instance; the constructors only
 * create it, and entries are added and removed through RegisterWindow and Dispose. _onView records
 * which controls are already placed on the view, so AddToView adds only new ones. Methods the core
 * calls report success as 1/0 shorts or write through pointers. Structural changes end with
 * NotifyWinContentsChanged so the core knows the window changed. Dispose unregisters the window
 * and disposes the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The controller of one legend designer window (win): between the core's legend designer
    /// document (its MapLegendProvider, the legends of a map's layers) and its view (024's
    /// LegendDesignerControl), or, for legends made straight into a layout, no view. The core's
    /// calls (Module1's LegendDesigner* entry points) reach the legends through it: frames are
    /// numbered as the provider keeps them (legend frames and text frames each from 0).
    /// </summary>
    public class LegendDesignerController : ModalDialogController, ILegendDesignerController, IDisposable
    {
        #region Constructors

        /// <summary>
        /// The window id comes from the provider, or is 0 when there is none. The HwndSource is
        /// stored only after the chained constructors have run.
        /// </summary>
        public LegendDesignerController(HwndSource hwndSource, ILegendDesignerView legendDesignerView, MapLegendProvider provider)
            : this(provider != null ? provider.GetLegendDesignerWindow() : 0L, provider)
        {
            _hwndSource = hwndSource;
            SetView(legendDesignerView);
        }

        /// <summary>
        /// The caller supplies the window id; the control becomes the view.
        /// </summary>
        public LegendDesignerController(long win, LegendDesignerControl legendDesignerControl, MapLegendProvider provider)
            : this(win, provider)
        {
            SetView(legendDesignerControl);
        }

        /// <summary>
        /// A designer with no view: its legends go into a layout (LayoutController.CreateLegends).
        /// </summary>
        public LegendDesignerController(long win, MapLegendProvider provider)
            : base(ConstantsHelpId)
        {
            _win = win;
            _provider = provider;
            // Toolbar visibility defaults to true; IsToolBarVisible returns this value only when
            // the view keeps no setting of its own.
            _toolBarVisible = true;
            // The shared registry is created by whichever controller is constructed first, and
            // later instances reuse it.
            if (_windowControllerMap == null)
            {
                _windowControllerMap = new Dictionary<IntPtr, LegendDesignerController>();
            }
        }

        private void SetView(ILegendDesignerView view)
        {
            // A null view is accepted and leaves the controller without a view; a non-null view
            // gets a back reference to this controller.
            _view = view;
            if (_view != null)
            {
                _view.Controller = this;
            }
        }

        #endregion Constructors

        #region Controller Registration

        public static LegendDesignerController GetController(long win)
        {
            // Returns null both before any controller has been built and for a window that was
            // never registered.
            LegendDesignerController controller = null;
            if (_windowControllerMap != null)
            {
                _windowControllerMap.TryGetValue((IntPtr)win, out controller);
            }
            return controller;
        }

        public static void RegisterWindow(long win, LegendDesignerController controller)
        {
            // Requires a controller to have been constructed, because only the constructors create
            // the map. Dictionary.Add throws if the window id is already registered.
            _windowControllerMap.Add((IntPtr)win, controller);
        }

        public static void UnregisterWindow(long win)
        {
            // Removing an unknown id does nothing.
            if (_windowControllerMap != null)
            {
                _windowControllerMap.Remove((IntPtr)win);
            }
        }

        #endregion Controller Registration

        #region View and windows

        public ILegendDesignerView GetLegendDesignerView()
        {
            return _view;
        }

        /// <summary>
        /// The view's commands, which the host's ribbon runs (null without a view).
        /// </summary>
        public ILegendCommand LegendCommands
        {
            get { return _view as ILegendCommand; }
        }

        public IntPtr GetLegendMapWindow()
        {
            // Without a provider the map window handle is zero.
            return _provider != null ? (IntPtr)_provider.GetLegendMapWindow() : IntPtr.Zero;
        }

        public IntPtr GetLegendDesignerWindow()
        {
            return (IntPtr)_win;
        }

        public string GetWindowTitle()
        {
            return InteropUtility.GetWindowTitle(_win);
        }

        public bool SetWindowTitle(string windowTitle)
        {
            // Builds a MapBasic Set Window statement with the window's MapBasic id. Double quotes
            // in the title are doubled, so He said "x" becomes He said ""x"". A null title becomes
            // empty.
            return RunMapBasicCommand(string.Format("Set Window {0} Title \"{1}\"", InteropUtility.MapBasicWindowIDFromWindow(_win), (windowTitle ?? string.Empty).Replace("\"", "\"\"")));
        }

        public bool RunMapBasicCommand(string mbCommand)
        {
            return InteropUtility.RunMapBasicCommand(mbCommand, true, false);
        }

        public string GetStringResource(int resId)
        {
            return InteropUtility.GetResString(resId);
        }

        public IEnumerable<string> GetPaperUnitsList()
        {
            // A throwaway frame properties controller, given layer handle 0, is created only to
            // obtain the list of paper units.
            return new LegendFramePropertiesController(_provider, 0).GetPaperUnitsList();
        }

        /// <summary>
        /// Returns false and leaves both pointers untouched when there is no view, a pointer is
        /// null, or the view cannot report its size.
        /// </summary>
        public unsafe bool GetVisibleSize(int* plWidth, int* plHeight)
        {
            double width = 0;
            double height = 0;
            if (_view == null || plWidth == null || plHeight == null || !_view.GetVisibleSize(ref width, ref height))
            {
                return false;
            }
            *plWidth = (int)Math.Round(width);
            *plHeight = (int)Math.Round(height);
            return true;
        }

        public void NotifyWinContentsChanged()
        {
            // Nearly every structural change below ends here, so the core learns that the window's
            // contents changed.
            Module1.dmWinContentsChanged(_win);
        }

        /// <summary>
        /// Keys the view does not handle go to the core (its accelerators).
        /// </summary>
        public void NotifyKeyDown(KeyEventArgs e)
        {
            // Only keys the view left unhandled are passed on. The WPF key is converted to a Win32
            // virtual-key code, and the modifier flags are cast to short.
            if (e != null && !e.Handled)
            {
                Module1.LayoutKeyDown(_win, KeyInterop.VirtualKeyFromKey(e.Key), (short)Keyboard.Modifiers);
            }
        }

        public void OnContextMenuRequested()
        {
            // Makes this designer the core's front window before the context menu is handled.
            Module1.SetFrontWindow(_win);
        }

        public void ReportErrors(bool bImmediate)
        {
            // The provider's errors are recorded first, then reported, at once when bImmediate is
            // true.
            _provider?.SetErrors();
            InteropUtility.ReportErrors(bImmediate);
        }

        public void OnFrameSelectionChanged()
        {
            UpdateMenuItemState();
        }

        public void OnGuidelinesChanged()
        {
            UpdateMenuItemState();
        }

        public void UpdateMenuItemState()
        {
            // WPF then asks every command's CanExecute again, so selection and guideline changes
            // refresh the enabled state of menu items.
            CommandManager.InvalidateRequerySuggested();
        }

        public void ScrollIntoView()
        {
            // Takes the last legend, in the provider's order, that has a control; nothing happens
            // when there is no view or no such legend.
            LegendControl legend = Legends().Select(info => info.pLegendControl).LastOrDefault(control => control != null);
            if (_view != null && legend != null)
            {
                _view.BringIntoView(legend);
            }
        }

        public void ShowHideToolBar(bool show)
        {
            // The field is updated even when the view keeps its own setting, so the value survives
            // if the view is replaced.
            _toolBarVisible = show;
            var settings = _view as ILegendDesignerGuiSettings;
            if (settings != null)
            {
                settings.IsToolBarVisible = show;
            }
        }

        public bool IsToolBarVisible()
        {
            var settings = _view as ILegendDesignerGuiSettings;
            return settings != null ? settings.IsToolBarVisible : _toolBarVisible;
        }

        /// <summary>
        /// Undo, Cut, Copy, Paste and Delete from the core's Edit menu: the designer deletes its
        /// selected frames; the others are not the designer's.
        /// </summary>
        public bool OnCommand(RoutedCommand command)
        {
            // Only Delete is handled, and only while the view allows frames to be removed. Legend
            // frames are removed before text frames; text frames flagged SelectForRemove go as
            // well. Every other command returns false and is left to the caller.
            if (command == ApplicationCommands.Delete && CanRemoveFrames() != 0)
            {
                RemoveSelectedLegendFrames();
                RemoveSelectedTitlesFrames(true);
                return true;
            }
            return false;
        }

        #endregion View and windows

        #region Creating and arranging

        /// <summary>
        /// Makes the legends of the document's map (and puts them on the view, arranged from the
        /// auto-arrange start); true when the designer has legends.
        /// </summary>
        public bool InitializeView()
        {
            if (_provider == null)
            {
                return false;
            }
            // CreateLegends is called before AddToView, so the new controls exist when the view is
            // filled.
            _provider.CreateLegends();
            AddToView(_autoArrangeStart.X, _autoArrangeStart.Y);
            // Returns true when the provider has any legend or text frame, even if none was newly
            // added to the view.
            return _provider.NumLegends() > 0 || _provider.NumOfTextLegends() > 0;
        }

        public bool InitializeView(ILegendDesignerView view, double x, double y)
        {
            SetView(view);
            SetAutoArrangeStart(x, y);
            // The view and the auto-arrange start are set before InitializeView, which reads both.
            return InitializeView();
        }

        public void SetAutoArrangeStart(double x, double y)
        {
            _autoArrangeStart = new Point(x, y);
        }

        /// <summary>
        /// Puts the legends and text frames not on the view yet onto it, at x, y, arranged.
        /// </summary>
        public bool AddToView(double x, double y)
        {
            // Nothing can be placed without both a view and a provider.
            if (_view == null || _provider == null)
            {
                return false;
            }
            bool added = false;
            // Controls already in _onView are skipped, so repeated calls never add a legend twice.
            // Every new legend is first placed at the same x, y.
            foreach (LegendInfo info in Legends().Where(info => info.pLegendControl != null && !_onView.Contains(info.pLegendControl)))
            {
                info.pLegendControl.LegendDesignerController = this;
                if (_view.AddLegend(info.pLegendControl, x, y))
                {
                    _onView.Add(info.pLegendControl);
                    // Visibility is applied after the view accepts the control, so legends hidden
                    // in the provider stay hidden.
                    _view.SetLegendVisibility(info.pLegendControl, info.bVisible);
                    added = true;
                }
            }
            var textView = _view as ILegendTextView;
            // Text frames go to their own stored positions, not to x, y. They are placed only when
            // the view also implements ILegendTextView.
            foreach (TextFrameInfo info in _provider.TextFrames.Where(info => info.pLegendTitle != null && !_onView.Contains(info.pLegendTitle)))
            {
                if (textView != null && textView.AddTitleFrame(info.pLegendTitle, info.posX, info.posY))
                {
                    _onView.Add(info.pLegendTitle);
                    added = true;
                }
            }
            // _layout >= 0 covers vertical (0) and horizontal (1). Custom layout (-1) leaves new
            // legends stacked at x, y.
            if (added && _layout >= 0)
            {
                _view.AutoArrange(_layout == VerticalLayout, Legends().Select(info => info.pLegendControl).Where(control => control != null), x, y);
            }
            // The core is notified even when nothing was added.
            NotifyWinContentsChanged();
            return added;
        }

        /// <summary>
        /// Adds the designer's visible legends to a layout at x, y (inches; NaN: at the layout's
        /// next free place), making them first when the designer has none yet.
        /// </summary>
        public bool AddToLayout(LayoutController layoutController, double x, double y)
        {
            if (_provider == null)
            {
                return false;
            }
            // Legends are created only when the provider has none, so an existing set is reused as
            // it is.
            if (_provider.NumLegends() == 0)
            {
                _provider.CreateLegends();
            }
            // Hidden legends and entries without a control are not sent to the layout.
            List<LegendInfo> legends = Legends().Where(info => info.pLegendControl != null && info.bVisible).ToList();
            foreach (LegendInfo info in legends)
            {
                // Each control points back to this controller, so later calls such as
                // NotifyLegendControlRemoved reach it from the layout.
                info.pLegendControl.LegendDesignerController = this;
            }
            return layoutController.AddLegendFrames(legends, x, y);
        }

        /// <summary>
        /// Legends for the document's layers that have none yet.
        /// </summary>
        public void AddFrames()
        {
            // AddToView runs only when CreateLegends reports that it made at least one legend.
            if (_provider != null && _provider.CreateLegends() > 0)
            {
                AddToView(_autoArrangeStart.X, _autoArrangeStart.Y);
            }
        }

        /// <summary>
        /// A new, empty text frame at the auto-arrange start.
        /// </summary>
        public void AddTitleFrame()
        {
            if (_provider != null)
            {
                // The provider gets a text frame with empty text at the auto-arrange start, and
                // AddToView then places it on the view.
                _provider.AddTextFrame(string.Empty, _autoArrangeStart.X, _autoArrangeStart.Y, true);
                AddToView(_autoArrangeStart.X, _autoArrangeStart.Y);
            }
        }

        /// <summary>
        /// The text frame dialog for a new frame; its text becomes a text frame (through the
        /// core's Add Designer Text statement).
        /// </summary>
        public void AddTitleFrames()
        {
            var properties = new LegendTextFrameProperties(new LegendTextFrame(string.Empty));
            var dialogController = new LegendTextFramePropertiesController(_provider);
            properties.Controller = dialogController;
            // Nothing is added here directly. If the dialog is accepted, the generated statement
            // runs in the core, and the frame arrives through the core.
            if (dialogController.ShowDialog(properties))
            {
                string statement = properties.GenerateAddTextFrameMapBasic(InteropUtility.MapBasicWindowIDFromWindow(_win));
                if (!string.IsNullOrEmpty(statement))
                {
                    RunMapBasicCommand(statement);
                }
            }
        }

        /// <summary>
        /// Arranges the legends: 0 vertically, 1 horizontally, anything else leaves them where
        /// the user put them.
        /// </summary>
        public void ArrangeLegendWindowLayout(int orientation)
        {
            // 0 gives SetAutoLayout(true), 1 gives SetAutoLayout(false), and any other value, such
            // as 5, sets the custom layout (-1).
            if (orientation == VerticalLayout || orientation == HorizontalLayout)
            {
                SetAutoLayout(orientation == VerticalLayout);
            }
            else
            {
                SetCustomLayout();
            }
        }

        public int GetLayout()
        {
            return _layout;
        }

        public void SetCustomLayout()
        {
            // Only the flag changes; frames stay where they are. SetFramePosition calls this, so
            // positioning a frame explicitly turns automatic arranging off.
            _layout = CustomLayout;
        }

        public void SetAutoLayout(bool bVertical)
        {
            _layout = bVertical ? VerticalLayout : HorizontalLayout;
            // The view arranges all legends at once; without a view only the flag is set and the
            // core is notified.
            _view?.AutoArrange(bVertical);
            NotifyWinContentsChanged();
        }

        /// <summary>
        /// Arranges the legends again when they are arranged automatically.
        /// </summary>
        public void RefreshAutoArrange()
        {
            // In custom layout nothing moves.
            if (_layout == VerticalLayout || _layout == HorizontalLayout)
            {
                _view?.AutoArrange(_layout == VerticalLayout);
            }
        }

        #endregion Creating and arranging

        #region Refreshing

        public bool UpdateSwatches(UIntPtr hParentVl)
        {
            bool updated = false;
            // LegendsOf returns an empty list when there is no provider, so the loop needs no
            // provider check. A zero handle covers all legends.
            foreach (LegendInfo info in LegendsOf(hParentVl))
            {
                // The |= keeps true once any legend reports updated swatches, and every legend is
                // invalidated whether it changed or not.
                updated |= _provider.UpdateLegendSwatches(info);
                InvalidateLegend(info, true);
            }
            return updated;
        }

        public bool UpdateReferenceSamples()
        {
            return _provider != null && _provider.UpdateLegendReferenceSamples();
        }

        public bool RefreshStyles()
        {
            return RefreshStyles(UIntPtr.Zero);
        }

        /// <summary>
        /// The rows of the layer's legends (all legends for a zero handle) are read from the
        /// core again.
        /// </summary>
        public bool RefreshStyles(UIntPtr hParentVl)
        {
            bool refreshed = false;
            foreach (LegendInfo info in LegendsOf(hParentVl))
            {
                // Only legends whose styles actually changed are invalidated.
                if (_provider.RefreshStyles(info))
                {
                    InvalidateLegend(info, true);
                    refreshed = true;
                }
            }
            // Centring, re-arranging and notification happen once after the loop, and only if at
            // least one legend changed.
            if (refreshed)
            {
                _provider.CenterSwatches();
                RefreshAutoArrange();
                NotifyWinContentsChanged();
            }
            return refreshed;
        }

        public bool QuickRefresh()
        {
            // Same as a full refresh of every legend.
            return RefreshStyles();
        }

        /// <summary>
        /// A theme layer's legend is made again from the theme (1), or there is no such legend (0).
        /// </summary>
        public int UpdateThemeLegend(ulong hMapLayer)
        {
            LegendInfo info = _provider?.GetLegendInfo(hMapLayer);
            if (info == null)
            {
                // Returns 0 for a layer without a legend.
                return 0;
            }
            bool refreshed = _provider.RefreshStyles(info);
            // The legend is redrawn even when refreshing reported no change, but then 0 is
            // returned.
            InvalidateLegend(info, true);
            return refreshed ? 1 : 0;
        }

        public bool UpdateThemeColumnsNumber(LegendControl legend)
        {
            // Fails when no columns were requested or the legend has no styles.
            if (legend == null || legend.ColumnsRequested <= 0 || legend.NumStyles <= 0)
            {
                return false;
            }
            // The column count is capped by the number of styles: 4 requested with 3 styles gives
            // 3 columns. ColumnsRequested itself is not changed.
            int columns = Math.Min(legend.ColumnsRequested, legend.NumStyles);
            _view?.SetLegendColumns(legend, columns);
            return true;
        }

        public void InvalidateLegend(int frameID, bool bInvalidateRowDisplay)
        {
            InvalidateLegend(Legend(frameID), bInvalidateRowDisplay);
        }

        public void InvalidateTextFrame(int frameID)
        {
            // Does nothing for an unknown frame or a view without text-frame support.
            TextFrameInfo info = TextFrame(frameID);
            var textView = _view as ILegendTextView;
            if (info != null && textView != null)
            {
                textView.UpdateTextControl(info.pLegendTitle);
            }
        }

        /// <summary>
        /// A missing legend or control is ignored.
        /// </summary>
        private void InvalidateLegend(LegendInfo info, bool bInvalidateRowDisplay)
        {
            if (info == null || info.pLegendControl == null)
            {
                return;
            }
            if (_view != null)
            {
                // With a view, the view updates the control; without one, the control updates
                // itself.
                _view.UpdateControl(info.pLegendControl, bInvalidateRowDisplay);
            }
            else
            {
                info.pLegendControl.UpdateControl(bInvalidateRowDisplay);
            }
        }

        #endregion Refreshing

        #region Frames

        public int GetFramesCount()
        {
            // Legend frames and text frames are counted separately; each count is 0 without a
            // provider.
            return _provider != null ? _provider.NumLegends() : 0;
        }

        public int GetTitleFramesCount()
        {
            return _provider != null ? _provider.NumOfTextLegends() : 0;
        }

        public int GetAllFramesCount()
        {
            return GetFramesCount() + GetTitleFramesCount();
        }

        public int GetLegendFrameId(LegendControl legend)
        {
            // Returns -1 without a provider; otherwise the provider's key for the control's entry.
            return _provider != null ? _provider.GetLegendKey(_provider.GetLegendInfo(legend)) : -1;
        }

        public int GetLegendFrameId(ulong hMapLayer)
        {
            return _provider != null ? _provider.GetLegendFrameId(hMapLayer) : -1;
        }

        public bool IsMapLayerInLegend(ulong hMapLayer)
        {
            // Frame ids start at 0, so any negative id means the layer has no legend.
            return GetLegendFrameId(hMapLayer) >= 0;
        }

        public ulong GetFrameMapLayerHandle(int frameID)
        {
            LegendInfo info = Legend(frameID);
            // Unknown frames give defaults here and below: handle 0, vector source, not visible,
            // not refreshable, alpha 255.
            return info != null ? info.hMapLayer : 0;
        }

        public LegendSource GetFrameLegendSource(int frameID)
        {
            LegendInfo info = Legend(frameID);
            return info != null ? info.legendSource : LegendSource.vector;
        }

        public bool IsThemeFrame(int frameId)
        {
            LegendInfo info = Legend(frameId);
            // A legend counts as a theme's when its source is ranged or when the core reports the
            // layer as a theme.
            return info != null && (info.legendSource == LegendSource.ranged || Module1.MapLayerIsTheme(info.hMapLayer) != 0);
        }

        public bool IsFrameVisible(int frameID)
        {
            LegendInfo info = Legend(frameID);
            return info != null && info.bVisible;
        }

        public bool IsFrameRefreshable(int frameID)
        {
            LegendInfo info = Legend(frameID);
            return info != null && info.bRefreshable;
        }

        public int GetLegendAlpha(int frameId)
        {
            LegendInfo info = Legend(frameId);
            return info != null ? info.alpha : 255;
        }

        public bool GetLegendSwatchSmoothing()
        {
            // True when any legend uses enhanced rendering; false when there are none.
            return Legends().Any(info => info.bEnhancedRendering);
        }

        public bool SetLegendFrameVisibility(ulong hMapLayer, bool bVisible)
        {
            LegendInfo info = _provider?.GetLegendInfo(hMapLayer);
            if (info == null)
            {
                return false;
            }
            // The flag is stored even without a view, so AddToView and AddToLayout later honour
            // it.
            info.bVisible = bVisible;
            if (_view != null && info.pLegendControl != null)
            {
                _view.SetLegendVisibility(info.pLegendControl, bVisible);
            }
            NotifyWinContentsChanged();
            return true;
        }

        public void RemoveLegendFrame(int frameId)
        {
            // An unknown frame id reaches RemoveLegend as null and is ignored.
            RemoveLegend(Legend(frameId));
        }

        public void RemoveLegendFrame(ulong hMapLayer)
        {
            RemoveLegend(_provider?.GetLegendInfo(hMapLayer));
        }

        public void RemoveAllLegends()
        {
            // The list is copied first, because each removal destroys the provider's entry while
            // the loop runs.
            foreach (LegendInfo info in Legends().ToList())
            {
                RemoveLegend(info);
            }
        }

        public void RemoveSelectedLegendFrames()
        {
            if (_view == null)
            {
                return;
            }
            // Without a view nothing is selected. Selection is asked of the view, and the matches
            // are copied before any removal.
            foreach (LegendInfo info in Legends().Where(info => info.pLegendControl != null && _view.IsLegendFrameSelected(info.pLegendControl)).ToList())
            {
                RemoveLegend(info);
            }
        }

        /// <summary>
        /// Removes the selected text frames (with useRemoveFlag, also those marked for removal).
        /// </summary>
        public void RemoveSelectedTitlesFrames(bool useRemoveFlag)
        {
            var textView = _view as ILegendTextView;
            // Text frames can be removed only through a view that supports them.
            if (textView == null || _provider == null)
            {
                return;
            }
            // With useRemoveFlag, frames flagged SelectForRemove are removed too, even when they
            // are not selected. The matches are copied before the provider's entries are
            // destroyed.
            foreach (TextFrameInfo info in _provider.TextFrames.Where(info => info.pLegendTitle != null
                && (textView.IsTitleFrameSelected(info.pLegendTitle) || (useRemoveFlag && info.pLegendTitle.SelectForRemove))).ToList())
            {
                textView.RemoveTitleFrame(info.pLegendTitle);
                _onView.Remove(info.pLegendTitle);
                _provider.DestroyTextFrameInfo(info);
            }
            // The core is notified even when no frame was removed.
            NotifyWinContentsChanged();
        }

        /// <summary>
        /// A legend frame was removed in the view (or from a layout): the designer lets it go.
        /// </summary>
        public void NotifyLegendControlRemoved(LegendControl legend)
        {
            // The view already removed the control, so only the bookkeeping and the provider's
            // entry are cleared. Unknown controls are ignored.
            LegendInfo info = _provider?.GetLegendInfo(legend);
            if (info != null)
            {
                _onView.Remove(legend);
                _provider.DestroyLegendInfo(info);
                NotifyWinContentsChanged();
            }
        }

        private void RemoveLegend(LegendInfo info)
        {
            if (info == null)
            {
                return;
            }
            // The control leaves the view only when both exist.
            if (_view != null && info.pLegendControl != null)
            {
                _view.RemoveLegend(info.pLegendControl);
                _onView.Remove(info.pLegendControl);
            }
            // The provider's entry is destroyed in every case, view or not.
            _provider.DestroyLegendInfo(info);
            NotifyWinContentsChanged();
        }

        public short SelectTitleFrame(int frameID)
        {
            TextFrameInfo info = TextFrame(frameID);
            var textView = _view as ILegendTextView;
            // Returns 1 only when the frame exists, the view supports text frames, and it selected
            // the frame.
            return (short)(info != null && textView != null && textView.SelectTitleFrame(info.pLegendTitle) ? 1 : 0);
        }

        public short CanRemoveAllGuideLines()
        {
            var settings = _view as ILegendDesignerGuiSettings;
            // These checks return 0 when the view has no ILegendDesignerGuiSettings.
            return (short)(settings != null && settings.CanRemoveAllGuideLines ? 1 : 0);
        }

        public short CanRemoveFrames()
        {
            var settings = _view as ILegendDesignerGuiSettings;
            return (short)(settings != null && settings.CanRemoveFrames ? 1 : 0);
        }

        public short CanEditProperties()
        {
            var settings = _view as ILegendDesignerGuiSettings;
            return (short)(settings != null && settings.CanEditProperties ? 1 : 0);
        }

        /// <summary>
        /// One frame is selected and it is a theme's legend.
        /// </summary>
        public short CanModifyTheme()
        {
            // SelectedLegendId is -1 unless exactly one legend frame is selected, so a multiple
            // selection returns 0.
            int selected = SelectedLegendId();
            return (short)(selected >= 0 && IsThemeFrame(selected) ? 1 : 0);
        }

        #endregion Frames

        #region Frame size, position, columns and order

        public double GetFrameWidth(int frameID)
        {
            LegendInfo info = Legend(frameID);
            // Unknown frames give -1. With a view its laid-out width is used; without one, the
            // control's measured desired size.
            return info == null || info.pLegendControl == null ? -1 : (_view != null ? _view.GetLegendWidth(info.pLegendControl) : info.pLegendControl.MeasureDesiredSize().Width);
        }

        public double GetFrameHeight(int frameID)
        {
            LegendInfo info = Legend(frameID);
            return info == null || info.pLegendControl == null ? -1 : (_view != null ? _view.GetLegendHeight(info.pLegendControl) : info.pLegendControl.MeasureDesiredSize().Height);
        }

        public short SetFrameHeight(int frameID, double height)
        {
            LegendInfo info = Legend(frameID);
            // Non-positive heights are rejected.
            if (info == null || info.pLegendControl == null || height <= 0)
            {
                return 0;
            }
            if (_view != null)
            {
                return (short)(_view.SetLegendHeight(info.pLegendControl, height) ? 1 : 0);
            }
            // Without a view the height is stored as a request on the control, and that always
            // succeeds.
            info.pLegendControl.ContainerHeightRequested = height;
            return 1;
        }

        public unsafe bool GetFramePosition(int frameID, DPNT* pPosition)
        {
            LegendInfo info = Legend(frameID);
            // A null pointer or unknown frame returns false without writing.
            if (info == null || pPosition == null)
            {
                return false;
            }
            double x = info.posX;
            double y = info.posY;
            // The stored position is the default; the view's actual position overrides it, and if
            // the view cannot report it the method fails.
            if (_view != null && info.pLegendControl != null && !_view.GetLegendPosition(info.pLegendControl, ref x, ref y))
            {
                return false;
            }
            pPosition->x = x;
            pPosition->y = y;
            return true;
        }

        public unsafe short SetFramePosition(int frameID, DPNT* pPosition)
        {
            LegendInfo info = Legend(frameID);
            if (info == null || pPosition == null)
            {
                return 0;
            }
            // The stored position changes before the view is asked, so it stays updated even when
            // the view refuses and 0 is returned.
            info.posX = pPosition->x;
            info.posY = pPosition->y;
            if (_view != null && info.pLegendControl != null && !_view.SetLegendPosition(info.pLegendControl, pPosition->x, pPosition->y))
            {
                return 0;
            }
            // An explicitly placed frame switches the designer to custom layout.
            SetCustomLayout();
            return 1;
        }

        public int GetFrameColumnsNumber(int frameID)
        {
            LegendControl legend = LegendControlOf(frameID);
            // Reports the larger of the actual and requested counts: 2 actual with 3 requested
            // gives 3. An unknown frame gives -1.
            return legend == null ? -1 : Math.Max(legend.ColumnsNumber, legend.ColumnsRequested);
        }

        public short SetFrameColumnsNumber(int frameID, int columnsNumber)
        {
            LegendControl legend = LegendControlOf(frameID);
            if (legend == null || columnsNumber <= 0)
            {
                return 0;
            }
            // The request is stored even without a view, so it survives until a view lays the
            // legend out.
            legend.ColumnsRequested = columnsNumber;
            _view?.SetLegendColumns(legend, columnsNumber);
            return 1;
        }

        public short SetFrameOrder(int frameID, LegendOrder orderType)
        {
            LegendInfo info = Legend(frameID);
            if (info == null || info.pLegendControl == null)
            {
                return 0;
            }
            Order order;
            unsafe
            {
                // The order is converted together with the alphabetic-sort flag. If conversion
                // fails, 0 is returned and nothing is stored.
                if (!LegendDesignerInterop.ConvertLegendOrderToLDOrder(orderType, &order, info.bSortAlphabeticOrder))
                {
                    return 0;
                }
            }
            // The chosen order is stored before the view applies it.
            info.loOrder = orderType;
            if (_view != null)
            {
                return (short)(_view.SetLegendOrder(info.pLegendControl, order) ? 1 : 0);
            }
            info.pLegendControl.LabelOrder = order;
            return 1;
        }

        public short SetFrameRowDisplayIndex(int frameID, int rowID, int displayIndex)
        {
            LegendControl legend = LegendControlOf(frameID);
            if (legend == null)
            {
                return 0;
            }
            // The row's display position is set by the view if there is one, otherwise on the
            // control.
            bool set = _view != null ? _view.SetLegendRowDisplayIndex(legend, rowID, displayIndex) : legend.SetRowDisplayIndex(rowID, displayIndex);
            return (short)(set ? 1 : 0);
        }

        public short SetFramePrefUnits(int frameID, int units)
        {
            LegendInfo info = Legend(frameID);
            if (info == null)
            {
                return 0;
            }
            // The units value is narrowed to short and stored without checking.
            info.prefUnits = (short)units;
            return 1;
        }

        #endregion Frame size, position, columns and order

        #region Titles and fonts

        public unsafe bool GetFrameTitle(int frameID, char* title, int lenBuf)
        {
            LegendControl legend = LegendControlOf(frameID);
            // A null title is written as an empty string; the buffer length is passed as its
            // capacity.
            return legend != null && InteropUtility.StringToChar(legend.Title ?? string.Empty, title, (ulong)lenBuf, true);
        }

        public unsafe bool GetFrameSubtitle(int frameID, char* subtitle, int lenBuf)
        {
            LegendControl legend = LegendControlOf(frameID);
            return legend != null && InteropUtility.StringToChar(legend.Subtitle ?? string.Empty, subtitle, (ulong)lenBuf, true);
        }

        public unsafe short SetFrameTitle(int frameID, char* title)
        {
            LegendControl legend = LegendControlOf(frameID);
            if (legend == null || title == null)
            {
                return 0;
            }
            // Reads the core's null-terminated UTF-16 text. Only the title is redrawn, not the
            // rows.
            legend.Title = new string(title);
            InvalidateLegend(frameID, false);
            return 1;
        }

        public unsafe short SetFrameSubtitle(int frameID, char* subtitle)
        {
            LegendControl legend = LegendControlOf(frameID);
            if (legend == null || subtitle == null)
            {
                return 0;
            }
            legend.Subtitle = new string(subtitle);
            InvalidateLegend(frameID, false);
            return 1;
        }

        /// <summary>
        /// The text is no empty or blank string.
        /// </summary>
        public bool CheckStringForamt(ulong hText)
        {
            // A zero handle is rejected before the core is asked whether the text is empty.
            return hText != 0 && !InteropUtility.IsStringEmpty(hText);
        }

        public unsafe bool GetFrameTitleFont(XFONT* font, int frameID)
        {
            LegendControl legend = LegendControlOf(frameID);
            // The control's font getter is handed to the conversion, which fills the core's XFONT.
            return legend != null && InteropUtility.FontToCore(legend.GetTitleFont, font);
        }

        public unsafe bool GetFrameSubtitleFont(XFONT* font, int frameID)
        {
            LegendControl legend = LegendControlOf(frameID);
            return legend != null && InteropUtility.FontToCore(legend.GetSubtitleFont, font);
        }

        public unsafe bool GetFrameStyleFont(XFONT* font, int frameID)
        {
            LegendControl legend = LegendControlOf(frameID);
            return legend != null && InteropUtility.FontToCore(legend.GetRowsFont, font);
        }

        public unsafe short SetFrameTitleFont(int frameID, XFONT* pFont)
        {
            LegendControl legend = LegendControlOf(frameID);
            // The setter is applied through FontFromCore, and 1 is returned only when the font was
            // converted and set.
            return (short)(legend != null && InteropUtility.FontFromCore(pFont, legend.SetTitleFont) ? 1 : 0);
        }

        public unsafe short SetFrameSubtitleFont(int frameID, XFONT* pFont)
        {
            LegendControl legend = LegendControlOf(frameID);
            return (short)(legend != null && InteropUtility.FontFromCore(pFont, legend.SetSubtitleFont) ? 1 : 0);
        }

        public unsafe short SetFrameRowsFont(int frameID, XFONT* pFont)
        {
            LegendControl legend = LegendControlOf(frameID);
            return (short)(legend != null && InteropUtility.FontFromCore(pFont, legend.SetRowsFont) ? 1 : 0);
        }

        public short TitleFontEdited(int frameID)
        {
            LegendControl legend = LegendControlOf(frameID);
            // Reports whether the user has edited the title font; unknown frames give 0.
            return (short)(legend != null && legend.TitleFontEdited ? 1 : 0);
        }

        public short SubtitleFontEdited(int frameID)
        {
            LegendControl legend = LegendControlOf(frameID);
            return (short)(legend != null && legend.SubtitleFontEdited ? 1 : 0);
        }

        #endregion Titles and fonts

        #region Text frames

        public unsafe bool GetTextFrameText(int frameID, char* text, int lenBuf)
        {
            TextFrameInfo info = TextFrame(frameID);
            // TextFrame never returns an entry without pLegendTitle, so it can be used directly
            // here and below.
            return info != null && InteropUtility.StringToChar(info.pLegendTitle.Text ?? string.Empty, text, (ulong)lenBuf, true);
        }

        public unsafe short SetTextFrameText(int frameID, char* text)
        {
            TextFrameInfo info = TextFrame(frameID);
            if (info == null || text == null)
            {
                return 0;
            }
            // The new text replaces the old and the view's text control is refreshed.
            info.pLegendTitle.Text = new string(text);
            InvalidateTextFrame(frameID);
            return 1;
        }

        public unsafe bool GetTextFrameTextFont(XFONT* font, int frameID)
        {
            TextFrameInfo info = TextFrame(frameID);
            return info != null && InteropUtility.FontToCore(info.pLegendTitle.GetTitleFont, font);
        }

        public unsafe short SetTextFrameTextFont(int frameID, XFONT* pFont)
        {
            TextFrameInfo info = TextFrame(frameID);
            return (short)(info != null && InteropUtility.FontFromCore(pFont, info.pLegendTitle.SetTitleFont) ? 1 : 0);
        }

        public short TextFrameTextFontEdited(int frameID)
        {
            TextFrameInfo info = TextFrame(frameID);
            return (short)(info != null && info.pLegendTitle.TextFontEdited ? 1 : 0);
        }

        public double GetTextFrameWidth(int frameID)
        {
            TextFrameInfo info = TextFrame(frameID);
            var textView = _view as ILegendTextView;
            // Without a text view the stored frameWidth is used; GetTextFrameHeight returns 0 in
            // that case instead.
            return info == null ? 0 : (textView != null ? textView.GetTextFrameWidth(info.pLegendTitle) : info.frameWidth);
        }

        public double GetTextFrameHeight(int frameID)
        {
            TextFrameInfo info = TextFrame(frameID);
            var textView = _view as ILegendTextView;
            return info == null || textView == null ? 0 : textView.GetTextFrameHeight(info.pLegendTitle);
        }

        public unsafe bool GetTextFramePosition(int frameID, DPNT* pPosition)
        {
            TextFrameInfo info = TextFrame(frameID);
            if (info == null || pPosition == null)
            {
                return false;
            }
            double x = info.posX;
            double y = info.posY;
            var textView = _view as ILegendTextView;
            // The view's position overrides the stored one, and if the view cannot report it the
            // method fails.
            if (textView != null && !textView.GetTextFramePosition(info.pLegendTitle, ref x, ref y))
            {
                return false;
            }
            pPosition->x = x;
            pPosition->y = y;
            return true;
        }

        public unsafe short SetTitleFramePosition(int frameID, DPNT* pPosition)
        {
            TextFrameInfo info = TextFrame(frameID);
            if (info == null || pPosition == null)
            {
                return 0;
            }
            // The stored position always changes. Without a text view the method reports success,
            // and the layout mode is never switched.
            info.posX = pPosition->x;
            info.posY = pPosition->y;
            var textView = _view as ILegendTextView;
            return (short)(textView == null || textView.SetTitleFramePosition(info.pLegendTitle, pPosition->x, pPosition->y) ? 1 : 0);
        }

        #endregion Text frames

        #region Rows and styles

        public int GetFrameStylesCount(int frameID)
        {
            LegendControl legend = LegendControlOf(frameID);
            // Unknown frames give -1 here and in the two counts below.
            return legend != null ? legend.NumStyles : -1;
        }

        public int GetFrameRowsCount(int frameID)
        {
            LegendControl legend = LegendControlOf(frameID);
            return legend != null ? legend.LegendRows.Count : -1;
        }

        public int GetFrameVisibleRowCount(int frameID)
        {
            LegendControl legend = LegendControlOf(frameID);
            return legend != null ? legend.VisibleRowCount : -1;
        }

        public unsafe bool GetFrameStyleText(int frameID, int styleID, bool useDefaultOrdering, char* text, int lenBuf)
        {
            LegendControl legend = LegendControlOf(frameID);
            // A null row text, or an unknown frame, returns false without writing.
            string rowText = legend?.GetRowText(styleID, useDefaultOrdering);
            return rowText != null && InteropUtility.StringToChar(rowText, text, (ulong)lenBuf, true);
        }

        public unsafe short SetFrameStyleText(int frameID, int styleID, char* text)
        {
            LegendControl legend = LegendControlOf(frameID);
            return (short)(legend != null && text != null && legend.SetRowText(styleID, new string(text)) ? 1 : 0);
        }

        public ulong GetFrameStyleDefsHandle(int frameID, int styleID, bool useDefaultOrdering)
        {
            LegendControl legend = LegendControlOf(frameID);
            // An unknown frame gives handle 0, and GetFrameStyleType gives -1.
            return legend != null ? (ulong)legend.GetRowStyleDefsHandle(styleID, useDefaultOrdering) : 0;
        }

        public int GetFrameStyleType(int frameID, int styleID, bool useDefaultOrdering)
        {
            LegendControl legend = LegendControlOf(frameID);
            return legend != null ? legend.GetRowStyleType(styleID, useDefaultOrdering) : -1;
        }

        public long GetFrameRowUseCount(int frameID, int styleID, bool useDefaultOrdering)
        {
            LegendControl legend = LegendControlOf(frameID);
            long? count = legend?.GetRowUseCount(styleID, useDefaultOrdering);
            // -1 when the frame is unknown.
            return count ?? -1;
        }

        public bool IsFrameRowVisible(int frameID, int styleID, bool useDefaultOrdering)
        {
            LegendControl legend = LegendControlOf(frameID);
            return legend != null && legend.IsRowVisible(styleID, useDefaultOrdering);
        }

        public short SetFrameRowVisible(int frameID, int styleID, bool bVisible)
        {
            LegendControl legend = LegendControlOf(frameID);
            return (short)(legend != null && legend.SetRowVisible(styleID, bVisible) ? 1 : 0);
        }

        /// <summary>
        /// The row's style takes the core's tool settings (a new swatch is drawn).
        /// </summary>
        public unsafe short SetFrameSwatchStyle(int frameID, int styleID, TOOL_SETTINGS* pToolSettings)
        {
            LegendInfo info = Legend(frameID);
            // The style handle is looked up in default ordering and used as a TOOL_SETTINGS
            // pointer. AllTools copies every tool into it.
            ulong hStyleDefs = GetFrameStyleDefsHandle(frameID, styleID, true);
            if (info == null || pToolSettings == null || hStyleDefs == 0 || Module1.CopyToolSettings((TOOL_SETTINGS*)hStyleDefs, pToolSettings, AllTools) == 0)
            {
                return 0;
            }
            // After the copy the swatches are drawn again and the legend is redrawn.
            _provider.UpdateLegendSwatches(info);
            InvalidateLegend(info, true);
            return 1;
        }

        /// <summary>
        /// The swatch sizes (points) of the frame's rows, and whether the row font follows them.
        /// </summary>
        public short SetFrameStyleSwatchSize(int frameID, int rgnWidth, int rgnHeight, int lnLenght, FontAutoSizeSetting autoFontSizeSetting)
        {
            LegendInfo info = Legend(frameID);
            // All three sizes must be positive; otherwise nothing is stored.
            if (info == null || info.pLegendControl == null || rgnWidth <= 0 || rgnHeight <= 0 || lnLenght <= 0)
            {
                return 0;
            }
            info.ptsMinSwatchWidth = rgnWidth;
            info.ptsMinSwatchHeight = rgnHeight;
            info.ptsMinLineLength = lnLenght;
            info.LgdInfoFontAutoSize = autoFontSizeSetting;
            // The sizes are stored on the info and applied by the provider, then the swatches are
            // regenerated and redrawn.
            _provider.SetSwatchSize(info.pLegendControl, rgnWidth, rgnHeight, lnLenght);
            _provider.UpdateLegendSwatches(info);
            InvalidateLegend(info, true);
            return 1;
        }

        public double GetFrameMinLineLength(int frameID)
        {
            LegendInfo info = Legend(frameID);
            // Unknown frames give -1 here and in the two getters below.
            return info != null ? info.ptsMinLineLength : -1;
        }

        public double GetFrameMinSwatchHeight(int frameID)
        {
            LegendInfo info = Legend(frameID);
            return info != null ? info.ptsMinSwatchHeight : -1;
        }

        public double GetFrameMinSwatchWidth(int frameID)
        {
            LegendInfo info = Legend(frameID);
            return info != null ? info.ptsMinSwatchWidth : -1;
        }

        public FontAutoSizeSetting GetFrameAutoSizeSetting(int frameID)
        {
            LegendInfo info = Legend(frameID);
            return info != null ? info.LgdInfoFontAutoSize : FontAutoSizeSetting.NONE;
        }

        public int GetFrameStyleOverrideCount(int frameID)
        {
            LegendInfo info = Legend(frameID);
            // -1 for an unknown frame, 0 when the frame has no override list.
            return info == null ? -1 : (info.pStyleOverride != null ? info.pStyleOverride.Count : 0);
        }

        public ulong GetFrameStyleOverrideHandle(int frameID, int index)
        {
            LegendInfo info = Legend(frameID);
            // Out-of-range indexes give handle 0.
            return info != null && info.pStyleOverride != null && index >= 0 && index < info.pStyleOverride.Count ? info.pStyleOverride[index] : 0;
        }

        /// <summary>
        /// The geometry of a row's style (its sample), as the core describes it.
        /// </summary>
        public unsafe bool GetFrameStyleObj(int frameID, int styleIndex, bool useDefaultOrdering, OBJECT* obj)
        {
            ulong hStyleDefs = GetFrameStyleDefsHandle(frameID, styleIndex, useDefaultOrdering);
            // The style type is looked up in the same ordering as the handle, so both describe the
            // same row.
            return hStyleDefs != 0 && obj != null && Module1.StyleDefsSample(hStyleDefs, GetFrameStyleType(frameID, styleIndex, useDefaultOrdering), obj) != 0;
        }

        public unsafe bool GetMultiPassStyle(int frameID, MultiPassStyle* pMultiPassStyle)
        {
            LegendInfo info = Legend(frameID);
            // The core fills the pass styles of the frame's layer; 0 from it means false.
            return info != null && pMultiPassStyle != null && Module1.MapLayerMultiPassStyle(info.hMapLayer, pMultiPassStyle) != 0;
        }

        public bool GetShowRecordCount(int frameID)
        {
            LegendInfo info = Legend(frameID);
            // The control may be null here and is passed to the provider as it is.
            return info != null && _provider.GetShowRecordCount(info.pLegendControl);
        }

        public bool SetShowRecordCount(int frameID, bool bShowCount)
        {
            LegendInfo info = Legend(frameID);
            // Only controls that support record counts accept the setting.
            if (info == null || info.pLegendControl == null || !info.pLegendControl.SupportsRecordCount)
            {
                return false;
            }
            info.bShowRecordCount = bShowCount;
            _provider.SetShowRecordCount(info.pLegendControl, bShowCount);
            return true;
        }

        public LEGEND_DISPLAY_TYPE GetDisplayType(int frameID)
        {
            LegendInfo info = Legend(frameID);
            return info != null ? info.legendDisplayType : default(LEGEND_DISPLAY_TYPE);
        }

        public unsafe bool GetFrameColorBarSize(int frameID, double* pWidth, double* pHeight, short* pUnit)
        {
            LegendInfo info = Legend(frameID);
            if (info == null || info.pLegendControl == null || pWidth == null || pHeight == null || pUnit == null)
            {
                // Sizes are converted from WPF pixels to inches, so the unit written is always
                // inches.
                return false;
            }
            *pWidth = WpfHelper.WpfPixelsToInches(info.pLegendControl.ColorBarWidth);
            *pHeight = WpfHelper.WpfPixelsToInches(info.pLegendControl.ColorBarHeight);
            *pUnit = InchesUnit;
            return true;
        }

        public short SetFrameColorBarSize(int frameID, double colorbarWidth, double colorbarHeight)
        {
            LegendInfo info = Legend(frameID);
            if (info == null)
            {
                return 0;
            }
            // The size is stored on the info and applied by the provider, whose result is
            // returned.
            info.colorbarWidth = colorbarWidth;
            info.colorbarHeight = colorbarHeight;
            return (short)(_provider.UpdateColorBarSize(info) ? 1 : 0);
        }

        public bool GetFrameColorBarHorizontal(int frameID)
        {
            LegendControl legend = LegendControlOf(frameID);
            // False for an unknown frame or a vertical bar.
            return legend != null && legend.ColorBarOrientation == System.Windows.Controls.Orientation.Horizontal;
        }

        public short SetFrameColorBarHorizontal(int frameID, bool bHorizontal)
        {
            LegendInfo info = Legend(frameID);
            if (info == null)
            {
                return 0;
            }
            info.colorbarHorizontal = bHorizontal;
            // The flag is stored on the info and applied by the provider.
            return (short)(_provider.UpdateColorBarHorizontal(info) ? 1 : 0);
        }

        /// <summary>
        /// The column a theme's legend is made by, as the core knows it.
        /// </summary>
        public unsafe bool GetFrameColumn(int frameID, char* column, int lenBuf)
        {
            LegendInfo info = Legend(frameID);
            // The core returns the column name as a char pointer; null, or an unknown frame, gives
            // false.
            char* text = info != null ? Module1.MapLayerThemeColumn(info.hMapLayer) : null;
            return text != null && InteropUtility.StringToChar(new string(text), column, (ulong)lenBuf, true);
        }

        public unsafe bool GetFrameLabelExpression(int frameID, char* label, int lenBuf)
        {
            LegendInfo info = Legend(frameID);
            // Same as GetFrameColumn, but reads the layer's legend label expression.
            char* text = info != null ? Module1.MapLayerLegendLabel(info.hMapLayer) : null;
            return text != null && InteropUtility.StringToChar(new string(text), label, (ulong)lenBuf, true);
        }

        #endregion Rows and styles

        #region Workspace

        /// <summary>
        /// Writes the MapBasic clause of a legend frame (the legend of the map's mapLayerIndex-th
        /// layer) into the workspace.
        /// </summary>
        public unsafe short GetFrameClause(int frameIndex, int mapLayerIndex, _iobuf* buf, int* worVersion, int wFlags)
        {
            LegendInfo info = Legend(frameIndex);
            // Nothing is written for an unknown frame, a frame without a control, or a null
            // buffer.
            if (info == null || info.pLegendControl == null || buf == null)
            {
                return 0;
            }
            DPNT position;
            // The position comes from the view when there is one, otherwise from the stored
            // values.
            GetFramePosition(frameIndex, &position);
            // The clause is formatted with the invariant culture, so decimal points do not depend
            // on the user's locale. Quotes are doubled, and Columns is at least 1: a request of 0
            // is written as Columns 1.
            string clause = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "  Frame From Layer {0} Position ({1},{2}) Units \"in\" Title \"{3}\" SubTitle \"{4}\" Columns {5}",
                mapLayerIndex, WpfHelper.DoubleToMbString(position.x, 4), WpfHelper.DoubleToMbString(position.y, 4),
                Escape(info.pLegendControl.Title), Escape(info.pLegendControl.Subtitle), Math.Max(1, info.pLegendControl.ColumnsRequested));
            return (short)(Module1.WriteWorkspaceLine(buf, clause) ? 1 : 0);
        }

        public unsafe short GetTextFrameClause(int textIDIndex, _iobuf* buf, int* worVersion)
        {
            TextFrameInfo info = TextFrame(textIDIndex);
            if (info == null || buf == null)
            {
                return 0;
            }
            DPNT position;
            // The text frame's clause carries its text and position in inches.
            GetTextFramePosition(textIDIndex, &position);
            string clause = string.Format(System.Globalization.CultureInfo.InvariantCulture, "  Text \"{0}\" Position ({1},{2}) Units \"in\"",
                Escape(info.pLegendTitle.Text), WpfHelper.DoubleToMbString(position.x, 4), WpfHelper.DoubleToMbString(position.y, 4));
            return (short)(Module1.WriteWorkspaceLine(buf, clause) ? 1 : 0);
        }

        /// <summary>
        /// The core's defaults for new legend frames.
        /// </summary>
        public ulong GetDefFrameSpec()
        {
            return _defFrameSpec;
        }

        public unsafe void SetLgndSpec(LegendSpec* pLgndSpec)
        {
            // Only the pointer's value is kept; the spec itself stays where the caller put it.
            _defFrameSpec = (ulong)pLgndSpec;
        }

        private static string Escape(string text)
        {
            // Null becomes empty, and every quote is doubled for MapBasic strings.
            return (text ?? string.Empty).Replace("\"", "\"\"");
        }

        #endregion Workspace

        #region Dialogs

        /// <summary>
        /// The frame properties of the selected frame (legend or text).
        /// </summary>
        public void FrameProperties()
        {
            // The view decides which frame is selected and which dialog opens; without a view
            // nothing happens.
            _view?.FrameProperties();
        }

        public void ModifyTheme()
        {
            _view?.ModifyTheme();
        }

        public void OnFramePropertiesDialog(int legendNum)
        {
            OnFramePropertiesDialog(LegendControlOf(legendNum));
        }

        /// <summary>
        /// The legend frame dialog (the theme's, for a theme legend); its edits go to the core as
        /// an Alter Designer Frame statement.
        /// </summary>
        public void OnFramePropertiesDialog(LegendControl legendControl)
        {
            // A control the provider does not know is ignored.
            LegendInfo info = _provider?.GetLegendInfo(legendControl);
            if (info == null)
            {
                return;
            }
            var properties = new LegendFrameProperties(legendControl);
            var dialogController = new LegendFramePropertiesController(_provider, info.hMapLayer);
            ulong hTheme = Module1.MapLayerThemeProperties(info.hMapLayer);
            // A non-zero theme handle opens the theme variant of the dialog.
            bool accepted = hTheme != 0 ? dialogController.ShowDialog(properties, (UIntPtr)hTheme) : dialogController.ShowDialog(properties);
            if (accepted)
            {
                // The statement numbers frames from 1, one above the provider's key: key 0 becomes
                // frame 1.
                string statement = properties.GenerateFrameMapBasic(InteropUtility.MapBasicWindowIDFromWindow(_win), _provider.GetLegendKey(info) + 1);
                if (!string.IsNullOrEmpty(statement))
                {
                    RunMapBasicCommand(statement);
                }
            }
        }

        public void OnTitleFramePropertiesDialog(int legendNum)
        {
            TextFrameInfo info = TextFrame(legendNum);
            if (info == null)
            {
                return;
            }
            var dialogController = new LegendTextFramePropertiesController(_provider);
            var properties = new LegendTextFrameProperties(info.pLegendTitle) { Controller = dialogController };
            if (dialogController.ShowDialog(properties))
            {
                // As for legends, the text frame's number in the statement is legendNum + 1.
                string statement = properties.GenerateAlterTextFrameMapBasic(InteropUtility.MapBasicWindowIDFromWindow(_win), legendNum + 1);
                if (!string.IsNullOrEmpty(statement))
                {
                    RunMapBasicCommand(statement);
                }
            }
        }

        /// <summary>
        /// The core's theme dialog for a theme legend's layer.
        /// </summary>
        public void OnModifyThematics(int legendNum)
        {
            LegendInfo info = Legend(legendNum);
            // The theme dialog opens only for a legend that IsThemeFrame accepts.
            if (info != null && IsThemeFrame(legendNum))
            {
                Module1.ShowModifyThemeDialog(info.hMapLayer);
            }
        }

        #endregion Dialogs

        #region Guidelines and grid

        public void ShowHideGuidelines(bool show)
        {
            (_view as ILegendDesignerGuiSettings)?.ShowHideGuidelines(show);
        }

        public bool GetGuidelineVisibility()
        {
            // False without a view.
            return _view != null && _view.GetGuidelineVisibility();
        }

        public void RemoveAllGuidelines()
        {
            (_view as ILegendDesignerGuiSettings)?.RemoveAllGuidelines();
        }

        public void SetGuidelines(uint color)
        {
            (_view as ILegendDesignerGuiSettings)?.SetGuidelineSettings(InteropUtility.NativeToClrColor(color));
        }

        public void SetGrid(uint color, bool showGrid, bool snapToGrid)
        {
            (_view as ILegendDesignerGuiSettings)?.SetGridSettings(InteropUtility.NativeToClrColor(color), showGrid, snapToGrid);
        }

        public void ToggleGrid()
        {
            _view?.ToggleGrid();
        }

        public void ToggleGridSnap()
        {
            _view?.ToggleSnapToGrid();
        }

        public void AddHorizontalGuideline()
        {
            _view?.AddHorizontalGuideline();
        }

        public void AddVerticalGuideline()
        {
            _view?.AddVerticalGuideline();
        }

        public bool CanSnapToGuideline(bool bHorizontal)
        {
            // False without a view.
            return _view != null && _view.CanSnapToGuideline(bHorizontal);
        }

        public void SnapToTopGuideline()
        {
            _view?.SnapToTopGuideline();
        }

        public void SnapToBottomGuideline()
        {
            _view?.SnapToBottomGuideline();
        }

        public void SnapToLeftGuideline()
        {
            _view?.SnapToLeftGuideline();
        }

        public void SnapToRightGuideline()
        {
            _view?.SnapToRightGuideline();
        }

        #endregion Guidelines and grid

        #region IDisposable

        public void Dispose()
        {
            // A second call returns at once.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // The window id leaves the shared registry, so GetController no longer finds this
            // instance.
            UnregisterWindow(_win);
            if (_view != null)
            {
                // The view's back reference is cleared before the view is dropped.
                _view.Controller = null;
                _view = null;
            }
            _onView.Clear();
            // The provider is owned by the controller and is disposed here. Afterwards
            // provider-based methods return their defaults.
            _provider?.Dispose();
            _provider = null;
            _hwndSource = null;
        }

        #endregion IDisposable

        #region Helpers

        private IEnumerable<LegendInfo> Legends()
        {
            // Without a provider there are no legends, which makes every loop above safe to run.
            return _provider != null ? _provider.Legends : Enumerable.Empty<LegendInfo>();
        }

        /// <summary>
        /// The legends of a layer; all legends for a zero handle.
        /// </summary>
        private IEnumerable<LegendInfo> LegendsOf(UIntPtr hParentVl)
        {
            // A zero handle matches all legends. The result is copied to a list, so callers
            // iterate a fixed set.
            return Legends().Where(info => hParentVl == UIntPtr.Zero || info.hMapLayer == (ulong)hParentVl).ToList();
        }

        private LegendInfo Legend(int frameID)
        {
            // Null without a provider; otherwise what the provider returns for the id.
            return _provider?.GetLegendInfo(frameID);
        }

        private LegendControl LegendControlOf(int frameID)
        {
            return Legend(frameID)?.pLegendControl;
        }

        private TextFrameInfo TextFrame(int frameID)
        {
            TextFrameInfo info = _provider?.GetTextFrameInfo(frameID);
            // Entries without a title control count as missing, so callers never meet a null
            // pLegendTitle.
            return info != null && info.pLegendTitle != null ? info : null;
        }

        private int SelectedLegendId()
        {
            if (_view == null)
            {
                return -1;
            }
            List<LegendInfo> selected = Legends().Where(info => info.pLegendControl != null && _view.IsLegendFrameSelected(info.pLegendControl)).ToList();
            // Returns the provider's key only when exactly one legend frame is selected, otherwise
            // -1.
            return selected.Count == 1 ? _provider.GetLegendKey(selected[0]) : -1;
        }

        #endregion Helpers

        #region Private Data

        /// <summary>
        /// Layouts of ArrangeLegendWindowLayout and GetLayout: -1 where the user puts the frames.
        /// </summary>
        private const int CustomLayout = -1;
        /// <summary>
        /// Automatic vertical arranging is also the initial layout (see _layout).
        /// </summary>
        private const int VerticalLayout = 0;
        private const int HorizontalLayout = 1;

        /// <summary>
        /// Unit code written by GetFrameColorBarSize for inches.
        /// </summary>
        private const short InchesUnit = 2;
        /// <summary>
        /// Mask with every bit set, so CopyToolSettings copies every tool.
        /// </summary>
        private const uint AllTools = 0xFFFFFFFF;
        /// <summary>
        /// Help id passed to the base dialog controller by the constructors.
        /// </summary>
        private static readonly int ConstantsHelpId = TeltaTro.Constants.ConstantsC.LegendDesignerWindowPropsHelpId();

        /// <summary>
        /// Keyed by the core's window id; shared by every LegendDesignerController.
        /// </summary>
        private static Dictionary<IntPtr, LegendDesignerController> _windowControllerMap;

        /// <summary>
        /// The core's window id; it is also the key in the shared registry.
        /// </summary>
        private readonly long _win;
        private HwndSource _hwndSource;
        private ILegendDesignerView _view;
        private MapLegendProvider _provider;
        /// <summary>
        /// Holds both legend controls and text title controls, hence object; AddToView uses it to
        /// skip what is already placed.
        /// </summary>
        private readonly HashSet<object> _onView = new HashSet<object>();
        /// <summary>
        /// Defaults to (0,0) until SetAutoArrangeStart is called.
        /// </summary>
        private Point _autoArrangeStart;
        /// <summary>
        /// Starts vertical, so legends added before any arrange call are stacked automatically.
        /// </summary>
        private int _layout = VerticalLayout;
        private bool _toolBarVisible;
        /// <summary>
        /// Pointer value from SetLgndSpec, returned unchanged by GetDefFrameSpec; 0 until set.
        /// </summary>
        private ulong _defFrameSpec;
        private bool _disposed;

        #endregion Private Data
    }
}
