// Stand-in for the native core of the application (not in the tree): the half of
// InteropWebServices that the core provides. The credentials and keys it holds encrypted stay
// hidden: the stand-in hands back empty text.
namespace TeltaTro.MelsaNex.Interop
{
    public partial class InteropWebServices
    {
        public static string Li360UserId { get { return string.Empty; } }
        public static string Li360Password { get { return string.Empty; } }
        public static string Li360Key { get { return string.Empty; } }
        public static string Li360Secret { get { return string.Empty; } }
        public static string TeltaTroYouTubeKey { get { return string.Empty; } }
    }
}
