/*
 * Handler signature taking a sender and WindowContentsChangedEventArgs.
 */
namespace TeltaTro.MelsaNex.Interop
{
    public delegate void WindowContentsChangedEventHandler(
        object sender, 
        WindowContentsChangedEventArgs e
        );
}
