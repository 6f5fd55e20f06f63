/*
 * Records the result of trying to open one message. On success it holds the opened PTMessage; on
 * failure it holds the exception and the subject the caller passed. The two internal constructors
 * are the only way to set the state, and Succes tells which one was used.
 */
using System;

using Vision.Common.Identifiers;
using Vision.Common.Storage;
using Vision.Common;

namespace Vision.Tiers.Presentation.Messages
{
	public class PTMessageOpenStatus
	{
		private MessageShortTermIdentifier _EntryID;
		private PTMessage _Message;
		private Exception _Exception;
		private bool _Succes;
		public MessageShortTermIdentifier EntryID
		{
			get
			{
				return this._EntryID;
			}
		}
		public PTMessage Message
		{
			get
			{
				return this._Message;
			}
		}
		public Exception Ex
		{
			get
			{
				return this._Exception;
			}
		}
		public bool Succes
		{
			get
			{
				return this._Succes;
			}
		}
		/// <summary>
		/// Prefers the opened message's subject. A failed open returns the stored subject, which is
		/// never null because the constructor turns null into "".
		/// </summary>
		public string Subject
		{
			get
			{
				if (this._Message != null)
				{
					return this._Message.Subject;
				}
				return this._Subject;
			}
		}
		private string _Subject = "";
		internal PTMessageOpenStatus(MessageShortTermIdentifier entryID, PTMessage message)
		{
			this._EntryID = entryID;
			this._Message = message;
			this._Succes = true;
		}
		internal PTMessageOpenStatus(MessageShortTermIdentifier entryID, Exception ex, string subject)
		{
			this._EntryID = entryID;
			this._Exception = ex;
			this._Subject = subject ?? "";
			this._Succes = false;
		}
	}
}
