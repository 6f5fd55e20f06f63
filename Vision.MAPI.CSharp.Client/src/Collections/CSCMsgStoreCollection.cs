using Vision.MAPI.Wrap.Common;
using Vision.MAPI.Wrap.Client.Exceptions;
using Vision.Common.Enums;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.CSharp.Client.Filters;
using Vision.MAPI.CSharp.Client.Items;
using Vision.Common;
using Vision.Common.Exceptions;
using Vision.MAPI.Wrap.Common.Exceptions;

namespace Vision.MAPI.CSharp.Client.Collections
{
	/// <summary> 
	/// This class define a collection of message store on which
	/// CSC can iterate directly.
	/// </summary>
	public class CSCMsgStoreCollection : CSCTable
  {
		/// <summary>
		/// C# MAPI friendly encpsulation of IMAPITable default GetEnumerator function
		/// </summary>
		public override object Current
    {
      get
      {
        SSRow row = (SSRow)base.Current;
        // Store rows are wrapped with only the session, because a store table has neither a parent
        // item nor a store of its own.
        return new CSCMsgStore(row, CSCSession);
      }
    }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="table">Informations on the MAPI object lend to construct collection</param>
		/// <param name="session">Current session on MAPI where this collection belongs</param>
    internal CSCMsgStoreCollection(IIMAPITable table, CSCSession session):base(table, null, null, session)
    {
    }
	}
}
