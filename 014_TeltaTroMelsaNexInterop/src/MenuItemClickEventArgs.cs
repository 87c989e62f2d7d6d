/*
 * Handler signature taking a sender and MenuItemClickEventArgs.
 */
namespace TeltaTro.MelsaNex.Interop
{
    public delegate void MenuItemClickEventHandler(
        object sender,
        MenuItemClickEventArgs e
        );
}
