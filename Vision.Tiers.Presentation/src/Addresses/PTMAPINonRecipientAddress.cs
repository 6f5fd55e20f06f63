namespace Vision.Tiers.Presentation.Addresses
{
	/// <summary>
	/// Represents a non-recipient object. A NON-RECIPIENT is a human or machine 
	/// that sends or sends on behalf of a message, but is not one of the intended recipients of the message.
	/// </summary>
	public class PTMAPINonRecipientAddress : PTMAPIAddress
	{
		/// <summary>
		/// Holds a variable indecating if the non-recipient isnt just one of many.
		/// </summary>
		private bool _MainAddress;

		/// <summary>
		/// Assuming multiple are supported, this property indecates that a user may 
		/// be the main controller of a backend message store.
		/// </summary>
		internal bool MainAddress
		{
			// Set true only for the From entry built by the sender and receiver collections.
			get {return _MainAddress;}
		}

		public PTMAPINonRecipientAddress(MAPI.Wrap.Common.SSRow row, bool mainAddress) : base (row)
		{
			this._MainAddress = mainAddress;
		}
	}
}
