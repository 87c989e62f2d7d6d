/*
 * Shows an empty layout frame whose only content is a text label, and turns that frame into a text
 * command. LabelFont copies font settings between an IFontProperties value and the TextBlock
 * element in both directions. Sizes are stored as points in the properties and as WPF pixels on
 * the TextBlock. GetMbString builds a "Create Frame" command from the frame's corners, border pen,
 * fill brush and stacking priority. It asks the Controller for the priority and for the optional
 * name clause, so Controller must be set before it is called.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows;
using System.Windows.Media;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Interaction logic for EmptyFrameControl.xaml
    /// </summary>
    public partial class EmptyFrameControl : IFrame
    {
        /// <summary>
        /// Gets the controller.
        /// </summary>
        /// <value>The controller.</value>
        public ILayoutController Controller { get; protected set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyFrameControl" /> class.
        /// </summary>
        /// <param name="controller">The controller.</param>
        public EmptyFrameControl(ILayoutController controller)
        {
            // Controller is stored before InitializeComponent, so it is already set when component
            // initialization runs and is ready for GetMbString later.
            Controller = controller;
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the label font.
        /// </summary>
        /// <value>The label font.</value>
        /// <exception cref="ArgumentNullException"></exception>
        public IFontProperties LabelFont
        {
            get
            {
                // When the TextBlock element is absent, the getter returns null and the setter
                // does nothing after its null check.
                if (TextBlock != null)
                {
                    var fontProperties = new FontProperties(TextBlock.FontFamily.ToString(),
                        WpfHelper.WpfPixelsToPoints(TextBlock.FontSize))
                    {
                        Italic = (TextBlock.FontStyle == FontStyles.Italic),
                        Bold = (TextBlock.FontWeight == FontWeights.Bold)
                    };
                    // The colour is copied only when the foreground is a SolidColorBrush; for any
                    // other brush it keeps the FontProperties default.
                    var solidColorBrush = TextBlock.Foreground as SolidColorBrush;
                    if (solidColorBrush != null)
                    {
                        fontProperties.Color = solidColorBrush.Color;
                    }
                    fontProperties.RightToLeft = TextBlock.FlowDirection == FlowDirection.RightToLeft;
                    return fontProperties;
                }
                return null;
            }

            set
            {
                // A null value throws even when there is no TextBlock to update.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (TextBlock != null)
                {
                    IFontProperties fontProperties = value;
                    // A null family leaves the current family in place, but size, style, weight,
                    // colour and direction are always overwritten.
                    if (fontProperties.FontFamily != null)
                    {
                        TextBlock.FontFamily = new FontFamily(fontProperties.FontFamily);
                    }

                    // This reverses the pixels-to-points conversion in the getter, so a font read
                    // out and set back keeps its size.
                    TextBlock.FontSize = WpfHelper.PointsToWpfPixels(fontProperties.Size);
                    TextBlock.FontStyle = fontProperties.Italic ? FontStyles.Italic : FontStyles.Normal;
                    TextBlock.FontWeight = fontProperties.Bold ? FontWeights.Bold : FontWeights.Normal;
                    // The foreground is always replaced with a new solid brush, so any other brush
                    // type is lost.
                    TextBlock.Foreground = new SolidColorBrush(fontProperties.Color);
                    TextBlock.FlowDirection = fontProperties.RightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                }
            }
        }

        /// <summary>
        /// Gets the mb string.
        /// </summary>
        /// <param name="layoutFrameProperties">The layout frame properties.</param>
        /// <returns>System.String.</returns>
        /// <exception cref="System.ArgumentException">One or more parameters are invalid</exception>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Needs refactoring, migrated code")]
        public override string GetMbString(LayoutFrameProperties layoutFrameProperties)
        {
            // A zero or negative width or height is rejected before any text is built.
            if (layoutFrameProperties.Width <= 0 || layoutFrameProperties.Height <= 0)
            {
                throw new ArgumentException("One or more parameters are invalid");
            }

            var command = new StringBuilder("");

            double x1 = layoutFrameProperties.X1;
            double y1 = layoutFrameProperties.Y1;
            // The second corner is the origin plus the size; for example X1 = 1 and Width = 2.5
            // give x2 = 3.5.
            double x2 = layoutFrameProperties.X1 + layoutFrameProperties.Width;
            double y2 = layoutFrameProperties.Y1 + layoutFrameProperties.Height;

            command.Append("Create Frame");

            command.AppendFormat(" ({0},{1}) ({2},{3})",
                WpfHelper.DoubleToMbString(x1, 4), WpfHelper.DoubleToMbString(y1, 4),
                WpfHelper.DoubleToMbString(x2, 4), WpfHelper.DoubleToMbString(y2, 4));
            command.AppendFormat(" {0} ",
                WpfHelper.WpfBrushToMapBasicPen(layoutFrameProperties.BorderPenWidth, layoutFrameProperties.BorderColor));
            command.AppendFormat(" {0} ",
                WpfHelper.WpfBrushToMapBasicBrush(layoutFrameProperties.BackgroundColor,
                    layoutFrameProperties.ForegroundColor));
            // The controller's z-priority is raised by one; for example 2 becomes "Priority 3".
            command.AppendFormat(" Priority {0}", (Controller.GetFrameZPriority(this) + 1));
            // The name clause is appended last with no space added here.
            command.Append(layoutFrameProperties.OptionalNameClause(Controller));
            return command.ToString();
        }
    }
}
