namespace TeltaTro.MelsaNex.Interop
{
    using System;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Finds assemblies that are not beside the application, in the global assembly cache.
    /// </summary>
    internal static class AssemblyResolver
    {
        /// <summary>
        /// Path of a GAC copy of the named assembly, or null when the GAC holds none.
        /// </summary>
        public static string GetGacAssemblyPath(string assemblyName)
        {
            var windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            var roots = new[]
            {
                Path.Combine(windows, "Microsoft.NET", "assembly", "GAC_MSIL"),
                Path.Combine(windows, "Microsoft.NET", "assembly", Environment.Is64BitProcess ? "GAC_64" : "GAC_32"),
                // Mono keeps its GAC beside its framework folder.
                Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "..", "gac"),
            };
            foreach (var root in roots)
            {
                var dir = Path.Combine(root, assemblyName);
                if (!Directory.Exists(dir))
                    continue;
                var file = Directory.GetDirectories(dir).Select(d => Path.Combine(d, assemblyName + ".dll")).FirstOrDefault(File.Exists);
                if (file != null)
                    return file;
            }
            return null;
        }
    }
}
