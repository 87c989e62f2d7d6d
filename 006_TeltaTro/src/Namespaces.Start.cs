// Namespaces that Application/Module1.cs and TeltaTro.Application.cs name only in using lines (the
// last two are the core's C++ menu templates); nothing of theirs is used.
namespace TeltaTro.Interop { }
namespace TeltaTro.Runtime { }
namespace TeltaTro.Data { }
namespace TeltaTro.UtilityServices { }
namespace TeltaTro.MelsaNex.UX { }
namespace menutemplate { }
namespace menu_template { }
