/*
 * Shows the text in a TextBlock and, while IsInEditMode is true, in a TextBox laid over it for
 * typing in place. ApplyTextStyle sets the font on the frame itself, and both children inherit it,
 * while alignment, line height, underline and shadow are set on the children directly. Turning
 * IsInEditMode on runs BeginEdit, which stores the text and disables dragging, and turning it off
 * runs EndEdit, which copies the typed text back and, if it changed, pushes the stored undo
 * action. Escape, lost keyboard focus and a double click flip the mode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls.Layout.UndoRedo;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// A text frame: its text in the frame's font style, alignment and line spacing. A double
    /// click (or IsInEditMode) lets the text be typed in place; while typing, undo and redo act on
    /// the typing, and when typing ends a changed text is one undo step of the layout (not for a
    /// frame just added with the text tool, IsAdding, whose adding is the step).
    /// </summary>
    public class TextFrameControl : FrameControl, ITextFrameControl
    {
        private readonly TextBlock _textBlock;
        private readonly TextBox _textBox;
        /// <summary>
        /// SetTextStyle stores the caller's instance itself, while GetTextStyle always returns a
        /// copy.
        /// </summary>
        private TextFrameAttributes _textStyle = new TextFrameAttributes();
        private LineSpacing _lineSpacing = LineSpacing.Single;
        private bool _isInEditMode;
        /// <summary>
        /// EndEdit compares the final text against this to decide whether typing produced an undo
        /// step and a contents notification.
        /// </summary>
        private string _textBeforeEdit;
        /// <summary>
        /// Created in BeginEdit and pushed only in EndEdit when the text changed; it stays null for
        /// IsAdding frames or when no LayoutControl ancestor is found.
        /// </summary>
        private DesignerItemUndoRedoAction _typingAction;

        public TextFrameControl(ILayoutController controller)
            : this(controller, string.Empty)
        {
        }

        public TextFrameControl(ILayoutController controller, string text)
        {
            InitializeFrame(controller, 1, 0.25);
            // NoWrap keeps each line unbroken, so GetTextWidth reports the full natural width of
            // the longest line.
            _textBlock = new TextBlock { TextWrapping = TextWrapping.NoWrap };
            _textBox = new TextBox
            {
                AcceptsReturn = true,
                BorderThickness = new Thickness(0),
                Background = Brushes.Transparent,
                Padding = new Thickness(0),
                Visibility = Visibility.Collapsed
            };
            // Escape ends editing, and marking it handled stops the key from going on to other
            // handlers.
            _textBox.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    IsInEditMode = false;
                    e.Handled = true;
                }
            };
            // Clicking elsewhere takes focus away and so commits the typing through EndEdit.
            _textBox.LostKeyboardFocus += (s, e) => IsInEditMode = false;
            // Both children sit in the same grid cell, so the box lies exactly over the block.
            var grid = new Grid();
            grid.Children.Add(_textBlock);
            grid.Children.Add(_textBox);
            Content = grid;

            MouseDoubleClick += (s, e) => IsInEditMode = true;

            Text = text ?? string.Empty;
            ApplyTextStyle();
        }

        /// <summary>
        /// The frame was just added with the text tool and is being typed in for the first time.
        /// </summary>
        public bool IsAdding { get; set; }

        public string Text
        {
            get { return _textBox.Text; }
            set
            {
                // The box is the single store of the text and the block mirrors it; while typing,
                // the block is not updated until EndEdit copies the text across.
                _textBox.Text = value ?? string.Empty;
                _textBlock.Text = _textBox.Text;
                NotifyPropertyChanged(nameof(Text));
            }
        }

        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                // Repeated sets are ignored, so BeginEdit cannot run twice and overwrite
                // _textBeforeEdit. For example, focus lost after Escape already ended editing does
                // nothing.
                if (_isInEditMode == value)
                {
                    return;
                }
                _isInEditMode = value;
                if (value)
                {
                    BeginEdit();
                }
                else
                {
                    EndEdit();
                }
                NotifyPropertyChanged(nameof(IsInEditMode));
            }
        }

        public double DefaultMinSize => 5;

        public LineSpacing LineSpacing
        {
            get { return _lineSpacing; }
            set
            {
                _lineSpacing = value;
                ApplyTextStyle();
            }
        }

        public TextAlignment TextAlignment
        {
            get { return _textStyle.TextAlignment; }
            set
            {
                _textStyle.TextAlignment = value;
                ApplyTextStyle();
            }
        }

        public TextFrameAttributes GetTextStyle()
        {
            // Returns a copy, so a caller can change the result freely; the change takes effect
            // only when passed to SetTextStyle.
            return new TextFrameAttributes
            {
                FontFamily = _textStyle.FontFamily,
                Size = _textStyle.Size,
                Bold = _textStyle.Bold,
                Italic = _textStyle.Italic,
                Underline = _textStyle.Underline,
                Shadow = _textStyle.Shadow,
                ForegroundColor = _textStyle.ForegroundColor,
                BackColor = _textStyle.BackColor,
                TextAlignment = _textStyle.TextAlignment
            };
        }

        public void SetTextStyle(TextFrameAttributes textStyle, bool addToUndoRedoStack)
        {
            if (textStyle == null)
            {
                return;
            }
            // The undo entry is created before _textStyle is replaced, while the frame still has
            // its old style.
            if (addToUndoRedoStack)
            {
                MiVisualTreeHelper.FindParent<LayoutControl>(this)?.AddFrameChangeActionToUndoRedoStack(this, DesignerCanvasPropertyChangingType.TextStyle);
            }
            _textStyle = textStyle;
            ApplyTextStyle();
            Controller?.NotifyWinContentsChanged();
        }

        public double GetTextWidth()
        {
            // An infinite size puts no limit on the measure, so DesiredSize.Width is the
            // unconstrained width in WPF pixels.
            _textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return _textBlock.DesiredSize.Width;
        }

        /// <summary>
        /// The frame claims undo and redo only while typing, so those commands act on the TextBox's
        /// own history.
        /// </summary>
        public override bool CanPerformUndoRedo()
        {
            return IsInEditMode;
        }

        public override void PerformUndo()
        {
            _textBox.Undo();
        }

        public override void PerformRedo()
        {
            _textBox.Redo();
        }

        private void ApplyTextStyle()
        {
            // A size of zero or less falls back to 12 points.
            double fontSize = WpfHelper.PointsToWpfPixels(_textStyle.Size > 0 ? _textStyle.Size : 12);
            // Any value other than Two or OnePointFive gives 1. Example: a converted font size of
            // 16 with OnePointFive gives a line height of 16 × 1.5 × 1.15 = 27.6.
            double lineFactor = _lineSpacing == LineSpacing.Two ? 2 : _lineSpacing == LineSpacing.OnePointFive ? 1.5 : 1;
            // The text block and the text box inherit the font from the frame.
            FontFamily = new FontFamily(string.IsNullOrEmpty(_textStyle.FontFamily) ? "Arial" : _textStyle.FontFamily);
            FontSize = fontSize;
            FontWeight = _textStyle.Bold ? FontWeights.Bold : FontWeights.Normal;
            FontStyle = _textStyle.Italic ? FontStyles.Italic : FontStyles.Normal;
            Foreground = new SolidColorBrush(_textStyle.ForegroundColor);
            Background = new SolidColorBrush(_textStyle.BackColor);
            // Underline and shadow are applied only to the block, so they are not shown while
            // typing.
            _textBlock.TextDecorations = _textStyle.Underline ? TextDecorations.Underline : null;
            _textBlock.Effect = _textStyle.Shadow ? new DropShadowEffect { ShadowDepth = 2, BlurRadius = 2, Opacity = 0.5 } : null;
            _textBlock.TextAlignment = _textStyle.TextAlignment;
            _textBox.TextAlignment = _textStyle.TextAlignment;
            // BlockLineHeight makes every line of the block exactly LineHeight tall, whatever
            // glyphs it holds.
            _textBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            TextBlock.SetLineHeight(_textBlock, fontSize * lineFactor * 1.15);
            TextBlock.SetLineHeight(_textBox, fontSize * lineFactor * 1.15);
        }

        private void BeginEdit()
        {
            _textBeforeEdit = Text;
            var view = MiVisualTreeHelper.FindParent<LayoutControl>(this);
            // A frame being added gets no typing action, because adding the frame is itself the
            // undo step.
            _typingAction = IsAdding ? null : view?.CreateTextFrameUndoAction(this, DesignerCanvasPropertyChangingType.Typing);
            if (HostingDesignerItem != null)
            {
                HostingDesignerItem.IsDragDisabled = true;
            }
            // Hidden still takes part in layout, so the grid keeps the block's size while the box
            // is shown.
            _textBlock.Visibility = Visibility.Hidden;
            _textBox.Visibility = Visibility.Visible;
            _textBox.Focus();
            // The caret starts after the last character, so typing appends.
            _textBox.CaretIndex = _textBox.Text.Length;
        }

        private void EndEdit()
        {
            // Copies the edited text back, since the block was not updated while typing.
            _textBlock.Text = _textBox.Text;
            _textBox.Visibility = Visibility.Collapsed;
            _textBlock.Visibility = Visibility.Visible;
            if (HostingDesignerItem != null)
            {
                HostingDesignerItem.IsDragDisabled = false;
            }
            // Unchanged text adds no undo step and sends no change notification.
            if (Text != _textBeforeEdit)
            {
                var view = MiVisualTreeHelper.FindParent<LayoutControl>(this);
                if (_typingAction != null && view?.UndoRedoStack != null)
                {
                    view.UndoRedoStack.Push(_typingAction);
                    // Pushing to the stack does not refresh the undo/redo buttons, so the
                    // controller is told to update their state.
                    Controller?.UpdateUndoRedoEnabledState();
                }
                Controller?.NotifyWinContentsChanged();
            }
            // Both are reset, so a later edit of a frame that was just added does create its own
            // typing action.
            _typingAction = null;
            IsAdding = false;
        }
    }
}
