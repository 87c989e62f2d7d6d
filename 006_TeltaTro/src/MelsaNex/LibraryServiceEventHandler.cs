namespace TeltaTro.MelsaNex
{
    // The handler of LibraryServiceController.LibraryServiceChanged.
    public delegate void LibraryServiceEventHandler(object sender, LibraryServiceEventArgs e);
}
