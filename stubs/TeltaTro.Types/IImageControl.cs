// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;

    /// <summary>A ribbon control that shows an icon, large or small.</summary>
    public interface IImageControl
    {
        bool IsLarge { get; set; }

        Uri LargeIcon { get; set; }

        Uri SmallIcon { get; set; }
    }
}
