// Stand-in for the shell-icon helper (Windows shell file-type icons, not served on NuGet): there
// are no file-type associations here, so every extension gets the system's application icon.
using System.Drawing;

namespace IconHandler
{
	public enum IconSize
	{
		Large,
		Small
	}

	public class IconHandler
	{
		public static Icon IconFromExtension(string extension, IconSize size)
		{
			int side = size == IconSize.Small ? 16 : 32;
			return new Icon(SystemIcons.Application, side, side);
		}
	}
}
