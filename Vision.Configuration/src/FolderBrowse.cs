using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Vision.Configuration
{
	/// <summary>
	/// Summary description for FolderBrowse.
	/// </summary>
	internal class FolderBrowse
	{
		private FolderBrowse()
		{
		}

		public static bool IsUNC(string path)
		{                                     
			//check to see if the incoming path contains a UNC reference
			Regex regularExpression = new Regex(@"\\\\\w+\\\w+");
			return regularExpression.IsMatch(path);
		}


		public static string FindFolder(string oldValue)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.ShowNewFolderButton = true;
			dialog.SelectedPath = oldValue;
			
			DialogResult dialogResult = dialog.ShowDialog();

			// Cancelling keeps the previous value.
			if(dialogResult == DialogResult.OK)
				return dialog.SelectedPath;
			else
				return oldValue;
		}
	}
}
