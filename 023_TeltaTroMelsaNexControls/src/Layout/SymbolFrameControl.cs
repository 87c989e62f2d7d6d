using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Symbol Frame Control
    /// </summary>
    public partial class SymbolFrameControl : ISymbolFrameControl
    {
        /// <summary>
        /// A Dependency Property which handles the Properties of the Symbol Frame Control
        /// </summary>
        public static readonly DependencyProperty SymbolProperty = DependencyProperty.Register("Properties",
            typeof(SymbolProperties), typeof(SymbolFrameControl), new PropertyMetadata(null));

        /// <summary>
        /// Dependency property that applies styling to the symbol frame, handles both Fill and outline styling
        /// HAs been marked as NOT NULL here, since the serialization cannot handle a null value
        /// </summary>
        public static readonly DependencyProperty SymbolDrawingProperty =
            DependencyProperty.Register("SymbolDrawing", typeof(ISwatchDrawing), typeof(SymbolFrameControl),
            new PropertyMetadata(new SwatchDrawing(false)));

        private double _symbolWidth;
        private double _symbolHeight;
        private bool _isDisposed;

        /// <summary>
        /// Creates an instance of the Symbol Frame Control
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="width">Width of the symbol</param>
        /// <param name="height">Height of the symbol</param>
        /// <param name="symbolDrawing">The drawing to draw to symbol</param>
        /// <param name="symbolProperties">The custom properties of the symbol such as, fill color, outline color etc.</param>
        public SymbolFrameControl(Controllers.ILayoutController controller, double width, double height, ISwatchDrawing symbolDrawing, SymbolProperties symbolProperties)
        {
            if(null == controller)
            {
                throw new ArgumentNullException("controller");
            }

            if(null == symbolDrawing)
            {
                throw new ArgumentNullException("symbolDrawing");
            }
            // Controller must be set before Properties below, because the Properties setter calls
            // it.
            Controller = controller;
            InitializeComponent();
            // These setters run after InitializeComponent so the values are set on the fully built
            // control.
            SymbolDrawing = symbolDrawing;
            SymbolWidth = width;
            SymbolHeight = height;
            // symbolProperties may be null; it is stored and reported to the controller as is.
            Properties = symbolProperties;
        }

        /// <summary>
        /// The Properties of the symbolify class
        /// </summary>
        public SymbolProperties Properties
        {
            get { return (SymbolProperties)GetValue(SymbolProperty); }
            set
            {
                SetValue(SymbolProperty, value);
                NotifyPropertyChanged("Properties");
                // Every assignment notifies the controller, including the one made during
                // construction.
                Controller.NotifySymbolFramePropertiesChanged(this);
            }
        }

        /// <summary>
        /// Symbol Width of the symbol
        /// </summary>
        public double SymbolWidth
        {
            get
            {
                return _symbolWidth;
            }
            set
            {
                // Width and height only raise change notifications; resizing the host happens in
                // Resize.
                _symbolWidth = value;
                NotifyPropertyChanged("SymbolWidth");
            }
        }

        /// <summary>
        /// Symbol Height of the Symbol
        /// </summary>
        public double SymbolHeight
        {
            get
            {
                return _symbolHeight;
            }
            set
            {
                _symbolHeight = value;
                NotifyPropertyChanged("SymbolHeight");
            }
        }

        /// <summary>
        /// Disposes the object
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing, so the base dispose runs at most
            // once.
            if(!_isDisposed)
            {
                if(disposing)
                {
                    //set all the references to null
                    SymbolDrawing = null;
                }

                _isDisposed = true;
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Resizes the symbol frame
        /// </summary>
        /// <param name="width">new width</param>
        /// <param name="height">new height</param>
        public override void Resize(double width, double height)
        {
            // The width and height arguments are ignored; the frame always takes the symbol's own
            // size, so a layout-driven resize cannot stretch the symbol.
            base.Resize(SymbolWidth, SymbolHeight);
            if(null != HostingDesignerItem)
            {
                // The hosting item is optional; when it is null only the base resize runs.
                HostingDesignerItem.Height = SymbolHeight;
                HostingDesignerItem.Width = SymbolWidth;
            }

        }

        /// <summary>
        /// Updates the workspace version for the symbol, here it sets the version to be the latest since the ILayout is here and the ISwatches are available
        /// so it can serialize to the latest version
        /// </summary>
        /// <param name="layoutFrameProperties"></param>
        public override void UpdateWorkspaceVersion(LayoutFrameProperties layoutFrameProperties)
        {
            // A null argument is silently ignored rather than thrown, so the base update is
            // skipped too.
            if(null == layoutFrameProperties)
            {
                return;
            }

            base.UpdateWorkspaceVersion(layoutFrameProperties);

            // Runs after the base call so this version overrides whatever the base set.
            layoutFrameProperties.WorkspaceVersion = WorkspaceVersionType.V1520;
        }

        /// <summary>
        /// Symbol Drawing for the symbol frame
        /// </summary>
        public ISwatchDrawing SymbolDrawing
        {
            get { return (ISwatchDrawing)GetValue(SymbolDrawingProperty); }
            set
            {
                var swatch = value;
                // Null skips the freeze; Dispose relies on this when it clears the drawing.
                if(null != swatch)
                {
                    // The drawing is frozen before it is stored, so the instance passed in can no
                    // longer be modified by the caller afterwards.
                    swatch.Freeze();
                }

                SetValue(SymbolDrawingProperty, swatch);
                NotifyPropertyChanged("SymbolDrawing");
            }
        }
    }
}
