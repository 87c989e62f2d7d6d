// Namespaces that the files name only in using lines; nothing of theirs is used here.
namespace TeltaTro.Tasks { }
namespace TeltaTro.UserProgramming.Library { }
namespace TeltaTro.Windows.Application { }
