using System;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>The handle of the core's image styles of a raster layer (translucency, colour adjustments).</summary>
    public class ImageStylesWrapper : FHandleWrapper, ICloneable
    {
        public ImageStylesWrapper(UIntPtr fHandle) : base(fHandle)
        {
        }

        public object Clone()
        {
            return new ImageStylesWrapper(FHandle);
        }
    }

    /// <summary>The image styles of the raster layers a dialog edits.</summary>
    public class ImageStylesWrapperList : System.Collections.Generic.List<ImageStylesWrapper>
    {
    }
}
