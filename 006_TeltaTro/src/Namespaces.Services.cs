// Namespaces that the services' and small dialogs' files name only in using lines; nothing of theirs is used.
namespace TeltaTro.MelsaNex.Data { }
namespace TeltaTro.MelsaNex.Spatial { }
namespace TeltaTro.MelsaNex.Wrappers { }
