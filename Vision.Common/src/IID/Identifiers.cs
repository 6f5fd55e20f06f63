using System;

namespace Vision.Common.IID
{
	/// <summary>
	/// Interface ids of the COM and MAPI interfaces (values from the Windows SDK and MAPI headers),
	/// and the product's own named-property set.
	/// </summary>
	public static class Identifiers
	{
		public static readonly Guid IID_IStorage = new Guid("0000000B-0000-0000-C000-000000000046");
		public static readonly Guid IID_IStream = new Guid("0000000C-0000-0000-C000-000000000046");

		public static readonly Guid IID_IMAPISession = new Guid("00020300-0000-0000-C000-000000000046");
		public static readonly Guid IID_IMAPITable = new Guid("00020301-0000-0000-C000-000000000046");
		public static readonly Guid IID_IMAPIAdviseSink = new Guid("00020302-0000-0000-C000-000000000046");
		public static readonly Guid IID_IMAPIProp = new Guid("00020303-0000-0000-C000-000000000046");
		public static readonly Guid IID_IMsgStore = new Guid("00020306-0000-0000-C000-000000000046");
		public static readonly Guid IID_IMessage = new Guid("00020307-0000-0000-C000-000000000046");
		public static readonly Guid IID_IAttachment = new Guid("00020308-0000-0000-C000-000000000046");
		public static readonly Guid IID_IAddrBook = new Guid("00020309-0000-0000-C000-000000000046");
		public static readonly Guid IID_IMAPIContainer = new Guid("0002030B-0000-0000-C000-000000000046");
		public static readonly Guid IID_IMAPIFolder = new Guid("0002030C-0000-0000-C000-000000000046");
		public static readonly Guid IID_IABContainer = new Guid("0002030D-0000-0000-C000-000000000046");
		public static readonly Guid IID_IDistList = new Guid("0002030E-0000-0000-C000-000000000046");
		/// <summary>
		/// Asks OpenProperty for a stream holding a compound file (OLE attachments).
		/// </summary>
		public static readonly Guid IID_IStreamDocfile = new Guid("0002032A-0000-0000-C000-000000000046");

		public static readonly Guid IID_IExchangeManageStore = new Guid("559D10B0-A772-11CD-9BC8-00AA002FC45A");
		public static readonly Guid IID_IExchangeModifyTable = new Guid("2D734CB0-53FD-101B-B19D-08002B3056E3");
		public static readonly Guid IID_IExchangeExportChanges = new Guid("A3EA9CC0-D1B2-11CD-80FC-00AA004BBA0B");
		public static readonly Guid IID_IExchExtCallback = new Guid("00020D10-0000-0000-C000-000000000046");

		/// <summary>
		/// The named-property set that the archiver writes on mailbox items.
		/// </summary>
		public static readonly Guid IID_ValvoLio = new Guid("6D3B5E2A-41C8-4F0B-9A57-2E8C1F4D7B90");
		/// <summary>
		/// Id in IID_ValvoLio of the property set on an item whose archiving failed.
		/// </summary>
		public const int ValvoLio_Archiving_Exception = 0x0001;
	}
}
