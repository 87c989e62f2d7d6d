using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// The designer views (the layout window's LayoutControl).
    /// </summary>
    public interface IDesignerControl
    {
    }

    /// <summary>
    /// The canvas of one layout page, as the view and its pages use it besides DesignerCanvas.
    /// </summary>
    public interface ILayoutCanvas : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a frame that can rotate got another angle.
        /// </summary>
        event EventHandler<DesignerItem> FrameAngleChanged;

        void RecreateGuideline(Adorner adorner);

        void RaiseCoreChanged();

        /// <summary>
        /// Ends text editing in every text frame of the page.
        /// </summary>
        void CancelEdits();

        void OnLayoutPrintingOrExporting();

        /// <summary>
        /// The item's top left corner in inches; false for a null item.
        /// </summary>
        bool GetDesignerItemPosition(DesignerItem designerItem, out double x, out double y);
    }

    /// <summary>
    /// A symbol frame: the symbol's style, size in pixels and drawing.
    /// </summary>
    public interface ISymbolFrameControl
    {
        SymbolProperties Properties { get; set; }

        double SymbolWidth { get; set; }

        double SymbolHeight { get; set; }

        ISwatchDrawing SymbolDrawing { get; set; }
    }

    /// <summary>
    /// A shape frame (line, polyline, polygon, rectangle, ellipse): its fill and line style.
    /// </summary>
    public interface IShapeFrameControl : IFrame
    {
        /// <summary>
        /// False (and a null brush) for lines, which have no fill.
        /// </summary>
        bool GetShapeFillStyle(out Brush shapeForeGroundBrush);

        /// <summary>
        /// The line colour and the MapBasic pen width.
        /// </summary>
        void GetShapeLineStyle(out Brush penBrush, out short penWidth);

        bool PenWidthIsNativePixels { get; }
    }

    /// <summary>
    /// A text frame.
    /// </summary>
    public interface ITextFrameControl : IFrame
    {
        string Text { get; set; }

        /// <summary>
        /// While in edit mode the text is typed in place.
        /// </summary>
        bool IsInEditMode { get; set; }

        /// <summary>
        /// The smallest width and height (WPF pixels) of the frame.
        /// </summary>
        double DefaultMinSize { get; }

        LineSpacing LineSpacing { get; set; }

        TextAlignment TextAlignment { get; set; }

        TextFrameAttributes GetTextStyle();

        /// <summary>
        /// Applies the font style; with addToUndoRedoStack the change can be undone.
        /// </summary>
        void SetTextStyle(TextFrameAttributes textStyle, bool addToUndoRedoStack);

        /// <summary>
        /// The width (WPF pixels) the text needs.
        /// </summary>
        double GetTextWidth();
    }

    /// <summary>
    /// A frame that shows an add-in's custom frame (or, when the add-in is missing, the picture
    /// saved with the workspace).
    /// </summary>
    public interface ICustomFrameControl : IFrame
    {
        IInternalAddInCustomFrame InternalAddInFrame { get; set; }

        /// <summary>
        /// The frame shows a saved picture because its add-in is not loaded.
        /// </summary>
        bool IsNoAddin { get; set; }

        /// <summary>
        /// The page's zoom, handed on to the add-in frame.
        /// </summary>
        double LayoutPageScale { set; }
    }

    /// <summary>
    /// A custom frame that can be activated in place.
    /// </summary>
    public interface IActivatableCustomFrameControl : ICustomFrameControl, IActivatableFrame
    {
    }

    /// <summary>
    /// The custom frame an add-in supplies: its position and size (inches), style clauses,
    /// activation and its printed content (XPS).
    /// </summary>
    public interface IInternalAddInCustomFrame : IDisposable
    {
        string AddinMBXFileName { get; set; }

        bool CanActivate { get; }

        bool Active { get; set; }

        bool CanRemoveContent { get; }

        bool PreserveAspect { get; }

        string FrameName { get; set; }

        double XCoord { get; set; }

        double YCoord { get; set; }

        double FrameWidth { get; set; }

        double FrameHeight { get; set; }

        string PenBorderClause { get; set; }

        string BrushClause { get; set; }

        int ZIndex { get; set; }

        double LayoutPageScale { get; set; }

        /// <summary>
        /// The frame's content as an XPS document at printScale; null when there is none.
        /// </summary>
        MemoryStream PrintContent(double printScale);
    }

    /// <summary>
    /// The placeholder of a custom frame whose add-in is not loaded: the files saved with the
    /// workspace.
    /// </summary>
    public interface INoAddInCustomFrame
    {
        string AddinMBXFileName { get; set; }

        string SeriliazedFileName { get; set; }

        string XpsDocumentPath { get; set; }
    }

    /// <summary>
    /// Text line spacing. The callers name the same three values differently (Single, single;
    /// OnePointFive, OneAndHalf; Two, Double).
    /// </summary>
    public enum LineSpacing
    {
        Single,
        OnePointFive,
        Two,
        single = Single,
        OneAndHalf = OnePointFive,
        Double = Two
    }

    /// <summary>
    /// What was dropped on a layout: a map window from this application (its workspace text), a
    /// dockable tool window, or something else.
    /// </summary>
    public enum LayoutDragSource
    {
        Unsupported,
        InternalMap,
        DockableWindow
    }

    /// <summary>
    /// The layout clipboard commands; the command parameter is matched by name (CUT or Cut ...).
    /// </summary>
    public enum ClipboardOperation
    {
        CUT,
        COPY,
        PASTE,
        Cut = CUT,
        Copy = COPY,
        Paste = PASTE
    }

    /// <summary>
    /// The font style of a text frame: family, size in points, weight and slant, underline,
    /// shadow, colours and alignment.
    /// </summary>
    public class TextFrameAttributes
    {
        public string FontFamily { get; set; } = "Arial";

        public double Size { get; set; } = 12;

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public bool Underline { get; set; }

        public bool Shadow { get; set; }

        public Color ForegroundColor { get; set; } = Colors.Black;

        public Color BackColor { get; set; } = Colors.Transparent;

        public TextAlignment TextAlignment { get; set; } = TextAlignment.Left;
    }

    /// <summary>
    /// A label font as layers and text frames report it. Merging another definition keeps the
    /// values both share and clears (null) those they differ in, so a definition merged over
    /// several layers tells what they all have in common.
    /// </summary>
    public class LabelFontDefinition
    {
        public FontFamily FontFamily { get; set; }

        public int? FontSize { get; set; }

        public Color? FontColor { get; set; }

        public bool? IsBold { get; set; }

        public bool? IsItalics { get; set; }

        public void Merge(LabelFontDefinition other)
        {
            if (other == null)
            {
                return;
            }
            if (!Equals(FontFamily, other.FontFamily))
            {
                FontFamily = null;
            }
            if (FontSize != other.FontSize)
            {
                FontSize = null;
            }
            if (FontColor != other.FontColor)
            {
                FontColor = null;
            }
            if (IsBold != other.IsBold)
            {
                IsBold = null;
            }
            if (IsItalics != other.IsItalics)
            {
                IsItalics = null;
            }
        }
    }
}
