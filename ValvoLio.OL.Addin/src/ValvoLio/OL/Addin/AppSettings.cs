using System;
using System.IO;

namespace ValvoLio.OL.Addin
{
    /// <summary>
    /// Places the add-in keeps its files in.
    /// </summary>
    static class AppSettings
    {
        /// <summary>
        /// Downloaded items, in a folder of the user's temporary folder; each gets a name of its own.
        /// </summary>
        internal static class TemporaryFiles
        {
            internal static string Folder
            {
                get { return Path.Combine(Path.GetTempPath(), "ValvoLio"); }
            }

            /// <summary>
            /// A new file name with the extension, given with or without its dot.
            /// </summary>
            internal static string New(string extension)
            {
                Directory.CreateDirectory(Folder);
                return Path.Combine(Folder, Guid.NewGuid().ToString("N") + "." + (extension ?? "").TrimStart('.'));
            }
        }
    }
}
