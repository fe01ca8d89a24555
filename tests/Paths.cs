/*
 * Gives tests absolute paths to a root folder and the debug-built SAR.exe beneath it.
 */
using System.IO;

namespace TabletTests
{
    public static class Paths
    {
        /// <summary>
        /// CodeBase is a URI, so LocalPath makes it a file path before climbing four directories.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(Paths).Assembly.CodeBase).LocalPath), "..", "..", "..", ".."));
        public static readonly string Sar = Path.Combine(Root, "TabletMain", "bin", "Debug", "net48", "SAR.exe");
    }
}
