/*
 * Wraps a PTAttachment so it can be bound to display controls: each IAttachment member forwards to
 * the wrapped attachment, and a few extra read-only properties format values for display. ImageUrl
 * chooses an icon by file extension and needs the static Server setter to have been called first,
 * since it resolves icon paths on disk through that shared HttpServerUtility.
 */
using System;
using System.Web;
using System.IO;
using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.Identifiers;
using Vision.Content.Indexing;
using Vision.Content.Indexing.Search;
using Vision.Content.Indexing.Searches;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Folders;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Searches;
using Vision.Tiers.Presentation.Stores;
using Vision.Tiers.Presentation.Users;
using Vision.Tiers.Presentation;

namespace ValvoLio.WebApplication
{
	/// <summary>
	/// Implements an extended IAttachment interface for databinding
	/// </summary>
	public class MyPTAttachment : IAttachment
	{
		#region Constructor and Desctructor
		/// <summary>
		/// Keeps the given attachment; every forwarding member reads from it.
		/// </summary>
		public MyPTAttachment(PTAttachment att)
		{
			_att = att;
		}
		#endregion

		#region Methods

		#endregion

		#region Private Members
		protected PTAttachment _att;
		/// <summary>
		/// Static, so one value set through Server is shared by all instances; while it stays null,
		/// ImageUrl always returns the unknown icon.
		/// </summary>
		protected static HttpServerUtility _Server = null;
		#endregion

		#region Extended IAttachment Interface for Databinding
		public string ElementType
		{
			get { return "attachment"; }
		}

		public string ShortTermIdentifierAsString
		{
			get { return ShortTermIdentifier.ToString(); }
		}

		public string SizeAsString
		{
			// Passes the raw size and 0 to ToolBox.FormatSize.
			get { return ToolBox.FormatSize(_att.Size, 0); }
		}

		public DateTime DateSent
		{
			// Taken from the parent message, since the attachment itself is read only for its
			// Parent here.
			get { return _att.Parent.DateSent; }
		}

		public static HttpServerUtility Server
		{
			set { _Server = value; }
		}

		public string ImageUrl
		{
			get
			{
				if (_Server != null)
				{
					// A leading dot is trimmed, so an extension ".pdf" gives "~/img/ext/pdf." and
					// the checks below try pdf.gif, pdf.jpg, pdf.jpeg and pdf.png in that order,
					// returning the first file that exists on disk.
					string presUrl = "~/img/ext/" + _att.Extension.TrimStart('.') + ".";
					if (File.Exists(_Server.MapPath(presUrl + "gif")))
						return presUrl + "gif";
					else if (File.Exists(_Server.MapPath(presUrl + "jpg")))
						return presUrl + "jpg";
					else if (File.Exists(_Server.MapPath(presUrl + "jpeg")))
						return presUrl + "jpeg";
					else if (File.Exists(_Server.MapPath(presUrl + "png")))
						return presUrl + "png";
					else
						return "~/img/ext/unknown.gif";
				}
				// Reached only when Server was never set.
				return "~/img/ext/unknown.gif";
			}
		}
		#endregion

		#region IAttachment Member

		public int IndexVersion
		{
			get { return _att.IndexVersion; }
		}

		public string DisplayName
		{
			get { return _att.DisplayName; }
		}

		public string Extension
		{
			get { return _att.Extension; }
		}

		public string Root
		{
			get { return _att.Root; }
		}

		public ATTACH Method
		{
			get { return _att.Method; }
		}

		public Stream OpenStream()
		{
			return _att.OpenStream();
		}

		public byte[] Data
		{
			get { return _att.Data; }
		}

		public int Type
		{
			get { return _att.Type; }
		}

		public int Instances
		{
			get { return _att.Instances; }
		}

		public ItemPrimaryKey2 Identifier
		{
			get { return _att.Identifier; }
		}

		public ItemPrimaryKey2 MessageIdentifier
		{
			get { return _att.MessageIdentifier; }
		}

		public ItemPrimaryKey2 StoreIdentifier
		{
			get { return _att.StoreIdentifier; }
		}

		public System.Guid StoreKey
		{
			get { return _att.StoreKey; }
		}

		public System.Guid Checksum
		{
			get { return _att.Checksum; }
		}

		public AttachmentShortTermIdentifier ShortTermIdentifier
		{
			get { return _att.ShortTermIdentifier; }
		}

		public int RenderingPosition
		{
			get { return _att.RenderingPosition; }
		}

		public bool ObjectAvialable
		{
			get { return _att.ObjectAvialable; }
		}


		#endregion
	}
}
