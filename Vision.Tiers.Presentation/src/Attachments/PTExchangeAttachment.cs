using System.Data;

using Vision.Tiers.Presentation.Messages;

namespace Vision.Tiers.Presentation.Attachments
{
	/// <summary>
	/// An attachment of an archived Exchange message, from its stored row or from a row of the
	/// message's MAPI attachment table.
	/// </summary>
	public class PTExchangeAttachment : PTMAPIAttachment
	{
		private PTExchangeMessage _Message;

		/// <summary>
		/// The message the attachment table was read from, or else the one its row names.
		/// </summary>
		public override PTMessage Parent
		{
			get
			{
				if(_Message != null)
				{
					return _Message;
				}
				return base.Parent;
			}
		}

		internal PTExchangeAttachment(DataRow row, PTValueCache valueCache)
			: base(row, valueCache)
		{
		}

		internal PTExchangeAttachment(PTExchangeMessage parent, PTMAPIRow mapiRow, PTValueCache valueCache)
			: base(parent, mapiRow, valueCache)
		{
			_Message = parent;
		}
	}
}
