using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TeltaTro.MelsaNex.Base
{
	/// <summary>
	/// Annotation class for supporting various WPF media operations.
	/// It includes methods for printing WPF applications and controls 
	/// as well as creating bitmaps from WPF Visual objects or portions 
	/// thereof.  Methods for saving and printing tiled bitmaps created
	/// from visuals are also included.
	/// </summary>
	public static class WpfMedia
	{
		#region Methods for creating bitmaps from WPF visuals

		/// <summary>
		/// Returns a RenderTargetBitmap object containing the specified visual at the given scale.
		/// </summary>
		/// <param name="target">The target visual.</param>
		/// <param name="pntUpperLeft">The upper left point of the visual in absolute (screen) coordinates (96 indepdendent pixels per inch).</param>
		/// <param name="size">The device-independent (96 ind. pixels per inch) size in device-independent units (1/96 nch) 
		/// to apply to limit the visual and scale down (if it's too large) to get to the desired printer scale.</param>
		/// <param name="dpiX">The horizontal dots-per-inch of the display.</param>
		/// <param name="dpiY">The vertical dots-per-inch of the display.</param>
		/// <param name="scale">The bitmap scale to use to enlarge the bitmap in the PDF (where applicable).</param>
		/// <param name="transparentBackground">True to make the background transparent and false for white.</param>
		public static RenderTargetBitmap CreateRenderTargetBitmap(Visual target, Point pntUpperLeft, Size size, 
			double dpiX, double dpiY, double scale, bool transparentBackground)
		{
			// The visual's size is converted from 96-per-inch units to device pixels and rounded
			// up, so a fractional pixel still gets a full pixel of bitmap; at 192 dpi a 100.3-unit
			// width becomes 200.6 and then 201 pixels.
			Size deviceSize = WpfHelper.ConvertFromWpfToDevice(size, dpiX, dpiY);
			int renderWidth = (int)Math.Ceiling(deviceSize.Width);
			int renderHeight = (int)Math.Ceiling(deviceSize.Height);
			RenderTargetBitmap bmp = new RenderTargetBitmap(renderWidth, renderHeight, dpiX, dpiY, PixelFormats.Pbgra32);
			bmp.Clear();
			// A zero section size is passed here, so the drawing keeps the visual's own descendant
			// bounds and only the bitmap size limits what is captured.
			DrawingVisual dv = CreateDrawingVisual(target, pntUpperLeft, new Size(0, 0), dpiX, dpiY, scale, 
				transparentBackground, bmp.Width, bmp.Height);
			bmp.Render(dv);
			return bmp;
		}

		/// <summary>
		/// Creates a DrawingVisual object containing the specified visual at the given scale.
		/// </summary>
		/// <param name="target">The target visual.</param>
		/// <param name="pntUpperLeft">The upper left point of the visual in absolute coordinates.</param>
		/// <param name="sizeSection">The width and height of the target section if greater than 0.</param>
		/// <param name="dpiX">The horizontal dots-per-inch of the display.</param>
		/// <param name="dpiY">The vertical dots-per-inch of the display.</param>
		/// <param name="scale">The bitmap scale to use to enlarge the bitmap in the PDF (where applicable).</param>
		/// <param name="transparentBackground">True to make the background transparent and false for white.</param>
		/// <param name="width">The width of the bitmap.</param>
		/// <param name="height">The height of the bitmap.</param>
		public static DrawingVisual CreateDrawingVisual(Visual target, Point pntUpperLeft, Size sizeSection, 
			double dpiX, double dpiY, double scale, bool transparentBackground, double width, double height)
		{
			DrawingVisual drawingVisual = new DrawingVisual();
			using (DrawingContext dc = drawingVisual.RenderOpen())
			{
				dc.DrawRectangle(transparentBackground ? Brushes.Transparent : Brushes.White, null, new Rect(0, 0, width, height));
				VisualBrush vb = new VisualBrush(target);
				Rect descendantBounds = VisualTreeHelper.GetDescendantBounds(target);
				// A section size replaces the width and height of the bounds but keeps their X and
				// Y, so the section still starts where the visual's content starts.
				if (!descendantBounds.IsEmpty && sizeSection.Width > 0 && sizeSection.Height > 0)
				{
					descendantBounds.Width = sizeSection.Width;
					descendantBounds.Height = sizeSection.Height;
				}
				// A visual with nothing drawn leaves empty bounds; only the background rectangle
				// is drawn in that case.
				if (!descendantBounds.IsEmpty)
				{
					Size deviceDescendantSize = WpfHelper.ConvertFromWpfToDevice(descendantBounds.Size, dpiX, dpiY);
					int renderWidth = (int)Math.Ceiling(deviceDescendantSize.Width);
					int renderHeight = (int)Math.Ceiling(deviceDescendantSize.Height);
					double adjustWpfToWindowX = WpfHelper.GetWpfDeviceIndPixel / dpiX;
					double adjustWpfToWindowY = WpfHelper.GetWpfDeviceIndPixel / dpiY;

					// The rounded device size is converted back to 96-per-inch units so the brush
					// rectangle covers whole device pixels.
					Size indSize = new Size(renderWidth * adjustWpfToWindowX, renderHeight * adjustWpfToWindowY);
					ScaleTransform zoomTransform = new ScaleTransform(scale, scale);
					// Content that extends above or left of the origin gives negative bounds; it
					// is shifted by that amount, while positive offsets are ignored.
					double translateDX = Math.Min(descendantBounds.X, 0);
					double translateDY = Math.Min(descendantBounds.Y, 0);
					TranslateTransform translateTransform = new TranslateTransform(translateDX - pntUpperLeft.X, translateDY - pntUpperLeft.Y);
					TransformGroup group = new TransformGroup();
					// The scale is added before the translation, so the translation is applied in
					// unscaled units and is not multiplied by the scale.
					group.Children.Add(zoomTransform);
					group.Children.Add(translateTransform);
					dc.PushTransform(group);
					dc.DrawRectangle(vb, null, new Rect(new Point(), indSize));
					dc.Pop();
				}
				dc.Close();
			}
			return drawingVisual;
		}

		/// <summary>
		/// Returns a RenderTargetBitmap object containing the specified visual at the given scale.
		/// </summary>
		/// <param name="visual">The target visual.</param>
		/// <param name="xWpf">The WPF x coordinate.</param>
		/// <param name="yWpf">The WPF y coordinate.</param>
		/// <param name="width">The requested RenderTargetBitmap width (device pixels).</param>
		/// <param name="height">The requested RenderTargetBitmap height (device pixels).</param>
		/// <param name="hRes">The horizontal dots-per-inch of the frmamework element.</param>
		/// <param name="vRes">The vertical dots-per-inch of the frmamework element.</param>
		/// <param name="tileWidth">Gets the WPF width of the bitmap.</param>
		/// <param name="tileHeight">Gets the WPF height of the bitmap.</param>
		public static RenderTargetBitmap SaveAsBitmapTile(Visual visual, double xWpf, double yWpf, double width, double height,
			double hRes, double vRes, out double tileWidth, out double tileHeight)
		{
			Size sizeSection = new Size(width, height);
			Point pntUpperLeft = new Point(xWpf, yWpf);
			// A scale of 1 is used here, and the background is transparent so tiles can be laid
			// over each other or over a page.
			RenderTargetBitmap bmp = WpfMedia.CreateRenderTargetBitmap(visual, pntUpperLeft, sizeSection, hRes, vRes, 1, true);
			double horizontalScaleFactor, verticalScaleFactor;
			WpfHelper.GetDpiScaleFactors(visual, out horizontalScaleFactor, out verticalScaleFactor);
			// The tile size is reported in WPF units by dividing by the visual's DPI scale
			// factors; with a factor of 1.5, a 300-unit section gives a 200-unit tile.
			tileWidth = sizeSection.Width / horizontalScaleFactor;
			tileHeight = sizeSection.Height / verticalScaleFactor;
			return bmp;
		}

		/// <summary>
		/// Gets the next bitmap tile for the provided visual.
		/// </summary>
		/// <param name="visual">The specified visual.</param>
		/// <param name="x">The device (core monitor space) starting x location for top left corner of the tile.</param>
		/// <param name="y">The device (core monitor space) starting y location for the top left corner of the tile.</param>
		/// <param name="tileWidth">Gets the WPF width of the bitmap.</param>
		/// <param name="width">The device (core monitor space) width of the requested bitmap.</param>
		/// <param name="height">The device (core monitor space) height of the requested bitmap.</param>
		/// <param name="hRes">The horizontal dots-per-inch of the frmamework element.</param>
		/// <param name="vRes">The vertical dots-per-inch of the frmamework element.</param>
		/// <param name="scale">The bitmap scale to use to enlarge the bitmap in the PDF.</param>
		/// <param name="clipToFullRowCol">True to clip off the portion region not having a full row and/or column for the last tile pass.</param>
		/// <param name="tileHeight">Gets the WPF height of the bitmap.</param>
		/// <returns>The requested tile.</returns>
		/// <remarks>This calculation the framework element size is greater than 0.</remarks>
		public static RenderTargetBitmap GetNextTile(Visual visual, double x, double y, double width, double height,
			double hRes, double vRes, double scale, bool clipToFullRowCol, out double tileWidth, 
			out double tileHeight)
		{
			// The device size and position are divided by the scale before being converted to WPF
			// units, and the DPI is multiplied by the scale. The bitmap then holds the same area
			// at a higher pixel density; with a scale of 2 at 96 dpi, a 400-pixel request covers
			// 200 pixels of content drawn at 192 dpi.
			width /= scale;
			height /= scale;
			double pdfHRes = hRes * scale;
			double pdfVRes = vRes * scale;
			WpfHelper.ResizeToWpfPixels(ref width, ref height, hRes, vRes);

			// x, y must be in Wpf coords.
			x /= scale;
			y /= scale;
			WpfHelper.ResizeToWpfPixels(ref x, ref y, hRes, vRes);

			RenderTargetBitmap bmp = WpfMedia.SaveAsBitmapTile(visual, x, y, width, height, pdfHRes, pdfVRes, out tileWidth, out tileHeight);
			// The tile size is multiplied back by the scale so the caller can advance in the same
			// scaled units it passed in.
			tileWidth = tileWidth * scale;
			tileHeight = tileHeight * scale;
			return bmp;
		}
		#endregion

		#region Printing functions for WPF framework elements and XPS files

		/// <summary>
		/// Prints the specified FrameworkElement to the provided HDC.
		/// </summary>
		/// <param name="hdc">Handle to the device context to print to.</param>
		/// <param name="element">The WPF framework element to print.</param>
		/// <param name="x">The x co-ordinate of the left of the imageable area in the DC (in device units).</param>
		/// <param name="y">The y co-ordinate of the top of the imageable area in the DC (in device units).</param>
		/// <param name="scale">The scale to use when printing.</param>
		/// <param name="smoothImages">Specifies whether smoothing should be used when printing images.</param>
		/// <param name="printTransparenciesAsPng">Specifies whether transparencies should be printed as PNG images.</param>
		public static bool PrintFrameworkElement(IntPtr hdc, FrameworkElement element, double x, double y, double scale,
			bool smoothImages, bool printTransparenciesAsPng)
		{
			// The element's own transform is restored in the finally block, so printing never
			// leaves the offset or scale on the element, even when an exception is thrown.
			Transform saveTransform = element.RenderTransform;
			try
			{
				TransformGroup grp = new TransformGroup();
				// The translation comes before the scale, so the scale also multiplies the offset.
				grp.Children.Add(new TranslateTransform(x, y));
				grp.Children.Add(new ScaleTransform(scale, scale));
				element.RenderTransform = grp;
				return PrintFrameworkElement(hdc, element, smoothImages, printTransparenciesAsPng);
			}
			finally
			{
				element.RenderTransform = saveTransform;
			}
		}

		/// <summary>
		/// Prints the given framework element using the provided HDC
		/// and other parameters.
		/// </summary>
		/// <param name="hdc">Handle to the device context to print to.</param>
		/// <param name="element">The WPF framework element to print.</param>
		/// <param name="smoothImages">Specifies whether smoothing should be used when printing images.</param>
		/// <param name="printTransparenciesAsPng">Specifies whether transparencies should be printed as PNG images.</param>
		public static bool PrintFrameworkElement(IntPtr hdc, FrameworkElement element, bool smoothImages, bool printTransparenciesAsPng)
		{
			bool bSuccess;
			try
			{
				using (System.IO.Stream ms = XpsHelper.CreateXpsMemoryStream(element))
				{
					bSuccess = PrintXps(hdc, ms, smoothImages, printTransparenciesAsPng);
				}
			}
			catch (Exception)
			{
				// Any failure while building or printing the XPS is reported as false instead of
				// being thrown.
				bSuccess = false;
			}

			return bSuccess;
		}

		/// <summary>
		/// Prints the provided XPS file to the specified HDC.
		/// </summary>
		/// <param name="path">Path to the XPS file to print.</param>
		/// <param name="smoothImages">Specifies whether smoothing should be used when printing images.</param>
		/// <param name="printTransparenciesAsPng">Specifies whether transparencies should be printed as PNG images.</param>
		public static bool PrintXpsFile(IntPtr hdc, string path, bool smoothImages, bool printTransparenciesAsPng)
		{
			bool bSuccess;
			try
			{
				// The file must already exist. A missing file or any read error gives false.
				using (System.IO.Stream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				{
					bSuccess = PrintXps(hdc, fs, smoothImages, printTransparenciesAsPng);
				}
			}
			catch (Exception)
			{
				bSuccess = false;
			}

			return bSuccess;
		}

		/// <summary>
		/// Prints the provided XPS file to the specified HDC.
		/// </summary>
		/// <param name="xpsStream">Memory stream containing the XPS to print.</param>
		/// <param name="smoothImages">Specifies whether smoothing should be used when printing images.</param>
		/// <param name="printTransparenciesAsPng">Specifies whether transparencies should be printed as PNG images.</param>
		public static bool PrintXps(IntPtr hdc, System.IO.Stream xpsStream, bool smoothImages, bool printTransparenciesAsPng)
		{
			try
			{
				return AmyuniWrapper.PrintXpsToHdc(hdc, xpsStream, smoothImages, printTransparenciesAsPng);
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static System.Drawing.Bitmap CopyBitmap(System.Drawing.Bitmap originalBitmap, double maxWidth, double maxHeight)
		{
			System.Drawing.Bitmap copyImage = null;

			double width = originalBitmap.Width;
			double height = originalBitmap.Height;

			// The image is shrunk only when one side exceeds its limit; smaller images are copied
			// at their original size.
			if (width > maxWidth || height > maxHeight)
			{
				width = Math.Min(width, maxWidth);
				height = Math.Min(height, maxHeight);

				double widthScaleFactor = width / originalBitmap.Width;
				double heightScaleFactor = height / originalBitmap.Height;

				// The smaller of the two ratios is used, so the aspect ratio is kept and both
				// limits are met; 1000x500 with limits of 200x200 gives a factor of 0.2 and a
				// result of 200x100.
				double scaleFactor = Math.Min(widthScaleFactor, heightScaleFactor);

				// Each side is truncated but kept at 2 pixels or more, so very thin images never
				// end up with a zero width or height.
				width = Math.Max((int)(originalBitmap.Width * scaleFactor), 2);
				height = Math.Max((int)(originalBitmap.Height * scaleFactor), 2);

				copyImage = new System.Drawing.Bitmap(originalBitmap, (int)width, (int)height);
			}
			else
			{
				copyImage = new System.Drawing.Bitmap(originalBitmap);
			}

			return copyImage;
		}
		#endregion
	}
}
