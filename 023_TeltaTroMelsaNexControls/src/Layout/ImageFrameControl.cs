/*
 * Shows an image file inside a layout frame, decoding it no larger than the frame needs and
 * replacing the image with a message when loading fails. Setting FileName drives the work:
 * GetBitmapFrameInfo reads the pixel size, DPI, format and transparency, and fits _maxDimensions
 * to the image's aspect ratio. GetSourceFromFile then decodes the bitmap, downscaling it when
 * CanResize finds its pixel area above a threshold derived from the page size. Resize and the
 * Loaded handler change _maxDimensions and decode the file again. GetMbString writes the frame as
 * a text command.
 */
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Interaction logic for ImageFrameControl.xaml
    /// </summary>
    public partial class ImageFrameControl : FrameControl, IFrame, IComponentConnector
    {
        #region Local Variables
        private string _fileName;
        private Exception _imageLoadException;
        private Size _framePixelDimensions;
        private Point _frameDpi;
        private Size _maxDimensions;
        private bool _isDisposed;

        private string NoImageMessage
        {
            get { return (string)GetValue(NoImageMessageProperty); }
            set { SetValue(NoImageMessageProperty, value); }
        }
        /// <summary>
        /// Static, so every instance shares one value, which starts as the user's Pictures folder.
        /// </summary>
        private static string _imageDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        #endregion

        #region Dependency Properties
        private static readonly DependencyProperty NoImageMessageProperty = DependencyProperty.Register("NoImageMessage", typeof(string), typeof(ImageFrameControl));
        #endregion
        #region Constructors
        public ImageFrameControl(ILayoutController controller, Size maxDimensions, Size pageSize)
        {
            if (controller == null) { throw new ArgumentNullException("controller"); }
            // Each dimension must be positive and not NaN, because CalculateSize divides by these
            // values.
            if (maxDimensions.IsEmpty) { throw new ArgumentOutOfRangeException("maxDimensions"); }
            if (!ValidDimension(maxDimensions.Width)) { throw new ArgumentOutOfRangeException("maxDimensions"); }
            if (!ValidDimension(maxDimensions.Height)) { throw new ArgumentOutOfRangeException("maxDimensions"); }

            // Sets Controller directly rather than through InitializeFrame, so FrameWidth and
            // FrameHeight stay 0 until Resize is called.
            Controller = controller;
            _maxDimensions = maxDimensions;
            // CanResize compares the image's pixel count with this value; for an 8.5 by 11 page it
            // is 93.5.
            ImageSizeThreshold = pageSize.Width * pageSize.Height;
            InitializeComponent();
        }

        public ImageFrameControl(ILayoutController controller, string imageFileName, Size maxDimensions, Size pageSize)
            : this(controller, maxDimensions, pageSize)
        {
            FileName = imageFileName;
        }
        #endregion

        #region Properties
        public static string ImageDirectory
        {
            get { return _imageDirectory; }
            set { _imageDirectory = value; }
        }
        public ImageSource Source
        {
            get { return Image.Source; }
            set { Image.Source = value; }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                // GetFullPath throws on a null or malformed name before any load is tried. The two
                // loads must run in this order, because GetSourceFromFile uses the pixel size, DPI
                // and maximum size that GetBitmapFrameInfo stores. Both loads reset
                // ImageLoadException first, so the error left afterward is the second load's.
                _fileName = Path.GetFullPath(value);
                GetBitmapFrameInfo();
                Source = GetSourceFromFile();
            }
        }

        public Exception ImageLoadException
        {
            get { return _imageLoadException; }
            private set
            {
                _imageLoadException = value;
                if (_imageLoadException != null)
                {
                    // An IOException shows its own message unchanged, because validateMessage
                    // returns its input. Every other exception shows the unable-to-open resource
                    // text with FileName. In both cases the double-click hint is appended on a new
                    // line.
                    if (ImageLoadException is IOException)
                    {
                        NoImageMessage = validateMessage(ImageLoadException.Message);
                    }
                    else if (ImageLoadException is NotSupportedException)
                    {
                        NoImageMessage = string.Format(Properties.Resource.Layout_Image_Unable_To_Open, FileName);
                    }
                    else
                    {
                        NoImageMessage = string.Format(Properties.Resource.Layout_Image_Unable_To_Open, FileName);
                    }
                    NoImageMessage += Environment.NewLine;
                    NoImageMessage += Properties.Resource.Layout_Image_Double_Click;
                }
                else
                {
                    NoImageMessage = null;
                }
            }
        }
        private static string validateMessage(string s)
        {
            return s;
        }
        public double SourceWidth
        {
            get
            {
                double scaleFactorWidth;
                double scaleFactorHeight;
                WpfHelper.GetDpiScaleFactors(this, out scaleFactorWidth, out scaleFactorHeight);
                // With no image, the element's own Width is returned as it is. Otherwise the image
                // width goes through WpfPixelsToInches and is multiplied by this element's
                // horizontal DPI scale factor.
                return (Source == null) ? Width : WpfHelper.WpfPixelsToInches(Source.Width) * scaleFactorWidth;
            }
        }

        public double SourceHeight
        {
            get
            {
                double scaleFactorWidth;
                double scaleFactorHeight;
                WpfHelper.GetDpiScaleFactors(this, out scaleFactorWidth, out scaleFactorHeight);
                return (Source == null) ? Height : WpfHelper.WpfPixelsToInches(Source.Height) * scaleFactorHeight;
            }
        }
        #endregion

        #region Overrides
        public override void NotifyContentRemoved()
        {
            base.NotifyContentRemoved();
            // Detaches OnLoad, so a removed frame no longer decodes its file again when Loaded
            // fires.
            Loaded -= OnLoad;
        }

        public override bool CanRotate
        {
            get { return true; }
        }
        #endregion

        #region Version Control
        public override void UpdateWorkspaceVersion(LayoutFrameProperties layoutFrameProperties)
        {
            if (layoutFrameProperties == null) { return; }

            base.UpdateWorkspaceVersion(layoutFrameProperties);
            // Any nonzero angle, positive or negative, selects MI152; zero or NaN leaves MI125.
            layoutFrameProperties.WorkspaceVersion = Math.Abs(layoutFrameProperties.RotationAngle) > 0 ? WorkspaceVersionType.MI152 : WorkspaceVersionType.MI125;
        }
        #endregion

        #region framesource properties


        public bool IsTransparent
        {
            get;
            private set;
        }

        public double ImageSizeThreshold
        {
            get;
            private set;
        }

        public bool IsTiffImage
        {
            get;
            private set;
        }

        public bool CanResize
        {
            // Before a file is loaded the pixel size is 0 by 0, so this is false. Example: a 100
            // by 100 image has an area of 10000, which exceeds a threshold of 93.5, so the image
            // is downscaled.
            get { return (_framePixelDimensions.Height * _framePixelDimensions.Width) > ImageSizeThreshold; }
        }
        #endregion


        public override string GetMbString(LayoutFrameProperties layoutFrameProperties)
        {
            // A null argument throws NullReferenceException here, and a non-positive size throws
            // ArgumentException before any text is built.
            if (layoutFrameProperties.Width <= 0 || layoutFrameProperties.Height <= 0)
            {
                throw new ArgumentException("One or more parameters are invalid.");
            }
            // Position and size use four decimals, and the angle clause is empty for an unrotated
            // frame. Priority is the controller's Z priority plus one, and the controller makes
            // the file path relative.
            return string.Format("Add Image Frame Position ({0},{1}) Units \"in\" Width {2} Units \"in\" Height {3} Units \"in\" {4} {5} {6} Priority {7}{8}{9}    From File \"{10}\"",
                WpfHelper.DoubleToMbString(layoutFrameProperties.X1, 4),
                WpfHelper.DoubleToMbString(layoutFrameProperties.Y1, 4),
                WpfHelper.DoubleToMbString(layoutFrameProperties.Width, 4),
                WpfHelper.DoubleToMbString(layoutFrameProperties.Height, 4),
                WpfHelper.WpfBrushToMapBasicPen(layoutFrameProperties.BorderPenWidth, layoutFrameProperties.BorderColor),
                WpfHelper.WpfBrushToMapBasicBrush(layoutFrameProperties.ForegroundColor, layoutFrameProperties.BackgroundColor),
                GetRotationAngle(layoutFrameProperties),
                (Controller.GetFrameZPriority(this) + 1),
                layoutFrameProperties.OptionalNameClause(Controller),
                Environment.NewLine,
                Controller.GetPartialPathRelativeToWor(FileName));
        }

        private static string GetRotationAngle(LayoutFrameProperties layoutFrameProperties)
        {
            return (Math.Abs(layoutFrameProperties.RotationAngle) > 0) ?
                string.Format("Angle {0}", WpfHelper.DoubleToMbString(layoutFrameProperties.RotationAngle, 1)) :
                string.Empty;
        }
        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                // The image is dropped only on explicit disposal, and the flag lets base.Dispose
                // run only once.
                if (disposing)
                {
                    Source = null;
                }
                _isDisposed = true;
                base.Dispose(disposing);
            }
        }


        #region Private Methods
        public static bool ValidDimension(double dimension)
        {
            return !double.IsNaN(dimension) && (dimension > 0);
        }

        public static bool ValididateDimensions(ref double width, ref double height, double refWidth, double refHeight)
        {
            // With a valid reference size, the missing dimension is derived from the reference
            // aspect ratio, and a valid width always wins, so height is recomputed even when it
            // was valid. Example: a 400 by 200 reference with width 100 gives height 50; width NaN
            // and height 50 give width 100; if both are invalid, they become 400 by 200. With an
            // invalid reference nothing changes, and the result reports whether both dimensions
            // end up valid.
            if (ValidDimension(refWidth) && ValidDimension(refHeight))
            {
                if (!ValidDimension(width))
                {
                    if (!ValidDimension(height))
                    {
                        width = refWidth;
                        height = refHeight;
                    }
                    else
                    {
                        width = (height * refWidth) / refHeight;
                    }
                }
                else
                {
                    height = (width * refHeight) / refWidth;
                }
            }
            return ValidDimension(width) && ValidDimension(height);
        }

        private void ValididateMaxDimensions(ImageSource source)
        {
            // Copies the values into locals because a property of the Size struct cannot be passed
            // by ref. The constructor keeps the maximum width valid, so the width stays and the
            // height is refitted: 300 by 300 against a 600 by 400 image becomes 300 by 200.
            var w = _maxDimensions.Width;
            var h = _maxDimensions.Height;
            ValididateDimensions(ref w, ref h, source.Width, source.Height);
            _maxDimensions.Width = w;
            _maxDimensions.Height = h;
        }
        #endregion

        #region Private methods
        private void GetBitmapFrameInfo()
        {
            try
            {
                ImageLoadException = null;
                using (var stream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var decoder = BitmapFrame.Create(stream);
                    // Only these four pixel formats count as transparent.
                    IsTransparent = (decoder.Format == PixelFormats.Bgra32) ||
                                    (decoder.Format == PixelFormats.Pbgra32) ||
                                    (decoder.Format == PixelFormats.Prgba64) ||
                                    (decoder.Format == PixelFormats.Prgba128Float);

                    IsTiffImage = decoder.Decoder is TiffBitmapDecoder;

                    _framePixelDimensions = new Size(decoder.PixelWidth, decoder.PixelHeight);
                    // A DPI of 1 or less is replaced by the ratio of the frame's Width to its
                    // PixelWidth; the check on pixel width avoids a zero divisor.
                    _frameDpi.X = (decoder.DpiX <= 1 && decoder.PixelWidth > 0) ? decoder.Width / decoder.PixelWidth : decoder.DpiX;
                    _frameDpi.Y = (decoder.DpiY <= 1 && decoder.PixelHeight > 0) ? decoder.Height / decoder.PixelHeight : decoder.DpiY;
                    ValididateMaxDimensions(decoder);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file or undecodable data, is stored rather than
                // thrown, and fields not yet reached keep their previous values.
                ImageLoadException = ex;
            }
        }

        private Size CalculateSize(Size actualSize)
        {
            // Shrinks the size to fit both maximum dimensions but never enlarges it. Example: 600
            // by 400 inside 300 by 300 gives scales 2 and 1.33, so the result is 300 by 200; a 100
            // by 50 image keeps scale 1.
            var scale = Math.Max(1.0, Math.Max(actualSize.Width / _maxDimensions.Width, actualSize.Height / _maxDimensions.Height));
            return new Size(actualSize.Width / scale, actualSize.Height / scale);
        }

        private ImageSource GetSourceFromFile()
        {
            ImageSource result = null;
            try
            {
                ImageLoadException = null;
                using (var stream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.StreamSource = stream;
                    // OnLoad makes EndInit read the whole stream, so the bitmap stays usable after
                    // the using block closes the file.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    if (CanResize)
                    {
                        // Only the longer side gets a decode limit, so the decoder keeps the
                        // aspect ratio. The limit is the smaller of the real pixel count and the
                        // maximum size scaled by the image DPI over GetWpfDeviceIndPixel, rounded
                        // up, so decoding never asks for more pixels than the file has.
                        if (_framePixelDimensions.Height > _framePixelDimensions.Width)
                        {
                            bitmap.DecodePixelHeight = (int)Math.Ceiling(Math.Min(_framePixelDimensions.Height, (_frameDpi.Y / WpfHelper.GetWpfDeviceIndPixel) * _maxDimensions.Height));
                        }
                        else
                        {
                            bitmap.DecodePixelWidth = (int)Math.Ceiling(Math.Min(_framePixelDimensions.Width, (_frameDpi.X / WpfHelper.GetWpfDeviceIndPixel) * _maxDimensions.Width));
                        }
                    }
                    bitmap.EndInit();
                    bitmap.Freeze();

                    if (CanResize)
                    {
                        // TIFF images are redrawn at the size from CalculateSize. Other images are
                        // wrapped in a transform that scales by the ratio of DIP size to pixel
                        // size.
                        if (IsTiffImage)
                        {
                            var resized = CalculateSize(new Size(bitmap.Width, bitmap.Height));
                            result = CreateResizedImage(bitmap, resized);
                        }
                        else
                        {
                            result = new TransformedBitmap(bitmap, new ScaleTransform(bitmap.Width / bitmap.PixelWidth, bitmap.Height / bitmap.PixelHeight));
                        }
                    }
                    else
                    {
                        result = bitmap;
                    }
                }
            }
            catch (Exception e)
            {
                // On failure the method returns null, which clears the displayed image, and the
                // ImageLoadException setter builds the message.
                ImageLoadException = e;
            }
            return result;
        }

        private static ImageSource CreateResizedImage(ImageSource source, Size size)
        {
            var rect = new Rect(0, 0, size.Width, size.Height);

            var drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.DrawImage(source, rect);
            }

            // The pixel size is the target size rounded, and both DPI values are
            // GetWpfDeviceIndPixel.
            var resizedImage = new RenderTargetBitmap((int)Math.Round(rect.Width), (int)Math.Round(rect.Height), WpfHelper.GetWpfDeviceIndPixel, WpfHelper.GetWpfDeviceIndPixel, PixelFormats.Default);
            resizedImage.Render(drawingVisual);
            resizedImage.Freeze();
            return resizedImage;
        }

        private void ResizeImage(double width, double height)
        {
            // Rounded and clamped to at least 1, so CalculateSize never divides by zero;
            // Math.Round rounds halves to even, so 2.5 becomes 2. The new maximum is not refitted
            // to the image's aspect ratio. The file is reopened and decoded again using the stored
            // pixel size and DPI.
            _maxDimensions.Width = Math.Max(Math.Round(width), 1);
            _maxDimensions.Height = Math.Max(Math.Round(height), 1);
            Source = GetSourceFromFile();
        }
        public override void Resize(double width, double height)
        {
            // The base call checks that both sizes are positive and throws before the image is
            // reloaded.
            base.Resize(width, height);
            ResizeImage(width, height);
        }
        protected void OnLoad(object sender, RoutedEventArgs e)
        {
            // Uses the laid-out size; a control that has not been measured gives 0, which
            // ResizeImage turns into 1.
            ResizeImage(ActualWidth, ActualHeight);
        }
        #endregion
    }
}
