/*
 * Enumerates an Exchange folder's subfolders. FillBuffer queries them by the parent's key and
 * store into a cached table, and Current wraps the current row as a PTExchangeFolder.
 */
namespace Vision.Tiers.Presentation.Folders
{
	using Vision.Tiers.Business;
	using System.Data;
	
	public abstract class PTMAPIFolders : PTFolders
	{
		#region Constructor
		internal PTMAPIFolders (PTMAPIFolder parent) : base (parent)
		{
		}
		#endregion
	}

	public class PTExchangeFolders : PTMAPIFolders
	{
		#region Constructor
		internal PTExchangeFolders (PTExchangeFolder parent) : base (parent)
		{
		}
		#endregion

		#region Internal

		internal override void  FillBuffer()
		{
			BTFolder bt = new BTFolder(true);
			DataTable folders = bt.GetExchangeSubFolders(this.Parent.Key, this.Parent.StoreKey);

			Cache = new PTTableEnumurator(folders);
		}

		#endregion

		#region IEnumerable Members

		public override object Current
		{
			get
			{
				return (CurrentRow != null) ? new PTExchangeFolder(CurrentRow) : null;
			}
		}

		public override ulong Count
		{
			get
			{
				ulong result = 0;
				BTFolder bt = new BTFolder(true);

				// Count ignores the cached table and runs its own query on every read.
				bt.GetExchangeSubFolderCount(this.Parent.Key, Parent.StoreKey, out result);

				return result;
			}
		}
		
		#endregion
	}
}
