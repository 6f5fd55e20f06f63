using System.Collections;
using System.Security.Cryptography;
using System.Data;

using Vision.Common;


using Vision.Common.Identifiers;
using Vision.Common.FileFormats;
using Vision.Common.Enums;
using Vision.Common.Storage;

using Mapi = Vision.MAPI.Wrap.Common;
using Vision.MAPI.Wrap.Common;

using Vision.MAPI.XML;

using Vision.Tiers.Business;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Messages;

using Vision.Content.Indexing;
using Vision.Content.Indexing.Search.MatchingEngine;


namespace Vision.Tiers.Presentation.Attachments
{
	#region Enumerators
	/// <summary>
	/// This enumarotor enumerates througth attachments
	/// <par>
	/// Initialize this enumerator (constructor) the start enumerating!
	/// </par>
	/// </summary>
	public class PTAttachmentEnumerator:IEnumerable,IEnumerator
	{
		#region Fields
		/// <summary>
		/// Holds every row loaded up front by FillBuffer.
		/// </summary>
		private PTTableEnumurator _Cache;
		/// <summary>
		/// Unknown is passed on to the business tier, which resolves the store source from the
		/// first row.
		/// </summary>
		private StoreSource _StoreSource = StoreSource.Unknown;
		private DataRow _Current;
		private PTValueCache _ValueCache;
		#endregion

		#region Constructors
      /// <summary>
      /// Initializes the enumerator to enumerate over all specified <see cref="Vision.Common.AttachmentEntryID"/>.
      /// </summary>
      /// <param name="prims">Whichh attachments that shall be loaded</param>
      /// <param name="valueCache">A init:ed <see cref="PTValueCache"/>. Shall never be null or null is returned      
      /// form the enumerator.</param>
      /// <param name="storeSource"> Which stores shall be read from, need not be filled in, will be resovled from the first row.</param>
      public PTAttachmentEnumerator(Vision.Common.AttachmentEntryID[] prims, PTValueCache valueCache, StoreSource storeSource)
		{
			_StoreSource = storeSource;
			_ValueCache = valueCache;
			// All rows are fetched here in the constructor, not while enumerating.
			FillBuffer(prims);
		}

      /// <summary>
      /// Initializes the enumerator to enumerate over all specified <see cref="Vision.Common.Identifiers.AttachmentShortTermIdentifier"/>.
      /// </summary>
      /// <param name="prims">Whichh attachments that shall be loaded</param>
      /// <param name="valueCache">A init:ed <see cref="PTValueCache"/>. Shall never be null or null is returned      
      /// form the enumerator.</param>
      /// <param name="storeSource"> Which stores shall be read from, need not be filled in, will be resovled from the first row.</param>
      public PTAttachmentEnumerator(Vision.Common.Identifiers.AttachmentShortTermIdentifier[] prims, PTValueCache valueCache, StoreSource storeSource)
      {
         _StoreSource = storeSource;
         _ValueCache = valueCache;
         FillBuffer(prims);
      }

      /// <summary>
      /// Internal method, reads specified id:s and stores in the internal buffer,
      /// called by constructors
      /// </summary>
      /// <param name="prims">The specified <see cref="Vision.Common.AttachmentEntryID"/> :ids that shall be loaded</param>
      private void FillBuffer(Vision.Common.AttachmentEntryID[] prims) 
		{
            // A null array is treated as empty.
            if (prims == null)
            {
                prims = new Vision.Common.AttachmentEntryID[0];
            }
			
         // An empty id list skips the database and enumerates an empty table.
         if(prims.Length > 0)
         {
            BTAttachment service = new BTAttachment(true);
            
            DataTable emails = service.GetAttachments(prims,_StoreSource);
					
            _Cache = new PTTableEnumurator(emails);
        
            BTMessage serviceMessage = new BTMessage(true);
         }
         else
         {
            _Cache = new PTTableEnumurator(new DataTable());
         }
		}

      /// <summary>
      /// Internal method, reads specified id:s and stores in the internal buffer,
      /// called by constructors
      /// </summary>
      /// <param name="prims">The specified <see cref="Vision.Common.Identifiers.AttachmentShortTermIdentifier"/> :ids that shall be loaded</param>
      private void FillBuffer(Vision.Common.Identifiers.AttachmentShortTermIdentifier[] prims)
      {
         // Same as the AttachmentEntryID overload: null becomes empty.
         if (prims == null)
         {
            prims = new Vision.Common.Identifiers.AttachmentShortTermIdentifier[0];
         }

         // Only a non-empty list makes a service call.
         if (prims.Length > 0)
         {
            BTAttachment service = new BTAttachment(true);

            DataTable emails = service.GetAttachments(prims, _StoreSource);

            _Cache = new PTTableEnumurator(emails);

            BTMessage serviceMessage = new BTMessage(true);
         }
         else
         {
            _Cache = new PTTableEnumurator(new DataTable());
         }
      }
		#endregion

		#region Methods and Properties
		public IEnumerator GetEnumerator()
		{
			// Returns itself, so the rows can be walked only once at a time.
			return this;
		}		
		public void Reset()
		{
			_Current = null;
			if (_Cache != null)
				_Cache.Reset();
		}

		/// <summary>
		/// Gets the current PTAttachment instance
		/// </summary>
		public object Current
		{
			get
			{			
				PTAttachment result = null;

				if(_Current != null)
				{			
					// A new PTAttachment is built on every read of Current, and it is null for
					// stores that are not Exchange.
					result = PTAttachment.Initialize(_Current,_ValueCache);
				}

				return result;
			}
		}
		public bool MoveNext()
		{
			// Cleared first so that Current gives null once the rows run out.
			this._Current = null;
			bool result = _Cache.MoveNext();
				if(result)
				{
					this._Current = (DataRow)_Cache.Current;
				}
	
			
			return result;
		}
		#endregion
	}
	#endregion	
}
