/*
 * Keeps one bitmap per lower-cased extension, built from the icon that IconExtractor returns for a
 * "*" pattern. A failed lookup is swallowed, returns null and is not cached, so the next call for
 * that extension tries again.
 */
using System.Collections;
using System.IO;
using System;
using System.Drawing;

namespace ValvoLio.OL.Addin.Explorer
{
    class CellAttachmentIcon
    {
        private static Hashtable _List = new Hashtable();
        internal static System.Drawing.Image AttachmentIcon(string extension)
        {
            System.Drawing.Image ico = (System.Drawing.Image)_List[extension.ToLower()];
            if (ico == null)
            {
                MemoryStream ms = new MemoryStream();
                try
                {
                    // Any leading "*" is trimmed before one is put back, so "txt" and "*txt" both
                    // become "*txt" and share the same cache key.
                    Icon temp = Drawing.IconExtractor.ExtractIconForExtension("*" + extension.TrimStart("*".ToCharArray()), false);
                    ico = temp.ToBitmap();
                    _List.Add(extension.ToLower(), ico);
                }
                catch (Exception)
                {
                }
                finally
                {
                    ms.Close();
                }
            }
            return ico;
        }
    }
}
