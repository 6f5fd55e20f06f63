/*
 * Attachment whose properties come from a MAPI property row when one exists and otherwise from the
 * data row held by the base class; each override checks _MapiRow first and falls back to the base
 * implementation. The MAPI constructor gives the base no data row. For embedded-message and OLE
 * attachments it then loads the attachment's row from the business tier, so both sources are
 * available. The other constructor supplies only a data row.
 */
using System;
using System.Data;

using Vision.Common;
using Vision.Tiers.Business;
using Vision.Common.IID;
using Vision.Common.Storage;
using Enums = Vision.Common.Enums;
using Vision.Tiers.Presentation.Messages;

namespace Vision.Tiers.Presentation.Attachments
{
	public abstract class PTMAPIAttachment : PTAttachment
	{
		#region Private Fields
		private PTMAPIRow _MapiRow;
        
		public override bool ObjectAvialable
		{
			get 
			{
				if (_MapiRow != null)
				{
					// Any archiving-exception value on the MAPI row marks the object unavailable;
					// with no MAPI row, or without that value, it counts as available.
					if(_MapiRow.GetVal(Identifiers.IID_ValvoLio, Identifiers.ValvoLio_Archiving_Exception, null) != null)
					{
						return false;
					}

					return true;
				}

				return true;
			}
		}
        
		public override int RenderingPosition
		{
			get
			{
				if (_MapiRow != null)
				{
					// This is a direct unboxing cast, so the stored value or the -1 fallback must
					// be a boxed int.
					return (int)_MapiRow.GetVal(Enums.PropTag.PR_RENDERING_POSITION, -1);
				}

				return base.RenderingPosition;
			}
		}

		public override string ContentID
		{
			get
			{
				if (_MapiRow != null)
				{
					return (string)_MapiRow.GetVal(Enums.PropTag.PR_ATTACH_CONTENT_ID, "");
				}

				return base.ContentID;
			}
		}
        
		public override string ContentType
		{
			get
			{
				if (_MapiRow != null)
				{
					return (string)_MapiRow.GetVal(Enums.PropTag.PR_ATTACH_MIME_TAG, "");
				}

				return base.ContentType;
			}
		}

		public override string ContentLocation
		{
			get
			{
				if (_MapiRow != null)
				{
					return (string)_MapiRow.GetVal(Enums.PropTag.PR_ATTACH_CONTENT_LOCATION, "");
				}

				return base.ContentLocation;
			}
		}

		public override string DisplayName
		{
			get
			{
				if (_MapiRow != null)
				{
					return (string)_MapiRow.GetVal(Enums.PropTag.PR_DISPLAY_NAME, "");
				}

				return base.DisplayName;
			}
		}

		public override string Extension
		{
			get
			{
				if (_MapiRow != null)
				{
					return (string)_MapiRow.GetVal(Enums.PropTag.PR_ATTACH_EXTENSION, "");
				}

				return base.Extension;
			}
		}

		public override Enums.ATTACH Method
		{
			get
			{
				if (_MapiRow != null)
				{
					// Convert.ToInt32 turns the numeric or enum value the row holds into an int
					// before the cast to ATTACH; NO_ATTACHMENT is the fallback.
					return (Enums.ATTACH) Convert.ToInt32(_MapiRow.GetVal(Enums.PropTag.PR_ATTACH_METHOD, Enums.ATTACH.NO_ATTACHMENT));
				}

				return base.Method;
			}
		}

		public override ItemPrimaryKey2 Identifier
		{
			get
			{
				if (_MapiRow != null)
				{
					return new ItemPrimaryKey2(Convert.ToInt32(_MapiRow.GetVal(Enums.PropTag.PR_ATTACH_NUM, -1)));
				}

				return base.Identifier;
			}
		}
        #endregion

		#region Constructors
		internal PTMAPIAttachment(PTMAPIMessage parent, PTMAPIRow mapiRow, PTValueCache valueCache)
			: base(null, valueCache)
		{
			// This must be assigned before the Method and Identifier reads below, which take their
			// values from this row.
			_MapiRow = mapiRow;

			if (this.Method == Enums.ATTACH.EMBEDED_MESSAGE || this.Method == Enums.ATTACH.OLE)
			{
				// Setting Row.
				using (BTAttachment bt = new BTAttachment(true))
				{
					DataTable table = bt.GetAttachment(new AttachmentEntryID(this.Identifier,
						parent.Identifier, parent.StoreIdentifier),
						parent.StoreOrigin);

					// Only the first returned row is used; with none, the base keeps the null row
					// it was given.
					if (table.Rows.Count > 0)
					{
						this.SetRow(table.Rows[0]);
					}
				}
			}
		}

		internal PTMAPIAttachment(DataRow row, PTValueCache valueCache)
			: base(row, valueCache)
		{}
		#endregion
	}
}
