using System.Drawing;

namespace ValvoLio.OL.Addin.Drawing
{
    /// <summary>
    /// The shell's icon of a file type.
    /// </summary>
    static class IconExtractor
    {
        /// <summary>
        /// The extension is given with a leading "*" or "."; large gives the 32 pixel icon, else the
        /// 16 pixel one.
        /// </summary>
        internal static Icon ExtractIconForExtension(string extension, bool large)
        {
            return IconHandler.IconHandler.IconFromExtension("." + extension.TrimStart('*', '.'),
                large ? IconHandler.IconSize.Large : IconHandler.IconSize.Small);
        }
    }
}
