/*
 * Builds folder objects on a DataRow. PTFolder reads the shared columns and falls back to defaults
 * where a column is null. PTExchangeFolder supplies the Exchange source, new subfolder and message
 * collections on each read, and a parent looked up by ParentID. Its security descriptor comes from
 * a PTExchangeFolderData built on the same row. Every property reads the row when accessed, so
 * values follow the row's current contents.
 */
namespace Vision.Tiers.Presentation.Folders
{
	using Vision.Common.Storage;
	using System;
	using System.Data;
	using Vision.Tiers.Business;
	using Vision.Common.Security;
	using Vision.Common;
	using Vision.Tiers.Presentation.Messages;

	public abstract class PTFolder : PTRow
	{
		#region Properties...

		public string DisplayName
		{
			get { return (Row["DisplayName"] != DBNull.Value) ? Row["DisplayName"].ToString() : "" ; }
		}

		public int Version
		{
			get { return (Row["Version"] != DBNull.Value) ? Convert.ToInt32(Row["Version"]) : 0 ; }
		}

		virtual public bool IsDeleted
		{
			get
			{
				bool result = false;
				
				// Deleted is one bit of Flags; other set bits do not affect the result.
				if ((this.Flags & FolderFlags.Deleted) == FolderFlags.Deleted)
				{
					result = true;
				}

				return result;
			}
		}


		public abstract StoreSource StoreSource
		{
			get;
		}

		internal FolderFlags Flags
		{
			// A null Flags column yields no flags, so IsDeleted reads false.
			get { return (Row["Flags"] != DBNull.Value) ? (FolderFlags) Convert.ToInt32(Row["Flags"]) : 0 ; }
		}
		
		public ItemPrimaryKey2 Key
		{
			// Convert.ToInt64 throws on DBNull, so a row without Identifier cannot produce a Key.
			get { return new ItemPrimaryKey2(Convert.ToInt64(Row["Identifier"])); }
		}

        public ItemPrimaryKey2 StoreKey
        {
            // The direct int cast requires StoreID to be a boxed int; null or another numeric type
            // throws.
            get { return new ItemPrimaryKey2((int)Row["StoreID"]); }
        }

		public abstract PTMessages Messages
		{
			get;
		}

		public abstract PTFolders Folders
		{
			get;
		}

		public abstract PTFolder Parent
		{
			get;
		}
		#endregion

		
		protected internal PTFolder (DataRow  row) : base (row)
		{
		}

		#region Overrides from Object...
	
		public override string ToString()
		{
			return DisplayName;
		}
		#endregion
	}

	public abstract class PTMAPIFolder : PTFolder
	{
		#region Constructor
		internal PTMAPIFolder(DataRow row) : base(row)
		{
		}
		#endregion
	}

	public class PTExchangeFolder : PTMAPIFolder
	{
		#region DataMembers

		private PTExchangeFolderData _ExchangeData;

		#endregion

		#region Properties...

		public override StoreSource StoreSource
		{
			get { return StoreSource.SourceExchange; }
		}

		public override PTFolders Folders
		{
			// Nothing is cached, so each read builds a fresh collection for this folder.
			get {  return new PTExchangeFolders(this); }
		}

		public override PTMessages Messages
		{
			get { return new PTExchangeMessages(this, this.StoreSource); }
		}

		public override PTFolder Parent
		{
			get
			{
				PTFolder result = null;

				// A null ParentID yields null. Otherwise each read runs one query for the parent
				// in the same store, and the result is also null when no row comes back.
				if (Row["ParentID"] != DBNull.Value)
				{
					BTFolder bt = new BTFolder(true);

					DataRow parentRow = bt.GetExchangeFolder(new ItemPrimaryKey2(Convert.ToInt64(Row["ParentID"])), this.StoreIdentifier);

					if (parentRow != null)
					{
						result = new PTExchangeFolder(parentRow);
					}
				}

				return result;
			}
		}

		public byte[] SecurityDescriptor
		{
			get 
			{ 
				return (_ExchangeData != null) ? _ExchangeData.SecurityDescriptorData : new byte[] { } ; 
			}
		}

		public ItemPrimaryKey2 StoreIdentifier
		{
			get { return new ItemPrimaryKey2((int) Row["StoreID"]); }
		}
		#endregion

		#region Constructor
		
		internal PTExchangeFolder (DataRow row) : base (row)
		{
			// Built on the same row with isFolder true, so SecurityDescriptor comes from this
			// row's SecurityDescriptor column.
			_ExchangeData = new PTExchangeFolderData(row);
		}
		#endregion
	}
}
