namespace TeltaTro.RasterEngine.OM
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using TeltaTro.Types;

    /// <summary>
    /// Window Info class
    /// </summary>
    public class MiWindow : IMiWindow
    {
        private RasterAddInWindowType _mRasterAddInWindowType;

        /// <summary>Window Info </summary>
        private IWindowInfo WindowInfo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MiWindow" /> class.
        /// </summary>
        /// <param name="window">The window.</param>
        public MiWindow(IWindowInfo window)
        {
            this.IsActive = false;

            // The null check always passes here, so every window starts with an empty layer list
            // rather than null, which LayerExist, AddLayer and RemoveLayer rely on.
            if (this.AssociatedLayers == null)
            {
                this.AssociatedLayers = new List<IMiLayer>();
            }

            this.WindowInfo = window;
            this.Caption = window.Caption;
            this.IsDocumentWindow = window.IsDocumentWindow;
            this.Visible = window.Visible;
            this.WindowGroup = window.WindowGroup;
            this.WindowId = window.WindowId;
            this.WindowType = window.WindowType;
            // Only mapper windows get their layers and document name filled in; other window types
            // keep an empty layer list and a null document name.
            if (this.WindowType == WindowType.Mapper)
            {
                var mapperUtility = new MapperUtility();
                // The document name is resolved from the first layer alone; if the mapper has no
                // layers, it stays empty.
                this.AssociatedLayers = mapperUtility.GetAllLayersInMapperWindow(this.WindowId);

                var fileName = string.Empty;
                // A raster table is matched first, so when a raster and a vector table share the
                // layer's alias, the image file name wins over the table file name.
                var tbl = this.AssociatedLayers.Count == 0 ? null :
                    MiUtility.Instance.TableList.FirstOrDefault(
                        v => v.TableAlias == this.AssociatedLayers[0].LayerName && v.IsRasterImage);
                if (tbl != null)
                {
                    fileName = tbl.ImageFileName;
                }
                else if (this.AssociatedLayers.Count > 0)
                {
                    tbl =
                        MiUtility.Instance.TableList.FirstOrDefault(
                            v => v.TableAlias == this.AssociatedLayers[0].LayerName && v.IsVectorTable);
                    if (tbl != null)
                    {
                        fileName = tbl.TableFileName;
                    }
                }
                // Stays empty when no open raster or vector table matches the first layer's alias,
                // for example when it names a query result or a table not yet added.
                this.WindowDocumentName = fileName;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="MiWindow"/> class. </summary>
        /// <param name="window">The window.</param>
        /// <param name="filename">Document associatd with the window</param>
        /// <param name="addinwndtype">Raster AddIn Window Type </param>
        /// <param name="windowName">Raster AddIn Window Name </param>
        public MiWindow(
            IWindowInfo window,
            string filename,
            RasterAddInWindowType addinwndtype = RasterAddInWindowType.RasterAddInOthers,
            string windowName = "")
        {
            // This overload takes the document name and add-in window type from the caller and
            // never looks up layers, so even a mapper window starts with no associated layers.
            this.IsActive = false;

            if (this.AssociatedLayers == null)
            {
                this.AssociatedLayers = new List<IMiLayer>();
            }

            this.Caption = window.Caption;
            this.IsDocumentWindow = window.IsDocumentWindow;
            this.Visible = window.Visible;
            this.WindowGroup = window.WindowGroup;
            this.WindowId = window.WindowId;
            this.WindowType = window.WindowType;
            this.WindowDocumentName = filename;
            this.AddInWindowType = addinwndtype;
            this.WindowName = windowName;
            this.WindowInfo = window;
        }

        /// <summary>Caption of the window </summary>
        public string Caption { get; set; }

        /// <summary>Window is a document Window</summary>
        public bool IsDocumentWindow { get; set; }

        /// <summary>Window is visible </summary>
        public bool Visible { get; set; }

        /// <summary>Window Group </summary>
        public string WindowGroup { get; set; }

        /// <summary>Window ID </summary>
        public int WindowId { get; set; }

        /// <summary>Type of window </summary>
        public WindowType WindowType { get; set; }

        /// <summary>Is Window settings to Hide on Close Event </summary>
        public bool IsHideOnCloseButton { get; set; }

        /// <summary>Is Window is reparented </summary>
        public bool IsReparented
        {
            // These pass-through members read the wrapped window info on every call, so they
            // reflect the host's current state and are not snapshotted at construction like
            // Caption or WindowId.
            get
            {
                return this.WindowInfo.IsReparented;
            }
        }

        /// <summary>Name of the Window </summary>
        public string Name
        {
            get
            {
                return this.WindowInfo.Name;
            }
        }

        /// <summary>Is Window is EMbedded </summary>
        public bool IsEmbedded
        {
            get
            {
                return this.WindowInfo.IsEmbedded;
            }
        }

        /// <summary>Window Activated time </summary>
        public DateTime ActivatedTime
        {
            get
            {
                return this.WindowInfo.ActivatedTime;
            }
        }

        /// <summary>Window Creation Time </summary>
        public DateTime CreationTime
        {
            get
            {
                return this.WindowInfo.CreationTime;
            }
        }

        /// <summary>Embedded Perent Window ID </summary>
        public int EmbeddedParentWindowId
        {
            get
            {
                return this.WindowInfo.EmbeddedParentWindowId;
            }
        }

        /// <summary>Is Window is Embedded Activetable</summary>
        public bool IsEmbeddedActivatable
        {
            get
            {
                return this.WindowInfo.IsEmbeddedActivatable;
            }
        }

        /// <summary>Is Window is Prism Window </summary>
        public bool IsPrismWindow
        {
            get
            {
                return this.WindowInfo.IsPrismWindow;
            }
        }

        /// <summary>Activate Embedded window.</summary>
        public void ActivateEmbeddedWindow()
        {
            this.WindowInfo.ActivateEmbeddedWindow();
        }

        /// <summary>Clone Window .</summary>
        public void Clone()
        {
            this.WindowInfo.Clone();
        }

        /// <summary>Toggle hide Windows .</summary>
        public void ToggleHide()
        {
            this.WindowInfo.ToggleHide();
        }

        /// <summary>Close Windows .</summary>
        /// <param name="bInteractive">
        /// A Boolean value that determines whether the dialog box will be bypassed and
        /// a default action will be taken. If the value is false, the dialog box will be
        /// bypassed.
        /// </param>
        public void Close(bool bInteractive = false)
        {
            if (this.WindowInfo != null)
            {
                this.WindowInfo.Close(false);
            }
        }

        /// <summary>Document opened in the associated Window.</summary>
        public string WindowDocumentName { get; set; }

        /// <summary>Is Window is Active </summary>
        public bool IsActive { get; set; }

        /// <summary>Get the Raster AddIn Window Type </summary>
        public RasterAddInWindowType AddInWindowType
        {
            get { return this._mRasterAddInWindowType; }
            set
            {
                this._mRasterAddInWindowType = value;
            }
        }

        /// <summary>Window Name</summary>
        public string WindowName { get; set; }

        /// <summary>Associated Layer in the map window.</summary>
        public IList<IMiLayer> AssociatedLayers { get; set; }

        /// <summary>
        /// Determines whether the specified mi layer exist.
        /// </summary>
        /// <param name="miLayer">The mi layer.</param>
        /// <returns>
        ///   <c>true</c> if the specified mi layer exist; otherwise, <c>false</c>.
        /// </returns>
        public bool LayerExist(IMiLayer miLayer)
        {
            return this.AssociatedLayers.FirstOrDefault(
                v =>
                v.LayerNumber == miLayer.LayerNumber
                && v.LayerName.Equals(miLayer.LayerName, StringComparison.InvariantCultureIgnoreCase)) != null;
        }

        /// <summary>
        /// Adds the layer to the UI
        /// </summary>
        /// <param name="miLayer">The mi layer.</param>
        public void AddLayer(IMiLayer miLayer)
        {
            if (!this.LayerExist(miLayer))
            {
                this.AssociatedLayers.Add(miLayer);
            }
        }

        /// <summary>
        /// Removes the layer.
        /// </summary>
        /// <param name="miLayer">The mi layer.</param>
        public void RemoveLayer(IMiLayer miLayer)
        {
            var layer = this.AssociatedLayers.FirstOrDefault(
                v =>
                v.LayerNumber == miLayer.LayerNumber
                && v.LayerName.Equals(miLayer.LayerName, StringComparison.InvariantCultureIgnoreCase));
            if (layer != null)
            {
                this.AssociatedLayers.Remove(layer);
            }
        }

        /// <summary>
        /// Return the Document related to the window.
        /// </summary>
        public object GetDocumentControl()
        {
            return null;
        }
    }
}
