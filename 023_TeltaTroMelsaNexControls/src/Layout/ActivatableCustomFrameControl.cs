using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Class ActivatableCustomFrameControl.
    /// </summary>
    /// <seealso cref="TeltaTro.MelsaNex.Controls.Layout.FrameControl" />
    /// <seealso cref="TeltaTro.MelsaNex.Controls.IActivatableCustomFrameControl" />
    public partial class ActivatableCustomFrameControl : FrameControl, IActivatableCustomFrameControl
    {

        private IInternalAddInCustomFrame _internalAddInFrame;
        // This is needed so that to call Dispose does not call Dispose again (according to MSDN:
        // After calling GC.SuppressFinalize(this), this object will never have its finalizer executed unless it again 
        // has GC.ReRegisterForFinalize called on it. Dispose calls https://msdn.microsoft.com/en-us/library/system.gc.suppressfinalize(v=vs.110).aspx
        // ReSharper disable once InconsistentNaming
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivatableCustomFrameControl" /> class.
        /// </summary>
        /// <param name="layoutController">The layout controller.</param>
        /// <param name="customFrame">The custom frame.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public ActivatableCustomFrameControl(ILayoutController layoutController, IInternalAddInCustomFrame customFrame, double width, double height)
            : this(layoutController, width, height)
        {
            // The chained constructor has already run, and its FrameWidth and FrameHeight setters
            // found no add-in frame. The add-in frame assigned below therefore does not receive
            // the initial size from this constructor.
            SeriliazedFileName = string.Empty;
            XpsFileName = string.Empty;
            IsNoAddin = false;
            InternalAddInFrame = customFrame;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivatableCustomFrameControl" /> class.
        /// </summary>
        /// <param name="layoutController">The layout controller.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public ActivatableCustomFrameControl(ILayoutController layoutController, double width, double height)
        {
            SeriliazedFileName = string.Empty;
            XpsFileName = string.Empty;
            // Controller and both sizes must be set before InitializeFrame, which is passed these
            // values.
            Controller = layoutController;
            FrameWidth = width;
            FrameHeight = height;
            InitializeFrame(Controller, FrameWidth, FrameHeight);

            // InitializeComponent runs last, so the XAML elements and their bindings are created
            // only after the frame base is set up.
            InitializeComponent();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ActivatableCustomFrameControl"/> class.
        /// </summary>
        [ExcludeFromCodeCoverage]
        ~ActivatableCustomFrameControl()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        ///   <c>true</c> to release both managed and unmanaged resources;
        ///   <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Guards against repeated calls, including a finalizer run after an explicit Dispose.
            if (_disposed) return;

            // The add-in frame is disposed only on the explicit path. On the finalizer path it may
            // already have been finalized, so it is left alone.
            if (disposing)
            {
                // Free other state (managed objects).
                // Dispose of internal addin frame if it is there
                // ReSharper disable once UseNullPropagation
                if (_internalAddInFrame != null)
                {
                    _internalAddInFrame.Dispose();
                }
            }
            // base.Dispose runs on both paths, and the flag is set only after it returns.
            base.Dispose(disposing);
            _disposed = true;
        }

        /// <summary>
        /// Gets/sets the internal add in frame.
        /// </summary>
        /// <value>The internal add in frame.</value>
        public IInternalAddInCustomFrame InternalAddInFrame
        {
            get
            {
                return _internalAddInFrame;
            }
            set
            {
                // The setter only stores the reference. It does not push the current size or scale
                // to the new add-in frame, and does not dispose a previous one.
                _internalAddInFrame = value;
            }
        }

        private FrameworkElement _customContent;

        /// <summary>
        /// Gets or sets the custom content.
        /// </summary>
        /// <value>The custom content.</value>
        public FrameworkElement CustomContent
        {
            get
            {
                return _customContent;
            }

            set
            {
                _customContent = value;
                // The notification lets the ContentControl bound to CustomContent in XAML pick up
                // the new element.
                NotifyPropertyChanged("CustomContent");
            }
        }

        /// <summary>
        /// Gets the document memory stream.
        /// </summary>
        /// <value>The document memory stream.</value>
        public MemoryStream DocumentMemoryStream
        {
            get
            {
                // Each read calls PrintContent(1) again; nothing is cached here.
                return _internalAddInFrame.PrintContent(1);
            }
        }

        private IDocumentPaginatorSource _inactiveContent;
        /// <summary>
        /// Gets or sets the inactive content.
        /// </summary>
        /// <value>The inactive content.</value>
        public IDocumentPaginatorSource InactiveContent
        {
            get
            {
                return _inactiveContent;
            }
            set
            {
                _inactiveContent = value;
                // The notification refreshes the DocumentViewer bound to InactiveContent.
                NotifyPropertyChanged("InactiveContent");
            }
        }


        #region Activation

        /// <summary>
        /// Occurs when [activating].
        /// </summary>
        public event FrameActivatingEventHandler Activating;
        /// <summary>
        /// Occurs when [activated].
        /// </summary>
        public event EventHandler Activated;

        /// <summary>
        /// Called when [frame activating].
        /// </summary>
        /// <param name="e">The <see cref="FrameActivatingEventArgs"/> instance containing the event data.</param>
        protected virtual void OnFrameActivating(FrameActivatingEventArgs e)
        {
            if (Activating != null)
            {
                Activating(this, e);
            }
        }
        /// <summary>
        /// Called when [frame activated].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnFrameActivated(EventArgs e)
        {
            if (Activated != null)
            {
                Activated(this, e);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ActivatableCustomFrameControl"/> is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        public bool Active
        {
            get
            {
                // Reads as false while no add-in frame is attached.
                return _internalAddInFrame != null && _internalAddInFrame.Active;
            }

            set
            {
                // InternalAddInFrame must be set before assigning Active. The value is applied and
                // announced only when the add-in frame allows activation; otherwise the assignment
                // is ignored.
                if (_internalAddInFrame.CanActivate)
                {
                    _internalAddInFrame.Active = value;
                    // notify that the value of Active has changed
                    NotifyPropertyChanged("Active");
                }
            }
        }
        #endregion

        #region IFrame
        /// <summary>
        /// Gets the <see cref="IntPtr"/> for the FrameWin.
        /// </summary>
        public IntPtr FrameWin
        {
            get
            {
                // This frame hosts no native window, so FrameWin is always zero and
                // RemoveFrameWindow reports success for any handle.
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Invalidates the content.
        /// </summary>
        public void InvalidateContent()
        {

        }

        /// <summary>
        /// Removes the frame window.
        /// </summary>
        /// <param name="frameWin">The frame window.</param>
        /// <returns><see langword="true"/> if removed.</returns>
        public bool RemoveFrameWindow(IntPtr frameWin)
        {
            return true;
        }

        /// <summary>
        /// The the frame number withiin the context of the layout.
        /// </summary>
        public int FrameId
        {
            get
            {
                // The number is asked from the controller on each read rather than stored.
                return Controller.GetFrameItemNum(this);
            }
        }

        /// <summary>
        /// Resizes the specified width.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public override void Resize(double width, double height)
        {
            // Descale is announced before the resize, although its value is not changed here.
            NotifyPropertyChanged("Descale");
            base.Resize(width, height);

            // Height is set before width, and each setter forwards its own dimension to the add-in
            // frame in inches.
            FrameHeight = height;
            FrameWidth = width;

            // The designer container is resized only after both dimensions are stored.
            ResizeDesignerItemContainer();
        }

        /// <summary>
        /// Gets or sets the frame height.
        /// </summary>
        /// <value>The frame height.</value>
        public double FrameHeight
        {
            get
            {
                return base.FrameHeight;
            }
            set
            {
                // The base keeps WPF pixels, while the add-in frame receives inches.
                base.FrameHeight = value;

                if (_internalAddInFrame != null)
                {
                    _internalAddInFrame.FrameHeight = WpfHelper.WpfPixelsToInches(value);
                }

                // The change is announced even when no add-in frame is attached.
                NotifyPropertyChanged("FrameHeight");
            }
        }

        /// <summary>
        /// Gets or sets the frame width.
        /// </summary>
        /// <value>The frame width.</value>
        public double FrameWidth
        {
            get
            {
                return base.FrameWidth;
            }
            set
            {
                base.FrameWidth = value;

                if (_internalAddInFrame != null)
                {
                    _internalAddInFrame.FrameWidth = WpfHelper.WpfPixelsToInches(value);
                }

                NotifyPropertyChanged("FrameWidth");
            }
        }

        /// <summary>
        /// Sets the layout page scale.
        /// </summary>
        /// <value>The layout page scale.</value>
        public double LayoutPageScale
        {
            set
            {
                // Without an add-in frame the scale is dropped, and Descale keeps its previous
                // value.
                if (_internalAddInFrame != null)
                {
                    _internalAddInFrame.LayoutPageScale = value;
                    // The scale is read back from the add-in frame and turned into a percentage: 2
                    // gives 50, 0.5 gives 200, 1 gives 100. A scale of 0 gives positive infinity,
                    // since this is double arithmetic.
                    double descale = 1.0 / _internalAddInFrame.LayoutPageScale * 100.0;
                    Descale = descale;
                    NotifyPropertyChanged("LayoutPageScale");
                }
            }
        }

        /// <summary>
        /// Gets the layout page number.
        /// </summary>
        /// <value>The layout page number.</value>
        public int LayoutPageNum { get; private set; }

        /// <summary>
        /// 100 matches a page scale of 1, which means no descaling.
        /// </summary>
        private double _descale = 100.0;
        /// <summary>
        /// Percentage of the frame
        /// </summary>
        public double Descale
        {
            get
            {
                return _descale;
            }
            set
            {
                _descale = value;
                NotifyPropertyChanged("Descale");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ActivatableCustomFrameControl"/> can remove content.
        /// </summary>
        /// <value><c>true</c> if can remove content; otherwise, <c>false</c>.</value>
        public override bool CanRemoveContent
        {
            get
            {
                // Without an add-in frame this is false. The setter ignores assignments, so the
                // value always comes from the add-in frame.
                return _internalAddInFrame != null && _internalAddInFrame.CanRemoveContent;
            }
            set
            { }
        }
        #endregion

        /// <summary>
        /// Gets or sets the name of the seriliazed file.
        /// </summary>
        /// <value>The name of the seriliazed file.</value>
        public string SeriliazedFileName { get; set; }
        /// <summary>
        /// Gets or sets the name of the XPS file.
        /// </summary>
        /// <value>The name of the XPS file.</value>
        public string XpsFileName { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is no addin.
        /// </summary>
        /// <value><c>true</c> if this instance is no addin; otherwise, <c>false</c>.</value>
        public bool IsNoAddin { get; set; }
    }
}
