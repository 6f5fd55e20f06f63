/*
 * Looks up the small shell icon for a file extension and caches results in two static hashtables
 * keyed by the lower-cased extension. Icon fills the bitmap cache and IconGet fills the Icon
 * cache, so the two never share entries. On a miss, IconHandler is asked for the icon. If that
 * throws, the exception is swallowed and null is returned, and because nothing is cached the next
 * call tries again.
 */
namespace Vision.Configuration
{
    internal class AttachmentIcon
    {
        static private System.Collections.Hashtable _List = new System.Collections.Hashtable();
		static private System.Collections.Hashtable _IconList = new System.Collections.Hashtable();
		
        internal static System.Drawing.Image Icon(string extension) 
        {
            // A null extension throws here, outside the try, since ToLower is called on it.
            System.Drawing.Image dispIcon = (System.Drawing.Image)AttachmentIcon._List[extension.ToLower()];

			if (dispIcon == null) 
			{      
                System.IO.MemoryStream stream = new System.IO.MemoryStream();

				try 
				{                    
					// Create an icon for the file type given.
					System.Drawing.Icon icon = IconHandler.IconHandler.IconFromExtension("." + extension.TrimStart(".".ToCharArray()), IconHandler.IconSize.Small);               
					dispIcon = icon.ToBitmap();

                    AttachmentIcon._List.Add(extension.ToLower(), dispIcon);
				} 
				catch (System.Exception)
				{
				}
				finally 
				{
                    stream.Close();
				}
			}

			return dispIcon;
        }

		internal static System.Drawing.Icon IconGet(string extension) 
		{
			System.Drawing.Icon dispIcon = (System.Drawing.Icon)AttachmentIcon._IconList[extension.ToLower()];

			if (dispIcon == null) 
			{      
				System.IO.MemoryStream stream = new System.IO.MemoryStream();

				try 
				{                    
					// Create an icon for the file type given.
					dispIcon = IconHandler.IconHandler.IconFromExtension("." + extension.TrimStart(".".ToCharArray()), IconHandler.IconSize.Small);               

					AttachmentIcon._IconList.Add(extension.ToLower(), dispIcon);
				} 
				catch (System.Exception)
				{
				}
				finally 
				{
					stream.Close();
				}
			}

			return dispIcon;
		}
	}
}
