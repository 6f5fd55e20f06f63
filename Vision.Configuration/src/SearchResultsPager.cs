/*
 * Splits a SearchResultCollection into fixed-size pages numbered from 1, and derived classes turn
 * the current page number into EntryIDs through CurrentPage. NextPage and PreviuosPage move the
 * page number within range before calling CurrentPage. PagingTable lists the page numbers as rows
 * for binding. GetStoreID remembers store key translations for the life of the pager instance.
 */
namespace Vision.Configuration
{
    
    internal abstract class SearchResultsPager
    {
        private uint _PageSize = 25;
        private System.Collections.Hashtable _CachedStoreIDs = new System.Collections.Hashtable();
        private Vision.Common.Storage.StoreSource _StoreSource = (Vision.Common.Storage.StoreSource)(-1);

        private uint _PageNumber = 1;
        public SearchResultsPager(Vision.Content.Indexing.Searches.SearchResultCollection results, Vision.Common.Storage.StoreSource storeSource)
        {
            _Results = results;
            _StoreSource = storeSource;
        }
        
        /// <summary>
        /// Returns the current page of results
        /// </summary>
        public abstract Vision.Common.EntryID[] CurrentPage ();

        internal Vision.Common.ItemPrimaryKey2 GetStoreID(System.Guid storeKey)
        {
            // A translation that comes back null is not remembered, so that key is looked up again
            // on every call.
            if (_CachedStoreIDs[storeKey] == null)
            {
                using (Vision.Tiers.Business.BTStore store = new Vision.Tiers.Business.BTStore(true))
                {
                    _CachedStoreIDs[storeKey] = store.TranslateGuidKeyToIdentifier (storeKey);
                }
            }
            return (Vision.Common.ItemPrimaryKey2)_CachedStoreIDs[storeKey];
        }
		
		public System.Data.DataTable PagingTable
		{
			get
			{
				System.Data.DataTable dt = new System.Data.DataTable ("Pages");
				dt.Columns.Add ("Page", typeof (int));

				// Example: 60 results at the default page size of 25 give 60 / 25 = 2.4, rounded
				// up to 3 pages, so the rows are 1, 2 and 3.
				for (uint ix = 1 ; ix <= this.PageCount ; ix++)
					dt.Rows.Add (new object [] {ix});

				return dt;
			}
		}

		public uint PageSize
		{
			get {return _PageSize;}
			// PageNumber is not rechecked here, so shrinking the page count can leave it past the
			// last page. A size of 0 makes PageCount divide to infinity, and Convert.ToUInt32 then
			// throws an OverflowException.
			set {_PageSize = value;}
		}

		public uint PageCount
		{
			get 
			{
				if (this.Count == 0) 
					return 0;

				double val = (double)this.Count / (double)this.PageSize;
				return System.Convert.ToUInt32(System.Math.Ceiling(val));
			}
		}

		public uint PageNumber
		{
			get {return this._PageNumber;}
			set 
			{
				// With no results PageCount is 0, so any value assigned here throws.
				if ((value > this.PageCount) || 
				    (value < 1)) 
					throw new System.ArgumentOutOfRangeException();

				this._PageNumber = value;
			}
		}

        public void Reset()
        {
            _PageNumber = 1;
        }
        
        public Vision.Common.Storage.StoreSource StoreSource
        {
          get {return _StoreSource;}
        }

		public ulong Count
		{
			get
			{
				return System.Convert.ToUInt64(this._Results.Count);
			}
		}

		public Vision.Common.EntryID[] NextPage()
		{
			// On the last page the number stays put and CurrentPage is still called, so the same
			// page comes back.
			if (this._PageNumber < this.PageCount) 
				this._PageNumber ++;

            Vision.Common.EntryID [] IDs = this.CurrentPage();

            return IDs;
		}

		public Vision.Common.EntryID[] PreviuosPage()
		{
            if (this._PageNumber > 1)
				this._PageNumber--;
            
            Vision.Common.EntryID [] IDs = this.CurrentPage();

            return IDs;
        }

        internal Vision.Content.Indexing.Searches.SearchResultCollection Results
        {
            get { return _Results; }
        }
        private Vision.Content.Indexing.Searches.SearchResultCollection _Results;
	}



}
