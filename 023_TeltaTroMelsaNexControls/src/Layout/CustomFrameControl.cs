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
    /// Interaction logic for CustomFrameControl.xaml
    /// </summary>
    public partial class CustomFrameControl : FrameControl, ICustomFrameControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomFrameControl" /> class.
        /// </summary>
        /// <param name="layoutController">The layout controller.</param>
        /// <param name="customFrame">The custom frame.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public CustomFrameControl(ILayoutController layoutController, IInternalAddInCustomFrame customFrame, double width, double height)
            : this(layoutController, width, height)
        {
            // The chained constructor has already run, and its size setters found no add-in frame.
            // The add-in frame assigned below therefore does not receive the initial size from
            // this constructor.
            SeriliazedFileName = string.Empty;
            XpsFileName = string.Empty;
            IsNoAddin = false;
            InternalAddInFrame = customFrame;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomFrameControl" /> class.
        /// </summary>
        /// <param name="layoutController">The layout controller.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public CustomFrameControl(ILayoutController layoutController, double width, double height)
        {
            SeriliazedFileName = string.Empty;
            XpsFileName = string.Empty;
            // Controller and both sizes must be set before InitializeFrame, which is passed these
            // values.
            Controller = layoutController;
            FrameWidth = width;
            FrameHeight = height;
            InitializeFrame(Controller, FrameWidth, FrameHeight);

            // InitializeComponent runs after InitializeFrame, so the XAML elements are created on
            // a frame that is already set up.
            InitializeComponent();
        }
        // This is needed so that to call Dispose does not call Dispose again (according to MSDN:
        // After calling GC.SuppressFinalize(this), this object will never have its finalizer executed unless it again 
        // has GC.ReRegisterForFinalize called on it. Dispose calls https://msdn.microsoft.com/en-us/library/system.gc.suppressfinalize(v=vs.110).aspx
        // ReSharper disable once InconsistentNaming
        private bool _disposed;
        /// <summary>
        /// Finalizes an instance of the <see cref="CustomFrameControl"/> class.
        /// </summary>
        [ExcludeFromCodeCoverage]
        ~CustomFrameControl()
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

            // The add-in frame is disposed only on the explicit path; on the finalizer path it may
            // already have been finalized.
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
            // base.Dispose runs on both paths, before the flag is set.
            base.Dispose(disposing);
            _disposed = true;
        }

        private IInternalAddInCustomFrame _internalAddInFrame;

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
                // The setter only stores the reference. Size and scale already set are not
                // forwarded to the new add-in frame, and a previous one is not disposed.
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
                // The notification lets bindings on CustomContent pick up the new element.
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
            // base.Resize runs first, then the setters below forward each dimension to the add-in
            // frame in inches.
            base.Resize(width, height);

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
                // The base keeps WPF pixels and the add-in frame receives inches. No change
                // notification is raised here.
                base.FrameHeight = value;

                if (_internalAddInFrame != null)
                {
                    _internalAddInFrame.FrameHeight = WpfHelper.WpfPixelsToInches(value);
                }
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
                // The base keeps WPF pixels and the add-in frame receives inches. No change
                // notification is raised here.
                base.FrameWidth = value;

                if (_internalAddInFrame != null)
                {
                    _internalAddInFrame.FrameWidth = WpfHelper.WpfPixelsToInches(value);
                }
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
                if (_internalAddInFrame != null)
                {
                    // The scale is only forwarded; this class keeps no descale value of its own.
                    _internalAddInFrame.LayoutPageScale = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="CustomFrameControl"/> can remove content.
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
