using System.Collections;
using System.Collections.Generic;

using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.Identifiers;
using Vision.Common.FileFormats;
using Vision.Common.Storage;

using Mapi = Vision.MAPI.Wrap.Common;

using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Messages;

namespace Vision.Tiers.Presentation.Attachments
{
	/// <summary>
	/// Base class that lists MAPI attachments
	/// <par>
	/// See Attachemtbase(enumerator) 
	/// </par>
	/// </summary>
	public class PTMAPIAttachments:PTAttachments
	{
		private System.Collections.IEnumerator _Enumrator;
		private PTMAPIMessage _Parent;

		/// <summary>
		/// Starts empty so enumeration works when the message has no attachment part.
		/// </summary>
		private List<PTMAPIRow> _List = new List<PTMAPIRow>();

		internal PTMAPIAttachments(PTMAPIMessage parent):base(parent)
		{
			this._Parent = parent;
			// Runs after the base constructor, so it depends on the MAPI parts of the parent being
			// ready.
			Init();
		}

		private void Init()
		{
			PTMAPIMessagePart part =  _Parent.MAPIMessageComponents[MessagePart.Attachment];

			if(part != null)
			{
				_List = part.Rows;
			}

			// The enumerator must be created before the first MoveNext, since the base lazy fill
			// is bypassed.
			Reset();
		}

		/// <summary>
		/// Gets the current PTAttachment instance
		/// </summary>
		public override object Current
		{
			get
			{			
				// Gives the raw PTMAPIRow; subclasses wrap it.
				return _Enumrator.Current;				
			}
		}
		public override bool MoveNext()
		{
			// Walks the in-memory rows instead of the base paging buffer.
			return _Enumrator.MoveNext();			
		}
		/// <summary>
		/// Should overridden so that enumators uses the internal split chunks
		/// </summary>
		public override void Reset()
		{
			_Enumrator = _List.GetEnumerator();
		}
	}

	/// <summary>
	/// Base class that lists attachments
	/// <par>
	/// See Attachemtbase(enumerator) 
	/// </par>
	/// </summary>
	public class PTExchangeAttachments:PTMAPIAttachments
	{
		private PTValueCache _ValueCache;		
		private PTExchangeMessage _Parent;

		/// <summary>
		/// The base constructor runs Init before _ValueCache and _Parent are set here.
		/// </summary>
		internal PTExchangeAttachments(PTExchangeMessage parent,PTValueCache valueCache):base(parent)
		{
			this._ValueCache = valueCache;
			this._Parent = parent;
		}
		public override object Current
		{
			get
			{
				PTMAPIRow row = (PTMAPIRow)base.Current;
				// A new attachment object is made on each read of Current.
				return new PTExchangeAttachment(this._Parent,row,_ValueCache);
			}
		}
	}
}
